// Stand-in for NGUI's UICamera: the event system that turns touches into messages. It answers
// as a screen that nobody touches: no object hovered or selected, no current touch. Its camera is
// the one on the object of the first UICamera.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// One touch or mouse button.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 pos;

		public Vector2 delta;

		public GameObject current;

		public GameObject pressed;
	}

	public static Camera currentCamera;

	public static MouseOrTouch currentTouch;

	/// <summary>
	/// The object that receives the events no widget takes.
	/// </summary>
	public static GameObject fallThrough;

	public static GameObject hoveredObject;

	public static Vector3 lastWorldPosition = Vector3.zero;

	private static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	private void Awake()
	{
		if (currentCamera == null)
		{
			currentCamera = GetComponent<Camera>();
		}
	}
}
