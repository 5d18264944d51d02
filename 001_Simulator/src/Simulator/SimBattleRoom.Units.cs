using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
	/// <summary>
	/// The units of the room: making them (drops, spawns, linked soldiers), finding them, and
	/// the camps, warp portals and buildings that hold places on the map.
	/// </summary>
	public partial class SimBattleRoom
	{
		/// <summary>Ids are handed out in order from 1, so they are the same on every peer.</summary>
		private short NewUnitID()
		{
			++lastUnitID;
			if (lastUnitID <= 0)
			{
				lastUnitID = 1;
			}
			return lastUnitID;
		}

		private ISimUnitViewer NewUnitViewer()
		{
			return unitViewerCtor != null ? unitViewerCtor.Invoke() : null;
		}

		/// <summary>Puts a made unit in the room's lists and builds it (viewer, agent, AI).</summary>
		private void RegisterUnit(BattleUnit unit, ISimUnitViewer viewer)
		{
			unitList.Add(unit);
			unit.Create(viewer != null ? viewer : NewUnitViewer());
		}

		public BattleUnit CreateUnit(long uid, int kind, int level, double x, double z)
		{
			return CreateUnit(uid, kind, level, x, z, false, null);
		}

		public BattleUnit CreateUnit(long uid, int kind, int level, double x, double z, bool isQuestDescriptionUnit)
		{
			return CreateUnit(uid, kind, level, x, z, isQuestDescriptionUnit, null);
		}

		/// <summary>Makes a unit of the player at (x, z); null when the player or the unit's row is missing.</summary>
		public BattleUnit CreateUnit(long uid, int kind, int level, double x, double z, bool isQuestDescriptionUnit, string[] param)
		{
			return CreateUnit(NewUnitViewer(), uid, kind, 0, level, x, z, isQuestDescriptionUnit, param);
		}

		private BattleUnit CreateUnit(ISimUnitViewer viewer, long uid, int kind, int subkind, int level, double x, double z,
			bool isQuestDescriptionUnit, string[] param)
		{
			if (GetPlayer(uid) == null)
			{
				MPLOG.LogError("CreateUnit: no player {0} (kind {1})", uid, kind);
				return null;
			}
			var unit = new BattleUnit(this, NewUnitID(), uid, kind, subkind, x, z, level, param);
			if (unit.Info == null)
			{
				return null;
			}
			unit.IsQuestDescriptionUnit = isQuestDescriptionUnit;
			RegisterUnit(unit, viewer);
			return unit;
		}

		public BattleUnit CreateLinkSoldier(long uid, int kind, int level, double x, double z, BattleUnit parent)
		{
			return CreateLinkSoldier(uid, kind, level, x, z, parent, null);
		}

		/// <summary>A soldier bound to a building (the archers on a tower, the worker of a farm).</summary>
		public BattleUnit CreateLinkSoldier(long uid, int kind, int level, double x, double z, BattleUnit parent, string[] param)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
			{
				return null;
			}
			var unit = new BattleUnit(this, NewUnitID(), 0, player.teamID, uid, kind, 0, x, z, level, 0, 0, -1, 0, false, parent);
			if (unit.Info == null)
			{
				return null;
			}
			RegisterUnit(unit, NewUnitViewer());
			return unit;
		}

		/// <summary>
		/// A player drops a unit of his reserve at (x, y): the reserve gives one up, then the unit
		/// is made. Dropping the first unit starts a siege battle.
		/// </summary>
		public BattleUnit DeploySoldier(ISimUnitViewer viewer, long uid, int iReserveType, int kind, float x, float y)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
			{
				return null;
			}
			var reserveType = (GameDef.eReserveUnitType)iReserveType;
			int level = player.GetUnitLevel(kind);

			BEACON_UNIT_INFO beaconInfo = null;
			if (reserveType == GameDef.eReserveUnitType.RUT_BEACON_ATTACKER || reserveType == GameDef.eReserveUnitType.RUT_BEACON_DEFENDER)
			{
				if (!player.DelReservedBeaconUnit(kind, ref beaconInfo))
				{
					simBattleViewer.BuildDropFail(new Vector3d(x, 0, y));
					return null;
				}
				level = beaconInfo.i32UnitLevel;
			}
			else if (!player.DelReservedUnit(reserveType, kind))
			{
				simBattleViewer.BuildDropFail(new Vector3d(x, 0, y));
				return null;
			}

			BattleUnit unit = CreateUnit(viewer, uid, kind, 0, level, x, y, false, null);
			if (unit == null)
			{
				return null;
			}
			player.AddDeployUnitCount(kind);
			OnUnitDropped();
			return unit;
		}

		/// <summary>A quest drop: the unit comes from the quest reserve.</summary>
		public BattleUnit DeployQuestSoldier(ISimUnitViewer viewer, long uid, int kind, float x, float y, bool isChangeDropLimit, bool isDropUnit)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
			{
				return null;
			}
			if (isDropUnit && !player.DelReservedQuestUnit(kind, isChangeDropLimit))
			{
				simBattleViewer.BuildDropFail(new Vector3d(x, 0, y));
				return null;
			}
			BattleUnit unit = CreateUnit(viewer, uid, kind, 0, player.GetUnitLevel(kind), x, y, false, null);
			if (unit != null)
			{
				OnUnitDropped();
			}
			return unit;
		}

		/// <summary>
		/// A soldier comes out of a defence camp or a beacon (campID): the deployer picks the
		/// kind from the defence's reserve, and the soldier belongs to that camp.
		/// </summary>
		public BattleUnit ReserveDeploySoldier(long uid, int x, int z, short campID)
		{
			BattlePlayer player = GetPlayer(uid);
			BattleUnit camp = GetUnit(campID);
			if (player == null || camp == null)
			{
				return null;
			}
			int kind;
			int level;
			if (camp.Kind == GameDef.KIND_BEACON)
			{
				kind = player.GetOneReservedBeaconUnitKind(simRandom);
				BEACON_UNIT_INFO beaconInfo = null;
				if (kind <= 0 || !player.DelReservedBeaconUnit(kind, ref beaconInfo))
				{
					return null;
				}
				level = beaconInfo.i32UnitLevel;
			}
			else
			{
				kind = player.GetOneResevedUnitKind(campID);
				if (kind <= 0)
				{
					return null;
				}
				level = player.GetUnitLevel(kind);
			}
			var unit = new BattleUnit(this, NewUnitID(), 0, player.teamID, uid, kind, 0, x, z, level, 0, 0, campID, 0, false, null);
			if (unit.Info == null)
			{
				return null;
			}
			RegisterUnit(unit, NewUnitViewer());
			return unit;
		}

		public BattleUnit CreateSoldierWithDeploy(long uid, int kind, int level, float x, float y)
		{
			BattleUnit unit = CreateUnit(uid, kind, level, x, y);
			if (unit != null)
			{
				AddUnitSpace(uid, kind);
				OnUnitDropped();
			}
			return unit;
		}

		public BattleUnit CreateQuestDescriptionSoldier(long uid, int kind, int level, float x, float y, float angle)
		{
			BattleUnit unit = CreateUnit(uid, kind, level, x, y, true);
			if (unit != null)
			{
				unit.SetAngle(angle);
			}
			return unit;
		}

		public BattleUnit CreateUnitForUseMap(long uid, int kind, int subkind, int level, UsemapLocation location, double range, string[] param)
		{
			double x = location.center.x;
			double z = location.center.z;
			if (range > 0)
			{
				x += simRandom.Range(-range, range);
				z += simRandom.Range(-range, range);
			}
			return CreateUnit(NewUnitViewer(), uid, kind, subkind, level, x, z, false, param);
		}

		public BattleUnit CreateUnitForUseMap(long uid, int kind, int subkind, int level, double x, double z, string[] param)
		{
			return CreateUnit(NewUnitViewer(), uid, kind, subkind, level, x, z, false, param);
		}

		/// <summary>A unit placed by the map's setting, drawn at its scale (1 is normal size).</summary>
		public BattleUnit CreateUnitUsemapSetting(long uid, int kind, int subkind, int level, double x, double z, float scale, string[] param)
		{
			BattleUnit unit = CreateUnit(NewUnitViewer(), uid, kind, subkind, level, x, z, false, param);
			if (unit != null && scale != 1f)
			{
				unit.StatusChange_Scale(scale);
			}
			return unit;
		}

		private void OnUnitDropped()
		{
			isFirstUnitDrop = true;
			if (!isBattleRun && BattleType == eBattleType.SIEGE)
			{
				StartBattle();
			}
		}

		/// <summary>
		/// A unit is gone for good: it leaves the room's lists at the end of the frame (its
		/// player and its agent were let go by the unit itself).
		/// </summary>
		public void RemoveUnit(BattleUnit unit)
		{
			unitList.Remove(unit);
		}

		/// <summary>Kills a unit at once, with nobody credited.</summary>
		public void SetDieUnit(BattleUnit unit)
		{
			if (unit == null || unit.Dead)
			{
				return;
			}
			unit.HP = 0;
			unit.Die();
		}

		public void ChangeTeamApply(BattleUnit unit, long uid, long teamID)
		{
			unitList.ChangeTeamApply(unit, uid, teamID);
		}

		public void ChangeUnitDivdePos(BattleUnit unit)
		{
			unitList.ChangeUnitDivdePos(unit);
		}

		public void AddUnitSpace(long uid, int kind)
		{
			BattlePlayer player = GetPlayer(uid);
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, Type);
			if (player != null && info != null)
			{
				player.Total_UnitSpace += (int)info.Space;
			}
		}

		//------------------------------------------------------------
		// Finding units
		//------------------------------------------------------------
		public BattleUnit GetUnit(short id)
		{
			return unitList.Get(id);
		}

		public BattleUnit GetUnit(int id)
		{
			return unitList.Get((short)id);
		}

		public List<BattleUnit> GetAllUnitList()
		{
			return unitList.GetUnitList();
		}

		public int GetAllUnitCnt()
		{
			return unitList.GetUnitList().Count;
		}

		public int GetAllBuildingCnt()
		{
			int cnt = 0;
			List<BattleUnit> list = unitList.GetUnitList();
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].UnitType == GameDef.eUnitType.Building)
				{
					++cnt;
				}
			}
			return cnt;
		}

		public List<BattleUnit> GetUserUnitList(long uid)
		{
			return unitList.GetUserUnitList(uid);
		}

		public List<BattleUnit> GetTeamUnitList(int teamID)
		{
			return unitList.GetTeamUnitList(teamID);
		}

		public List<BattleUnit> GetEnemyUnitList(int teamID)
		{
			return unitList.GetEnemyUnitList(teamID);
		}

		public List<BattleUnit> GetEnemyUnitList(long teamID)
		{
			return unitList.GetEnemyUnitList(teamID);
		}

		/// <summary>The live enemies of the team, of the given unit types, within range of (x, z).</summary>
		public List<BattleUnit> GetEnemyUnitList(int teamID, List<GameDef.eUnitType> unitTypes, double x, double z, double range)
		{
			var result = new List<BattleUnit>();
			List<BattleUnit> enemies = unitList.GetEnemyUnitList(teamID);
			var center = new Vector3d(x, 0, z);
			for (int i = 0; i < enemies.Count; ++i)
			{
				BattleUnit u = enemies[i];
				if (GameDef.IsTargetDead(u) || (unitTypes != null && !unitTypes.Contains(u.UnitType)))
				{
					continue;
				}
				if (NkArithmeticD.Distance2DFromVec3(u.CenterPos, center) <= range)
				{
					result.Add(u);
				}
			}
			return result;
		}

		public List<BattleUnit> GetGeneralList(long uid)
		{
			var result = new List<BattleUnit>();
			List<BattleUnit> list = unitList.GetUserUnitList(uid);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].UnitType == GameDef.eUnitType.General && !GameDef.IsTargetDead(list[i]))
				{
					result.Add(list[i]);
				}
			}
			return result;
		}

		public List<BattleUnit> GetDecoUnitList()
		{
			var result = new List<BattleUnit>();
			List<BattleUnit> list = unitList.GetUnitList();
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].UnitType == GameDef.eUnitType.Decoration)
				{
					result.Add(list[i]);
				}
			}
			return result;
		}

		public List<BattleUnit> GetUnitInDivideDist(Vector3d pos, double dist)
		{
			return unitList.GetUnitInDivideDist(pos, dist, navService);
		}

		public List<BattleUnit> GetUnitInDivideDist(double x, double y, double width, double height)
		{
			return unitList.GetUnitInDivideDist(x, y, width, height, navService);
		}

		/// <summary>The number of the player's units of a kind (buildings included).</summary>
		public int GetBuildingCount(long uid, long kind)
		{
			int cnt = 0;
			List<BattleUnit> list = unitList.GetUserUnitList(uid);
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].Kind == kind && !GameDef.IsTargetDead(list[i]))
				{
					++cnt;
				}
			}
			return cnt;
		}

		public int GetReservedUnitCount(GameDef.eReserveUnitType eType, long uid, bool includeGeneral)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null ? player.GetReservedTotalUnitCount(eType, includeGeneral) : 0;
		}

		/// <summary>
		/// The enemy the unit goes for: among the live enemies it may attack (the battle
		/// priority of the pair above 0), the one of the highest priority, the nearest among
		/// equals. In an RTS battle only what the unit sees counts, unless findForce; in a siege
		/// the whole base is known.
		/// </summary>
		public BattleUnit FindEnemy(BattleUnit unit, bool findForce)
		{
			List<BattleUnit> enemies = unitList.GetEnemyUnitList(unit.TeamID);
			BattleUnit best = null;
			int bestPriority = 0;
			double bestDist = double.MaxValue;
			bool sightOnly = BattleType == eBattleType.RTS && !findForce;
			double sight = unit.Info.Sight;
			for (int i = 0; i < enemies.Count; ++i)
			{
				BattleUnit e = enemies[i];
				if (GameDef.IsTargetDead(e) || e.CurPlayer == null || e.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL ||
					GameDef.IsNonTargetUnit(e.Kind) || e.UnitType == GameDef.eUnitType.Decoration || e.UnitType == GameDef.eUnitType.Road)
				{
					continue;
				}
				int priority = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(unit.Kind, e.Kind, Type);
				if (priority <= 0)
				{
					continue;
				}
				double dist = NkArithmeticD.Distance2DFromVec3(unit.CenterPos, e.CenterPos);
				if (sightOnly && (dist > sight || IsPosFog(e.CenterPos, unit.TeamID)))
				{
					continue;
				}
				if (priority > bestPriority || (priority == bestPriority && dist < bestDist))
				{
					bestPriority = priority;
					bestDist = dist;
					best = e;
				}
			}
			return best;
		}

		/// <summary>Whether an enemy ground unit stands within range of the trap.</summary>
		public bool HasCloseOpponentUnit(BattleUnit unit, double range)
		{
			List<BattleUnit> enemies = unitList.GetEnemyUnitList(unit.TeamID);
			for (int i = 0; i < enemies.Count; ++i)
			{
				BattleUnit e = enemies[i];
				if (GameDef.IsTargetDead(e) || e.UnitType == GameDef.eUnitType.Building || e.UnitType == GameDef.eUnitType.Decoration ||
					e.UnitType == GameDef.eUnitType.Road || e.agent == null || e.agent.UnitType == UnitType.Air)
				{
					continue;
				}
				if (NkArithmeticD.Distance2DFromVec3(unit.CenterPos, e.CenterPos) <= range)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A trap goes off: the enemy ground units within range take its damage, then it is spent.</summary>
		public void DoTrap(BattleUnit trap, double range, double damage, double attackSpeed)
		{
			List<BattleUnit> enemies = GetEnemyUnitList(trap.TeamID, null, trap.CenterPos.x, trap.CenterPos.z, range);
			for (int i = 0; i < enemies.Count; ++i)
			{
				BattleUnit e = enemies[i];
				if (e.UnitType == GameDef.eUnitType.Building || e.agent == null || e.agent.UnitType == UnitType.Air)
				{
					continue;
				}
				e.DamagedByCaltrop((int)damage, trap);
			}
			trap.Die();
		}

		/// <summary>
		/// Caltrops hurt the enemy ground units within range and slow them for duration seconds.
		/// </summary>
		public void DoCaltrop(BattleUnit caltrop, double range, double damage, double duration, double attackSpeed)
		{
			List<BattleUnit> enemies = GetEnemyUnitList(caltrop.TeamID, null, caltrop.CenterPos.x, caltrop.CenterPos.z, range);
			for (int i = 0; i < enemies.Count; ++i)
			{
				BattleUnit e = enemies[i];
				if (e.UnitType == GameDef.eUnitType.Building || e.agent == null || e.agent.UnitType == UnitType.Air)
				{
					continue;
				}
				e.DamagedByCaltrop((int)damage, caltrop);
			}
		}

		//------------------------------------------------------------
		// Buildings on the map
		//------------------------------------------------------------
		public void SetBuildingPos(int x, int z, BattleUnit unit)
		{
			if (buildingMap == null || x < 0 || z < 0 || x >= buildingMap.GetLength(0) || z >= buildingMap.GetLength(1))
			{
				return;
			}
			buildingMap[x, z] = unit;
		}

		public BattleUnit GetBuildingPos(int x, int z)
		{
			if (buildingMap == null || x < 0 || z < 0 || x >= buildingMap.GetLength(0) || z >= buildingMap.GetLength(1))
			{
				return null;
			}
			return buildingMap[x, z];
		}

		//------------------------------------------------------------
		// Camps
		//------------------------------------------------------------
		private int GetCampCapacity(BattleUnit camp)
		{
			int capacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(camp.Kind, camp.Level);
			campCapacity[camp.ID] = capacity;
			return capacity;
		}

		public bool CanRemoveCampCapacity(short campID, int space)
		{
			int capacity;
			return campCapacity.TryGetValue(campID, out capacity) && capacity >= space;
		}

		public void DecreaseCampCapacity(short campID, int kind)
		{
			if (campCapacity.ContainsKey(campID))
			{
				campCapacity[campID] -= UnitSpace(kind);
			}
		}

		public void IncreaseCampCapacity(short campID, int kind)
		{
			if (campCapacity.ContainsKey(campID))
			{
				campCapacity[campID] += UnitSpace(kind);
			}
		}

		private int UnitSpace(int kind)
		{
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, Type);
			return info != null ? (int)info.Space : 1;
		}

		//------------------------------------------------------------
		// Warp portals (lifts onto the walls)
		//------------------------------------------------------------
		public void AddWarpPortal(BattleUnit unit, long uid, short id, Vector3d src, Vector3d dst, double range, double delay)
		{
			BattleTeam team = GetTeam(unit.TeamID);
			if (team == null)
			{
				return;
			}
			team.portalList.Add(new expedition.WarpPortal(unit, uid, id, src, dst, range, delay));
		}

		public void RemoveWarpPortal(long uid, short id)
		{
			for (int i = 0; i < teamList.Count; ++i)
			{
				teamList[i].portalList.RemoveAll(p => p.uid == uid && p.id == id);
			}
		}
	}
}
