/*
 * Reacts to a building-destroyed report that carries grid coordinates and a building kind.
 * OnActive resolves the configured building code to a kind. Verify then requires the kind to match
 * and, when both configured coordinates are non-negative, the exact cell as well.
 */
using System;
using BaseTable;
using Simulator;

// 건물 파괴 EVENT

public class EventValue_BuildingDestroyed : EventTriggerSystem.EventValue
{
	public int X;

	public int Y;
	
	public int BuildingKind;
	
	public override void SetValue(params object[] values)
	{
		X = (int)values[0];
		Y = (int)values[1];
		BuildingKind = (int)values[2];
	}
}


public class Event_BuildingDestroyed : EventTriggerSystem.Event
{
	private int BuildingKind;

	/// <summary>
	/// The default of -1 leaves the position unchecked, and setting either coordinate negative has
	/// the same effect.
	/// </summary>
	public int X = -1;
	
	public int Y = -1;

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
		EventValue_BuildingDestroyed ev = e as EventValue_BuildingDestroyed;
		if (ev == null)
		{
			return false;
		}

		if ( BuildingKind == ev.BuildingKind )
		{
			// 건물 X,Y 가 입력안되거나, 같은 건물이 제거 된거면
			if ( X >= 0 && Y >= 0 )
			{
				// Only an exact cell matches: with X 5 and Y 7 configured, a report at (5,8)
				// fails.
				if ( X != ev.X || Y != ev.Y )
				{
					return false;
				}
			}
			
			
			return true;
		}

		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0} 건물이 파괴 되었을때", Building);
	}
}
