/*
 * Passes when a building of a configured kind drops to or below a percentage of its maximum HP.
 * OnActive resolves the kind and reads the max HP for the configured Level from the building
 * table. Verify turns each reported HP into a percentage of that max and can limit matches to
 * cells near configured coordinates.
 */
using System;
using BaseTable;
using Simulator;

// 건물 체력 EVENT

public class EventValue_BuildingHp : EventTriggerSystem.EventValue
{
	public int X;

	public int Y;
	
	public int BuildingKind;

	public int HP;
	
	public override void SetValue(params object[] values)
	{
		X = (int)values[0];
		Y = (int)values[1];
		BuildingKind = (int)values[2];
		HP = (int)values[3];
	}
}


public class Event_BuildingHp : EventTriggerSystem.Event
{
	public int Percent;

	private int BuildingKind;
	
	/// <summary>
	/// Set only when the table returns info for this kind and Level; otherwise it stays 0.
	/// </summary>
	private int maxhp;

	public int X = -1;
	
	public int Y = -1;

	public string Building = string.Empty;

	public int Level = 1;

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
		
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(BuildingKind, Level, buildingType);
		
		if ( buildingInfo != null )
		{
			maxhp = buildingInfo.HP;
		}
		
		
		
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}
	
	public override bool Verify(EventArgs e)
	{
		EventValue_BuildingHp ev = e as EventValue_BuildingHp;
		if (ev == null)
		{
			return false;
		}

		if ( BuildingKind == ev.BuildingKind )
		{
			// With no coordinates set, a report for the kind at any cell passes on to the HP check.
			if ( X >= 0 && Y >= 0 )
			{
				int xCheck = ( ev.X - X );
				int yCheck = ( ev.Y - Y );

				// Allows up to two cells of offset on each axis: with X 10, a report at 12 passes
				// and one at 13 fails.
				if ( xCheck > 2 || xCheck < -2 || yCheck > 2 || yCheck < -2 )
				{
					return false;
				}
			}

			// With max HP 200 and a reported HP of 50 this gives 25, which passes for Percent 30
			// and fails for Percent 20.
			float curPercent = (float)ev.HP / (float)maxhp * 100f;

			if ( Percent < curPercent )
			{
				return false;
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
