using UnityEngine;

/// <summary>
/// The widget switch of PublicMethod (turns the buttons of a form on or off, as the tutorial
/// steps ask) and the camera move to a point of the ground.
/// </summary>
public static partial class PublicMethod
{
	/// <summary>
	/// Sets every button under kRoot (hidden ones too) on or off; the button named strEnableControl
	/// stays on either way, so a tutorial step can leave one control alone usable.
	/// </summary>
	public static void SetWidgetEnable( GameObject kRoot, bool bEnable, string strEnableControl )
	{
		if ( kRoot == null )
			return;

		foreach ( UIButton kButton in kRoot.GetComponentsInChildren<UIButton>( true ) )
		{
			bool bOn = bEnable || ( !string.IsNullOrEmpty( strEnableControl ) && kButton.gameObject.name == strEnableControl );
			kButton.isEnabled = bOn;
		}
	}

	/// <summary>
	/// Moves the main camera, over fTime seconds, to look at the ground point (x, z) shifted by
	/// (fOffsetX, fOffsetZ).
	/// </summary>
	public static void CameraMoveToTerrainPos( float x, float z, float fOffsetX, float fOffsetZ, float fTime )
	{
		MainCameraController kCamera = GlobalFunc.GetCamera();
		if ( kCamera == null )
			return;

		kCamera.MoveCamera( x + fOffsetX, z + fOffsetZ, fTime );
	}
}
