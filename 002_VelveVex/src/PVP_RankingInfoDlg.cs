/*
 * Small info dialog with a close button under "Win". Its other button closes this dialog and then
 * opens the "PvP_Ranking2" ranking form, but only if the manager returns one.
 */
using UnityEngine;

public class PVP_RankingInfoDlg : UIForm
{
	#region 변수
	private UIButton Btn_OpenRankingDlg;
	private UIButton Btn_Close;
	#endregion

	#region 바인딩 및 초기화
	public override void BindUIControls()
	{
		Transform trans;

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trans, ref Btn_Close, "Button_Close");
		BindControl(UIObject.transform, ref Btn_OpenRankingDlg, "Button_GradeInfo");
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Close, OnClick_Close);
		BindEvent(Btn_OpenRankingDlg, OnClick_OpenRankingDlg);
	}

	public void OnClick_Close()
	{
		base.Close();
	}

	/// <summary>
	/// Closes itself first and then opens the ranking form; a null form is skipped silently.
	/// </summary>
	public void OnClick_OpenRankingDlg()
	{
		Close();
		PvP_RankingDlg dlg = UIFormManager.Instance.GetUIForm<PvP_RankingDlg>("PvP_Ranking2");
		if (null != dlg)
			dlg.Open();
	}
	#endregion
}
