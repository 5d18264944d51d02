/*
 * Shows a single GM button that opens a GM command list form, picking the PvP attack-debug list
 * when the battle viewer reports RTS mode.
 */
using UnityEngine;

public class GMButtonDlg : UIForm 
{
	private UIButton	MainButton 					= null;

	public override void BindUIControls()
	{
		BindControl(this.UIObject.transform, ref MainButton, "Button_GM");
	}
	
	public override void BindUIEvents()
	{
		BindEvent(MainButton, OnClickUIOpen);
	}
	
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
	/////////////////////////////////////////
	//Functions

	private void OnClickUIOpen()
	{
		Debug.Log("UIForm GMList = Owner.OpenUIForm<GMListDlg>");
		// The mode is checked at click time, so the same button opens PvPGMListDlg during RTS and
		// GMListDlg otherwise.
		if (true == BattleRoomViewer.IsRTS)
			Owner.OpenUIForm<PvPGMListDlg>("GMList_attack_debug", TsLoadRequest.LoadType.None, "UI Root (2D)");
		else
			Owner.OpenUIForm<GMListDlg>("GMList", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}
}
