using System;
using System.Collections.Generic;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	/// <summary>
	/// The players' commands that the simulator hands to the room: items, magic, orders to
	/// units and buildings, and the debug commands.
	/// </summary>
	public partial class SimBattleRoom
	{
		private static readonly List<GameDef.eUnitType> itemTargetTypes = new List<GameDef.eUnitType>
		{
			GameDef.eUnitType.Soldier, GameDef.eUnitType.General, GameDef.eUnitType.Mechanic, GameDef.eUnitType.Building,
		};

		//------------------------------------------------------------
		// Items and magic
		//------------------------------------------------------------
		/// <summary>
		/// A player uses an item at (x, y): the item must be ready (count and cool time); it then
		/// hits the enemies within its range, a flat power (type 1) or a share of their hp (type 2).
		/// </summary>
		public void UseItem(float x, float y, int kind, int level, bool isSupported, long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			ItemWorker worker = player.get_itemworker();
			if (worker == null)
			{
				return;
			}
			ItemWorkerObject item = worker.get_object(kind, level, isSupported);
			if (item == null || !worker.can_use_item(item, elapsedTime))
			{
				return;
			}
			ApplyItem(player, item.iteminfo, x, y);
			player.OnItemUsed(item, elapsedTime);
			simBattleViewer.SendItemUse(uid, kind, level, isSupported);
		}

		/// <summary>An item effect that no inventory pays for (quests, scripts).</summary>
		public void UseItemWithoutRealItem(float x, float y, int kind, int level, long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			NrItemInfo info = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);
			if (player == null || info == null)
			{
				return;
			}
			ApplyItem(player, info, x, y);
		}

		private void ApplyItem(BattlePlayer player, NrItemInfo info, float x, float y)
		{
			if (info == null)
			{
				return;
			}
			List<BattleUnit> targets = GetEnemyUnitList(player.teamID, itemTargetTypes, x, y, info.RANGE);
			for (int i = 0; i < targets.Count; ++i)
			{
				int damage = 0;
				if (info.ATTACKTYPE == 2)
				{
					damage = (int)SyncData.Round3((double)targets[i].MaxHP * (double)info.ATTACKPOWER / 100.0);
				}
				else if (info.ATTACKTYPE == 1)
				{
					damage = (int)info.ATTACKPOWER;
				}
				if (damage > 0)
				{
					targets[i].DamagedByItem(damage);
				}
			}
		}

		/// <summary>A general casts his active magic number magicNum at (x, y) or at a unit.</summary>
		public void UseMagic(int unitID, int magicNum, float magicPosX, float magicPosY, int targetID)
		{
			BattleUnit unit = GetUnit(unitID);
			if (GameDef.IsTargetDead(unit) || magicNum < 0 || magicNum >= unit.magics.Count)
			{
				return;
			}
			unit.magics[magicNum].UseActiveMagic(new Vector2d(magicPosX, magicPosY), targetID >= 0 ? GetUnit(targetID) : null);
		}

		public void UseSmartPing(long uid, int type, float x, float y)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			simBattleViewer.ShowSmartPing(player.teamID, uid, type, x, y);
			for (int i = 0; i < playerList.Count; ++i)
			{
				BattlePlayer ally = playerList[i];
				if (ally != player && ally.teamID == player.teamID && ally.cpuMode && ally.cpuUseSmartPing)
				{
					ally.SmartPingCommand(x, y);
				}
			}
		}

		/// <summary>A general calls his soldiers back to him.</summary>
		public void UseCall(int unitID)
		{
			BattleUnit general = GetUnit(unitID);
			if (GameDef.IsTargetDead(general))
			{
				return;
			}
			List<BattleUnit> list = GetUserUnitList(general.UID);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].hostTarget == general && !GameDef.IsTargetDead(list[i]))
				{
					list[i].FollowGeneral(general, false, true);
				}
			}
		}

		//------------------------------------------------------------
		// Buildings: production, research, removal
		//------------------------------------------------------------
		public void UpgradeStart(int buildingID, int techkind)
		{
			BattleUnit building = GetUnit(buildingID);
			if (GameDef.IsTargetDead(building))
			{
				return;
			}
			building.CurPlayer.UpgradeStart(buildingID, techkind);
		}

		/// <summary>Research that needs more than its table row: nothing special is asked of it here.</summary>
		public bool TechSpecialCheck(int techkind, long uid)
		{
			return GetPlayer(uid) != null;
		}

		public void AddWaitUnit(long buildingID, int unitkind, int unitcount, long hostID)
		{
			BattleUnit building = GetUnit((short)buildingID);
			if (!GameDef.IsTargetDead(building))
			{
				building.AddWaitUnit(unitkind, unitcount, hostID);
			}
		}

		public void RemoveWaitUnit(long buildingID, int index, int unitcount)
		{
			BattleUnit building = GetUnit((short)buildingID);
			if (!GameDef.IsTargetDead(building))
			{
				building.RemoveWaitUnit(index, unitcount, true);
			}
		}

		/// <summary>A building still being built is given up: it goes, and its cost comes back.</summary>
		public void BuildCancel(short buildingID)
		{
			BattleUnit building = GetUnit(buildingID);
			if (GameDef.IsTargetDead(building) || !building.IsBuild)
			{
				return;
			}
			NrPvpUnitBasicInfo info = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(building.Kind);
			if (info != null)
			{
				building.CurPlayer.AddAmount(info.m_i32TotalCost);
			}
			building.RemoveUnit();
		}

		public void TechCancel(short buildingID, int techkind)
		{
			BattleUnit building = GetUnit(buildingID);
			if (!GameDef.IsTargetDead(building))
			{
				building.CurPlayer.UpgradeCancel(buildingID, techkind);
			}
		}

		/// <summary>The player takes his building down (after its removal time).</summary>
		public void BuildRemove(SimMsgBuildRemove info)
		{
			BattleUnit building = GetUnit((short)info.buildingID);
			if (!GameDef.IsTargetDead(building))
			{
				building.SetRemoveCompleteFrame(info.iCompleteFrame);
				building.removeTime = (double)(info.iCompleteFrame - simFrame) / GameDef.SIMULATOR_FPS;
				building.SetRemoveState(true);
			}
		}

		public void BuildRemoveCancel(SimMsgBuildRemove info)
		{
			BattleUnit building = GetUnit((short)info.buildingID);
			if (!GameDef.IsTargetDead(building))
			{
				building.SetRemoveCompleteFrame(0);
				building.removeTime = -1;
				building.SetRemoveState(false);
			}
		}

		/// <summary>The soldiers out of a camp go to attack.</summary>
		public void CampAttackOrder(int unitID)
		{
			BattleUnit camp = GetUnit(unitID);
			if (GameDef.IsTargetDead(camp))
			{
				return;
			}
			List<BattleUnit> list = GetUserUnitList(camp.UID);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].campID == camp.ID && !GameDef.IsTargetDead(list[i]))
				{
					list[i].Target = FindEnemy(list[i], true);
				}
			}
		}

		/// <summary>The share (percent) of a unit kind among the soldiers a general makes.</summary>
		public void GeneralUnitProbability(long ownerID, int generalkind, int unitKind, short rate)
		{
			BattlePlayer player = GetPlayer(ownerID);
			if (player == null)
			{
				return;
			}
			player.Add_GeneralUnit_Probability(generalkind);
			Dictionary<int, double> prob;
			if (player.GeneralUnit_Probability.TryGetValue(generalkind, out prob))
			{
				prob[unitKind] = rate;
			}
		}

		/// <summary>The building standing at (x, y) of the kind goes over to the player changeID.</summary>
		public void MsgChangeBuildingTeam(long ownerID, long changeID, int kind, int x, int y)
		{
			BattleUnit building = GetBuildingPos(x, y);
			if (GameDef.IsTargetDead(building) || building.Kind != kind || GetPlayer(changeID) == null)
			{
				return;
			}
			building.ChangePlayer(changeID);
		}

		/// <summary>All the units of ownerID go over to the player changeID.</summary>
		public void MsgChangeUnitTeam(long ownerID, long changeID)
		{
			if (GetPlayer(ownerID) == null || GetPlayer(changeID) == null)
			{
				return;
			}
			var list = new List<BattleUnit>(GetUserUnitList(ownerID));
			for (int i = 0; i < list.Count; ++i)
			{
				if (!GameDef.IsTargetDead(list[i]))
				{
					list[i].ChangePlayer(changeID);
				}
			}
		}

		//------------------------------------------------------------
		// Drop limit and gauges
		//------------------------------------------------------------
		public void UnitDropRefill(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
			{
				player.RefillDropLimit();
			}
		}

		public void DropLimitCharge(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
			{
				player.DropLimitCharge();
			}
		}

		/// <summary>A unit of the player died: his anger gauge grows by its space.</summary>
		public void AddAngerGauge(long uid, int space)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
			{
				player.AddAngerGuage(space);
			}
		}

		public void AddRefillGauge(long uid, int space)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
			{
				player.AddRefillGuage(space);
			}
		}

		//------------------------------------------------------------
		// Orders to units
		//------------------------------------------------------------
		public void SetBattleAngle(int unitID, float angle)
		{
			BattleUnit unit = GetUnit(unitID);
			if (!GameDef.IsTargetDead(unit))
			{
				unit.SetAngle(angle);
			}
		}

		public void UnitTargeting(int unitID, int selUnitID, float x, float y)
		{
			BattleUnit unit = GetUnit(unitID);
			if (!GameDef.IsTargetDead(unit))
			{
				unit.UnitTargeting(selUnitID, x, y);
			}
		}

		/// <summary>The defence turns its attention (aggro) to the unit id of the player.</summary>
		public void AddAggro(long uid, short id, int aggroCnt)
		{
			BattleUnit target = GetUnit(id);
			if (GameDef.IsTargetDead(target))
			{
				return;
			}
			List<BattleUnit> enemies = GetEnemyUnitList(target.TeamID);
			for (int i = 0; i < enemies.Count; ++i)
			{
				if (!GameDef.IsTargetDead(enemies[i]))
				{
					enemies[i].addAggro(uid, aggroCnt);
				}
			}
			simBattleViewer.ShowAggro(id);
		}

		/// <summary>Sets the hp of the player's buildings of a kind.</summary>
		public void msgSetBuildingHP(long uid, int kind, int hp)
		{
			List<BattleUnit> list = GetUserUnitList(uid);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].Kind == kind && !GameDef.IsTargetDead(list[i]))
				{
					list[i].HP = hp > list[i].MaxHP ? list[i].MaxHP : hp;
				}
			}
		}

		private List<BattleUnit> PickUnits(long uid, List<int> unittypes, float x, float y, float range, string unitName)
		{
			var result = new List<BattleUnit>();
			var center = new Vector3d(x, 0, y);
			List<BattleUnit> list = uid == 0 ? GetAllUnitList() : GetUserUnitList(uid);
			for (int i = 0; i < list.Count; ++i)
			{
				BattleUnit u = list[i];
				if (GameDef.IsTargetDead(u))
				{
					continue;
				}
				if (unittypes != null && unittypes.Count > 0 && !unittypes.Contains((int)u.UnitType))
				{
					continue;
				}
				if (!string.IsNullOrEmpty(unitName) && u.Info.Code != unitName)
				{
					continue;
				}
				if (range > 0 && NkArithmeticD.Distance2DFromVec3(u.CenterPos, center) > range)
				{
					continue;
				}
				result.Add(u);
			}
			return result;
		}

		/// <summary>Kills the player's units of the types within range (tutorial scripts); without isDieShow they just vanish.</summary>
		public void UnitKill(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isDieShow)
		{
			List<BattleUnit> list = PickUnits(uid, unittypes, x, y, range, unitName);
			for (int i = 0; i < list.Count; ++i)
			{
				if (isDieShow)
				{
					SetDieUnit(list[i]);
				}
				else
				{
					list[i].RemoveUnit();
				}
			}
		}

		public void SetSuperUnit(long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isSuperUnit)
		{
			List<BattleUnit> list = PickUnits(uid, unittypes, x, y, range, unitName);
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].IsSuperUnit = isSuperUnit;
			}
		}

		private List<BattleUnit> DescriptionUnits(int unitID, bool all)
		{
			var result = new List<BattleUnit>();
			List<BattleUnit> list = GetAllUnitList();
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].IsQuestDescriptionUnit && !GameDef.IsTargetDead(list[i]) && (all || list[i].ID == unitID))
				{
					result.Add(list[i]);
				}
			}
			return result;
		}

		/// <summary>The tutorial's show units are done: they become ordinary units.</summary>
		public void DescriptionEnd(int descriptionUnitID, bool allUnitEnd)
		{
			List<BattleUnit> list = DescriptionUnits(descriptionUnitID, allUnitEnd);
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].IsQuestDescriptionUnit = false;
			}
		}

		public void UnitAnimation(int descriptionUnitID, int aniState, bool allUnitEnd)
		{
			List<BattleUnit> list = DescriptionUnits(descriptionUnitID, allUnitEnd);
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].simViewer.PlayAnimation(aniState);
			}
		}

		public void UnitLookAt(int descriptionUnitID, float angle, bool allUnitLookAt)
		{
			List<BattleUnit> list = DescriptionUnits(descriptionUnitID, allUnitLookAt);
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].SetAngle(angle);
			}
		}

		/// <summary>Moves the show units to the point; with all of them, each keeps its offset (distanceX, distanceY) in a row.</summary>
		public void UnitMoveTo(int unitID, int pointX, int pointY, float speed, bool allUnitMove, int distanceX, int distanceY)
		{
			List<BattleUnit> list = DescriptionUnits(unitID, allUnitMove);
			for (int i = 0; i < list.Count; ++i)
			{
				var pos = new Vector3d(pointX + distanceX * i, 0, pointY + distanceY * i);
				if (speed > 0)
				{
					list[i].StatusChange_MoveSpeed(speed);
				}
				list[i].MoveTo(pos, true);
			}
		}

		public void UnitStop(int unitID, bool allUnitMove)
		{
			List<BattleUnit> list = DescriptionUnits(unitID, allUnitMove);
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].Stop();
			}
		}

		//------------------------------------------------------------
		// Debug commands
		//------------------------------------------------------------
		// The viewer keeps three saved stretches of a performance run (its DbgSaveMAX).
		private const int DbgPerformanceSaves = 3;
		private int dbgPerformanceTime;
		private int dbgPerformanceCnt;
		private double dbgPerformanceStart;

		/// <summary>Starts a performance run of testTime seconds from now.</summary>
		public void DbgPerformance(int testTime)
		{
			dbgPerformanceTime = testTime;
			dbgPerformanceCnt = 0;
			dbgPerformanceStart = elapsedTime;
			simBattleViewer.DbgInitPerformance(testTime);
		}

		/// <summary>
		/// Each second of a performance run the viewer takes a sample; after each third of the run
		/// it saves that stretch, and at the run's end it shows the records.
		/// </summary>
		private void UpdateDbgPerformance()
		{
			if (dbgPerformanceCnt >= dbgPerformanceTime || elapsedTime < dbgPerformanceStart + dbgPerformanceCnt + 1)
			{
				return;
			}
			simBattleViewer.DbgCheckPerformance();
			++dbgPerformanceCnt;
			if (dbgPerformanceCnt * DbgPerformanceSaves / dbgPerformanceTime > (dbgPerformanceCnt - 1) * DbgPerformanceSaves / dbgPerformanceTime)
			{
				simBattleViewer.DbgSavePerformance(dbgPerformanceCnt);
			}
			if (dbgPerformanceCnt == dbgPerformanceTime)
			{
				simBattleViewer.DbgEndPerformance();
			}
		}

		public void DbgDefeat(long uid)
		{
			PlayerDefeat(uid);
		}

		public void DbgMoney()
		{
			for (int i = 0; i < playerList.Count; ++i)
			{
				playerList[i].AddAmount(10000);
			}
		}

		/// <summary>Destroys every building that is not the player's.</summary>
		public void DbgKillOtherBuildingAll(long uid)
		{
			var list = new List<BattleUnit>(GetAllUnitList());
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].UID != uid && list[i].UnitType == GameDef.eUnitType.Building && !GameDef.IsResourceObject(list[i].Kind))
				{
					list[i].HP = 0;
					list[i].Die(GetPlayer(uid));
				}
			}
		}

		/// <summary>The usemap's players are placed; every player starts with the map's values.</summary>
		public void InitBattleRoomForUsemap()
		{
			for (int i = 0; i < playerList.Count; ++i)
			{
				if (playerList[i].usemapValues == null)
				{
					playerList[i].usemapValues = new int[50];
				}
			}
		}
	}
}
