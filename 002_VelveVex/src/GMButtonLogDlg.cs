/*
 * Shows one GM button that opens GMLogDlg under the name GM_LOGMENU_NAME, parented to UI Root
 * (2D).
 */
using UnityEngine;

public class GMButtonLogDlg : UIForm 
{
	const string	GM_LOGMENU_NAME				= "gm_log";
	private UIButton	MainButton 					= null;
	
	public override void Init()
	{
	}
	
	public override void Open()
	{
		base.Open();
	}
	
	public override void Close()
	{
		base.Close();
	}

	public override void BindUIControls()
	{
		BindControl(this.UIObject.transform, ref MainButton, "Button_GM");
	}
	
	/// <summary>
	/// BindUIControls must run first, since MainButton stays null until it is bound.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent(MainButton, OnClickUIOpen);
	}

	/////////////////////////////////////////
	//Functions
	private void OnClickUIOpen()
	{
		Owner.OpenUIForm<GMLogDlg>(GM_LOGMENU_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}
}
