/*
 * Trigger pair for unit production: the value reports the producing side's uid and the unit kind.
 * The event counts matching reports after OnActive resolves UnitCode and resets the counter, and
 * it verifies true on the report that brings the count to exactly UnitNumber.
 */
using System;
using UnityEngine;

/// <summary>
/// Unit_생산
/// </summary>

public class EventValue_UnitCreate : EventTriggerSystem.EventValue
{
	public int uid = 1;
	public int UnitKind;

	public EventValue_UnitCreate()
	{
	}

	override public void SetValue(params object[] values)
	{
		uid = (int)values[0];
		UnitKind = (int)values[1];
	}
}

public class Event_UnitCreate : EventTriggerSystem.Event
{
	public int UserNumber = 1;
	public string UnitCode = string.Empty;
	public int UnitNumber = 1;

	private int UnitKind;
	private int valuenum;

	public Event_UnitCreate()
	{
	}

	override public void OnActive()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, (BaseTable.NrUnitInfoType)0);
		valuenum = 0;

		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_UnitCreate param = e as EventValue_UnitCreate;
		if (param == null) return false;

		int iSide = 1;

		// UserNumber 1 maps to the local user's UID, and 2 to 4 map to the side ids -2 to -4; any
		// other value leaves iSide at 1.
		switch (UserNumber)
		{
			case 1:
				iSide = (int)NrTSingleton<CUser>.Instance.UID;
				break;

			case 2:
				iSide = -2;
				break;

			case 3:
				iSide = -3;
				break;

			case 4:
				iSide = -4;
				break;
		}

		if (UnitKind == param.UnitKind && (int)iSide == param.uid)
		{
			valuenum++;

			// This is equality, not a threshold: with UnitNumber 3, the third matching report
			// returns true and a fourth returns false.
			if (UnitNumber == valuenum) 
				return true;

		}

		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0}유저의 {1} 유닛 {2}마리 생산이 완료 됐을때", UserNumber, UnitCode, UnitNumber );
	}
}
