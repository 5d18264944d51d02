/*
 * Holds one part of a battle unit: its status timers and the flags derived from them, per-team
 * aggro bookkeeping, position helpers, and the setup steps that run when the unit is created. Most
 * timed statuses store a double and count as active while it is above zero. Their setters also
 * push the change to the attached ISimUnitViewer and often stop or resume movement. The creation
 * steps build a NavSimAgent and then set table stats, reinforcement, weather, upgrades, skills, AI
 * and per-type options. Most of those steps dereference agent, so NavAgentSetting has to run
 * before them.
 */
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
    public partial class BattleUnit
    {
        #region // Position

        /// <summary>
        /// Offsets added to the unit's truncated position in CreateQuestSetting to make its first
        /// quest move target; zero on both axes means no offset move.
        /// </summary>
        public double InitDistanceX
        {
            get { return initDistanceX; }
            set { initDistanceX = value; }
        }
        public double InitDistanceY
        {
            get { return initDistanceY; }
            set { initDistanceY = value; }
        }
        /// <summary>
        /// When true, CreateQuestSetting stops the unit if it already stands within 0.3 of its map
        /// target.
        /// </summary>
        public bool InitStop
        {
            get { return initStop; }
            set { initStop = value; }
        }
        #endregion

        #region Viewer

        //////////////////////////////////////////////////////////////////////////
        public void SetSimViewer(ISimUnitViewer viewer)
        { simViewer = viewer; }
        //////////////////////////////////////////////////////////////////////////
        public ISimUnitViewer GetSimViewer()
        { return simViewer; }

        #endregion

        #region Cell

        /// <summary>
        /// Footprint size read from the unit table, so Info must be set before this is called.
        /// </summary>
        public int CellSize()
        { return Info.Size; }

        /// <summary>
        /// Returns null before the agent exists. Otherwise it looks up the map cell under
        /// CenterPos, so buildings, decorations and roads resolve to the middle of their footprint
        /// rather than their corner.
        /// </summary>
        public MapCell GetCurCell()
        {
            if (agent == null)
                return null;

            MapCell cell;
            cell = battleRoom.CellManager.GetCell(CenterPos.x, CenterPos.z);

            return cell;
        }       

        /// <summary>
        /// Unlike GetCurCell this uses Pos, the agent's raw position, which for footprint types is
        /// the corner rather than the centre.
        /// </summary>
        public GridCell GetGridCell()
        {
            return battleRoom.NavService.GetCell(Pos);            
        }

        #endregion

        #region unitStat

        //////////////////////////////////////////////////////////////////////////
        public BaseTable.NrUnitInfo Info
        { get { return unitInfo; } }

        /// <summary>
        /// Reads the agent's current steering target, so it fails if the agent has not been created
        /// yet.
        /// </summary>
        public Vector3d GetSteeringPosition()
        {
            return agent.steeringTarget;
        }

        public bool IsDefenseTower()
        { return Info.IsDefenseTower(); }

        /// <summary>
        /// Reads as false while a decloak timer is running, even when the stored cloak flag is
        /// true; the setter tells the viewer only when the stored flag actually changes.
        /// </summary>
        public bool Cloaking
        {
            get { return DeCloaking ? false : _cloaking; }
            set
            {
                if (_cloaking != value)
                {
                    simViewer.SetCloaking(value);
                    _cloaking = value;
                }
            }
        }
        /// <summary>
        /// The stored value is an absolute expiry moment (elapsedTime plus a duration), not a
        /// remaining duration, and DeCloaking stays true for as long as it is positive.
        /// </summary>
        public double DeCloakingTime
        {
            get { return _deCloakingTime; }
            set
            {
                if (value > 0)
                {
                    // A positive duration only extends the window, never shortens it. With
                    // elapsedTime 10 and an expiry of 15 (5 remaining), setting 3 leaves 15
                    // unchanged, while setting 8 moves the expiry to 18.
                    if (value > _deCloakingTime - elapsedTime)
                    {
                        _deCloakingTime = elapsedTime + value;
                        simViewer.SetDeCloaking(true);
                    }
                }
                else
                {
                    // Zero or a negative value ends decloaking at once and clears the viewer
                    // state.
                    _deCloakingTime = value;
                    simViewer.SetDeCloaking(false);
                }
            }
        }
        public bool DeCloaking
        {
            get { return DeCloakingTime > 0 ? true : false; }
        }
        /// <summary>
        /// A unit counts as immortal while its own timer is positive or while an uncancelable magic
        /// is active.
        /// </summary>
        public bool BeImmortal
        {
            get
            {
                if (beImmortalTime > 0.0 || MagicUnCancel == true)
                    return true;
                return false;
            }

        }
        public double BeImmortalTime
        {
            get { return beImmortalTime; }
            set { beImmortalTime = value; }
        }

        /// <summary>
        /// Setting false stores -1. Setting true writes a very large time straight to the field,
        /// which keeps the unit untargetable until it is cleared again.
        /// </summary>
        public bool NonTarget
        {
            get { return NonTargetTime > 0 ? true : false; }
            set
            {
                if (value == false)
                {
                    NonTargetTime = -1;
                }
                else
                {
                    nonTargetTime = 100000000.0;
                }
            }
        }
        public double NonTargetTime
        {
            get { return nonTargetTime; }
            set { nonTargetTime = value; }
        }
        public bool ImmuneBadStatus
        {
            get { return ImmuneBadStatusTime > 0 ? true : false; }
        }
        public double ImmuneBadStatusTime
        {
            get { return immuneBadStatusTime; }
            set { immuneBadStatusTime = value; }
        }
        public double BeReflect
        {
            set { beReflect = value; }
            get { return beReflect; }
        }
        /// <summary>
        /// Knockback, stun, freezing, burning and trap all count as active while their timer is
        /// above zero.
        /// </summary>
        public bool BeKnockBack
        {
            get { return beKnockbackTime > 0 ? true : false; }
        }
        /// <summary>
        /// A positive knockback time halts the unit, and a non-positive one resumes it. This is the
        /// only status setter here that calls Resume.
        /// </summary>
        public double BeKnockBackTime
        {
            get { return beKnockbackTime; }
            set
            {
                beKnockbackTime = value;
                if (value <= 0)
                    {
                        Resume();
                    }
                    else
                    {
                        Stop();
                    }
            }
        }
        public bool BeStun
        {
            get { return beStunTime > 0 ? true : false; }
        }
        /// <summary>
        /// Starting a stun stops the unit, while ending it only clears the viewer flag and does not
        /// resume movement.
        /// </summary>
        public double BeStunTime
        {
            get { return beStunTime; }
            set
            {
                beStunTime = value;
                if (value <= 0)
                {
                    simViewer.SetStun(false);
                }
                else
                {
                    simViewer.SetStun(true);
                    Stop();
                }
            }
        }
        public bool BeFreezing
        {
            get { return beFreezingTime > 0 ? true : false; }
        }
        /// <summary>
        /// Both branches call Stop, so setting any freezing time, positive or not, halts the unit;
        /// the viewer also receives the raw value as a float.
        /// </summary>
        public double BeFreezingTime
        {
            get { return beFreezingTime; }
            set
            {
                beFreezingTime = value;
                if (value <= 0)
                {
                    simViewer.SetFreezing(false, (float)value);
                    Stop();
                }
                else
                {
                    simViewer.SetFreezing(true, (float)value);
                    Stop();
                }
            }
        }
        public bool BeBurning
        {
            get { return burningTime > 0 ? true : false; }
        }
        /// <summary>
        /// Burning only changes the viewer state and never stops the unit.
        /// </summary>
        public double BurningTime
        {
            get { return burningTime; }
            set
            {
                burningTime = value;
                if (value <= 0)
                {
                    simViewer.SetBurning(false, (float)value);
                }
                else
                {
                    simViewer.SetBurning(true, (float)value);
                }

            }
        }
        public bool BeTrap
        {
            get { return beTrapTime > 0 ? true : false; }
        }
        /// <summary>
        /// Entering a trap stops the unit; leaving it only updates the viewer.
        /// </summary>
        public double BeTrapTime
        {
            get { return beTrapTime; }
            set
            {
                beTrapTime = value;
                if (value <= 0)
                {
                    simViewer.SetTrap(false, (float)value);
                }
                else
                {
                    simViewer.SetTrap(true, (float)value);
                    Stop();
                }

            }
        }
        /// <summary>
        /// True when any of several causes blocks attacking: its own timer, the forced flag,
        /// weather, a magic-use lock, casting, trap, stun, freezing, knockback, being built, or the
        /// DownPassenger state.
        /// </summary>
        public bool NonAttack
        {
            get
            {
                return (nonAttackTime > 0.0f ||
                    forceNonAttack == true ||
                    weatherNonAction == true ||
                    UseMagicNonAttack == true ||
                    Casting ||
                    BeTrap ||
                    BeStun ||
                    BeFreezing ||
                    BeKnockBack ||
                    IsBuild ||
                    State == eState.DownPassenger) ? true : false;
            }
        }
        public double NonAttackTime
        {
            get { return nonAttackTime; }
            set { nonAttackTime = value; }
        }
        public bool ForceNonAttack
        {
            get { return forceNonAttack; }
            set { forceNonAttack = value; }
        }
        /// <summary>
        /// Differs from NonAttack: it also counts climbCheck, and it ignores the magic-use lock,
        /// the build state and DownPassenger.
        /// </summary>
        public bool NonMove
        {
            get
            {
                return (nonMoveTime > 0.0f ||
                    forceNonMove == true ||
                    weatherNonAction == true ||
                    Casting ||
                    BeTrap ||
                    BeStun ||
                    BeFreezing ||
                    BeKnockBack ||
                    climbCheck) ? true : false;
            }
        }

        public double NonMoveTime
        {
            get { return nonMoveTime; }
            set { nonMoveTime = value; }
        }
        /// <summary>
        /// Stop runs before the flag is stored, and only when the flag is set to true; clearing it
        /// does not resume movement.
        /// </summary>
        public bool ForceNonMove
        {
            get { return forceNonMove; }
            set
            {
                if (value == true) Stop();
                forceNonMove = value;
            }
        }
        /// <summary>
        /// Unlike NonAttack and NonMove, this ignores crowd-control timers; it blocks skills for
        /// its timer, the forced flag, weather, bedeceived, the build state and DownPassenger.
        /// </summary>
        public bool NonSkill
        {
            get
            {
                return (nonSkillTime > 0.0f ||
                    forceNonSkill == true ||
                    weatherNonAction == true ||
                    bedeceived ||
                    IsBuild ||
                    state == eState.DownPassenger) ? true : false;
            }
        }
        public double NonSkillTime
        {
            get { return nonSkillTime; }
            set { nonSkillTime = value; }
        }
        public bool ForceNonSkill
        {
            get { return forceNonSkill; }
            set { forceNonSkill = value; }
        }
        /// <summary>
        /// The bool setter writes castTime directly with a large sentinel or -1, so it skips the
        /// CastTime setter's Stop, State change and lock extension.
        /// </summary>
        public bool Casting
        {
            get { return castTime > 0 ? true : false; }
            set
            {
                castTime = value == true ? 1000000 : -1;
            }
        }

        /// <summary>
        /// A positive cast time raises the move and attack lock timers to at least the cast time,
        /// stops the unit and enters the Casting state. A non-positive time returns to Idle only if
        /// the unit is still in Casting, so a state set by something else is left alone.
        /// </summary>
        public double CastTime
        {
            get { return castTime; }
            set
            {
                castTime = value;
                if (value <= 0)
                {
                    if (State == eState.Casting) State = eState.Idle;
                }
                else
                {
                    if (value > NonMoveTime) NonMoveTime = value;
                    if (value > NonAttackTime) NonAttackTime = value;
                    Stop();
                    State = eState.Casting;
                }
            }
        }

        /// <summary>
        /// Immunity to bad statuses is raised to at least this duration but never lowered here, and
        /// the MagicUnCancel flag follows the sign of the new value.
        /// </summary>
        public double MagicUnCancelTime
        {
            get { return magicUnCancelTime; }
            set
            {
                magicUnCancelTime = value;

                if (ImmuneBadStatusTime < value) ImmuneBadStatusTime = value;

                if (value <= 0)
                {
                    MagicUnCancel = false;
                }
                else
                {
                    MagicUnCancel = true;
                }
            }
        }
        public bool IgnoreUserCommand
        {
            get { return ignoreUserCommand; }
            set { ignoreUserCommand = value; }
        }

        /// <summary>
        /// Stores a random-wander interval range and a rectangle; a negative min or max interval
        /// leaves UpdateJunkYardDog inactive.
        /// </summary>
        public void SetJunkYardDog(double intervalTimeMin, double intervalTimeMax, double posX, double posX2, double posZ, double posZ2)
        {
            junkYardDogMin = intervalTimeMin;
            junkYardDogMax = intervalTimeMax;
            junkYardDogPosX = posX;
            junkYardDogPosX2 = posX2;
            junkYardDogPosZ = posZ;
            junkYardDogPosZ2 = posZ2;
        }

        /// <summary>
        /// At random intervals it picks a random point inside the stored rectangle and requests a
        /// path there.
        /// </summary>
        public void UpdateJunkYardDog()
        {
            if (junkYardDogMin < 0 || junkYardDogMax < 0)
                return;
            // lastJunkYardDog holds the next moment to act; while it is still ahead of elapsedTime
            // the call does nothing. Otherwise it schedules the next action a random interval
            // ahead before moving.
            if (lastJunkYardDog > elapsedTime)
                return;
            else
                lastJunkYardDog = (double)(elapsedTime + battleRoom.simRandom.Range(junkYardDogMin, junkYardDogMax));

            int gridSize = battleRoom.NavService.GetSize();
            double xOrigin = battleRoom.NavService.GetXOrigin();
            double zOrigin = battleRoom.NavService.GetZOrigin();

            // Clamps the rectangle to the nav grid and writes the result back into the fields, so
            // the clamp persists. Lower bounds snap to the origin. An upper bound larger than the
            // grid size becomes size plus origin; with origin 0 and size 100, an X2 of 120 becomes
            // 100.
            if (junkYardDogPosX < xOrigin)
                junkYardDogPosX = xOrigin;
            if (junkYardDogPosX2 > gridSize)
                junkYardDogPosX2 = gridSize + xOrigin;
            if (junkYardDogPosZ < zOrigin)
                junkYardDogPosZ = zOrigin;
            if (junkYardDogPosZ2 > gridSize)
                junkYardDogPosZ2 = gridSize + zOrigin;

            double dogPosX = battleRoom.simRandom.Range(junkYardDogPosX, junkYardDogPosX2);
            double dogPosZ = battleRoom.simRandom.Range(junkYardDogPosZ, junkYardDogPosZ2);

            // The y of 0 is a placeholder height for the path request.
            RequestPathFind(new Vector3d(dogPosX, 0, dogPosZ), true);
        }

        #endregion

        #region aggro

        /// <summary>
        /// Changing the target while channeling is active clears the channeling progress markers,
        /// so a channeled attack does not carry over to a new target.
        /// </summary>
        public BattleUnit Target
        {
            get { return target; }
            set
            {
                if (target != value && attackEffect_channelingTime > 0)
                {
                    attackEffect_channelingTime_Last = 0;
                    attackEffect_channelingTime_LastTime = 0;
                }

                if (target != null && target != value)
                {
                    NewTargetMethod(target, value);
                }

                target = value;

                // The time is recorded only for a non-null target, so clearing the target leaves
                // the last assignment time in place.
                if (target != null)
                {
                    lastSetTargetTime = elapsedTime;
                }
            }
        }
        public void NewTargetMethod(BattleUnit _target, BattleUnit new_target)
        {
        }
        /// <summary>
        /// Adds threat against unit _uid. Types 3 and 4 take it alone. Types 1 and 2 spread it to
        /// teammates within distance 2, reduced by 5 per unit of distance: with value 30, a
        /// teammate at 1.2 gains 30 - 6 = 24. A general also adds a flat 40 to its own entry first.
        /// </summary>
        public void SelectAggro(long _uid, int value)
        {
            // A zero reading, which includes a missing entry because getAggro inserts it, resets
            // that uid to 0 across the whole team so every teammate holds an entry.
            if (getAggro(_uid) == 0)
            {
                ResetAggro(_uid);
            }

            if (Info == null)
                return;

            if (Info.Type == 3 || Info.Type == 4)
            {
                addAggro(_uid, value);
            }
            else if (Info.Type == 1 || Info.Type == 2)
            {
                List<BattleUnit> list = battleRoom.GetTeamUnitList(teamID);
                if (GameDef.IsGeneral(kind))
                {
                    addAggro(_uid, 40);
                }
                foreach (var p in list)
                {
                    // This test reads this unit's kind, not the teammate's, so either every nearby
                    // teammate receives a share or none does. If the team list holds this unit, it
                    // gets the full value because its distance is 0.
                    if (GameDef.IsSoldier(kind) || GameDef.IsGeneral(kind))
                    {
                        double dist = NkArithmeticD.Distance2DFromVec3(p.CenterPos, this.CenterPos);
                        if (dist < 2)
                        {
                            p.addAggro(_uid, (int)(value - dist * 5));
                        }
                    }
                }
            }

            // Once this unit's threat for the uid passes 200, the whole team's entry for that uid
            // drops back to 0.
            if (getAggro(_uid) > 200)
            {
                ResetAggro(_uid);
            }
        }

        /// <summary>
        /// Clears every aggro entry on every teammate, not only this unit's.
        /// </summary>
        public void ResetAggro()
        {
            List<BattleUnit> list = battleRoom.GetTeamUnitList(teamID);
            foreach (var p in list)
            {
                p.aggro.Clear();
            }
        }
        /// <summary>
        /// Zeroes one uid on every teammate rather than removing it, so each teammate keeps an
        /// entry for it.
        /// </summary>
        public void ResetAggro(long uid)
        {
            List<BattleUnit> list = battleRoom.GetTeamUnitList(teamID);
            foreach (var p in list)
            {
                p.setAggro(uid, 0);
            }
        }
        /// <summary>
        /// Reading has a side effect: a missing uid is inserted with 0 before it is returned.
        /// </summary>
        public int getAggro(long uid)
        {
            if (!aggro.ContainsKey(uid))
            {
                aggro.Add(uid, 0);
            }
            return aggro[uid];
        }
        public void setAggro(long uid, int value)
        {
            if (!aggro.ContainsKey(uid))
            {
                aggro.Add(uid, 0);
            }
            aggro[uid] = value;
        }

        public void addAggro(long uid, int value)
        {
            if (!aggro.ContainsKey(uid))
            {
                aggro.Add(uid, 0);
            }
            aggro[uid] += value;
        }

        #endregion

        #region Transform

        public Vector3d Pos
        {
            get { return agent.Position; }
        }

        /// <summary>
        /// Footprint types keep their agent at a corner, so the centre adds half the footprint. A
        /// building at (10, 0, 20) with sizeX 4 and sizeY 2 centres at (12, 0, 21); other types
        /// return the agent position unchanged.
        /// </summary>
        public Vector3d CenterPos
        {
            get
            {
                if (unitType == GameDef.eUnitType.Building ||
                    unitType == GameDef.eUnitType.Decoration ||
                    unitType == GameDef.eUnitType.Road)
                {
                    Vector3d center = agent.Position;
                    center.x += (double)sizeX * 0.5f; center.z += (double)sizeY * 0.5;

                    return center;
                }
                else return agent.Position;
            }
        }

        public Vector3d Direction
        {
            get { return agent.faceDirection; }
        }

        #endregion

        #region State

        /// <summary>
        /// Treats a null target, or one whose creation has not finished, the same as a dead one.
        /// </summary>
        public bool IsTargetDead(BattleUnit _target)
        {
            return (_target == null || _target.Dead || !_target.createFinish);
        }

        /// <summary>
        /// The state and target checks read _target, while the three timing checks read this unit's
        /// own last attack, move and stop times, which must lie 2, 1 and 2 seconds in the past.
        /// </summary>
        public bool isTargetIdle(BattleUnit _target)
        {
            if (_target.State == eState.Idle &&
                lastAttackTime + 2.0 < elapsedTime &&
                lastMoveTime + 1.0 < elapsedTime &&
                lastStopTime + 2.0 < elapsedTime&&
                GameDef.IsTargetDead(_target.Target) &&
                GameDef.IsTargetDead(_target.SubTarget))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Relies on enum order: every state from Dead onward counts as dead, including
        /// ReserveDestroy.
        /// </summary>
        public bool Dead
        {
            get { return (int)State >= (int)eState.Dead; }
        }
        public bool Destroyed
        {
            get { return State == eState.ReserveDestroy; }
        }
        public double Bound
        {
            get { return bound; }
        }
        public BaseTable.NrUnitInfo.eAttackType AttackType
        {
            get { return attackType; }
        }

        public double Sight
        {
            get { return sight; }
            set { sight = value; }
        }
        public double BattleSight
        {
            get { return battleSight; }
            set { battleSight = value; }
        }
        public int Kind
        {
            get { return kind; }
        }
        public int SubKind
        {
            get { return subkind; }
        }
        public GameDef.eUnitType UnitType
        {
            get { return unitType; }
        }
        public long LootResource
        {
            get { return lootResource; }
            set { lootResource = value; }
        }
        public byte BuildStatus
        {
            get { return buildstatus; }
            set { buildstatus = value; }
        }
        /// <summary>
        /// Build status values 1, 2 and 3 or the Buildup state count as under construction, which
        /// blocks attacks and skills.
        /// </summary>
        public bool IsBuild
        {
            get { return buildstatus == 1 || buildstatus == 2 || buildstatus == 3 || State == eState.Buildup; }
        }
        public bool IsQuestDescriptionUnit
        {
            get { return isQuestDescriptionUnit; }
            set { isQuestDescriptionUnit = value; }
        }
        public bool IsSuperUnit
        {
            get { return issuperunit; }
            set { issuperunit = value; }
        }
        #endregion
       
        #region create
             
        /// <summary>
        /// Builds the navigation agent at createPos. Its height comes from the grid cell there,
        /// plus a fixed lift for two kinds. In RTS battles, targetable units of types 1, 2 and 4
        /// whose starting cell fails the air or weight check are first moved to the closest cell
        /// that passes.
        /// </summary>
        private void NavAgentSetting()
        {
            GridCell cell = battleRoom.NavService.GetCell(createPos);
            double height = 0;
            if (cell != null)
            {
                height = cell.height;
            }

            if (kind == 1023)
                height += 3.5f;
            else if (kind == 1053)
                height += 3.0f;

            // The height was already read from the original cell, so a relocated unit keeps that
            // height.
            if (BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS &&
                GameDef.IsNonTargetUnit(kind) == false)
            {
                if (unitInfo.Type == 1 || unitInfo.Type == 4 || unitInfo.Type == 2)
                {
                    if (unitInfo.MoveType == BaseTable.NrUnitInfo.eMoveType.Air)
                    {
                        if (battleRoom.CellManager.closeFunc_isNoAir(cell, unitInfo.Size) == false)
                        {
                            Point result;
                            BattleRoom.CellManager.GetCloseATBPoint(createPos,CALLBACKPATHFIND_LEASTTOKEN,unitInfo.Size,
                                out result, new CellManager.CLOSEFUNCTOR(battleRoom.CellManager.closeFunc_isNoAir));
                            // A negative coordinate means no suitable point was found, and
                            // createPos stays where it was.
                            if (result.x >= 0 && result.y >= 0)
                            {
                                createPos = BattleRoom.NavService.GetWorldPosition(result);

                            }
                        }
                    }
                    else
                    {
                        if (battleRoom.CellManager.closeFunc_isWeight(cell, unitInfo.Size) == false)
                        {

                            Point result;
                            BattleRoom.CellManager.GetCloseATBPoint(createPos,CALLBACKPATHFIND_LEASTTOKEN,unitInfo.Size,
                                out result, new CellManager.CLOSEFUNCTOR(battleRoom.CellManager.closeFunc_isWeight));
                            if (result.x >= 0 && result.y >= 0)
                            {

                                createPos = BattleRoom.NavService.GetWorldPosition(result);

                            }
                        }
                    }
                }
            }


            agent = new NavSimAgent(battleRoom.NavService, new Vector3d(createPos.x, height, createPos.z), battleRoom.simulator.FrameHashLogger);
            if (agent == null)
            {
                MPLOG.LogError("nav Agent is Null!");
            }

            // The search depth is 0 for every battle type.
            int depth = 0;
            if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                depth = 0;
            }
            else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                depth = 0;
            }

            agent.algorithm = NavMeshPlus.Plugin.AgentSearchAlgorithm.AStar;
            agent.searchDepth = depth;
            agent.Id = id;
            agent.speed = (double)unitInfo.MoveSpeed;
            // These callbacks link the agent back to this unit's move, stop and path-find
            // handlers.
            agent.CallBack_Move = new NavSimAgent.CALLBACK_MOVE(this.CallBackMove);
            agent.CallBack_Stop = new NavSimAgent.CALLBACK_STOP(this.CallBackStop);
            agent.callbackPathFind = new NavSimAgent.CALLBACK_PATHFIND(this.CallBackPathFind);
            agent.State = ActionState.Stop;

            agent.Radius = (double)bound;
            agent.UId = (int)uid;
            agent.TeamId = teamID;
            agent.UseWeightValue = true;
            agent.IgnoreObstacleID = -2;
            agent.Size = Info.Size;
            agent.Priority = Info.AgentPriority;
            agent.SteerRange = 1.75;

            // Air movers are tagged Air. Ground units with a positive move speed are Unit, and
            // those with zero speed are Building.
            if (unitInfo.MoveType == BaseTable.NrUnitInfo.eMoveType.Air)
            {
                agent.UnitType = NavMeshPlus.Plugin.UnitType.Air;
            }
            else
            {
                if (unitInfo.MoveSpeed > 0)
                {
                    agent.UnitType = NavMeshPlus.Plugin.UnitType.Unit;
                    if (unitInfo.Type == 2)
                    {
                        agent.SteerRange = 1.75 * 1.0;
                    }
                }
                else
                {
                    agent.UnitType = NavMeshPlus.Plugin.UnitType.Building;
                }
            }

            // SIEGE uses normal pathing and RTS uses cell pathing; other battle types keep the
            // agent default.
            if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                agent.PathType = PathFindType.normal;
            }
            else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                agent.PathType = PathFindType.cell;
            }
        }

        /// <summary>
        /// Copies combat stats from the unit table. It folds in any pending CreateAttackPower bonus
        /// and then zeroes it, so the bonus applies once. Without table info it falls back to 500
        /// HP.
        /// </summary>
        private void UnitStatusDataSetting()
        {
            if (unitInfo != null)
            {
                AttackPower = (int)unitInfo.AttackPower;
                AttackPower += CreateAttackPower;
                CreateAttackPower = 0;
                acstat.DefensePower = 0;
                MaxHP = (int)unitInfo.HP;
                HP = MaxHP;
                attackRange = unitInfo.AttackRangeMax;
                attackRange_Min = unitInfo.AttackRangeMin;
                attackspeed = unitInfo.AttackSpeed;
                movespeed = unitInfo.MoveSpeed;
                attackType = unitInfo.GetAttackType();
                attackMoveType = unitInfo.AttackMoveType;
                moveType = unitInfo.MoveType;
                attackEffect = unitInfo.GetAttackEffect();
                regist_status = this.Info.Regist_Status;

                // Only ranged units pass their maximum range to the agent, truncated to an int.
                if (attackType == BaseTable.NrUnitInfo.eAttackType.Range)
                {
                    agent.AttackRange = (int)unitInfo.AttackRangeMax;
                }

                if (kind == 1018) angle = -1;
            }
            else
            {
                HP = 500;
                MaxHP = 500;
            }

            // Sight values are computed even when unitInfo is null, so the helpers receive that
            // null.
            sight = get_sight(unitInfo);
            battleSight = get_battleSight(unitInfo);

            nrPvpTimeStat = NrTSingleton<BaseTable.TablePvpTimeStat>.Instance.Get(kind);
        }

        /// <summary>
        /// Only a building with build status 4 and building info gains the enchant HP. Either way
        /// HP is refilled to MaxHP, which also discards any damage taken before this call.
        /// </summary>
        private void ReinForceSetting()
        {
            int encahntHp = 0;
            if (buildingInfo != null && buildstatus == 4)
            {
                encahntHp = buildingInfo.ENCAHNT_HP;
            }
            MaxHP += encahntHp;
            HP = MaxHP;
        }

        /// <summary>
        /// Weather scales the current MoveSpeed and copies it to the agent, so it compounds with
        /// any earlier speed change. It can also lock all actions through weatherNonAction.
        /// </summary>
        private void WeatherStateSetting()
        {
            if (battleRoom.battleWeather == null)
                return;

            MoveSpeed *= battleRoom.battleWeather.GetSpdVal(kind);
            agent.speed = MoveSpeed;
            weatherNonAction = battleRoom.battleWeather.GetWeatherNonAction(kind);

            string effectPrefab = battleRoom.battleWeather.GetWeatherUnitEffect(kind);
            // The unit effect is shown only when the weather names a prefab; buildings also get
            // their broken visual turned off.
            if (effectPrefab != System.String.Empty)
            {
                simViewer.MakeWeatherEffectForUnit(effectPrefab, Pos, 1);
                if (UnitType == GameDef.eUnitType.Building)
                {
                    simViewer.BuildingBroken(false);
                }
            }
        }

        /// <summary>
        /// Picks one upgrade entry for this unit: the entry for its exact kind if there is one,
        /// otherwise the first matching group entry.
        /// </summary>
        public void UpgradeStateSetting()
        {
            bool upgradestatus = false;
            int key = kind;

            // The first match sets the flag. The bonuses below read the entry that matched, either
            // this unit's own kind or a group key such as -1 to -7.
            if (curPlayer.upgrade_status.ContainsKey(kind))
            {
                upgradestatus = true;
            }
            else if (Info.Type == 1 && curPlayer.upgrade_status.ContainsKey(-1))
            {
                upgradestatus = true;
                key = -1;
            }
            else if (Info.Type == 2 && curPlayer.upgrade_status.ContainsKey(-2))
            {
                upgradestatus = true;
                key = -2;
            }
            else if (Info.Type == 3 && curPlayer.upgrade_status.ContainsKey(-3))
            {
                upgradestatus = true;
                key = -3;
            }
            else if (Info.AttackType == "Melee" && curPlayer.upgrade_status.ContainsKey(-4))
            {
                upgradestatus = true;
                key = -4;
            }
            else if (Info.AttackType == "Range" && curPlayer.upgrade_status.ContainsKey(-5))
            {
                upgradestatus = true;
                key = -5;
            }
            else if (Info.AttackType == "Melee" && Info.Type == 2 && curPlayer.upgrade_status.ContainsKey(-6))
            {
                upgradestatus = true;
                key = -6;
            }
            else if (Info.AttackType == "Range" && Info.Type == 2 && curPlayer.upgrade_status.ContainsKey(-7))
            {
                upgradestatus = true;
                key = -7;
            }

            if (upgradestatus)
            {
                UpgradeSettingApply(key);
            }
        }

        /// <summary>
        /// Flat bonuses apply before percentages, so the percentage also scales the flat part. With
        /// MaxHP 100, HP 100, +20 and 10%, the first step gives 120/120, and the percent step adds
        /// 12 to both for 132/132. HP gains exactly what MaxHP gains, so damage already taken stays
        /// the same.
        /// </summary>
        private void UpgradeSettingApply(int key)
        {
            MaxHP += curPlayer.upgrade_status[key].hp;
            HP += curPlayer.upgrade_status[key].hp;
            var oldMaxHP = MaxHP;
            MaxHP = MaxHP + (int)(MaxHP * curPlayer.upgrade_status[key].hp_per);
            HP = HP + MaxHP - oldMaxHP;
            AttackPower += curPlayer.upgrade_status[key].ap;
            // The percentage is truncated to an int, so small bonuses on low attack power can add
            // nothing.
            AttackPower = AttackPower + (int)(AttackPower * curPlayer.upgrade_status[key].ap_per);
            AttackRange = (double)(AttackRange + AttackRange * curPlayer.upgrade_status[key].range_max_per);
            AttackRangeMin = (double)(AttackRangeMin + AttackRangeMin * curPlayer.upgrade_status[key].range_min_per);
            AttackSpeed = (double)(AttackSpeed + AttackSpeed * curPlayer.upgrade_status[key].speed_attack_per);
            MoveSpeed = (double)(MoveSpeed + MoveSpeed * curPlayer.upgrade_status[key].speed_move_per);
            // The upgraded speed is pushed to the agent; without this the agent would keep moving
            // at the old speed.
            agent.speed = MoveSpeed;
        }

        /// <summary>
        /// Rebuilds the skill list from the table's three skill slots, skipping ids of 0 or less.
        /// CPU-controlled owners hook each skill to their AI callback. Quest description units keep
        /// whatever list they already had.
        /// </summary>
        private void MagicStateSetting()
        {
            if (isQuestDescriptionUnit == false)
            {
                magics.Clear();

                if (unitInfo.GeneralSkill1 > 0)
                {
                    var magic = new BattleMagicObj(this, unitInfo.GeneralSkill1);
                    if (curPlayer.cpuMode == true)
                    {
                        magic.SetMagicCpuFunc(curPlayer.GetCpuMagicCallBackFunc());
                    }
                    magics.Add(magic);
                }
                if (unitInfo.GeneralSkill2 > 0)
                {
                    var magic = new BattleMagicObj(this, unitInfo.GeneralSkill2);
                    if (curPlayer.cpuMode == true)
                    {
                        magic.SetMagicCpuFunc(curPlayer.GetCpuMagicCallBackFunc());                        
                    }
                    magics.Add(magic);
                }
                if (unitInfo.GeneralSkill3 > 0)
                {
                    var magic = new BattleMagicObj(this, unitInfo.GeneralSkill3);
                    if (curPlayer.cpuMode == true)
                    {
                        magic.SetMagicCpuFunc(curPlayer.GetCpuMagicCallBackFunc());
                    }
                    magics.Add(magic);
                }
            }
        }

        /// <summary>
        /// These four kinds start in the Buildup state through MechanicBuildStateSetting, so
        /// CreateAI is not called for them here.
        /// </summary>
        private void AiStateSetting()
        {
            if (kind == 1018 || kind == 1017 || kind == 1020 || kind == 1052)
            {
                MechanicBuildStateSetting();
            }
            else
            {
                CreateAI();
            }
        }

        /// <summary>
        /// Puts the unit into the Buildup state, shows the build-up visual and a construction
        /// effect, and sets its buildup_time. Kind 1018 gets a longer build time than the other
        /// three, plus an attack limit, a rotation UI and extraValue 1.
        /// </summary>
        private void MechanicBuildStateSetting()
        {
            if (kind == 1018)
            {
                attacklimit = CALLBACKPATHFIND_LEASTTOKEN;
                State = eState.Buildup;
                simViewer.BuildUp(true);
                simViewer.ShowAttackLimit(attacklimit);
                extraValue = 1;
                buildup_time = 10;
                simViewer.SetPosition(CenterPos, GetSteeringPosition());
                simViewer.ShowRotateUI(true);
                isAttackTypeNormal = true;
                simViewer.ShowEffectEndTime("Prefabs/Effects/eff_construct_4", CenterPos, 1, 9, 3, id);
            }
            else if (kind == 1017)
            {
                State = eState.Buildup;
                simViewer.BuildUp(true);
                buildup_time = 5;
                simViewer.SetPosition(CenterPos, GetSteeringPosition());
                simViewer.ShowEffectEndTime("Prefabs/Effects/eff_construct_4", CenterPos, 1, 4, 3, id);
            }
            else if (kind == 1020)
            {
                State = eState.Buildup;
                simViewer.BuildUp(true);
                buildup_time = 5;
                simViewer.SetPosition(CenterPos, GetSteeringPosition());
                simViewer.ShowEffectEndTime("Prefabs/Effects/eff_construct_4", CenterPos, 1, 4, 3, id);
            }
            else if (kind == 1052)
            {
                State = eState.Buildup;
                simViewer.BuildUp(true);
                buildup_time = 5;
                simViewer.SetPosition(CenterPos, GetSteeringPosition());
                simViewer.ShowEffectEndTime("Prefabs/Effects/eff_construct_4", CenterPos, 1, 4, 3, id);
            }
        }

        /// <summary>
        /// For generals only, this allocates the soldier lists and a 5 by 5 position grid. In RTS
        /// it also sets unit space, follow-unit probabilities, a radius of 1 and a default priority
        /// of 2.
        /// </summary>
        private void CreateGeneralSetting()
        {
            if (unitType != GameDef.eUnitType.General)
                return;

            BaseTable.NrPvPMakeUnitInfo makeInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(kind, battleRoom.Type);

            generalSoldiers = new System.Collections.Generic.List<BattleUnit>();
            generalFollowUnit = new System.Collections.Generic.List<BattleUnit>();
            generalSoldiersPos = new BattleUnit[5, 5];
            simViewer.PlayAnimation(2);

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                if (makeInfo != null)
                {
                    generalMaxUnitSpace = makeInfo.privateUnitSpace;
                }

                // The probability entry is added for this kind before it is read back for the
                // viewer.
                curPlayer.Add_GeneralUnit_Probability(kind);
                simViewer.SetGeneralFollowUnitList(curPlayer.GeneralUnit_Probability[kind]);

                agent.Radius = 1;

                if (Info.AgentPriority == 0)
                    agent.Priority = 2;
               
            }
            simViewer.PlayAudio(false, "Etc/sfx_cast_red", false);
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
            {
                // This local unitInfo hides the field and is looked up with the room's info type,
                // so only its Code is used here.
                BaseTable.NrUnitInfoType unitInfoType = battleRoom.GetUnitInfoType();
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitInfoType);
                if (unitInfo != null)
                {
                    simViewer.PlayAudio(true, string.Format("CHAR/{0}_pvp_revival_01", unitInfo.Code), true);
                }
            }
        }

        /// <summary>
        /// Sets up soldiers. In SIEGE, some kinds move off their spawn to a floor point, one kind
        /// makes enemy towers retarget, one starts cloaked, and two drop the agent's ignore option.
        /// In RTS, it sets the general link, the agent priority and the host selection effect.
        /// </summary>
        private void CreateSoldierSetting()
        {
            if (unitType != GameDef.eUnitType.Soldier)
                return;

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                if (kind == 1005)
                {
                    if (campID >= 0)
                    {
                        BaseTable.NrUnitInfoType unitInfoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
                        BaseTable.NrUnitInfo rifleInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(9, unitInfoType);

                        // The search distance is the maximum attack range of unit kind 9, and an x
                        // above 0 counts as a found point.
                        Vector3d targetPos = FindToFloor(rifleInfo.AttackRangeMax);
                        if (targetPos.x > 0)
                        {
                            // A MoveTo result of -10000 means the move failed, so the unit stops
                            // and keeps campID. On success campID becomes -1, so this camp move
                            // only happens once.
                            if (MoveTo(targetPos) == -10000)
                            {
                                Stop();
                            }
                            else
                            {
                                campID = -1;
                            }
                        }
                    }
                }

                if (climbDist > 0)
                {
                    Vector3d targetPos = FindToFloor(climbDist);
                    if (targetPos.x > 0)
                    {
                        if (MoveTo(targetPos) == -10000)
                        {
                            Stop();
                        }
                    }
                }

                if (kind == 1016)
                {
                    List<BattleUnit> enemys = battleRoom.GetEnemyUnitList(teamID);
                    for (int i = 0; i < enemys.Count; i++)
                    {
                        if (GameDef.IsDefenseTower(enemys[i].kind) == true ||
                            enemys[i].kind == 1023)
                        {
                            // Enemy defense towers and kind 1023 drop their current target and
                            // search again, so they can pick up this new unit.
                            enemys[i].Target = null;
                            enemys[i].searchTarget = true;
                        }
                    }

                }

                if (kind == 1029)
                {
                    Cloaking = true;
                    simViewer.SetVisiblelity(0.5f);
                }

                if (kind == 1009 ||
                    kind == 1008)
                {
                    agent.UseIgnoreOption = false;
                }
            }
            else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                SetGeneralList();

                if (GameDef.IsWorker(kind))
                {
                    // Workers get priority 0, and soldiers get 1 only when the table leaves it at
                    // 0.
                    agent.Priority = 0;
                }
                else if (GameDef.IsSoldier(kind))
                {
                    if (Info.AgentPriority == 0)
                        agent.Priority = 1;

                    if (GameDef.IsTargetLive(hostTarget))
                    {
                        simViewer.SetUnitSelectEffect(true, true, hostTarget.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Mechanics need no extra setup in SIEGE. In RTS they get a default priority of 1 and play
        /// their spawn animation.
        /// </summary>
        private void CreateMechanicSetting()
        {
            if (unitType != GameDef.eUnitType.Mechanic)
                return;

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {

            }
            else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                if (Info.AgentPriority == 0)
                    agent.Priority = 1;

                simViewer.PlayAnimation(2);
            }
        }

        /// <summary>
        /// Buildings block navigation. A positive completeTime starts them under construction at 1
        /// HP with a build gauge. In RTS their space is added to the owner's total.
        /// </summary>
        private void CreateBuildingSetting()
        {
            if (unitType != GameDef.eUnitType.Building)
                return;

            EnableObstacle(true);
            if (completeTime > 0)
            {
                makeTime = completeTime;
                SetBuildState(true);
                Show_PVP_BuildingGuage(true, completeTime, makeTime);
                HP = 1;
            }

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                CurPlayer.Total_UnitSpace += Info.Space;
            }
        }

        private void CreateDecorationSetting()
        {
            if (unitType != GameDef.eUnitType.Decoration)
                return;

            EnableObstacle(true);
        }

        /// <summary>
        /// Registers the road in every cell of its sizeX by sizeY footprint, starting at the
        /// truncated createPos corner.
        /// </summary>
        private void CreateRoadSetting()
        {
            if (unitType != GameDef.eUnitType.Road)
                return;

            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    battleRoom.SetBuildingPos((int)((double)i + createPos.x), (int)((double)j + createPos.z), this);
                }
            }
        }

        /// <summary>
        /// Units with an attack angle use subkind as their facing, unless a CPU owner with
        /// auto-angle picks one instead. A positive initAngle also turns the viewer.
        /// </summary>
        private void AngleStateSetting()
        {
            if (Info.AttackAngle > 0)
            {
                angle = subkind;

                if (curPlayer.cpuMode == true && curPlayer.battleCPU.IsAutoAngle == true)
                {
                    angle = AutoFindAngle();
                }
                //Set Tower Angle
                simViewer.SetTowerAngle((float)angle);

            }
            if (initAngle > 0)
            {
                simViewer.SetDirection((float)initAngle);
            }
        }

        /// <summary>
        /// Runs only in quest rooms. A preset map target starts a move there. A nonzero initial
        /// offset replaces that target with the current position plus the offset and moves again,
        /// so the offset move wins.
        /// </summary>
        private void CreateQuestSetting()
        {
            if (battleRoom.Type != SimBattleRoom.eType.PVP_QUEST && battleRoom.Type != SimBattleRoom.eType.SIEGE_QUEST)
                return;

            if (MapTargetPos != Vector3d.zero)
            {
                simViewer.LookAt(MapTargetPos);
                agent.speed = initSpeed;
                MoveTo(MapTargetPos, true);
            }

            if (!(InitDistanceX == 0 && InitDistanceY == 0))
            {
                // The offset is added to the truncated position, so fractional coordinates are
                // dropped before the target is built.
                int posX = (int)Pos.x;
                int posY = (int)Pos.z;

                MapTargetPos = new Vector3d(posX + InitDistanceX, 0, posY + InitDistanceY);
                simViewer.LookAt(MapTargetPos);
                agent.speed = InitSpeed;
                MoveTo(MapTargetPos, true);
            }

            if (initStop == true)
            {
                // This measures from the unit's centre to MapTargetPos, so it uses the offset
                // target when one was set.
                double tempDist = NkArithmeticD.Distance2DFromVec3(CenterPos, MapTargetPos);
                if (tempDist <= 0.3f)
                {
                    Stop();
                }
            }

            if (IsShowFingerDropEffect)
            {
                simViewer.ShowFingerDropEffect();
            }
        }

        #endregion
    }
}
