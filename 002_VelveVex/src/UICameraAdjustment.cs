using UnityEngine;

/// <summary>
/// Keeps the whole 16:9 UI in view on the camera it sits on: on a screen narrower than 16:9 the
/// orthographic size grows so the full width still shows. It follows changes of the screen size.
/// </summary>
public class UICameraAdjustment : MonoBehaviour
{
	const float DESIGN_ASPECT = 16f / 9f;
	const float DESIGN_SIZE = 1f;

	int m_iWidth = 0;
	int m_iHeight = 0;

	void OnEnable()
	{
		Adjust();
	}

	void Update()
	{
		if ( Screen.width != m_iWidth || Screen.height != m_iHeight )
			Adjust();
	}

	void Adjust()
	{
		m_iWidth = Screen.width;
		m_iHeight = Screen.height;

		Camera kCamera = GetComponent<Camera>();
		if ( kCamera == null || m_iWidth <= 0 || m_iHeight <= 0 )
			return;

		float fAspect = (float)m_iWidth / (float)m_iHeight;
		kCamera.orthographicSize = fAspect < DESIGN_ASPECT ? DESIGN_SIZE * DESIGN_ASPECT / fAspect : DESIGN_SIZE;
	}
}
