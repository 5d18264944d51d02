/*
 * Trigger pair for kills. In the default mode the event counts reports whose kind matches the kind
 * resolved from UnitName, and OnActive resets that count. With isAllGeneralDeadCheck set, it
 * ignores the report's kind and instead asks the battle room for the local user's player, then
 * checks how many generals remain.
 */
using System;
using Simulator;
using UnityEngine;

/// <summary>
/// Unit_Killing
/// </summary>

public class EventValue_UnitKilling : EventTriggerSystem.EventValue
{
	public int UnitKind;

	public EventValue_UnitKilling()
	{
	}

	override public void SetValue(params object[] values)
	{
		UnitKind = (int)values[0];
	}
}

public class Event_UnitKilling : EventTriggerSystem.Event
{
	public string UnitName = string.Empty;
	public int KillingCount;

	public bool isAllGeneralDeadCheck = false;
	int _KilledCount = 0;

    private int _UnitKind;

    public Event_UnitKilling()
	{
	}

	override public void OnActive()
	{
        _UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitName, (BaseTable.NrUnitInfoType)0);
		_KilledCount = 0;

		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_UnitKilling param = e as EventValue_UnitKilling;

		if (param == null) return false;

		if (this.isAllGeneralDeadCheck == false)
		{
            if (this._UnitKind == param.UnitKind)
            {
                _KilledCount++;
                // This is a threshold, not equality: once the count reaches KillingCount, every
                // later matching kill also returns true. A KillingCount of zero or less fires on
                // the first match.
                if (this.KillingCount <= _KilledCount) return true;
            }
		}
		else
		{
			//장수가 죽는거 체크
			BattlePlayer bp = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			
			// Fires when the local player has one general left or none.
			if (bp.GetGeneralCount() <= 1)
			{
				return true;
			}
		}

		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0} 유닛 {1}마리를 죽였을 때", UnitName, KillingCount.ToString());
	}
}
