/*
 * On each reported play time, checks whether the local player still owns too few buildings of a
 * configured code after a time threshold. OnActive resolves the code through the PVP building
 * table. Verify reads the local player's building count from the simulator battle room.
 */
using System;
using BaseTable;
using Simulator;

// 일정 시간이 지난 후 건물 수 체크

public class EventValue_LastBuildingMakeTimeCheck : EventTriggerSystem.EventValue
{
	public float playtime;

	public override void SetValue(params object[] values)
	{
		playtime = (float)values[0];
	}
}

public class Event_LastBuildingMakeTimeCheck : EventTriggerSystem.Event
{
	public float Playtime;

	public int BuildingCount;

	public string BuildingCode = string.Empty;

	private int BuildingKind;

	public override void OnActive()
	{
		BuildingKind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, NrBuildingInfoType.PVP);
		
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}

	public override bool Verify(EventArgs e)
	{
		EventValue_LastBuildingMakeTimeCheck ev = e as EventValue_LastBuildingMakeTimeCheck;
		if (ev == null)
		{
			return false;
		}

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		// Both parts must hold: with Playtime 60 and BuildingCount 2, a report at 65 seconds
		// passes only while the player holds 0 or 1 such buildings.
		if ( ev.playtime >= Playtime && player.GetBuildingCount(BuildingKind) < BuildingCount )
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}초가 지난 후 {1}수가 {2}개 이하일때 ", Playtime, BuildingCode, BuildingCount);
	}
}
