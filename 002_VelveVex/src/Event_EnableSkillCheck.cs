/*
 * Passes when a unit of a configured code reports that its skill can be used. OnActive resolves
 * the code to a kind through the PVP unit table, whatever the battle type. Verify needs that kind
 * to match and the report's CanUseSkill flag to be set.
 */
using System;
using Simulator;
using BaseTable;

// 스킬 드레그 EVENT

public class EventValue_EnableSkillCheck : EventTriggerSystem.EventValue
{
	public int UnitKind;

	public BattleUnit.eState State;
	
	public bool CanUseSkill;
	
	public int uid = 1;
	
	public override void SetValue(params object[] values)
	{
		UnitKind = (int)values[0];
		// The state arrives as a boxed int and is cast to the enum; Verify does not read it.
		State = (BattleUnit.eState)(int)values[1];
		CanUseSkill = (bool)values[2];
	}
}


public class Event_EnableSkillCheck : EventTriggerSystem.Event
{
	private int UnitKind;

	public string UnitCode = string.Empty;

	public override void OnActive()
	{
		UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.PVP);
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}
	
	public override bool Verify(EventArgs e)
	{
		EventValue_EnableSkillCheck ev = e as EventValue_EnableSkillCheck;
		if (ev == null)
		{
			return false;
		}
		
		if ( ev.UnitKind == UnitKind && ev.CanUseSkill )
		{
			return true;
		}
		
		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0}의 스킬이 활성화 되었는지 체크 ", UnitCode);
	}
}
