/*
 * Controls how generals in RTS battles gather, hold and release soldiers, and how units respond to
 * player targeting, call orders, queued active magic and overlap with other large units.
 * SearchFollower works out how many soldiers of each kind a general should lead by calling
 * decide_follower. It then releases the surplus through GeneralSoldierGotoFindBarrack and recruits
 * free soldiers through FollowGeneral, which places each one in a slot of the generalSoldiersPos
 * grid and stores that slot's offset in followPos. Followers stay near their host through
 * FollowToHostAI and FollowToHost. Call orders set the CallFlag and waypoint fields, which
 * CheckCallMove acts on and ResetCallSoldier clears. Timers compared with elapsedTime throttle
 * most of this work, and random choices are drawn from battleRoom.simRandom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary>
        /// Rebuilds a general's follower set from two sources: free soldiers that could join and
        /// the soldiers already following. decide_follower turns that pool into a wanted count per
        /// kind, and the method compares those counts with the current ones to decide who joins and
        /// who leaves.
        /// </summary>
        private void SearchFollower()
        {
            if (nonFollowFlag)
                return;
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (!GameDef.IsGeneral(kind))
                return;
            if (GameDef.IsTargetDead(this))
                return;
            // Throttle: each search pushes the next one one second ahead. A search at elapsedTime
            // 10.0 blocks further searches until 11.0.
            if (searchFollowTime > elapsedTime)
                return;

            searchFollowTime = elapsedTime + 1f;

            local_barrackUnit.Clear();
            local_AllUnit.Clear();

            // The table lists the unit ids this general kind may lead in this room type.
            // upgrade_changeUnit swaps each id for its upgraded id, so the search matches the kind
            // soldiers actually have. If the list is [101] and 101 maps to 105, soldiers of kind
            // 105 are collected.
            List<int> UnitList = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(kind, battleRoom.Type);
            local_followlist.Clear();

            for (int i = 0; i < UnitList.Count; i++)
            {
                int unitID = UnitList[i];
                if (curPlayer.upgrade_changeUnit.ContainsKey(unitID))
                {
                    local_followlist.Add(curPlayer.upgrade_changeUnit[unitID]);
                }
                else
                {
                    local_followlist.Add(unitID);
                }
            }

            // A candidate must match a listed kind, have no host, be Idle or Moving, and be fully
            // created. If the same kind appears twice in local_followlist, its soldiers are added
            // twice.
            foreach (int followUnit in local_followlist)
            {
                foreach (BattleUnit item in curPlayer.GetSoldierList())
                {
                    if (item.kind != followUnit)
                        continue;

                    if (item.hostTarget != null)
                        continue;
                    if (item.State != eState.Idle && item.State != eState.Move)
                        continue;
                    if (item.createFinish == false)
                        continue;
                    // bedeceived belongs to this general, not to item. While it is set, every
                    // candidate is skipped and the pool holds only the current followers.
                    if (bedeceived == true)
                        continue;

                    // local_AllUnit is the whole pool given to decide_follower. local_barrackUnit
                    // groups only the free candidates by kind and is the only source for
                    // additions.
                    local_AllUnit.Add(item);
                    if (!local_barrackUnit.ContainsKey(followUnit))
                    {
                        local_barrackUnit.Add(followUnit, new List<BattleUnit>());
                    }
                    local_barrackUnit[followUnit].Add(item);
                }
            }

            local_my_unit_kind.Clear();
            // A unit without a generalSoldiers list cannot lead soldiers, so the method stops
            // before any follower changes are made.
            if (generalSoldiers == null)
            {
                MPLOG.LogError("generalSoldiers is null " + kind);
                return;
            }

            // Current followers join the pool and are counted per kind in local_my_unit_kind.
            foreach (BattleUnit item in generalSoldiers)
            {
                local_AllUnit.Add(item);
                if (!local_my_unit_kind.ContainsKey(item.kind))
                {
                    local_my_unit_kind.Add(item.kind, 0);
                }
                local_my_unit_kind[item.kind]++;
            }

            local_addUnitCount.Clear();
            local_removeUnitCount.Clear();
            local_AddUnit.Clear();
            local_RemoveUnit.Clear();
            local_decide_kind.Clear();

            // local_decide_kind is filled by ref with the wanted count for each kind. The limit
            // passed in is generalMaxUnitSpace.
            decide_follower(local_AllUnit, ref local_decide_kind, curPlayer.GeneralUnit_Probability[kind], generalMaxUnitSpace);//확률에 의한 결정된 유닛종류

            local_unit_change.Clear();

            // The key union covers two cases: kinds that are held but no longer wanted (wanted 0),
            // and kinds that are wanted but not yet held (held 0).
            foreach (var item in local_my_unit_kind)
            {
                if (!local_unit_change.ContainsKey(item.Key))
                {
                    local_unit_change.Add(item.Key, 0);
                }
            }
            foreach (var item in local_decide_kind)
            {
                if (!local_unit_change.ContainsKey(item.Key))
                {
                    local_unit_change.Add(item.Key, 0);
                }
            }

            // Example: held {A:3, B:1} and wanted {A:2, C:2} give remove A:1, remove B:1 and add
            // C:2. Kinds whose counts match are left alone.
            foreach (var item in local_unit_change)
            {
                int mykind = local_my_unit_kind.ContainsKey(item.Key) ? local_my_unit_kind[item.Key] : 0;
                int newkind = local_decide_kind.ContainsKey(item.Key) ? local_decide_kind[item.Key] : 0;

                if (mykind == newkind) //같으니 가만히 둠
                {
                    continue;
                }
                else if (mykind < newkind) // local에서 새로 채우기
                {
                    local_addUnitCount.Add(item.Key, newkind - mykind);
                }
                else //장수 포지션 비우기
                {
                    local_removeUnitCount.Add(item.Key, mykind - newkind);
                }
            }

            //목록에 넣기
            foreach (var item in local_addUnitCount)//더할건데
            {
                // Takes the first item.Value free soldiers of that kind. The kind must be present
                // in local_barrackUnit with at least that many entries, or the indexer throws.
                for (int i = 0; i < item.Value; i++)// Value는 개수
                {
                    local_AddUnit.Add(local_barrackUnit[item.Key][i]);
                }
            }

            // Groups current followers by kind in generalSoldiers order, so removals take the
            // earliest-listed soldiers of each kind.
            local_general_unit.Clear();
            foreach (BattleUnit item in generalSoldiers)
            {
                if (!local_general_unit.ContainsKey(item.kind))
                {
                    local_general_unit.Add(item.kind, new List<BattleUnit>());
                }

                local_general_unit[item.kind].Add(item);
            }

            foreach (var item in local_removeUnitCount)
            {
                for (int i = 0; i < item.Value; i++)// Value는 개수
                {
                    local_RemoveUnit.Add(local_general_unit[item.Key][i]);
                }
            }

            // Loops over local_RemoveUnit rather than generalSoldiers because
            // GeneralSoldierGotoFindBarrack removes each unit from generalSoldiers. Releasing
            // first also clears hostTarget, so FollowGeneral sees the released soldiers' grid
            // slots as free for the additions below.
            foreach (BattleUnit item in local_RemoveUnit)
            {
                GeneralSoldierGotoFindBarrack(item);
                if (item.simViewer == null)
                {
                    continue;
                }
                item.simViewer.SetUnitSelectEffect(false, false, -1);
            }
            foreach (BattleUnit item in local_AddUnit)
            {
                // Additions count against generalUnitSpace and join generalSoldiers, because
                // addspace is true and onlyFollow is false.
                FollowGeneral(item, true, false);
            }
        }

        /// <summary>
        /// Attaches _unit to this general: sets its host and sight, adds it to a follower list,
        /// then picks a random free slot in the square generalSoldiersPos grid. The slot's offset
        /// from the grid centre becomes the unit's followPos, which the follow methods add to the
        /// host's CenterPos.
        /// </summary>
        public void FollowGeneral(BattleUnit _unit, bool addspace, bool onlyFollow)
        {
            if (_unit == null)
                return;

            if (generalSoldiers == null)
                return;

            _unit.hostTarget = this;

            _unit.sight = Info.Sight; //시야 동일

            // Follow-only units go into generalFollowUnit and leave generalUnitSpace unchanged.
            // FollowSoldierFree releases both lists.
            if (onlyFollow)
            {
                generalFollowUnit.Add(_unit);
            }
            else
            {
                if (addspace)
                    generalUnitSpace++;
                generalSoldiers.Add(_unit);
            }

            // simViewer may be null when no viewer is attached, as may _unit.simViewer below.
            if (simViewer != null)
                simViewer.ShowGeneralCapacity(generalUnitSpace, generalMaxUnitSpace, true);

            if (_unit.simViewer != null)
                _unit.simViewer.SetUnitSelectEffect(true, true, ID);

            local_generalSoldiersPosTemp.Clear();

            // The grid is treated as square: dimension 0 sets the range of both indices.
            int len = generalSoldiersPos.GetLength(0);
            for (int i = 0; i < len; i++)
            {
                for (int j = 0; j < len; j++)
                {
                    int mid = len / 2;
                    // The 3x3 block around the centre is never assigned. With len 7, mid is 3, so
                    // indices 2 to 4 on both axes are skipped.
                    if (Mathd.Abs(i - mid) <= 1 && Mathd.Abs(j - mid) <= 1)
                    {
                        continue;
                    }

                    // A slot counts as free when its occupant is dead, has a different UID, or now
                    // follows another host. Each free slot is stored as one index i * len + j.
                    if (GameDef.IsTargetDead(generalSoldiersPos[i, j]) || generalSoldiersPos[i, j].UID != UID || generalSoldiersPos[i, j].hostTarget != this)
                    {
                        local_generalSoldiersPosTemp.Add(i * len + j);
                    }
                }
            }

            if (local_generalSoldiersPosTemp.Count > 0)
            {
                int rannum = local_generalSoldiersPosTemp[battleRoom.simRandom.Range(0, local_generalSoldiersPosTemp.Count - 1)];
                // Decodes the slot index. With len 7, index 15 gives arrx 2 and arry 1.
                int arrx = rannum / len;
                int arry = rannum % len;

                // Offset from the grid centre. With len 7, arrx 2 gives 2 - 3.5 = -1.5 and arry 1
                // gives -2.5, so followPos is (-1.5, 0, -2.5).
                double posx = arrx - len * 0.5;
                double posy = arry - len * 0.5;
                generalSoldiersPos[arrx, arry] = _unit;
                _unit.followPos = new Vector3d(posx, 0, posy);
            }
            else
            {
                // When no slot is free, the unit has still joined the list but keeps its previous
                // followPos. The log text says the general has no empty soldier position.
                MPLOG.LogError("장수에게 비어있는 병사포지션이 없습니다. 코드에 문제가 생겼습니다. " + _unit.id + " " + _unit.Info.Name + " " + _unit.hostTarget.id + " " + _unit.hostTarget.Info.Name);
            }
        }

        /// <summary>
        /// Copies the player's generals into FindGeneralList. Units already present are not added
        /// again, and nothing is removed.
        /// </summary>
        private void SetGeneralList()
        {
            List<BattleUnit> generalUnit = curPlayer.GetGeneralList();
            foreach (BattleUnit item in generalUnit)
            {
                if (FindGeneralList.Contains(item) == false)
                    FindGeneralList.Add(item);
            }
        }

        /// <summary>
        /// Releases every follower of this general. Living soldiers lose their host, may attack
        /// again and are stopped. Dead ones are dropped when the lists are cleared.
        /// </summary>
        public void FollowSoldierFree()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (generalSoldiers == null || generalSoldiers.Count == 0)
                return;

            foreach (BattleUnit soldier in generalSoldiers)
            {
                if (GameDef.IsTargetLive(soldier))
                {
                    soldier.hostTarget = null;
                    soldier.ForceNonAttack = false;
                    soldier.Stop();
                }
            }
            generalSoldiers.Clear();

            foreach (BattleUnit soldier in generalFollowUnit)
            {
                if (GameDef.IsTargetLive(soldier))
                {
                    soldier.hostTarget = null;
                    soldier.ForceNonAttack = false;
                    soldier.Stop();
                }
            }
            generalFollowUnit.Clear();
        }

        /// <summary>
        /// Steers a follower toward its slot beside the host at most once per second, with extra
        /// delay when far away. It forbids attacking while any of five follow conditions holds.
        /// </summary>
        public void FollowToHost_()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (GameDef.IsTargetDead(hostTarget))
                return;

            if (lastFollowTime > elapsedTime)
                return;

            lastFollowTime = elapsedTime + 1.0f;

            Vector3d followTargetPos = followPos + hostTarget.CenterPos;
            MapCell cell = battleRoom.CellManager.GetCell(followTargetPos.x, followTargetPos.z);
            double dist_follow_target = 0.0f;

            // If the slot cell is missing, weighted above 1 or not accessible, the host's centre
            // is used as the destination and distance is measured to it instead.
            if (cell == null || cell.gridCell == null || cell.gridCell.weight > 1 || cell.gridCell.GetFlagMask(NavMeshPlus.Plugin.NavMeshFlags.CanNotAccess) == true)//장애물에 덮어쓰일수있는지 체크
            {
                dist_follow_target = NkArithmeticD.Distance2DFromVec3(hostTarget.CenterPos, CenterPos);

                followTargetPos = hostTarget.CenterPos;
            }
            else
            {
                dist_follow_target = NkArithmeticD.Distance2DFromVec3(followTargetPos, CenterPos);
            }

            // Far followers wait longer before the next check. At distance 24 the wait grows by 24
            // / 8 = 3 seconds beyond the base second.
            if (dist_follow_target > 10)
            {
                //수정했으면 lastFollowTime도 같이 수정해서 서버와 같이 판단할수 있도록 만들어준다.
                lastFollowTime += SyncData.Round3(dist_follow_target / 8);
            }

            // dist_between is measured to the host's centre and ignores followPos. It feeds the
            // army-distance check against the host's BattleSight.
            double dist_between = NkArithmeticD.Distance2DFromVec3(hostTarget.CenterPos, CenterPos);
            double myTargetdist = 0;
            if (GameDef.IsTargetLive(Target))
            {
                myTargetdist = NkArithmeticD.Distance2DFromVec3(hostTarget.CenterPos, Target.CenterPos);
            }

            // When the host is under a call order with a move point, this follower drops its
            // target.
            if (hostTarget.movePoint != Vector3d.zero && hostTarget.CallFlag == true)
            {
                Target = null;
            }

            //추격중이라면 최대한 붙으라는 명령을 내린다.
            bool isFollow = (dist_follow_target > 0.1f && hostTarget.movePoint != Vector3d.zero && hostTarget.CallFlag == true);
            //이동 명령중인지 체크. 사정거리에 너무 벗어나면 재출력. 목표가 사라지거나, -1인경우.
            bool isMoveCommand = (dist_follow_target > 0.5f && hostTarget.movePoint != Vector3d.zero && SyncData.IsT1OverT2(elapsedTime, hostTarget.lastAttackTime + 3f) && hostTarget.State == eState.Move);
            //몬스터가 없는데 아무도 타겟이 없으면 따라가야함. 2초후에 실행.
            bool isOverDistant = (GameDef.IsTargetDead(Target) && GameDef.IsTargetDead(hostTarget.Target) && hostTarget.lastAttackTime + 2f < elapsedTime && dist_follow_target > 0.5f);
            //적군 타겟의 시야가 더 넓을 경우는 그대로 쫒아간다.
            bool isOverBattlesight = (GameDef.IsTargetLive(Target) && hostTarget.Info.BattleSight < myTargetdist);
            //장수의 배틀사이트와 현재 부대의 거리 체크
            bool isArmyDitance = (dist_between > hostTarget.Info.BattleSight);

            // If any condition holds, the follower drops its target, paths to the follow
            // destination and may not attack. Otherwise attacking is allowed again.
            if (isFollow || isMoveCommand || isOverDistant || isOverBattlesight || isArmyDitance)
            {
                Target = null;
                targetPos = followTargetPos;
                RequestPathFind(targetPos, true);

                ForceNonAttack = true;
            }
            else
            {
                ForceNonAttack = false;
            }
        }

        /// <summary>
        /// Moves a follower toward its host. Beyond 6 units it heads for the host's centre and sets
        /// a wait scaled by distance. Within 6 units it moves straight to its slot position.
        /// </summary>
        private void FollowToHost()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (GameDef.IsTargetDead(hostTarget))
                return;

            double _dist = NkArithmeticD.Distance2DFromVec3(CenterPos, hostTarget.CenterPos);
            // The wait set below applies only beyond 3 units. A follower within 3 units is handled
            // on every call even while lastFollowTime lies ahead.
            if (SyncData.IsT1OverT2(lastFollowTime, elapsedTime) == true
                && _dist > 3)
                return;

            if (_dist > 6)
            {
                // Example: at distance 15 the next check is elapsedTime + 3.
                lastFollowTime = SyncData.Round3(elapsedTime + _dist / 5);

                // When CheckLineInWeight returns true, a path is requested. Otherwise the unit
                // moves straight through State_NoPathMove.
                if (CheckLineInWeight(CenterPos, hostTarget.CenterPos))
                {
                    RequestPathFind(hostTarget.CenterPos, true);
                }
                else
                {
                    agent.State_NoPathMove(hostTarget.CenterPos);
                    // A direct move clears the stored destinations and marks the motion as a
                    // follow move through CallFollow.
                    targetPos = Vector3d.zero;
                    movePoint = Vector3d.zero;
                    CallFollow = true;
                }
            }
            else
            {
                Vector3d _followpos = hostTarget.CenterPos + followPos;

                //장애불이면 장수 위치로 따라감
                NavMeshPlus.Plugin.GridCell cell = battleRoom.NavService.GetCell(_followpos);
                // A missing or weighted slot cell sends the follower to the host's centre instead.
                if (cell == null || cell.weight > 1)
                {
                    _followpos = hostTarget.CenterPos;
                }

                // A move is issued only when the unit is not already at the destination, so a unit
                // already at its slot gets no new move order.
                if (Pos != _followpos)
                {
                    agent.State_NoPathMove(_followpos);
                    targetPos = Vector3d.zero;
                    movePoint = Vector3d.zero;
                    CallFollow = true;
                }
            }
        }

        /// <summary>
        /// Decides each tick whether a follower should move back to its host. There are three
        /// triggers: the host has an active call, both sides are idle for 4 seconds after the
        /// host's last attack, or the follower has strayed beyond 1.5 times its battleSight.
        /// </summary>
        private void FollowToHostAI()
        {
            if (nonFollowFlag)
                return;
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (GameDef.IsTargetDead(hostTarget))
                return;

            if (NonMove)
                return;

            double _dist = 0.0f;
            bool callFlag = hostTarget.CallFlag;
            bool moveCommand = (GameDef.IsTargetDead(hostTarget.Target)
                && GameDef.IsTargetDead(Target)
                && hostTarget.Casting == false
                && Casting == false
                && SyncData.IsT1OverT2(elapsedTime, hostTarget.lastAttackTime + 4f));
            _dist = NkArithmeticD.Distance2DFromVec3(hostTarget.CenterPos, CenterPos);

            // Example: with battleSight 6 the follower is pulled back once it is more than 9 units
            // from the host.
            bool followFlag = SyncData.IsT1OverT2(_dist, battleSight * 1.5f);

            // CallFollow is set even when FollowToHost returns early because of its own timer.
            if (callFlag || moveCommand || followFlag)
            {
                FollowToHost();

                CallFollow = true;

                // Only a call or straying forces non-attack. The idle trigger leaves
                // ForceNonAttack as it was, so an idle follower can still pick up fights on the
                // way.
                if (callFlag || followFlag)
                {
                    Target = null;
                    ForceNonAttack = true;
                }
            }
            else
            {
                CallFollow = false;
                ForceNonAttack = false;
            }
        }

        /// <summary>
        /// Sends a soldier released by its general to a nearby building of the player. The building
        /// query depends on the soldier's kind, and if it finds nothing a second query with 15 is
        /// tried. The soldier's destination is a jittered point beside that building.
        /// </summary>
        public void GeneralSoldierGotoFindBarrack(BattleUnit _unit)
        {
            BattleUnit temp = null;

            if (GameDef.IsBarrackUnit(_unit.kind))
            {
                temp = curPlayer.FindNearbyBuilding(CALLBACKPATHFIND_LEASTTOKEN, _unit.Pos, false);
            }
            else if (GameDef.IsTampleUnit(_unit.kind))
            {
                temp = curPlayer.FindNearbyBuilding(12, _unit.Pos, false);
            }

            // Runs both when the kind-specific query found nothing and when the kind matched
            // neither check.
            if (temp == null)
                temp = curPlayer.FindNearbyBuilding(15, _unit.Pos, false);

            _unit.hostTarget = null;

            // Both random draws happen before the null check, so each call consumes two simRandom
            // values whether or not a building was found.
            double dummyx = battleRoom.simRandom.Range(-1, 1);
            double dummyy = battleRoom.simRandom.Range(-1, 1);
            Vector3d _targetpos;
            if (temp == null)
            {
                // Without any building, the soldier paths to its own position.
                _targetpos = _unit.Pos;
            }
            else
            {
                _targetpos = new Vector3d(temp.Pos.x + dummyx, temp.Pos.y, temp.Pos.z + dummyy);
            }

            _unit.RequestPathFind(_targetpos, true);
            if (generalSoldiers != null)
            {
                generalSoldiers.Remove(_unit);
            }

            // generalUnitSpace drops by one on every call, whether or not _unit was in
            // generalSoldiers.
            generalUnitSpace--;
        }

        /// <summary>
        /// Handles a player's targeting command. A non-negative selUnitID clicks a unit, -10000 is
        /// an attack-move, and any other value is a ground click. The clicked point is snapped onto
        /// the nav grid first, and the command is logged to the frame hash log when that log is
        /// active.
        /// </summary>
        public void UnitTargeting(int selUnitID, double x, double y)
        {
            if (NonMove) return;            
            if (IgnoreUserCommand)
                return;
            BattleUnit selUnit = null;
            if (selUnitID > -1)
            {
                selUnit = battleRoom.GetUnit((short)selUnitID);
            }
            // 목표 위치 보정
            Vector3d pos = new Vector3d(x, 0, y);
            NavMeshPlus.Plugin.GridCell cell = battleRoom.NavService.GetCell(pos);
            // For a point off the grid, the nearest reachable point along a straight line is used.
            // Vector3d.down signals that no such point exists.
            if (cell == null)
            {
                pos = agent.CanStraightMovePos(Pos, pos);
                if (pos == Vector3d.down) return;       // 이동불가
                cell = battleRoom.NavService.GetCell(pos);
                if (cell == null) return;               // 이동불가
            }
            pos.y = cell.height;

            targetingPosition = pos;                // 클릭한 타겟팅 위치
            lastTargetingPosition = pos;            // 클릭한 무이동 타겟팅 위치
            targetAggroUnit = null;                 // 어그로 해제
            // Magic cancelling requires magics to be non-null.
            GeneralUseMagicCancel();                // 장수술 발동취소

            // 특수 유인처리 예)힐러 클릭
            if (UnitTargetingSpecial(ref selUnit, ref selUnitID))
                return;

            // 대상 유닛 클릭
            ResetCallSoldier();
            if (selUnit != null)
            {
                targetAggroUnit = selUnit;              // 어그로!
                // Only enemies become Target. Clicking an ally sets aggro and moves to the clicked
                // point.
                if (teamID != selUnit.teamID)
                    Target = selUnit;

                if (Target != null && Target == selUnit)
                {
                    // In short range the unit moves to an attackable position, which also becomes
                    // targetPos. Any other failure moves it to the clicked point.
                    eCanAttackResult attackResult = CanAttack(Target);
                    if (attackResult == eCanAttackResult.SUCCESS)
                    {
                        CheckAttackTarget();
                    }
                    else if (attackResult == eCanAttackResult.FAIL_SHORTRANGE)
                    {
                        pos = GetAttackablePos(Target);
                        MoveTo(pos, true);
                    }
                    else
                    {
                        MoveTo(pos, true);
                    }
                }
                else
                {
                    MoveTo(pos, true);
                }
                targetPos = pos;
            }
            // 어택땅
            else if (selUnitID == -10000)
            {
                lastSearchTime = 0f;
                BattleUnitFindEnemy(this, false);
                // Moves only when no target was found or the target cannot be hit from here. This
                // relies on eCanAttackResult being ordered so that failures at or after
                // FAIL_Range mean the unit has to move.
                if (Target == null || CanAttack(Target) >= eCanAttackResult.FAIL_Range)
                    MoveTo(pos, true);
            }
            // 땅 클릭
            else
            {
                // Ground click: clears all targets and issues a call order to the point with
                // radius 0.5 and forceMove. Because of forceMove, CheckCallMove runs immediately.
                Target = null;
                SubTarget = null;
                targetAggroUnit = null;                 // 어그로 해제
                CallSoldier(pos, 0.5f, true); 
            }

            // After every command, each follower of this general drops its Target and SubTarget.
            generalSoldierTargeting();

            if (battleRoom.simulator.FrameHashLogger.active)
            {
                string msg = string.Format("[Command Targeting: {0}{1}.{2} {3}]", curPlayer.NickName, ID, Info.Name, pos);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, msg);
            }
        }

        public void generalSoldierTargeting()
        {
            if (generalSoldiers != null)
            {
                for (int i = 0; i < generalSoldiers.Count; i++)
                {
                    generalSoldiers[i].Target = null;
                    generalSoldiers[i].SubTarget = null;
                }
            }
        }

        /// <summary>
        /// Filters the clicked unit before UnitTargeting acts on it. Invincible units, resources
        /// for non-workers, allies when isAttackTypeNormal is set, and any unit clicked by a
        /// dropship are discarded. The method returns false in every branch.
        /// </summary>
        private bool UnitTargetingSpecial(ref BattleUnit selUnit, ref int selUnitID)
        {
            // 무적 유인X
            if (GameDef.IsTargetLive(selUnit) && selUnit.invincible)
            {
                selUnit = null;
                return false;
            }

            // 일꾼 유인
            if (GameDef.IsWorker(kind) && Target != null)
            {
                // A worker breaks the mutual targeting: its current target also loses its own
                // Target.
                Target.Target = null;
                Target = null;
            }

            // 일꾼 이외에 자원 유인X
            if (selUnit != null && GameDef.IsResourceObject(selUnit.kind) && !GameDef.IsWorker(kind))
            {
                selUnit = null;
                return false;
            }

            // 아군 자동유인X
            if (selUnit != null && selUnit.teamID == teamID && isAttackTypeNormal)
            {
                selUnit = null;
                return false;
            }

            // 수송선 유인X
            if (GameDef.IsDropship(kind) && selUnit != null)
            {
                selUnit = null;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Queues active magic magicNum instead of casting it. It cancels any other queued magic,
        /// so only one is armed, and records the aim point and target for CheckUseActiveMagic. Area
        /// and targeted spells aimed outside MAGIC_RANGE also send the general toward the aim
        /// point.
        /// </summary>
        public void GeneralUseMagic(int magicNum, double _magicPosX, double _magicPosY, BattleUnit _targetUnit)
        {
            if (GameDef.IsTargetDead(this))
                return;

            if (magics == null || magics.Count <= magicNum || magics[magicNum] == null)
                return;

            // A spell still on cooldown is rejected without cancelling what is already queued.
            if (magics[magicNum].GetMagicCoolTime() > 0)
                return;

            GeneralUseMagicCancel();

            BaseTable.NrMagicInfo magicinfo = magics[magicNum].GetMagicInfo();
            if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.CIRCLE || magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.TARGET || magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STAND_CIRCLE)
            {
                double distX = Vector2d.Distance(new Vector2d(_magicPosX, _magicPosY), new Vector2d(CenterPos.x, CenterPos.z));
                if (distX > magicinfo.MAGIC_RANGE)
                {
                    CallSoldier(new Vector3d(_magicPosX, 0, _magicPosY), 0.5f, true);
                }
            }

            UseMagicNonAttack = true;               // 스킬쓸때까지 강제공격금지
            magics[magicNum].checkActiveMagic = true;

            // magicPos stores the world x in x and the world z in y. CheckUseActiveMagic compares
            // it with (CenterPos.x, CenterPos.z).
            magicPos[magicNum].x = _magicPosX;
            magicPos[magicNum].y = _magicPosY;
            useMagicTarget[magicNum] = _targetUnit;
            if (battleRoom.simulator.FrameHashLogger.active)
            {
                string msg = string.Format("[Command UseMagic: {0}{1}.{2} {3}.{4}]", curPlayer.NickName, ID, Info.Name, _magicPosX, _magicPosY);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, msg);
            }
        }

        /// <summary>
        /// Disarms every queued magic and lets the unit attack again. magics must not be null.
        /// </summary>
        public void GeneralUseMagicCancel()
        {
            for (int i = 0; i < magics.Count; i++)
            {
                magics[i].checkActiveMagic = false;
            }
            UseMagicNonAttack = false;
        }

        /// <summary>
        /// Fires queued magic once the caster is in range. An armed spell out of range is skipped
        /// but stays armed, so it is retried on later calls.
        /// </summary>
        public void CheckUseActiveMagic()
        {
            if (NonMove && NonAttack) return;
            if (NonSkill) return;
            if (GameDef.IsTargetDead(this)) return;

            for (int i = 0; i < magics.Count; i++)
            {
                if (magics[i].checkActiveMagic == false)
                    continue;

                // 광역탄인 경우 범위 체크
                BaseTable.NrMagicInfo magicinfo = magics[i].GetMagicInfo();
                if (magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.CIRCLE || magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.TARGET || magicinfo.USETYPE == BaseTable.NrMagicInfo.eUseType.STAND_CIRCLE)
                {
                    double distX = Vector2d.Distance(magicPos[i], new Vector2d(CenterPos.x, CenterPos.z));
                    if (distX > magicinfo.MAGIC_RANGE)
                    {
                        continue;
                    }
                }

                // The call order that brought the general into range is cleared and the unit
                // stopped before casting.
                ResetCallSoldier();
                Stop();

                // This method never clears checkActiveMagic. Every result continues the loop, so
                // later armed spells are also tried in the same call.
                GameDef.eMAGIC_RESULT result = magics[i].UseActiveMagic(magicPos[i], useMagicTarget[i]);
                if (result == GameDef.eMAGIC_RESULT.MISS)
                {
                    continue;
                }
                // 쿨타임중이면 취소하지 않음 - 쿨타임종료 후 자동으로 시전됨
                else if (result == GameDef.eMAGIC_RESULT.COOLTIME)
                    continue;
                else if (result == GameDef.eMAGIC_RESULT.NO_TARGET)
                    continue;                                       // 다른 스킬이 사용중이면 미체크상태로 다시 공격 시도
            }
        }

        /// <summary>
        /// Calls the player's nearby soldiers (2D distance under 15) to gather on this unit with
        /// radius 2. In RTS battles, soldiers that already have a host are skipped.
        /// </summary>
        public void GeneralUseCall()
        {
            List<BattleUnit> myUnits = battleRoom.GetUserUnitList(uid);
            foreach (BattleUnit item in myUnits)
            {
                if (item.unitType == GameDef.eUnitType.Soldier)
                {
                    if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
                    {
                        if (item.hostTarget != null)
                            continue;
                    }

                    if (NkArithmeticD.Distance2DFromVec3(CenterPos, item.CenterPos) < 15)
                    {
                        item.CallSoldier(this, 2f);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live waypoint object's centre, else CallWayPointPos. After the object dies,
        /// the zero position stored by the object overload is returned, and CheckCallMove treats
        /// zero as the end of the call.
        /// </summary>
        public Vector3d CallPosition()
        {
            if (CallWayPointObj != null && !CallWayPointObj.Dead)
            {
                return CallWayPointObj.CenterPos;
            }
            else
            {
                return CallWayPointPos;
            }
        }

        /// <summary>
        /// Call toward a unit. With forever set, arriving within callDist does not end the call.
        /// CallForceMove is left as it was.
        /// </summary>
        public void CallSoldier(BattleUnit callPoint, double callDist, bool forever = false)
        {
            ForceNonAttack = true;
            CallFlag = true;
            CallWayPointObj = callPoint;
            CallWayPointPos = Vector3d.zero;
            CallDist = callDist;                    // 부대 유지 범위 - 상수
            CallForever = forever;
            callTimeCheck = 0f;
        }

        /// <summary>
        /// Call toward a fixed point. CallForever keeps its previous value. forceMove runs the
        /// first move at once through CheckCallMove, using MoveTo instead of pathfinding.
        /// </summary>
        public void CallSoldier(Vector3d callPoint, double callDist, bool forceMove)
        {
            ForceNonAttack = true;
            CallFlag = true;

            CallWayPointObj = null;
            CallWayPointPos = callPoint;

            CallDist = callDist;
            callTimeCheck = 0f;

            CallForceMove = forceMove;
            if (CallForceMove == true)
            {
                CheckCallMove();
            }
        }

        /// <summary>
        /// Advances an active call order. A zero waypoint ends it and stops the unit, arrival
        /// within CallDist ends a non-forever call, and otherwise a move is issued once
        /// callTimeCheck has passed.
        /// </summary>
        public void CheckCallMove()
        {
            if (NonMove) return;

            if (CallFlag)
            {
                Vector3d WayPoint = CallPosition();
                double distX = NkArithmeticD.Distance2DFromVec3(CenterPos, WayPoint);


                // Zero is the no-waypoint value, so a call aimed exactly at the world origin ends
                // at once.
                if (WayPoint == Vector3d.zero)
                {
                    ForceNonAttack = false;
                    CallFlag = false;
                    CallWayPointObj = null;
                    CallWayPointPos = Vector3d.zero;
                    CallForever = false;
                    CallForceMove = false;
                    Stop();
                }
                else if (distX <= CallDist && !CallForever)
                {
                    ForceNonAttack = false;
                    CallFlag = false;
                    CallWayPointObj = null;
                    CallWayPointPos = Vector3d.zero;
                    CallForceMove = false;
                }
                else if (distX > CallDist && callTimeCheck < elapsedTime && WayPoint != targetPos)
                {
                    ForceNonAttack = true;
                    targetPos = WayPoint;
                    MapCell targetCell = battleRoom.CellManager.GetCell(targetPos.x, targetPos.z);
                    if (targetCell == null)
                    {
                        MPLOG.LogError("이동할수 없는 셀입니다. " + targetPos);
                        ResetCallSoldier();
                        // Set after ResetCallSoldier, which zeroes callTimeCheck. CallFlag is now
                        // false, so the call itself is over.
                        callTimeCheck = elapsedTime + 1;
                        return;
                    }

                    Vector3d targetpos_temp = targetPos;

                    if (targetCell.gridCell != null && targetCell.gridCell.weight > 1 && targetCell.gridCell.GetFlagMask(NavMeshPlus.Plugin.NavMeshFlags.CanNotAccess) == false && CallWayPointObj != null)//장애물에 덮어쓰일수있는지 체크
                    {
                        targetpos_temp = CallWayPointObj.CenterPos;
                    }

                    if (CheckLineInWeight(targetpos_temp, CenterPos))
                    {
                        if (CallForceMove)
                        {
                            MoveTo(targetpos_temp, true);
                            CallForceMove = false;
                        }
                        else
                        {
                            RequestPathFind(targetpos_temp, true);
                        }	

                        // Example: distX 10 gives a wait of 2 + 10 / 5 = 4 seconds before the next
                        // move is considered.
                        callTimeCheck = elapsedTime + 2.0f + SyncData.Round3(distX / 5); //이동가능으로 판단되면 일정 시간을 기다린다.
                    }
                    else
                    {
                        // When CheckLineInWeight returns false, the path is cleared and the unit
                        // moves directly: air units through State_IgnoreMove, others through
                        // State_Line. The next check comes after 0.5 seconds.
                        callTimeCheck = elapsedTime + 0.5f;//이동하지 못하는 지역인경우 빠른 확인.
                        rpPath.Clear();
                        if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
                        {
                            agent.State_IgnoreMove(targetpos_temp, true);
                        }
                        else
                        {
                            agent.State_Line(targetpos_temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears every call-order field, including the timer and targetPos.
        /// </summary>
        public void ResetCallSoldier()
        {
            ForceNonAttack = false;
            CallFlag = false;
            CallWayPointObj = null;
            CallWayPointPos = Vector3d.zero;
            CallDist = 0f;
            CallForever = false;
            CallForceMove = false;
            callTimeCheck = 0f;
            targetPos = Vector3d.zero;
        }

        /// <summary>
        /// Maps an angle in degrees to an offset on an ellipse scaled by xRate and zRate, after
        /// adding 45 degrees. Example: angle 0 becomes 45 degrees, cos equals sin, so x is 0 and z
        /// is about -1.414 * zRate.
        /// </summary>
        private Vector3d RotateCircleVec(double angle, double xRate = 1.0f, double zRate = 1.0f)
        {
            angle += 45f;
            double angle_radian = angle * 3.141593 / 180f;

            Vector3d vec = Vector3d.zero;
            vec.x = SyncData.Round3((Mathd.Cos(angle_radian) - Mathd.Sin(angle_radian)) * xRate);
            vec.z = -SyncData.Round3((Mathd.Sin(angle_radian) + Mathd.Cos(angle_radian)) * zRate);

            return vec;
        }

        /// <summary>
        /// Maps an angle to a point on the perimeter of a rectangle with half-sizes xRate and
        /// zRate, one 45-degree segment per branch. Corners: 0 gives (0, -z), 90 gives (-x, 0), 180
        /// gives (0, z), 270 gives (x, 0). Example: 30 gives z = -zRate and x = -(30 / 45) * xRate.
        /// </summary>
        private Vector3d RotateSquareVec(double angle, double xRate = 1.0f, double zRate = 1.0f)
        {
            //페이로드 아이콘 원형회전을 사각회전으로 변경
            Vector3d vec = Vector3d.zero;

            if (SyncData.IsT1MoreT2(angle, 0) && SyncData.IsT1OverT2(45, angle))
            {
                vec.z = -zRate;
                vec.x -= SyncData.Round3(angle / 45 * xRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 45) && SyncData.IsT1OverT2(90, angle))
            {
                vec.x -= xRate;
                vec.z -= SyncData.Round3((90 - angle) / 45 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 90) && SyncData.IsT1OverT2(135, angle))
            {
                vec.x -= xRate;
                vec.z = SyncData.Round3((angle - 90) / 45 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 135) && SyncData.IsT1OverT2(180, angle))
            {
                vec.z = zRate;
                vec.x -= SyncData.Round3((180 - angle) / 45 * xRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 180) && SyncData.IsT1OverT2(225, angle))
            {
                vec.z = zRate;
                vec.x = SyncData.Round3((angle - 180) / 45 * xRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 225) && SyncData.IsT1OverT2(270, angle))
            {
                // Subtracting -xRate sets x to +xRate, the right side of the rectangle.
                vec.x -= -xRate;
                vec.z = SyncData.Round3((270 - angle) / 45 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 270) && SyncData.IsT1OverT2(315, angle))
            {
                vec.x -= -xRate;
                vec.z -= SyncData.Round3((angle - 270) / 45 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 315) && SyncData.IsT1OverT2(360, angle))
            {
                vec.z = -zRate;
                vec.x = SyncData.Round3((360 - angle) / 45 * xRate);
            }
            // An angle that matches no segment returns the zero vector.
            return vec;
        }

        /// <summary>
        /// Moves a unit off a cell flagged as both wall floor and not accessible, onto a
        /// neighbouring grid cell, when it is attacking or within 0.5 of its move point.
        /// </summary>
        private void CheckOntheWallFloor()
        {
            NavMeshPlus.Plugin.GridCell cell = agent.navService.GetCell(CenterPos);
            Vector3d centerPos = CenterPos;
            centerPos.y = 0;
            Vector3d movePoint_temp = movePoint;
            movePoint_temp.y = 0;

            if (cell != null && cell.GetFlagMask(NavMeshPlus.Plugin.NavMeshFlags.WALLFLOOR) && cell.GetFlagMask(NavMeshPlus.Plugin.NavMeshFlags.CanNotAccess))
            {
                if (State == eState.Attack
                        || (State == eState.Move && NkArithmeticD.Distance2DFromVec3(centerPos, movePoint_temp) < 0.5))
                {
                    NavMeshPlus.Plugin.Point gridpos, tempgridpos;
                    tempgridpos = new NavMeshPlus.Plugin.Point();

                    if (agent.navService.GetGridCoord(CenterPos, out gridpos))
                    {
                        // If neither x-neighbour is wall floor, the unit steps along grid x.
                        // Otherwise it steps along grid y, which is compared with world z below.
                        if (!agent.navService.GetCell(gridpos.x + 1, (int)gridpos.y).GetFlagMask(NavMeshPlus.Plugin.NavMeshFlags.WALLFLOOR)
                            && !agent.navService.GetCell((int)gridpos.x - 1, (int)gridpos.y).GetFlagMask(NavMeshPlus.Plugin.NavMeshFlags.WALLFLOOR))
                        {
                            tempgridpos = gridpos;
                            if (Target == null)
                            {
                                // Without a target the side is random. With a target the unit
                                // steps toward it: a unit east of its target moves to x - 1.
                                if (BattleRoom.simRandom.Range(0, 2) == 0)
                                {
                                    tempgridpos.x += 1;
                                }
                                else
                                {
                                    tempgridpos.x -= 1;
                                }
                            }
                            else
                            {
                                if (CenterPos.x > Target.CenterPos.x)
                                {
                                    tempgridpos.x -= 1;
                                }
                                else
                                {
                                    tempgridpos.x += 1;
                                }
                            }
                        }
                        else
                        {
                            tempgridpos = gridpos;
                            if (Target == null)
                            {
                                if (BattleRoom.simRandom.Range(0, 2) == 0)
                                {
                                    tempgridpos.y += 1;
                                }
                                else
                                {
                                    tempgridpos.y -= 1;
                                }
                            }
                            else
                            {
                                if (CenterPos.z > Target.CenterPos.z)
                                {
                                    tempgridpos.y -= 1;
                                }
                                else
                                {
                                    tempgridpos.y += 1;
                                }
                            }
                        }

                        Vector3d temppos = agent.navService.GetWorldPosition(tempgridpos);
                        RequestPathFind(temppos, true);
                    }
                }
            }
        }


        /// <summary>
        /// Runs the overlap checks at most once per second of elapsedTime, and only in RTS battles.
        /// </summary>
        private void UpdateRtsOverLap()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (lastUpdateRtsOverLap > elapsedTime)
                return;

            lastUpdateRtsOverLap = elapsedTime + 1.0f;

            UpdateRtsOverLapForUnit();
            UpdateRtsOverLapForBuilding();
        }

        /// <summary>
        /// Pushes a large ground unit one unit away from another large ground unit sharing a cell
        /// in its Size by Size footprint. Only the unit with lower or equal priority yields.
        /// Casting, immobile, air and priority-0 units never move here.
        /// </summary>
        private void UpdateRtsOverLapForUnit()
        {
            if (GameDef.IsTargetDead(this) || battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (Casting == true)
            {
                return;
            }

            if (unitInfo.Size < 2)
            {
                return;
            }

            if (agent.speed == 0 )
            {
                return;
            }

            if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
            {
                return;
            }

            if (agent == null || agent.Cell == null || agent.Cell.cellAgentList == null)
                return;

            if (agent.Priority <= 0)
            {
                return;
            }

            List<NavMeshPlus.Plugin.INavAgent> _units = null;
            NavMeshPlus.Plugin.GridCell cell = null;

            Vector3d nexPos = Vector3d.zero;

            for (int k = 0; k < agent.Size; k++)
            {
                for (int s = 0; s < agent.Size; s++)
                {
                    nexPos = Pos;
                    nexPos.x += k;
                    nexPos.z += s;

                    cell = battleRoom.NavService.GetCell(nexPos);
                    if (cell == null) continue;

                    _units = cell.cellAgentList;
                    // A cell holding only one agent cannot contain an overlap.
                    if(_units.Count <= 1)
                        continue;

                    //우선순위가 낮으면 침입
                    
                    for (int i = 0; i < _units.Count; i++)
                    {
                        if (_units[i].UnitType == NavMeshPlus.Plugin.UnitType.Air)
                        {
                            continue;
                        }

                        if (_units[i] == this.agent)
                        {
                            continue;
                        }

                        if (_units[i].Size < 2)
                        {
                            continue;
                        }

                        if (_units[i].Priority <= 0)
                        {
                            continue;
                        }

                        // Example: priorities 2 and 3 overlap. The priority-2 unit finds the 3 and
                        // moves, while the priority-3 unit skips the 2.
                        if (_units[i].Priority < agent.Priority)
                        {
                            continue;
                        }

                        // This local hides the field targetPos, so the field is left unchanged.
                        Vector3d targetPos = Vector3d.zero;
                        if (targetingPosition != Vector3d.zero)
                        {
                            // With a clicked targetingPosition the push goes toward that click.
                            // Otherwise it goes straight away from the other unit, in a random
                            // direction if both stand at the same point.
                            targetPos = targetingPosition - agent.Position;
                        }
                        else
                        {
                            targetPos = (agent.Position - _units[i].Position).normalized;
                            if (targetPos == Vector3d.zero)
                            {
                                targetPos.x = battleRoom.simRandom.Range(-1f, 1f);
                                targetPos.z = battleRoom.simRandom.Range(-1f, 1f);
                            }

                        }
                        // The destination is one world unit from the current position. An agent at
                        // (5, 0, 5) pushed away from one at (5, 0, 4) heads for (5, 0, 6).
                        targetPos = targetPos.normalized;
                        targetPos += agent.Position;

                        Stop();
                        agent.State_OverLapMove(targetPos);
                        // break leaves only the agent loop. Each occupied cell in the footprint
                        // can still issue its own push.
                        break;
                    }
                }
            }
        }
    }
}
