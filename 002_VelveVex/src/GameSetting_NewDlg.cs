using UnityEngine;

/// <summary>
/// Game settings window. It shows the player's introduction, which the server's introduction
/// set answer refreshes through UpdateIntroduction.
/// </summary>
public class GameSetting_NewDlg : UIForm
{
	public static string FORM_NAME = "GameSetting_New";

	private UIButtonEx m_Btn_Close;
	private UILabel m_Label_Introduction;

	public override void BindUIControls()
	{
		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButtonEx>(win, ref m_Btn_Close, "CloseButton");
		BindControl<UILabel>(win, ref m_Label_Introduction, "Label_Introduction");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Btn_Close, new EventDelegate.Callback(Close));
	}

	public override void Open()
	{
		base.Open();
		UpdateIntroduction();
	}

	public void UpdateIntroduction()
	{
		if (m_Label_Introduction != null)
			m_Label_Introduction.text = NrTSingleton<CUser>.Instance.Introduction;
	}
}
