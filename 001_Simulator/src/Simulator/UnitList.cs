/*
 * Tracks the battle's units in several indexes at once. These are a flat list, an id dictionary,
 * per-user, per-team and per-enemy-team lists, a resource list, and a coarse spatial grid of
 * buckets DIVIDE_SIZE cells wide over the navigation grid. Add inserts into every index that
 * applies. Remove only queues the unit, and UpdateRemoveUnit later takes it out of all of them.
 * AddPlayer must register a unit's user and team before Add, and SetUnitDivide must build the grid
 * before any spatial call. ChangeTeamApply moves a unit between teams by a full remove and re-add.
 */
using System.Collections.Generic;
using NavMeshPlus.Plugin;
using UnityEngine;

namespace Simulator
{
    class UnitList
    {
        /// <summary>
        /// Number of nav cells along each side of a bucket in the spatial grid.
        /// </summary>
        const int DIVIDE_SIZE = 10;

        int divide_length;
        NavGridService navService;
        /// <summary>
        /// Square grid of buckets. Each unit's bucket is also stored in its divideUnitList, so the
        /// unit can be moved or removed without searching.
        /// </summary>
        List<BattleUnit>[,] unitDivide;

        List<BattleUnit> list;
        List<BattleUnit> resourceUnitList;
        Dictionary<short, BattleUnit> dictionary;
        List<BattleUnit> removeUnitList;
        Dictionary<long, List<BattleUnit>> dicUserList;
        Dictionary<int, List<BattleUnit>> dicTeamList;
        Dictionary<long, List<BattleUnit>> dicEnemyList;
        /// <summary>
        /// Shared result buffer for GetUnitInDivideDist; each query clears and refills it.
        /// </summary>
        List<BattleUnit> unitDivdeTemp;

        public UnitList()
        {
            list = new List<BattleUnit>();
            resourceUnitList = new List<BattleUnit>();
            dictionary = new Dictionary<short, BattleUnit>();
            removeUnitList = new List<BattleUnit>();
            dicUserList = new Dictionary<long, List<BattleUnit>>();
            dicTeamList = new Dictionary<int, List<BattleUnit>>();
            dicEnemyList = new Dictionary<long, List<BattleUnit>>();
            unitDivdeTemp = new List<BattleUnit>();

            //예외처리를 위해 더미 데이터 추가
            dicUserList.Add(-1, new List<BattleUnit>());
            dicTeamList.Add(-1, new List<BattleUnit>());
            // Because the -1 enemy list exists from the start, it collects every non-resource unit
            // not on team -1.
            dicEnemyList.Add(-1, new List<BattleUnit>());
        }

        public void SetUnitDivide(NavGridService navService)
        {
            this.navService = navService;
            // Ceiling of size / DIVIDE_SIZE: a size of 95 gives 9 + 1 = 10 buckets per side, and
            // 100 gives exactly 10.
            divide_length = (navService.GetSize() / DIVIDE_SIZE) + (navService.GetSize() % DIVIDE_SIZE > 0 ? 1 : 0);
            unitDivide = new List<BattleUnit>[divide_length, divide_length];
            for (int i = 0; i < divide_length; ++i)
            {
                for (int j = 0; j < divide_length; ++j)
                    unitDivide[i, j] = new List<BattleUnit>();
            }
        }

        public void AddUnitDivide(BattleUnit unit)
        {
            // Does nothing until SetUnitDivide has built the grid.
            if (unitDivide == null) return;
            int x, y;
            Vector3d pos = Vector3d.zero;
            if (unit != null)
                pos = unit.createPos;
            GetUnitDivdeCoord(unit, pos, out x, out y);

            unitDivide[x, y].Add(unit);
            unit.divideUnitList = unitDivide[x, y];
        }

        public void RemoveUnitDivide(BattleUnit unit)
        {
            // Clearing divideUnitList makes a second call do nothing and lets ChangeUnitDivdePos
            // re-add the unit later.
            if (unit.divideUnitList != null)
            {
                unit.divideUnitList.Remove(unit);
                unit.divideUnitList = null;
            }
        }

        public void ChangeUnitDivdePos(BattleUnit unit)
        {
            if (unit.divideUnitList == null)
                AddUnitDivide(unit);
            int newx, newy;
            GetUnitDivdeCoord(unit, unit.CenterPos, out newx, out newy);
            var newUnitDivide = unitDivide[newx, newy];
            // Only moves the unit when it has crossed into a different bucket; otherwise the lists
            // stay as they are.
            if (unit.divideUnitList != newUnitDivide)
            {
                unit.divideUnitList.Remove(unit);
                newUnitDivide.Add(unit);
                unit.divideUnitList = newUnitDivide;
            }
        }

        void GetUnitDivdeCoord(BattleUnit unit, Vector3d pos, out int posX, out int posY)
        {
            posX = 0;
            posY = 0;

            var cell = navService.GetCell(pos);
            // Positions with no nav cell fall back to bucket (0, 0).
            if (cell == null) return;

            // Integer division groups cells, for example cell coord (23, 7) maps to bucket (2, 0).
            posX = cell.coord.x / DIVIDE_SIZE;
            posY = cell.coord.y / DIVIDE_SIZE;
        }

        /// <summary>
        /// Returns every unit in the buckets that overlap the square pos ± divideDist, so the
        /// result can include units farther away than divideDist. The returned list is the shared
        /// buffer and is overwritten by the next query.
        /// </summary>
        public List<BattleUnit> GetUnitInDivideDist(Vector3d pos, double divideDist, NavGridService navService)
        {
            var navX = navService.GetXOrigin();
            var navZ = navService.GetZOrigin();
            var navMaxX = navX + navService.GetSize() - 1;
            var navMaxZ = navZ + navService.GetSize() - 1;

            Vector3d min = pos;
            Vector3d max = pos;
            min.x -= divideDist;
            min.z -= divideDist;
            // Clamps the box to the nav grid's extent so both corners resolve to real cells.
            // Without this, an out-of-range max corner would map to bucket (0, 0) and shrink the
            // loop range.
            if (SyncData.IsT1OverT2(navX, min.x))
                min.x = navX;
            if (SyncData.IsT1OverT2(navZ, min.z))
                min.z = navZ;
            max.x += divideDist;
            max.z += divideDist;
            if (SyncData.IsT1OverT2(max.x, navMaxX))
                max.x = navMaxX;
            if (SyncData.IsT1OverT2(max.z, navMaxZ))
                max.z = navMaxZ;
            int min_x, min_y, max_x, max_y;
            GetUnitDivdeCoord(null, min, out min_x, out min_y);
            GetUnitDivdeCoord(null, max, out max_x, out max_y);

            unitDivdeTemp.Clear();
            for (int x = min_x; x <= max_x; ++x)
            {
                for (int y = min_y; y <= max_y; ++y)
                    unitDivdeTemp.AddRange(unitDivide[x, y]);
            }

            return unitDivdeTemp;
        }

        /// <summary>
        /// Same query for an axis-aligned rectangle; the y and height arguments are laid on the
        /// world z axis.
        /// </summary>
        public List<BattleUnit> GetUnitInDivideDist(double x, double y, double width, double height, NavGridService navService)
        {
            var navX = navService.GetXOrigin();
            var navZ = navService.GetZOrigin();
            var navMaxX = navX + navService.GetSize() - 1;
            var navMaxZ = navZ + navService.GetSize() - 1;

            Vector3d min = new Vector3d(x, 0, y);
            Vector3d max = new Vector3d(x + width, 0, y + height);
            if (SyncData.IsT1OverT2(navX, min.x))
                min.x = navX;
            if (SyncData.IsT1OverT2(navZ, min.z))
                min.z = navZ;
            if (SyncData.IsT1OverT2(max.x, navMaxX))
                max.x = navMaxX;
            if (SyncData.IsT1OverT2(max.z, navMaxZ))
                max.z = navMaxZ;
            int min_x, min_y, max_x, max_y;
            GetUnitDivdeCoord(null, min, out min_x, out min_y);
            GetUnitDivdeCoord(null, max, out max_x, out max_y);

            unitDivdeTemp.Clear();
            for (int _x = min_x; _x <= max_x; ++_x)
            {
                for (int _y = min_y; _y <= max_y; ++_y)
                    unitDivdeTemp.AddRange(unitDivide[_x, _y]);
            }

            return unitDivdeTemp;
        }

        public void AddPlayer(long uid, int teamid)
        {
            if (!dicUserList.ContainsKey(uid))
                dicUserList.Add(uid, new List<BattleUnit>());
            if (!dicTeamList.ContainsKey(teamid))
                dicTeamList.Add(teamid, new List<BattleUnit>());
            if (!dicEnemyList.ContainsKey(teamid))
                dicEnemyList.Add(teamid, new List<BattleUnit>());
        }

        /// <summary>
        /// Duplicate ids are ignored. Non-resource units need AddPlayer to have registered their
        /// UID and TeamID, because the dictionary indexers below throw KeyNotFoundException
        /// otherwise.
        /// </summary>
        public void Add(BattleUnit unit)
        {
            if (dictionary.ContainsKey(unit.ID))
                return;

            dictionary.Add(unit.ID, unit);
            list.Add(unit);

            // Resource objects go only into the flat list, the id dictionary and the resource
            // list, not into the user, team, enemy or spatial indexes.
            if (GameDef.IsResourceObject(unit.Kind))
            {
                resourceUnitList.Add(unit);
            }
            else
            {
                dicUserList[unit.UID].Add(unit);
                dicTeamList[unit.TeamID].Add(unit);
                AddUnitDivide(unit);

                // Adds the unit to every other registered team's enemy list, including the -1
                // entry. A team registered later starts with an empty list and does not receive
                // units already present.
                foreach (var item in dicEnemyList)
                {
                    if (item.Key == unit.TeamID)
                        continue;
                    item.Value.Add(unit);
                }

                // These two kinds are indexed both as regular units and as resources.
                if (unit.Kind == (int)EUnitKind.RESOURCE_FLAG || unit.Kind == (int)EUnitKind.OCCUPY_TOWER)
                {
                    resourceUnitList.Add(unit);
                }
            }
        }

        public void Remove(BattleUnit unit)
        {
            if (!dictionary.ContainsKey(unit.ID))
                return;
            // Removal is deferred: the unit stays in every index until UpdateRemoveUnit runs.
            removeUnitList.Add(unit);
        }

        public BattleUnit Get(short id)
        {
            return dictionary.ContainsKey(id) ? dictionary[id] : null;
        }

        public void UpdateRemoveUnit()
        {
            if (removeUnitList.Count <= 0)
                return;

            for (int i = 0; i < removeUnitList.Count; i++)
            {
                RemoveUnitDivide(removeUnitList[i]);
                list.Remove(removeUnitList[i]);
                dictionary.Remove(removeUnitList[i].ID);
                // Looked up by the unit's current UID and TeamID, so these must not change between
                // Remove and this flush.
                dicUserList[removeUnitList[i].UID].Remove(removeUnitList[i]);
                dicTeamList[removeUnitList[i].TeamID].Remove(removeUnitList[i]);
                resourceUnitList.Remove(removeUnitList[i]);

                foreach (var item in dicEnemyList)
                {
                    if (item.Key == removeUnitList[i].TeamID)
                        continue;
                    item.Value.Remove(removeUnitList[i]);
                }
            }
            removeUnitList.Clear();
        }

        public List<BattleUnit> GetUnitList()
        {
            // Returns the internal list itself, so callers see later additions and removals.
            return list;
        }
        public List<BattleUnit> GetUserUnitList(long uid)
        {
            // Throws KeyNotFoundException for a uid never passed to AddPlayer; the -1 entry exists
            // from construction.
            return dicUserList[uid];
        }
        public List<BattleUnit> GetTeamUnitList(int teamID)
        {
            return dicTeamList[teamID];
        }
        public List<BattleUnit> GetEnemyUnitList(long teamID)
        {
            // Keyed by team id; the list for a team holds units from all other teams.
            return dicEnemyList[teamID];
        }
        public List<BattleUnit> GetResourceUnitList()
        {
            return resourceUnitList;
        }

        public void ChangeTeamApply(BattleUnit unit, long uid, long teamID)
        {
            BattlePlayer newPlayer = unit.BattleRoom.GetPlayer(uid);
            // Flushes the removal immediately, while UID and TeamID still hold the old values, so
            // the unit leaves the old user, team and enemy lists. This flush also processes any
            // other removals already queued.
            Remove(unit);
            UpdateRemoveUnit();
            unit.CurPlayer.RemoveUnit(unit);
            unit.UID = uid;
            unit.TeamID = (int)teamID;
            unit.CurPlayer = newPlayer;
            unit.CurPlayer.AddUnit(unit);
            // Re-adding places the unit into the new user's and team's lists and back into the
            // grid at createPos. The new uid and team must already be registered through
            // AddPlayer.
            Add(unit);
        }
    }
}
