using UnityEngine;

/// <summary>
/// Keeps an object (a head-up label, an effect) turned to the camera that looks at it: each
/// frame, after the camera has moved, it takes the camera's rotation. Without a camera given it
/// faces the main camera.
/// </summary>
public class BillBoard : MonoBehaviour
{
	public Camera targetCam;

	private void LateUpdate()
	{
		Camera cam = targetCam;
		if (cam == null)
		{
			cam = Camera.main;
		}
		if (cam == null)
			return;

		transform.rotation = cam.transform.rotation;
	}
}
