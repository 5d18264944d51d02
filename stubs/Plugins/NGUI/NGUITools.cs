// Stand-in for NGUI's NGUITools: helpers on the engine's objects (adding children, activation,
// the camera that draws a layer, the clipboard).
using UnityEngine;

public static class NGUITools
{
	private static string mClipboard = string.Empty;

	/// <summary>
	/// The text copied last; it lives as long as the program.
	/// </summary>
	public static string clipboard
	{
		get { return mClipboard; }
		set { mClipboard = value ?? string.Empty; }
	}

	/// <summary>
	/// Makes a copy of prefab as a child of parent, at the parent's origin with no rotation, unit
	/// scale and the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	/// <summary>
	/// The first T on go or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	/// <summary>
	/// The first enabled camera that draws the layer, or null.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera cam = cameras[i];
			if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}
}
