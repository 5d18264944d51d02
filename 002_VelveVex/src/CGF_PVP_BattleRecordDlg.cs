using UnityEngine;
using ValtaNix;

/// <summary>
/// One row of the PvP battle record list (obj[1] is its PVP_BATTLE_RECORD_INFO): when it was
/// fought, on which map, and whether the player's team won.
/// </summary>
public class CGF_PVP_BattleRecordDlg : CustomGridFunction
{
	private UILabel Label_Time;
	private UILabel Label_MapName;
	private Transform Trans_Win;
	private Transform Trans_Lose;

	protected override void BindControls()
	{
		base.BindControls();
		BindControl<UILabel>(transform, ref Label_Time, "Label_Time");
		BindControl<UILabel>(transform, ref Label_MapName, "Label_MapName");
		BindControl<Transform>(transform, ref Trans_Win, "Win");
		BindControl<Transform>(transform, ref Trans_Lose, "Lose");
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
	}
}
