/*
 * Turns production of one building kind off or on for the quest. OnActive looks up the kind from
 * BuildingCode. Init adds that kind to, or removes it from, the PvP attack dialog's disable list,
 * then refreshes the dialog's reserved-build counts for the current user.
 */
using UnityEngine;

public class PvPAction_BuildDisEnable : EventTriggerSystem.Action {
	
	public string BuildingCode = string.Empty;
	public bool DisEnable = true;
	int BuildingKind = 0;

	public override void OnActive() {
		BuildingKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode,BaseTable.NrBuildingInfoType.UNIT);
	}

	public override void Init() {
		AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (DisEnable == true)
		{
			// The Contains check keeps at most one copy of a kind, so the single Remove below
			// clears it.
			if(dlg.QuestDisEnableKindList.Contains(BuildingKind) == false)
				dlg.QuestDisEnableKindList.Add(BuildingKind);
		}
		else
		{
			dlg.QuestDisEnableKindList.Remove(BuildingKind);
		}

		Simulator.BattlePlayer user	= SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg.UpdateReservedBuildCountUI(user);
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment()
	{
		return string.Format("{0}건물의 생산을 제어한다", BuildingCode);
	}
}
