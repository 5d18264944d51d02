/*
 * Trigger pair for finished unit training: the value carries the trained unit's kind, and the
 * event fires when that kind equals the one OnActive resolves from Unit. No count is kept, so each
 * matching report verifies true. Before OnActive runs, UnitKind is 0 and only a report of kind 0
 * matches.
 */
using System;
using UnityEngine;

/// <summary>
/// Unit_Training_Comple
/// </summary>

public class EventValue_UnitTrainingComplete : EventTriggerSystem.EventValue
{
	public int UnitKind;

	public EventValue_UnitTrainingComplete()
	{
	}

	override public void SetValue(params object[] values)
	{
		UnitKind = (int)values[0];
	}
}

public class Event_UnitTrainingComplete : EventTriggerSystem.Event
{
	public string Unit = string.Empty;

	private int UnitKind;

	public Event_UnitTrainingComplete()
	{
	}

	override public void OnActive()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(Unit, (BaseTable.NrUnitInfoType)0);

		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_UnitTrainingComplete param = e as EventValue_UnitTrainingComplete;
		if (param == null) return false;

		if (UnitKind == param.UnitKind) return true;

		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0} 유닛이 훈련 완료 됐을때", Unit);
	}
}
