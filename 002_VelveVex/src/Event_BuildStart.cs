/*
 * Matches a build-start report by building kind alone. OnActive resolves the configured building
 * code into a kind from the PVP or PVE building table, so Verify depends on it having run first.
 */
using System;
using BaseTable;
using Simulator;

// 건물 건설이 시작됨 EVENT

public class EventValue_BuildStart : EventTriggerSystem.EventValue
{
	public int BuildingKind;
	
	public override void SetValue(params object[] values)
	{
		BuildingKind = (int)values[0];
	}
}


public class Event_BuildStart : EventTriggerSystem.Event
{
	private int BuildingKind;

	public string Building = string.Empty;

	public override void OnActive()
	{
		NrBuildingInfoType buildingType;
		// Any battle type other than PVP, including values not listed, falls back to the PVE
		// table.
		switch ( BattleRoomViewer.BattleType )
		{
		case SimBattleRoom.eBattleType.PVE:
			buildingType = NrBuildingInfoType.PVE;
			break;
		case SimBattleRoom.eBattleType.PVP:
			buildingType = NrBuildingInfoType.PVP;
			break;
		default:
			buildingType = NrBuildingInfoType.PVE;
			break;
		}
		BuildingKind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(Building, buildingType);
		
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}
	
	public override bool Verify(EventArgs e)
	{
		EventValue_BuildStart ev = e as EventValue_BuildStart;
		if (ev == null)
		{
			return false;
		}

		// No owner is checked, so a start of the same kind by any player passes.
		if ( BuildingKind == ev.BuildingKind )
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 건물 건설이 시작 됐을때", Building);
	}
}
