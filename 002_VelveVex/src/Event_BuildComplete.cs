/*
 * Matches a build-completion report, which carries an owner id and a building kind, against a
 * configured building code and player slot. OnActive turns the code into a kind using the building
 * table for the current battle type. It must therefore run before Verify, because until then the
 * private kind stays 0. Verify maps the slot to an owner id and requires both the kind and the
 * owner to match.
 */
using System;
using BaseTable;
using Simulator;

// 건물 건설이 끝남 EVENT

public class EventValue_BuildComplete : EventTriggerSystem.EventValue
{
	public int BuildingKind;

	public int uid = 1;
	
	public override void SetValue(params object[] values)
	{
		// The owner id comes first and the building kind second, each as a boxed int.
		uid = (int)values[0];
		BuildingKind = (int)values[1];
	}
}


public class Event_BuildComplete : EventTriggerSystem.Event
{
	private int BuildingKind;

	public string Building = string.Empty;

	public int UserNumber = 1;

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
		EventValue_BuildComplete ev = e as EventValue_BuildComplete;
		if (ev == null)
		{
			return false;
		}

		int uid = 1;
		// Slot 1 becomes the local user's UID, slots 2 to 4 become -2 to -4, and any other value
		// keeps 1.
		switch ( UserNumber )
		{
		case 1:
			uid = (int)NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			uid = -2;
			break;
		case 3:
			uid = -3;
			break;
		case 4:
			uid = -4;
			break;
		}

		if ( BuildingKind == ev.BuildingKind && uid == ev.uid )
		{
			return true;
		}

		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0}유저의 {1} 건물 건설이 완료 됐을때", UserNumber, Building);
	}
}
