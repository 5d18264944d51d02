/*
 * Resets the skill cooldowns of the current user's general of kind GeneralCode: every magic gets
 * cooldown 0 and is marked usable. If the user has no such general, nothing changes, and the
 * action finishes at once either way.
 */
using UnityEngine;
using Simulator;

public class PvPAction_InitSkillCoolTime : EventTriggerSystem.Action {
	public string GeneralCode = string.Empty;
	int generalkind = 0;

	public override void OnActive() {
		generalkind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(GeneralCode, BaseTable.NrUnitInfoType.UNIT);
	}

	public override void Init() {
		BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		BattleUnit General = user.GetGeneral(generalkind);
		if (General == null)
			return;
		for (int i = 0; i < General.magics.Count; i++)
		{
			General.magics[i].SetMagicCoolTime(0);
			General.magics[i].UseMagic = true;
		}
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment() {
		return string.Format("{0}장수의 스킬 쿨타임을 초기화한다", GeneralCode);
	}
}
