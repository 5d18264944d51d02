/*
 * Blocks or restores skill use for one general. Init adds its kind to, or removes it from, the PvP
 * attack dialog's SkillLimit collection. It also sets ForceNonSkill on that general of the chosen
 * player, when the player has one.
 */
using UnityEngine;
using Simulator;

public class PvPAction_GeneralSkillLimit : EventTriggerSystem.Action {
	public string GeneralCode = string.Empty;

	public int UserNumber = 1;
	public bool isSkillLimit = false;

	int GeneralKind;
	AttackMainPvPDlg dlg;

	public override void OnActive() {
		GeneralKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(GeneralCode, BaseTable.NrUnitInfoType.UNIT);
	}

	public override void Init() {
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (isSkillLimit == true)
		{
			dlg.SkillLimit.Add(GeneralKind);
		}
		else
		{
			dlg.SkillLimit.Remove(GeneralKind);
		}


		// User number 1 is the current user and 2 to 4 are players -2 to -4; any other number
		// leaves UID 1.
		long UID = 1;
		switch (UserNumber)
		{
			case 1: UID = NrTSingleton<CUser>.Instance.UID; break;
			case 2: UID = -2; break;
			case 3: UID = -3; break;
			case 4: UID = -4; break;
		}
		BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(UID);
		BattleUnit General = user.GetGeneral(GeneralKind);
		// A player without this general gets only the dialog change.
		if (General != null)
		{
			General.ForceNonSkill = isSkillLimit ;
		}
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment() {
		return string.Format("{0} 장수의 스킬을 제한한다.",GeneralCode);
	}
}
