/*
 * Trigger pair for unit drops: the value carries the dropped unit's kind, and the event fires when
 * that kind equals the one OnActive resolves from UnitCode.
 */
using System;
using UnityEngine;

/// <summary>
/// Unit_Drop
/// </summary>

public class EventValue_UnitDrop : EventTriggerSystem.EventValue
{
	public int UnitKind;

	public EventValue_UnitDrop()
	{
	}

	override public void SetValue(params object[] values)
	{
		UnitKind = (int)values[0];
	}
}

public class Event_UnitDrop : EventTriggerSystem.Event
{
	public string UnitCode = string.Empty;
	private int UnitKind = -1;

    public Event_UnitDrop()
	{
	}

	override public void OnActive()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, (BaseTable.NrUnitInfoType)0);

		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_UnitDrop param = e as EventValue_UnitDrop;
		if (param == null) return false;
		// A negative UnitKind, as before OnActive runs or when the lookup yields a negative kind,
		// makes every drop report match.
		if (UnitKind < 0)	return true;

        if (UnitKind == param.UnitKind)						 return true;

		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0} 유닛이 드롭 되었을때", UnitCode);
	}
}
