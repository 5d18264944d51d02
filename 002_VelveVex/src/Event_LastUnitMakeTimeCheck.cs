/*
 * Passes once a reported play time reaches a threshold while the local player's general list holds
 * fewer units than configured. Each Verify call reads the player from the simulator battle room.
 */
using System;
using BaseTable;
using Simulator;

// 마지막 유닛 제작 이후 유닛이 없음

public class EventValue_LastUnitMakeTimeCheck : EventTriggerSystem.EventValue
{
	public float playtime;

	public override void SetValue(params object[] values)
	{
		playtime = (float)values[0];
	}
}

public class Event_LastUnitMakeTimeCheck : EventTriggerSystem.Event
{
	public float Playtime;

	public int UnitCount;
	
	public override void OnActive()
	{
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}

	public override bool Verify(EventArgs e)
	{
		EventValue_LastUnitMakeTimeCheck ev = e as EventValue_LastUnitMakeTimeCheck;
		if (ev == null)
		{
			return false;
		}

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		// The count is strict: with UnitCount 3, two units pass and three fail.
		if ( ev.playtime >= Playtime && player.GetGeneralFirstAddList().Count < UnitCount )
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}초가 지난 후 유닛 수가 {1} 명 이하일때 ", Playtime, UnitCount);
	}
}
