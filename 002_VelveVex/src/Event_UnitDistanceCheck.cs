/*
 * Trigger pair for a general nearing a map cell: the value reports a unit's side, kind and cell,
 * and the event fires when that unit is a general within CheckDist cells of (Pos_x, Pos_y). The
 * report's uid is not checked and no count is kept.
 */
using System;
using UnityEngine;

/// <summary>
/// Unit_Distance_Check
/// </summary>

public class EventValue_UnitDistanceCheck : EventTriggerSystem.EventValue
{
	public int uid = 1;
	public int UnitKind;
	public int Pos_X;
	public int Pos_Y;

	public EventValue_UnitDistanceCheck()
	{
	}

	override public void SetValue(params object[] values)
	{
		uid = (int)values[0];
		UnitKind = (int)values[1];
		Pos_X = (int)values[2];
		Pos_Y = (int)values[3];
	}
}

public class Event_UnitDistanceCheck : EventTriggerSystem.Event
{
	public int Pos_x;
	public int Pos_y;
	public int CheckDist = 3;

	public Event_UnitDistanceCheck()
	{
	}

	override public void OnActive()
	{
		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_UnitDistanceCheck param = e as EventValue_UnitDistanceCheck;
		
		if (param == null) return false;

		{
			if (GameDef.IsGeneral(param.UnitKind) == false)
				return false;

			// Cells sit on the X-Z plane and are compared by straight-line distance, strictly
			// below CheckDist: with target (10,10) and CheckDist 3, a general at (12,12) is about
			// 2.83 away and matches, but one at (13,10) is exactly 3 away and does not.
			float Dist = Vector3.Distance(new Vector3(Pos_x, 0, Pos_y),
												new Vector3(param.Pos_X, 0, param.Pos_Y));

			if (Dist < CheckDist) 
				return true;
		}

		return false;
	}

	override public string GetComment()
	{
		return string.Format("장수가 X:{0}, Y:{1} 좌표의 {2} 셀 이내로 들어왔을 때", Pos_x, Pos_y, CheckDist);
	}
}
