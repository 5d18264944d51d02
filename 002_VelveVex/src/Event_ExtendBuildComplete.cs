/*
 * Matches an extension-completion report by building kind and reached level. OnActive must resolve
 * the configured building code to a kind before Verify can match anything. It uses the table for
 * the current battle type, and the PVE table for anything other than PVP.
 */
using System;
using BaseTable;
using Simulator;

// 건물 증축이 끝남 EVENT

public class EventValue_ExtendBuildComplete : EventTriggerSystem.EventValue
{
	public int BuildingKind;

	public int ExtendBuildingLevel;
	
	public override void SetValue(params object[] values)
	{
		// The kind comes first and the level second, both as boxed ints.
		BuildingKind = (int)values[0];
		ExtendBuildingLevel = (int)values[1];
	}
}


public class Event_ExtendBuildComplete : EventTriggerSystem.Event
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
		EventValue_ExtendBuildComplete ev = e as EventValue_ExtendBuildComplete;
		if (ev == null)
		{
			return false;
		}

		// Both values must match exactly, so a configured level of 3 ignores reports for level 2
		// or 4 of the same building.
		if ( BuildingKind == ev.BuildingKind && this.ExtendBuildingLevel == ev.ExtendBuildingLevel )
		{
			return true;
		}

		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0} 건물이 Lv.{1}으로 증축 완료 됐을때", Building, ExtendBuildingLevel);
	}
}
