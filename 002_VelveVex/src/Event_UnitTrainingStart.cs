/*
 * Trigger pair for started unit training: the value carries a kind, OnActive resolves Unit into
 * UnitKind, and Verify returns true for each report of that kind.
 */
using System;
using UnityEngine;

/// <summary>
/// UnitTraining_Start
/// </summary>

public class EventValue_UnitTrainingStart : EventTriggerSystem.EventValue
{
	public int UnitKind;

	public EventValue_UnitTrainingStart()
	{
	}

	/// <summary>
	/// Reads only the first argument, which must be a boxed int; a long or any other numeric type
	/// throws InvalidCastException.
	/// </summary>
	override public void SetValue(params object[] values)
	{
		UnitKind = (int)values[0];
	}
}

public class Event_UnitTrainingStart : EventTriggerSystem.Event
{
	public string Unit = string.Empty;
	private int UnitKind;

	public Event_UnitTrainingStart()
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
		EventValue_UnitTrainingStart param = e as EventValue_UnitTrainingStart;
		if (param == null) return false;
        
		if (UnitKind == param.UnitKind) return true;
		        
		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0} 유닛이 훈련 시작 됐을때", Unit);
	}
}
