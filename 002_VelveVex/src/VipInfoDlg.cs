using UnityEngine;

/// <summary>
/// VIP benefit information, opened from the shop, the roulette and the mailbox. Close only.
/// </summary>
public class VipInfoDlg : UIForm
{
	private UIButtonEx m_Btn_Close;

	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_Close, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Btn_Close, new EventDelegate.Callback(Close));
	}
}
