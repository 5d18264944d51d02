using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// News shown at login when the base was attacked while the player was away: how many battles
/// were fought and the bonus rice granted. The battle record button opens the records.
/// </summary>
public class FirstBattleRecordDlg : UIForm
{
	private UIButtonEx m_Btn_Close;
	private UIButtonEx m_Btn_BattleRecord;
	private UILabel m_Label_BattleCount;
	private UILabel m_Label_BonusRice;

	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_Close, "CloseButton");
		BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_BattleRecord, "Button_BattleRecord");
		BindControl<UILabel>(UIObject.transform, ref m_Label_BattleCount, "Label_BattleCount");
		BindControl<UILabel>(UIObject.transform, ref m_Label_BonusRice, "Label_BonusRice");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Btn_Close, new EventDelegate.Callback(Close));
		BindEvent(m_Btn_BattleRecord, new EventDelegate.Callback(OnClickBattleRecord));
	}

	public void set_data(int bonus_rice, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO> plunder_result)
	{
		int count = (plunder_result != null) ? plunder_result.Count : 0;

		if (m_Label_BattleCount != null)
			m_Label_BattleCount.text = count.ToString();

		if (m_Label_BonusRice != null)
			m_Label_BonusRice.text = bonus_rice.ToString();
	}

	private void OnClickBattleRecord()
	{
		Close();
		UIFormManager.Instance.OpenUIForm<New_BattleRecordDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}
}
