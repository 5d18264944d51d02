/*
 * Trigger action that uses an item at grid cell X, Y when the event system starts it. OnActive
 * turns ItemCode into ItemKind. Init then handles item kind 100 locally: it damages enemy units
 * around a matching quest building and plays an effect there. Every other kind goes to the battle
 * room as a spell, either directly or as a simulator sync message. Execute returns false and
 * IsNext returns true, so the action finishes as soon as Init has run.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulator;

public class Action_UseItem : EventTriggerSystem.Action {
	public int X = 0;
	public int Y = 0;
	public string ItemCode = string.Empty;
	public int Level = 1;

	/// <summary>
	/// Filled from ItemCode in OnActive; Init treats -1 as an unknown code and stops.
	/// </summary>
	int ItemKind = 0;
	
	public override void OnActive(){
		ItemKind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(ItemCode);
	}
	
	public override void Init(){
		if(ItemKind == -1){
			NDebug.LogError("Wrong ItemCode!");
			return;
		}
		
		// 보호의 돌
		if (ItemKind == 100)
		{
			Simulator.BattlePlayer player =  SimBattleStage.battleRoom.GetPlayer(-1);

			Simulator.BattleUnit building = GetBuilding(17, X, Y);
			if (building == null)
			{
				Debug.LogError("Error! null building");
				return;
			}
			
			BattleTeam team = SimBattleStage.battleRoom.GetTeam(player.teamID);
			// Built for kind 100 so its iteminfo supplies RANGE, ATTACKTYPE and ATTACKPOWER below.
			Simulator.ItemWorkerObject iwo = new Simulator.ItemWorkerObject(100, 1, 1, true);
			int teamid = team.ID;
			List<GameDef.eUnitType> unittypes = new List<GameDef.eUnitType>();
			unittypes.Add(GameDef.eUnitType.GENERAL);
			unittypes.Add(GameDef.eUnitType.SOLDIER);
			unittypes.Add(GameDef.eUnitType.SIEGE);
			// Targets are enemies of the player's team, of the three listed unit types, lying
			// within the item's RANGE of the building centre.
			List<Simulator.BattleUnit> trgunitlist = GetEnemyUnitList(teamid, unittypes, (float)building.CenterPos.x, (float)building.CenterPos.z, iwo.iteminfo.RANGE);
			// With no target the method returns before the effect below, so nothing is shown.
			if (trgunitlist.Count <= 0)
				return;
			
			for (int i = 0; i < trgunitlist.Count; i++)
			{
				int damage = 0;
				// ATTACKTYPE 2 deals a share of each target's MaxHP: MaxHP 2000 with ATTACKPOWER
				// 25 gives 2000 * 25 / 100 = 500. Type 1 deals a flat ATTACKPOWER, and any other
				// type leaves damage at 0.
				if (iwo.iteminfo.ATTACKTYPE == 2)
				{
					damage = (int)(trgunitlist[i].MaxHP * iwo.iteminfo.ATTACKPOWER / 100.0);
				}
				else if (iwo.iteminfo.ATTACKTYPE == 1)
				{
					damage = (int)iwo.iteminfo.ATTACKPOWER;
				}

				trgunitlist[i].DamagedByItem(damage);
			}
			
			building.simViewer.ShowLookDmAttackEffect("Prefabs/Effects/eff_item_guardstone", "Etc/sfx_item_defendersstone",
				building.CenterPos, 1, 5, -1);
		}
		else
		{
			// Outside simulator integration the spell goes straight to the battle room. Otherwise
			// it is queued for the simulator two frames ahead under the current user's UID.
			if (!GlobalFunc.IsSimulatorIntegration())
			{
				NrTSingleton<BattleRoom>.Instance.UseSpell(X, Y, ItemKind, Level);
			}
			else
			{
				SimMsgUseItemWithoutRealItem iuimsg = new SimMsgUseItemWithoutRealItem
					(SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, X, Y, ItemKind, Level);
				SimBattleStage.simulator.EnqueSyncMessage(iuimsg);
			}
		}
	}

	public override bool Execute(){
		return false;
	}
	
	public override bool IsNext(){
		return true;
	}
	
	public override string GetComment() {
		return string.Format(" X : {0}, Y : {1} 좌표에 {2} 아이템을 사용한다", X, Y, ItemCode);	
	}
	
	private List<Simulator.BattleUnit> GetEnemyUnitList(int teamID, List<GameDef.eUnitType> unittypes, float x, float z, float range)
	{
		Vector3 checkPoint = new Vector3(x, 0, z);
		List<Simulator.BattleUnit> result = new List<Simulator.BattleUnit >();
		List<Simulator.BattleUnit> battleunitlist = SimBattleStage.battleRoom.GetEnemyUnitList(teamID);
		for (int i = 0; i < battleunitlist.Count; ++i)
		{
			Simulator.BattleUnit u = battleunitlist[i];
            // Units of these two kinds and dead units are never targets; a unit is kept when its
            // distance is at most range.
            if (u.Kind == 1023 || u.Kind == 1053)
                continue;
			if (u.Dead == true) continue;
			float tempDistance = NkArithmeticF.Distance2DFromVec3(checkPoint, u.CenterPos);
			if (range < tempDistance) continue;
			
			// A unit is added once for each entry of unittypes equal to its type; the three
			// distinct types passed from Init add it at most once.
			for (int j = 0; j < unittypes.Count; j++)
			{
				GameDef.eUnitType ut = unittypes[j];
				if (u.UnitType != ut) continue;
				
				result.Add(u);
			}
		}
		return result;
	}

	Simulator.BattleUnit GetBuilding(int _kind, int _x, int _y)
	{
		for (int i = 0 ; i < SimBattleStage.battleRoom.Siege_quest_buildings.Count ; ++i )
		{
			Simulator.BattleUnit building = SimBattleStage.battleRoom.Siege_quest_buildings[i];
			// Positions are truncated to int before subtracting. A building matches only when its
			// kind equals _kind and both differences lie in -1..1: a building at x 10.7, z 5.2
			// matches X 11, Y 4 (dx -1, dy 1). The first match in list order is returned, or null
			// if none matches.
			int dx = (int)building.Pos.x - _x ;
			int dy = (int)building.Pos.z - _y ;
			
			if ( building.Kind == _kind )
				if ( dx < 2 && dx > -2 )
					if ( dy < 2 && dy > -2 )
						return building;
		}
		return null;
	}
}
