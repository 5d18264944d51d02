/*
 * Matches an extension-start report by building kind and target level, in the same way as the
 * completion check. OnActive maps the building code to a kind, using the PVP table in PVP battles
 * and the PVE table otherwise. Until it runs, the private kind is 0.
 */
using System;
using BaseTable;
using Simulator;

// 건물 증축이 시작됨 EVENT

public class EventValue_ExtendBuildStart : EventTriggerSystem.EventValue
{
	public int BuildingKind;

	public int ExtendBuildingLevel;
	
	public override void SetValue(params object[] values)
	{
		// Expects the kind at index 0 and the level at index 1; a shorter array throws.
		BuildingKind = (int)values[0];
		ExtendBuildingLevel = (int)values[1];
	}
}


public class Event_ExtendBuildStart : EventTriggerSystem.Event
{
	public int ExtendBuildingLevel;

	private int BuildingKind;

	public string Building = string.Empty;

	public override void OnActive()
	{
		NrBuildingInfoType buildingType;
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
		EventValue_ExtendBuildStart ev = e as EventValue_ExtendBuildStart;
		if (ev == null)
		{
			return false;
		}

		// A report for the right building but another level is rejected, so one event covers one
		// level step.
		if ( BuildingKind == ev.BuildingKind && this.ExtendBuildingLevel == ev.ExtendBuildingLevel )
		{
			return true;
		}

		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0} 건물이 Lv.{1}으로 증축 시작 됐을때", Building, ExtendBuildingLevel);
	}
}
