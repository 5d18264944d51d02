using UnityEngine;
using ValtaNix;

/// <summary>
/// One row of the PvP battle record list (obj[1] is its PVP_BATTLE_RECORD_INFO): when it was
/// fought, on which map, and whether the player's team won; its detail button opens the record in
/// PVP_BattleRecordDetailDlg, whose replay button plays it.
/// </summary>
public class CGF_PVP_BattleRecordDlg : CustomGridFunction
{
	private UILabel Label_Time;
	private UILabel Label_MapName;
	private Transform Trans_Win;
	private Transform Trans_Lose;
	private UIButtonEx Button_Detail;

	protected override void BindControls()
	{
		base.BindControls();
		BindControl<UILabel>(transform, ref Label_Time, "Label_Time");
		BindControl<UILabel>(transform, ref Label_MapName, "Label_MapName");
		BindControl<Transform>(transform, ref Trans_Win, "Win");
		BindControl<Transform>(transform, ref Trans_Lose, "Lose");
		BindControl<UIButtonEx>(transform, ref Button_Detail, "Btn_Detail");
	}

	protected override void BindEvents()
	{
		base.BindEvents();
		BindEvent(Button_Detail, OnClick_Detail);
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO record = (PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO)obj[1];

		if (Label_Time != null)
			Label_Time.text = TKString.NEWString(record.AttackDate);

		BaseTable.NrPvpMapInfo map = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(record.GroundMapKind);
		if (Label_MapName != null && map != null)
			Label_MapName.text = NTextManager.Instance.GetText(map.title_type, map.title_idx);

		// The player's team is the one of the participant with the player's user id.
		bool isWin = false;
		for (int i = 0; i < record.UserInfo.Length; ++i)
		{
			if (record.UserInfo[i] != null && record.UserInfo[i].UserID == NrTSingleton<CUser>.Instance.UID)
			{
				isWin = record.UserInfo[i].TeamID == record.WinTeamID;
				break;
			}
		}

		if (Trans_Win != null)
			Trans_Win.gameObject.SetActive(isWin);
		if (Trans_Lose != null)
			Trans_Lose.gameObject.SetActive(!isWin);
		if (Button_Detail != null)
			Button_Detail.data = record;
	}

	/// <summary>The record the button holds, in the detail dialog: the teams of a battle of teams.</summary>
	void OnClick_Detail()
	{
		PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO record = (PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO)((UIButtonEx)UIButton.current).data;
		PVP_BattleRecordDetailDlg dlg = UIFormManager.Instance.OpenUIForm<PVP_BattleRecordDetailDlg>("PVP_BattleRecord_Detail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.Set_PVP_BATTLE_RECORD_INFO(record, GameDef.E_PVP_BattleType.KILL);
	}
}
