using UnityEngine;

/// <summary>
/// The widget switch of PublicMethod: turns the buttons of a form on or off, as the tutorial
/// steps ask.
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
}
