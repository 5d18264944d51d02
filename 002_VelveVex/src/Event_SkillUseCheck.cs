/*
 * Trigger event that fires when a skill-use report names a chosen unit kind. OnActive turns
 * UnitCode into a kind number, and Verify matches each incoming EventValue_SkillUseCheck against
 * that number, so OnActive must run before Verify.
 */
using System;
using UnityEngine;
using BaseTable;

/// <summary>
/// Skill_Use_Check
/// </summary>

public class Event_SkillUseCheck : EventTriggerSystem.Event
{
	public string UnitCode = string.Empty;
	private int UnitKind;

	public Event_SkillUseCheck()
	{
	}

	override public void OnActive()
	{
		// This lookup uses unit info type 1, while the other unit events use type 0.
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, (NrUnitInfoType)1);

		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_SkillUseCheck param = e as EventValue_SkillUseCheck;
		if (param == null) return false;

		if (param.UnitKind == UnitKind) return true;

		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0}의 스킬을 사용 했는지 체크 ", UnitCode);
	}
}
