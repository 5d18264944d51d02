/*
 * Adds a building kind to, or removes it from, the PvP attack dialog's quest limit list according
 * to isLimit. The kind is looked up from BuildingCode in OnActive. The dialog's reserved-build
 * counts for the current user are then refreshed, and the action ends as soon as Init has run.
 */
using UnityEngine;

public class PvPAction_BuildLimit : EventTriggerSystem.Action {

	public string BuildingCode = string.Empty;
	public bool isLimit = false;
	int BuildingKind = 0;

	public override void OnActive() {
		BuildingKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode,BaseTable.NrBuildingInfoType.UNIT);
	}

	public override void Init() {
		AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (isLimit == true)
		{
			// The guarded add keeps a kind in the list at most once, so one Remove clears it.
			if (dlg.QuestLimitKindList.Contains(BuildingKind) == false)
				dlg.QuestLimitKindList.Add(BuildingKind);
		}
		else
		{
			dlg.QuestLimitKindList.Remove(BuildingKind);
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
