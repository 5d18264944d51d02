/*
 * Keeps battle units from overlapping and chooses where they stand to attack, for the simulator's
 * RTS and SIEGE battle modes. Each per-frame overlap routine first checks battle type, move type
 * and state. It then builds a push direction from nearby cells or allies and passes it to the nav
 * agent as an overlap, ignore or forced move. For siege, attack positions spread attackers around
 * a target by claiming angular slots in per-target counters; SurroundPosition increments a slot
 * and decreaseTargetRound releases it, so the two must stay paired. Path-line checks, warping,
 * build and remove states and alerts complete the file, with visuals sent to simViewer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BaseTable;
using NavMeshPlus.Plugin;


namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary>
        /// Pushes a ground RTS unit out of a building footprint it has ended up inside. It scans
        /// the agent's Size×Size square of cells starting at Pos and acts only on the first cell
        /// whose weight is above 1.
        /// </summary>
        void UpdateRtsOverLapForBuilding()
        {
            if (GameDef.IsTargetDead(this) || battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (Casting || agent.speed == 0 || moveType == NrUnitInfo.eMoveType.Air)
                return;
            if (agent == null || agent.Cell == null)
                return;


            int x = 0, z = 0;
            Vector3d pos = Vector3d.zero;
            bool bIsAllWalkable = true;


            // On a hit, x and z are set to Size+1 and the inner loop breaks. The outer ++x then
            // makes x equal to Size+2, which ends both loops and tells the check below that a
            // heavy cell was found. A clean scan leaves x equal to Size.
            for (x = 0; x < agent.Size; ++x)
            {
                for (z = 0; z < agent.Size; ++z)
                {
                    pos.x = Pos.x + x;
                    pos.z = Pos.z + z;

                    GridCell cell = battleRoom.NavService.GetCell(pos);

                    if (cell != null)
                    {
                        if (cell.weight > 1)
                        {

                            // A weight of 255 or more marks the cell as fully blocked, which takes
                            // the ignore-move branch below rather than the building push.
                            if (cell.weight >= 255)
                                bIsAllWalkable = false;

                            x = z = agent.Size + 1;
                            break;
                        }
                    }
                }
            }
            //x,z 가 max 이면 해당 area에서 못 벗어난것
            if (x < agent.Size + 1)
                return;

            Vector3d dir;
            // For a partly weighted cell, the occupant is looked up as a building at that cell.
            // The unit moves toward its own targetingPosition if it has one; otherwise it moves
            // straight away from the building's center.
            if (bIsAllWalkable)
            {
                BattleUnit target = battleRoom.GetBuildingPos((int)pos.x, (int)pos.z);
                if (target == null || GameDef.IsResourceObject(target.kind))    //자원은 면역
                    return;

                dir = Vector3d.zero;
                if (targetingPosition != Vector3d.zero)
                {

                    dir = targetingPosition - agent.Position;
                }
                else
                {
                    dir = (agent.Position - target.CenterPos).normalized;

                    // When the unit sits exactly on the building center, the direction is zero and
                    // cannot be normalized, so a seeded random direction is used. simRandom keeps
                    // every client on the same result.
                    if (dir == Vector3d.zero)  //값이 같은 경우
                    {
                        dir.x = battleRoom.simRandom.Range(-1f, 1f);
                        dir.z = battleRoom.simRandom.Range(-1f, 1f);
                    }
                }

                // The direction is normalized and added to the current position, so the move goal
                // is always one unit from the agent. For example, position (5,0,5) and direction
                // (3,0,4) give the goal (5.6,0,5.8).
                dir = dir.normalized;
                dir += agent.Position;

                agent.State_OverLapMove(dir);
            }
            else
            {
                dir = Vector3d.zero;
                if (targetingPosition != Vector3d.zero)
                    dir = targetingPosition - agent.Position;
                else
                {
                    dir.x = battleRoom.simRandom.Range(-1f, 1f);
                    dir.z = battleRoom.simRandom.Range(-1f, 1f);
                }

                dir = dir.normalized;
                dir += agent.Position;

                // A fully blocked cell has no building to move away from, so the agent ignores
                // collisions and heads toward targetingPosition or a random direction.
                agent.State_IgnoreMove(dir, false);
            }
        }


        /// <summary>
        /// Steps a ranged siege soldier sideways when allies crowd its line to the target.
        /// overlapCCW counts nearby allies on each side of that line, and the unit moves a short
        /// forced distance perpendicular to the line, away from the crowded side.
        /// </summary>
        void UpdateSoldierOverLap()
        {
            if (kind == 1023 || kind == 1053) return;
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE) return;
            if (moveType == NrUnitInfo.eMoveType.Air) return;
            if (unitType != GameDef.eUnitType.Soldier) return;
            if (Target == null) return;
            if (NonMove) return;
            if (State != eState.Attack && State != eState.Idle) return;
            if (AttackType == NrUnitInfo.eAttackType.Melee) return;

			// 로프위에 있는 유닛은 중앙으로 나오도록 주변 유닛을 밀지 않는다.
			if (agent != null && agent.Cell != null && agent.Cell.GetFlagMask(128))
						return;

			
			// The crowding threshold is the agent radius divided by 1.5, rounded to three
			// decimals. For example, a radius of 0.6 gives 0.4.
			double circumference = 0;
            List<BattleUnit> teamUnits = null;
            teamUnits = battleRoom.GetTeamUnitList(teamID);
            circumference = SyncData.Round3(agent.Radius / 1.5);
            if (teamUnits == null || teamUnits.Count == 0) return;

            Vector3d myPos = CenterPos; myPos.y = 0;
            Vector3d targetPos = Vector3d.zero;
            int overlapCCW = 0;
            for (int i = 0; i < teamUnits.Count; ++i)
            {
                BattleUnit unit = teamUnits[i];
                if (unit.moveType == NrUnitInfo.eMoveType.Air) continue;
                if (unit.unitType != GameDef.eUnitType.Soldier && unit.unitType != GameDef.eUnitType.General) continue;
                if (unit.State != eState.Attack && unit.State != eState.Idle) continue;

                if (unit.Dead || unit == this) continue;

                targetPos = unit.CenterPos; targetPos.y = 0;
                double dist = NkArithmeticD.Distance2DFromVec3(myPos, targetPos);
                // Allies with a lower agent priority than this unit are ignored, so only units of
                // equal or higher priority can make it step aside.
                if (this.agent.Priority > unit.agent.Priority)
                    continue;
                // Allies almost on top of this unit have no usable side, so a simRandom draw adds
                // or removes one vote instead.
                if (dist < 0.1f)
                {
                    overlapCCW += battleRoom.simRandom.Range(0, 1) == 0 ? 1 : -1;
                }
                else
                {
                    if (SyncData.IsT1MoreT2(circumference, dist) == false)
                        continue;

                    // The sign of CCW(self, target, ally) shows which side of the self-to-target
                    // line the ally is on. A negative sign adds a vote and a positive sign removes
                    // one; a zero sign changes nothing.
                    double ccw = NkArithmeticD.CCW(CenterPos, Target.CenterPos, unit.CenterPos);
                    if (ccw < 0) overlapCCW++;
                    else if (ccw > 0) overlapCCW--;
                }

            }
            if (overlapCCW != 0)
            {
                Vector3d targetVec = Target.CenterPos - this.CenterPos;
                targetVec.Normalize();
				SyncData.Round3(ref targetVec);

				// beforeSoldierOverLap remembers the side already chosen (1 or 2). Once a side is
				// taken, the opposite branch is skipped until the count returns to zero, which
				// stops the unit from flipping back and forth each frame.
				if (overlapCCW < 0)
                {
                    if (beforeSoldierOverLap == 0 || beforeSoldierOverLap == 1)
                    {
                        //네양분
                        targetVec.y = targetVec.x * -1;
                        targetVec.x = targetVec.z;
                        targetVec.z = targetVec.y;
                        targetVec.y = 0;

                        beforeSoldierOverLap = 1;
                        agent.State_ForceMove(CenterPos + targetVec, 0.3f, 0.1f);
                    }
                }
                else if (overlapCCW > 0)
                {
                    if (beforeSoldierOverLap == 0 || beforeSoldierOverLap == 2)
                    {
                        //네양분
                        targetVec.y = targetVec.x;
                        targetVec.x = targetVec.z * -1;
                        targetVec.z = targetVec.y;
                        targetVec.y = 0;

                        beforeSoldierOverLap = 2;
                        agent.State_ForceMove(CenterPos + targetVec, 0.3f, 0.1f);
                    }
                }
            }
            else
            {
                // With no imbalance, the remembered side is cleared so the next crowding can
                // choose either direction.
                beforeSoldierOverLap = 0;
            }
        }

        /// <summary>
        /// Separates overlapping siege mechanic units. It sums a push away from every other team
        /// mechanic closer than this agent's radius and forces a move along the sum. The push
        /// direction builds up in beforeDirVec over frames while the overlap lasts.
        /// </summary>
        void UpdateMechanicOverLap()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
                return;
            if (unitType != GameDef.eUnitType.Mechanic)
                return;

            // While this unit is in a non-default state, kinds 1017, 1052 and 1020 skip separation
            // entirely.
            if (State != default(eState))
            {
                if (kind == 1017 || kind == 1052 || kind == 1020)
                    return;
            }

            List<BattleUnit> teamUnits = battleRoom.GetTeamUnitList(teamID);
            Vector3d retPosition = Vector3d.zero;
            double max_dist = 0.0;
            Vector3d myPos = CenterPos; myPos.y = 0;
            Vector3d targetPos = Vector3d.zero;
            for (int i = 0; i < teamUnits.Count; ++i)
            {
                BattleUnit unit = teamUnits[i];
                if (unit.unitType != GameDef.eUnitType.Mechanic || unit == this)
                    continue;

                // A kind 1018 unit does not move away from mechanics of another kind while they
                // are in a non-default state.
                if (kind == 1018 && kind != unit.kind && unit.State != default(eState))
                    continue;

                targetPos = unit.CenterPos; targetPos.y = 0;
                double dist = NkArithmeticD.Distance2DFromVec3(myPos, targetPos);
                if (dist < agent.Radius)
                {
                    const float param = 2;
                    // The push distance is half the overlap depth plus 0.1, rounded. For example,
                    // radius 1.0 and distance 0.4 give (0.6 / 2) + 0.1 = 0.4. Only the largest
                    // push across all neighbors is kept, and it sets the move distance.
                    dist = SyncData.Round3((agent.Radius - dist) / param + 0.1);
                    if (SyncData.IsT1OverT2(dist, max_dist))
                        max_dist = dist;

                    //겹칠시 벡터값 구해주기
                    Vector3d overLapVec = Vector3d.zero;
                    // Nearly coincident units get a seeded random direction scaled to the push
                    // distance. Otherwise the raw offset between the two centers is added without
                    // any scaling.
                    if (NkArithmeticD.Distance2DFromVec3(myPos, targetPos) < 0.2f)
                    {
                        overLapVec.x = battleRoom.simRandom.Range(-1, 1);
                        overLapVec.z = battleRoom.simRandom.Range(-1, 1);
                        overLapVec = Vector3d.Normalize(overLapVec) * dist;
                    }
                    else
                        overLapVec = myPos - targetPos;
                    overLapVec.y = 0;
                    retPosition += overLapVec;
                }
            }

            // A combined push of 0.1 or less counts as no overlap and resets the remembered
            // direction. Otherwise the move goal is myPos plus the accumulated direction, and the
            // move length is max_dist, the length of the normalized vector scaled by it.
            if (NkArithmeticD.Distance2DFromVec3(retPosition, Vector3d.zero) > 0.1f)
            {
                beforeDirVec += retPosition;
                double dist = NkArithmeticD.Distance2DFromVec3(beforeDirVec.normalized * max_dist, Vector3d.zero);
                agent.State_ForceMove(myPos + beforeDirVec, dist , 0.1f);
            }
            else
            {
                beforeDirVec = Vector3d.zero;
            }
        }

        //rts BattleTestMain 의 air unit 끼리 겹침을 방지하기위해 임시로 만든 함수
        void UpdateAirUnitOverLap()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;
            if (moveType != NrUnitInfo.eMoveType.Air)
                return;
            if (State != eState.Idle)
                return;
            if (agent.State != ActionState.Stop)
                return;
            // Separation waits at least 0.5 seconds after the last move, so units that have just
            // arrived are not pushed immediately.
            if (SyncData.IsT1OverT2(lastMoveTime + 0.5, elapsedTime))
                return;

            // Checks are throttled to once every 0.5 seconds of simulation time, using the
            // timestamp stored on the next line.
            if (SyncData.IsT1OverT2(lastAirUnitOverLapTimeCheck, elapsedTime))
                return;
            lastAirUnitOverLapTimeCheck = elapsedTime + 0.5;

            List<BattleUnit> units = battleRoom.GetUnitInDivideDist(this.CenterPos, 1);

            Vector3d retVec = Vector3d.zero;
            double max_dist = 0.0;
            double circumference = agent.Radius;
            Vector3d myPos = this.CenterPos; myPos.y = 0;
            Vector3d targetPos = Vector3d.zero;
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                if (unit.moveType != NrUnitInfo.eMoveType.Air)
                    continue;
                if (unit == this)
                    continue;

                targetPos = unit.CenterPos; targetPos.y = 0;
                double dist = NkArithmeticD.Distance2DFromVec3(myPos, targetPos);
                if (SyncData.IsT1OverT2(circumference, dist))
                {
                    // The push is the overlap depth plus 0.1. For example, radius 0.8 and distance
                    // 0.5 give 0.4.
                    dist = circumference - dist + 0.1f;
                    if (max_dist < dist)
                        max_dist = dist;

                    Vector3d overLapVec = Vector3d.zero;
                    if (NkArithmeticD.Distance2DFromVec3(myPos, targetPos) < 0.2f)
                    {
                        overLapVec.x = battleRoom.simRandom.Range(-1,1);
                        overLapVec.z = battleRoom.simRandom.Range(-1,1);
                        overLapVec = Vector3d.Normalize(overLapVec) * dist;
                    }
                    else
                        overLapVec = myPos - targetPos;
                    overLapVec.y = 0;
                    retVec += overLapVec;
                }
            }

            if (NkArithmeticD.Distance2DFromVec3(retVec, Vector3d.zero) > 0.1f)
            {
                beforeDirVec += retVec;
                double dist =  NkArithmeticD.Distance2DFromVec3(beforeDirVec.normalized * max_dist, Vector3d.zero);
                agent.State_ForceMove(myPos + beforeDirVec, dist , 0.4f);
            }
            else
            {
                beforeDirVec = Vector3d.zero;
            }
        }

        /// <summary>
        /// The three overloads reduce their argument to a 2D point (x and z) and share one angle
        /// calculation.
        /// </summary>
        public double GetTargetAngle(BattleUnit target)
        {
            Vector2d targetPos = new Vector2d(target.CenterPos.x, target.CenterPos.z);
            return GetTargetAngle(targetPos);
        }
        public double GetTargetAngle(Vector3d target)
        {
            Vector2d targetPos = new Vector2d(target.x, target.z);
            return GetTargetAngle(targetPos);
        }
        public double GetTargetAngle(Vector2d target)
        {
            // Atan2 takes dx first and dz second, so the angle is measured from +z toward +x. Once
            // converted to degrees and wrapped: a target at +z gives 0, at +x gives 90, at −z
            // gives 180 and at −x gives 270.
            double angle = Mathd.Atan2(target.x - this.CenterPos.x, target.y - this.CenterPos.z);
            angle = SyncData.Round3(angle * 180 / 3.141593);
            if (angle < 0) angle += 360;

            return SyncData.Round3(angle);
        }

        /// <summary>
        /// Segment test using the parametric form. crossA is the shared denominator, and valueA and
        /// valueB are the positions of the crossing along A and along B. Both must lie in [0,1],
        /// endpoints included. A zero denominator (parallel or collinear lines) returns false.
        /// </summary>
        public bool IsIntersection(Vector2d AP1, Vector2d AP2, Vector2d BP1, Vector2d BP2)
        {
            double crossA = (BP2.y - BP1.y) * (AP2.x - AP1.x) - (BP2.x - BP1.x) * (AP2.y - AP1.y);
            if (crossA == 0)
                return false;

            double crossB = (BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x);
            double crossC = (AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x);
            double valueA = crossB / crossA;
            double valueB = crossC / crossA;

            //A벡터 기준으로 교점이 범위내에 있는지
            if (valueA < 0 || valueA > 1 || valueB < 0 || valueB > 1)
                return false;

            //평행
            if (crossB == 0 && crossC == 0)
                return false;

            return true;
        }

		/// <summary>
		/// Chooses the world point this unit should move to in order to attack _target. The special
		/// siege cell from attackInToOutCastle is tried first. Otherwise SIEGE uses a slot around
		/// the target and RTS uses a minimum-range standoff point. Any other battle type keeps the
		/// target center.
		/// </summary>
		private Vector3d attackPoint(BattleUnit _target)
		{
			Vector3d attackPos = _target.CenterPos;

			// 다른 언덕에서 talk 되는 경우 좌표 조정
			//   talk 가능 범위 내에 공격 가능한 좌표를 가지고 있으면, 내게까지 계산하지 않고 리턴을 하고, 그렇지 않으면 정상적으로 동작 시킴
			if (attackInToOutCastle(_target, ref attackPos))
			{
				if (uid > 1)
					debugCheck(attackPos);

				return attackPos;
			}
			else
			{
				if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
				{
					attackPos = SurroundPosition(_target, 0, new calcAnglePosition(RotateSquareVec), null);
				}
				else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					// RTS units with a minimum range that can move back off to the minimum range
					// plus the target's Bound plus one, instead of walking into the target.
					if (AttackRangeMin > 0 && MoveSpeed > 0)
					{
                        attackPos = MinRangePosition(AttackRangeMin + _target.Bound + 1, this.CenterPos, _target.CenterPos);
					}
					else
					{
						attackPos = _target.CenterPos;
					}
				}

				if (uid > 1)
					debugCheck(attackPos);

				return attackPos;
			}
		}

		/// <summary>
		/// 다른 언덕에서 talk하고 over공격 하는 로직 
		/// </summary>
		/// <param name="_target">공격 타겟 Unit</param>
		/// <param name="answerPos">interpolation 될 위치</param>
		/// <returns>와벽하게 수정된 경우만 ture</returns>
		private bool attackInToOutCastle(BattleUnit _target, ref Vector3d answerPos)
		{
			// Only siege attackers qualify; defense-team units always get false. The target's cell
			// must exist and have a zero user-info flag.
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
				return false;

			GridCell targetCell = battleRoom.NavService.GetCell(_target.Pos);
			BattleTeam team = battleRoom.GetTeam(teamID);
			if (team.Type == BattleTeam.eTeamType.Defense)
				return false;

			if (_target == null || targetCell == null || targetCell.GetUserInfoFlag() > 0)
				return false;

			// Only ranged units with a nonzero JoinSoldierMover are placed. The nearest suitable
			// grid point is searched from the target's cell using the wall-ignoring close functor,
			// and any failed lookup returns false so the caller uses the normal placement.
			if (AttackType == NrUnitInfo.eAttackType.Range)
			{
				if (Info.JoinSoldierMover == 0)
					return false;

				Point targetPoint;
				if (!battleRoom.NavService.GetGridCoord(_target.CenterPos, out targetPoint))
					return false;

				if (!BattleRoom.CellManager.GetCloseATBPoint(targetPoint, CALLBACKPATHFIND_LEASTTOKEN, agent.Size, out targetPoint, new CellManager.CLOSEFUNCTOR(BattleRoom.CellManager.closeFunc_Wall_Ignore)))
					return false;

				//넘어온 위치값에서 worldPoint 로
				answerPos = battleRoom.NavService.GetWorldPosition(targetPoint);
				return true;
			}

			return false;
		}

        /// <summary>
        /// 사거리 최솟값 공격시 돌아가지 않고 뒤쪽으로  가도록 만드는
        /// </summary>
        /// <param name="minRange"></param>
        /// <param name="_myPos"></param>
        /// <param name="_targetPos"></param>
        /// <returns></returns>
		private Vector3d MinRangePosition(double minRange, Vector3d _myPos, Vector3d _targetPos)
		{
			// The first candidate lies on the line from the target through this unit, minRange
			// away from the target, which keeps the unit on its current side.
			Vector3d dir = (_myPos - _targetPos).normalized;
			dir.y = 0;
			Vector3d RetPos = dir * minRange + _targetPos;

			GridCell cell = battleRoom.NavService.GetCell(RetPos);
			// When that cell is missing or weighted, candidates around the target are tried at
			// angle offsets of +5, −5, +10, −10, +15 and so on. The first cell with weight exactly
			// 1 wins. The loop ends once a positive offset reaches ATTACK_ROUND_ANGLE, and the
			// unit then keeps its own position.
			if (cell == null || cell.weight > 1)
			{
				RetPos = _myPos; //예외의 경우 뒤쪽으로 가는 예외처리
				int val = 5;
				double targetAngle = GetTargetAngle(_targetPos);
				for (; val < ATTACK_ROUND_ANGLE; val *= -1)
				{
					dir = (RotateCircleVec(targetAngle + val)) * minRange + _targetPos;
					cell = battleRoom.NavService.GetCell(dir);
					if (cell != null && cell.weight == 1)
					{
						RetPos = dir;
						break;
					}
					if (val < 0)
						val -= 5;
				}
			}

			return RetPos;
		}

        /// <summary>
        /// Releases the slot this unit last claimed on its previous target in SurroundPosition. It
        /// chooses the counter array by the same kind and attack-type rules, and undoes the +4
        /// aggro added when the slot was taken. Counts never go below zero.
        /// </summary>
        private void decreaseTargetRound()
        {
            if (beforeTarget != null)
            {
				if (kind == 1020)
				{
					if (beforeTarget.targetMachanicRound[beforeMinIndex] > 0)
						beforeTarget.targetMachanicRound[beforeMinIndex]--;
				}
				else if (AttackType == NrUnitInfo.eAttackType.Melee)
                {
					if (beforeTarget.targetMeleeRound[beforeMinIndex] > 0)
						beforeTarget.targetMeleeRound[beforeMinIndex]--;
                }
                else if (attackType == NrUnitInfo.eAttackType.Range)
                {
                    if (beforeTarget.targetRangeRound[beforeMinIndex] > 0)
                        beforeTarget.targetRangeRound[beforeMinIndex]--;
                }
                beforeTarget.versusUnitAggro -= 4;
            }
        }

		/// <summary>
		/// Chooses a free angular slot around _target and returns a point on the box edge around
		/// the target for that slot. Each slot has a use count in the target's per-type byte array.
		/// The previous claim is released first, and the new slot's count is raised at the end.
		/// </summary>
		private Vector3d SurroundPosition(BattleUnit _target, double radious, calcAnglePosition calfFunc, surroundFunctor checkFunc)
		{
			// 2015.05.11 어택 포인트가 셀의 코너가 되어 이동 시점에 움직임이 멈추는 부분이 있음
			if (GameDef.IsTargetDead(_target))
			{
				return CenterPos;
			}

			GridCell targetCell = battleRoom.NavService.GetCell(_target.CenterPos);
			if( targetCell == null || targetCell.GetFlagMask(8) )
			{
				return _target.CenterPos;
			}

			decreaseTargetRound();
			_target.versusUnitAggro += 4;

			bool bIsInCastle = false;
			if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
				bIsInCastle = battleRoom.cellManager.IsUnitInCastle(this);

			int angle = 0;
			byte[] curArr;
			// Slot width depends on the attacker: 30 degrees for kind 1020, 20 for melee and 15
			// for everything else. max and count are ATTACK_ROUND_ANGLE divided by that width.
			if (kind == 1020)
			{
				curArr = _target.targetMachanicRound;
				angle = 30;
			}
			else if (AttackType == NrUnitInfo.eAttackType.Melee)
			{
				curArr = _target.targetMeleeRound;
				angle = 20;
			}
			else
			{
				curArr = _target.targetRangeRound;
				angle = 15;
			}

			double dist = 0;
			bool overLap = false;
			double attackAngle = GetTargetAngle(_target);
			// Rounding gives the slot nearest to this unit's bearing. For example, a bearing of 95
			// degrees with 20-degree slots gives (95 + 10) / 20 = 5.
			int minIndex = (int)((attackAngle + (angle / 2)) / angle);
			int tempIndex = minIndex;
			int max = ATTACK_ROUND_ANGLE / angle;
			int count = ATTACK_ROUND_ANGLE / angle;
			byte beforeValue = 255;
			Vector3d retPos = Vector3d.zero;
			Vector3d dir = Vector3d.zero;

			List<BattleUnit> teamUnits = curPlayer.GetGeneralList();

			// The slot point sits at half the target's size (plus radious) plus 0.1 on each axis,
			// so it lies just outside the footprint.
			double x = (_target.sizeX + radious) / 2 + 0.1;
                //벽때문에 이상하게 꺾여서 가던 문제때문에 타겟 사이즈 만큼만 +
			double z = (_target.sizeY + radious) / 2 + 0.1;
			for (int i = 0; i < count; i++)
			{
				// The running sum visits slots moving outward from the nearest one: 5, 6, 4, 7, 3
				// and so on. It wraps into the range 0 to max−1.
				minIndex += i % 2 == 0 ? i * -1 : i;
				if (minIndex < 0)
					minIndex = max + minIndex;
				else if (minIndex >= max)
					minIndex = minIndex - max;

				// Only slots used less than the best one found so far are considered, starting
				// below 255. A slot with zero uses is taken at once.
				if (curArr[minIndex] >= beforeValue) continue;

				//회전 치환 함수
				dir = calfFunc(minIndex * angle);
				dir.x = SyncData.Round3(_target.CenterPos.x + x * dir.x);
				dir.z = SyncData.Round3(_target.CenterPos.z + z * dir.z);

				GridCell cell = battleRoom.NavService.GetCell(dir);

				if (cell == null) continue;
                if (bIsInCastle && !battleRoom.cellManager.IsCellInCastle(cell)) continue;

                if (!CanAttackPos(_target, dir))
                {
                    // Slots that cannot attack from their position, or that fail checkFunc, are
                    // set to 123 so later searches treat them as heavily used.
                    curArr[minIndex] = 123;
                    continue;
                }

                // 방벽 뒤 확인
                if (checkFunc != null)
                {
                    if (!checkFunc(cell))
                    {
                        curArr[minIndex] = 123;
                        continue;
                    }
                }

				// Soldiers also reject slots within 1.5 of any general in the owning player's
				// general list.
				if (unitType == GameDef.eUnitType.Soldier)
				{
					overLap = false;
					for (int j = 0; j < teamUnits.Count; j++)
					{
						dist = NkArithmeticD.Distance2DFromVec3(teamUnits[j].CenterPos, dir);
						if (SyncData.IsT1OverT2(1.5, dist))
						{
							overLap = true; break;
						}
					}
					if (overLap) continue;
				}

				tempIndex = minIndex;
				beforeValue = curArr[minIndex];
				retPos = dir;
				if (beforeValue == 0)
				{
					break;
				}
			}

			// With no usable slot, the unit aims at a point 0.1 from the target center on its own
			// side. The aggro bump is undone and beforeTarget is cleared, so nothing is released
			// later.
			if (retPos == Vector3d.zero)
			{
				retPos = Vector3d.Normalize(CenterPos - _target.CenterPos) / 10 + _target.CenterPos;
				_target.versusUnitAggro -= 4;
				beforeTarget = null;
				return retPos;
			}

			beforeMinIndex = tempIndex;
			beforeTarget = _target;
			curArr[tempIndex]++;

			return retPos;
		}

        /// <summary>
        /// Walks from Pos1 toward pos2 in 0.4 steps and returns true at the first blocked sample. A
        /// sample is blocked if its cell is missing, weighted, not navigable or wall-floor, if it
        /// holds an enemy agent, or, for a General, if it holds another agent larger than size 1.
        /// The first sample is 0.4 past Pos1, and sampling runs up to about 0.4 beyond pos2.
        /// </summary>
        public bool CheckLineInWeight(Vector3d Pos1, Vector3d pos2)
        {
            MapCell mapCell;
            Vector3d curPos = Pos1;

            double dist = NkArithmeticD.Distance2DFromVec3(Pos1, pos2);
            Vector3d dir = (pos2 - Pos1); dir.y = 0;
            dir = Vector3d.Normalize(dir) * 0.4f;

            while (dist >= 0)
            {
                dist -= 0.4f;
                curPos += dir;

                mapCell = battleRoom.CellManager.GetCell(curPos.x, curPos.z);
                if (mapCell == null || mapCell.gridCell == null || mapCell.gridCell.weight > 1 || mapCell.gridCell.isNavigable == false || mapCell.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR))
                {
                    return true;
                }
                for (int i = 0; i < mapCell.gridCell.cellAgentList.Count; i++)
                {
                    if (mapCell.gridCell.cellAgentList[i].Id == ID)
                        continue;
                    if (mapCell.gridCell.cellAgentList[i].TeamId != teamID)
                        return true;
                    if (UnitType == GameDef.eUnitType.General && mapCell.gridCell.cellAgentList[i].Size > 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the line from Pos1 to pos2 goes up over something taller than 1.5
        /// above Pos1, or over a live kind-17 building, and then comes down below that height. That
        /// pattern is treated as crossing a wall. A missing cell along the way also counts as
        /// blocked.
        /// </summary>
        public bool CheckLineInWall(Vector3d Pos1, Vector3d pos2)
        {
            MapCell mapCell;
			Vector3d curPos, dir;
			BattleUnit buildUnit;
			bool needCheck = false, isStair = false;

            curPos = Pos1;

            double dist = NkArithmeticD.Distance2DFromVec3(Pos1, pos2);
            dir = (pos2 - Pos1); dir.y = 0;
            dir = Vector3d.Normalize(dir) * 0.9f;
            // Adding dir before the loop and again inside it makes the first sample 1.8 from Pos1,
            // which skips the unit's own tile. For example, a distance of 3.0 gives samples at
            // 1.8, 2.7 and 3.6.
            curPos = curPos + dir;      //자신의 타일은 체크 못하게

            double height = Pos1.y + 1.5;
            while (dist > 0.9f)
            {
                dist -= 0.9f;
                curPos += dir;

                mapCell = battleRoom.CellManager.GetCell(curPos.x, curPos.z);
                if (mapCell == null || mapCell.gridCell == null)
                {
                    // The huge distance is a sentinel read by the dist > 100000 check at the end.
                    // It means the line is blocked.
                    dist = 1000000; //무한대
                    break;
                }

                buildUnit = battleRoom.GetBuildingPos(mapCell.X, mapCell.Y); 
                isStair = (buildUnit != null && buildUnit.Kind == 17 && !buildUnit.Dead);
                
                if (mapCell.gridCell.height > height || isStair)
                {
                    needCheck = true;
                }
                else if (needCheck && mapCell.gridCell.height < height)
                {
                    dist = 1000000; //무한대
                    break;
                }
            }

            //마지막 셀의 높이가 현재 높이보다 낮으면 체크
            mapCell = battleRoom.CellManager.GetCell(pos2.x, pos2.z);
            if (needCheck && mapCell != null && mapCell.gridCell != null && mapCell.gridCell.height < height)
            {
                dist = 1000000; //무한대
            }

            if (dist > 100000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts a stair climb when a siege unit of a climbing kind steers from one flag-128 cell
        /// to a different flag-128 cell. Attacks are suppressed during the climb. The climb flags
        /// are cleared once the unit's cell differs from the cell where it started.
        /// </summary>
        void ClimbCatleStair()
        {
            if (GameDef.IsTargetDead(this))
                return;

            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
                return;

            if (!GameDef.IsCanClimbStair(kind))
                return;

            Vector3d curTargetPos = agent.steeringTarget;
            GridCell myCell = agent.Cell;
            GridCell destCell = battleRoom.NavService.GetCell(curTargetPos);
            if (!climbCheck)
            {
                if (myCell != null
                    && destCell != null
                    && myCell != destCell
                    && myCell.GetFlagMask(128)
                    && destCell.GetFlagMask(128)
                )
                {
                    climbCheck = true;
                    climbCell = myCell;
                    ForceNonAttack = true;
                    agent.State_ClimbStair(battleRoom.NavService.GetWorldPosition(destCell.coord));
                }
            }
            else if (myCell != null && myCell.coord != climbCell.coord)
            {
                climbCheck = false;
                climbCell = null;
                ForceNonAttack = false;
            }
        }


        /// <summary>
        /// The following methods forward visual requests to simViewer and convert double parameters
        /// to float for the view layer.
        /// </summary>
        public void ShowUnitDrop(long uid)
        {
            simViewer.ShowDropUnit(this.CenterPos, kind, uid);
        }
        public void SetCatapultAngle(Vector3d pos)
        {
            simViewer.SetCatapultAngle(pos);
        }
        public void ShowMagic(string prefName, Vector3d position, double scale, double time)
        {
            simViewer.ShowEffect(prefName, position, (float)scale, (float)time);
        }
        public void ShowEndPlayEffect(string prefName, Vector3d position, double scale, double time, double endTime)
        {
            simViewer.ShowEffectEndTime(prefName, position, (float)scale, (float)time, (float)endTime);
        }

        public void ShowTargetMagic(string prefName, Vector3d position, double scale, double time, short id)
        {
            simViewer.ShowEffect(prefName, position, (float)scale, (float)time, id);
        }

        public void ShowEffectLook(string prefName, Vector3d posOwner, Vector3d posTarget, double scale, double time)
        {
            simViewer.ShowEffectLook(prefName, posOwner, posTarget, (float)scale, (float)time);
        }
        public void ShowTargetLookEffect(string prefName, Vector3d posOwner, Vector3d posTarget, double scale, double time, short id)
        {
            simViewer.ShowEffectLook(prefName, posOwner, posTarget, (float)scale, (float)time, id);
        }

        public void Show(bool isshow)
        {
            simViewer.Show(isshow);
        }


        //debug cell check
        void debugPush(Vector3d line, Color color)
        {
            line.y = 100;
            debugVec[debugSize] = line;
            debugCol[debugSize] = color;

            debugSize = (debugSize + 1) % 1;         
        }
        void debugTest()
        {
        }

	    void debugCheck(Vector3d position)
        {
            debugPush(position, Color.blue);
        }


        public void BuildDropEnd(Vector3d position)
        {
            simViewer.BuildDropEnd(UID, position);
        }

        #region update alert
        /// <summary>
        /// Shows the alert for a given number of seconds. A call made while an alert is already
        /// showing does nothing; UpdateAlert clears it.
        /// </summary>
        public void Alert(double time)
        {
            if(alert)
                return;

            alert = true;
            alert_time = elapsedTime + time;
            simViewer.ShowAlert(true);
        }

        /// <summary>
        /// Automatic one-second alert for built units of info type 3 that are defense towers or
        /// traps. alert_worked is set and never cleared here, so it fires at most once per unit.
        /// </summary>
        public void Alert()
        {
            if (IsBuild) return;

            bool bAlert = false;

            if (alert_worked)
                return;
                
            if (unitInfo.Type != 3)
                return;

            if (GameDef.IsDefenseTower(kind) || isTrap)
            {
                bAlert = true;
            }

            if (!bAlert) return;
            if (alert)
                return;
            alert_worked = true;
            alert = true;
            alert_time = elapsedTime + 1.0f;
            simViewer.ShowAlert(true);
        }

        /// <summary>
        /// Must be called each frame for timed alerts to end. It hides the alert once simulation
        /// time reaches alert_time.
        /// </summary>
        public void UpdateAlert()
        {
            if(alert == false)
                return;
            double elapasedTime = elapsedTime;
            if(elapasedTime >= this.alert_time)
            {
                simViewer.ShowAlert(false);
                alert = false;
                alert_time = 0;
            }
        }
        #endregion // end of update alert


        #region Hero Skill Extra Data functions

        /// <summary>
        /// Forwards bullet removal to OnBulletRemoveCallBack when one is registered.
        /// </summary>
        public void OnBulletRemoved(BattleBullet bullet)
        {
            if (OnBulletRemoveCallBack != null)
            {
                OnBulletRemoveCallBack(bullet);
            }
        }

        #endregion

		/// <summary>
		/// true puts a building into the build-up state: sight 1, and for towers with an attack
		/// angle, a range preview with free rotation. false restores Idle, runs BuildComplete,
		/// reloads sight from the unit table for the room type, sets trap subkind to 1 and fixes
		/// tower rotation at the stored angle.
		/// </summary>
		public void SetBuildState(bool buildState)
		{
			// 빌드 시작
			if (buildState)
			{
				// 빌드건물 상태로 전환
				this.State = eState.Buildup;
				this.buildstatus = 1;
                this.sight = 1;

				if (this.Info.AttackAngle > 0)
				{
					this.simViewer.SetDummyRange(this.Info.AttackAngle, this.Info.AttackRangeMax, this.Info.AttackRangeMin);
					this.simViewer.SetChangeRotate(true, true);
				}
            }
            // 빌드 완료
            else
            {
                // 건물 상탯값으로 변경
                this.State = eState.Idle;
                this.buildstatus = 0;

                //빌드 완료 함수
                BuildComplete();

                NrUnitInfoType type = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(this.BattleRoom.Type);
                NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(this.kind, type);
                this.sight = info.Sight;
                if (this.isTrap)
                {
                    this.subkind = 1;
                }

				if (this.Info.AttackAngle > 0)
				{
					this.simViewer.SetChangeRotate(false);
					this.simViewer.SetTowerAngle((float)this.angle);
				}
			}

			// 빌드/비빌드 상태값 셋팅
			this.simViewer.SetBuildUp(buildState);

            this.simViewer.ShowUpgrade(buildState);

            // The start sound is played by both the start and the finish path.
            this.simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_START", true, 1);
        }

        /// <summary>
        /// Removal assigns the state field directly, while ending removal goes through the State
        /// property.
        /// </summary>
        public void SetRemoveState(bool bRemoveActive)
        {
            if(bRemoveActive)
            {
                state = eState.Remove;
            }
            else
            {
                State = eState.Idle;
            }
        }

        public void SetRemoveCompleteFrame(int i32CompleteFrame)
        {
            m_i32RemoveCompleteFrame = i32CompleteFrame;
        }

        /// <summary>
        /// In RTS, finishing kind 998 spawns two linked kind-1023 soldiers at offsets from
        /// createPos. Finishing kind 0 spawns one linked kind-1024 soldier and adds that unit's
        /// Space to the owner's Total_UnitSpace. Every call plays a level-up effect sized by the
        /// larger footprint side, lasting 5 seconds.
        /// </summary>
        public void BuildComplete()
        {
            if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                if (kind == 998)
                {
                    battleRoom.CreateLinkSoldier(uid, 1023, acstat.Level, createPos.x + 1.25f, createPos.z + 0.75f, this);
                    battleRoom.CreateLinkSoldier(uid, 1023, acstat.Level, createPos.x + 0.6f, createPos.z + 1.25f, this); // 에투알 궁수
                }
                if (kind == 0)
                {
                    battleRoom.CreateLinkSoldier(uid, 1024, acstat.Level, this.Pos.x - 0.5f, this.Pos.z - 0.5f, this);
                    NrUnitInfoType type = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(this.BattleRoom.Type);
                    NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(1024, type);
                    this.curPlayer.Total_UnitSpace += info.Space;
                }

                this.simViewer.PVP_BuidCompelte(UID);
            }

            double radius = this.sizeX > this.sizeY ? this.sizeX : this.sizeY;
            this.simViewer.MakeInstantObject("Prefabs/Effects/eff_levelup_building", this.CenterPos, (float)radius, 5f);

            this.simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_COMPLETE", false);
        }

		/// <summary>
		/// Teleports without checking the target cell. Targets are cleared and searchTarget is set
		/// so a new target is chosen, and called soldiers are reset before stopping.
		/// </summary>
		public void Warp(Vector3d warpPos)
		{
			this.agent.Warp(warpPos);
			this.simViewer.SetPosition(this.agent.Position, this.GetSteeringPosition());
			this.Target = null;
			this.SubTarget = null;
			this.searchTarget = true;

			this.ResetCallSoldier();
			this.Stop();
		}

		// 예외 케이스
		//	type 0 : gridcell의 weight 기준으로 갈 수 있는 타일만 타일이동
		//	type 1 : gridcell의 NavigationFlags 기준으로 갈 수 있는 타일만 타일이동
		//  type 2 : gridcell의 weight과 유닛 비점유 기준으로 갈 수 있는 타일 이동
		//	type 외 : 갈 수 없는 타일도 무조건 이동하는 경우
		public bool Warp(Vector3d warpPos, string effectPref, double effectTime, int type)
		{
			// Fails for units that have not finished being created and for dead units.
			if (createFinish == false)
				return false;

			if (Dead == true)
				return false;

			Point targetCell = new Point(-1, -1);
			Vector3d movePos;

            int gridSize = agent.navService.GetSize();

			if (type == 0)
			{
				// Types 0 and 1 search 30 cells for the nearest cell matching their functor, while
				// type 2 searches 50. Any other type takes the grid cell under warpPos as it is.
				battleRoom.CellManager.GetCloseATBPoint(warpPos, 30, agent.Size, out targetCell, new CellManager.CLOSEFUNCTOR(battleRoom.CellManager.closeFunc_isWeight));
			}
			else if (type == 1)
			{
				battleRoom.CellManager.GetCloseATBPoint(warpPos, 30, agent.Size, out targetCell, new CellManager.CLOSEFUNCTOR(battleRoom.CellManager.closeFunc_isNavigable));
			}
			else if (type == 2)
			{
				battleRoom.CellManager.GetCloseATBPoint(warpPos, 50, agent.Size, out targetCell, new CellManager.CLOSEFUNCTOR(battleRoom.CellManager.closeFunc_isNavigableNoUnit));
			}
			else
			{
				battleRoom.NavService.GetGridCoord(warpPos, out targetCell);
			}

			// Rejects any resulting coordinate outside the square navigation grid of gridSize per
			// side.
			if (targetCell.x < 0 || targetCell.y < 0 || targetCell.x >= gridSize || targetCell.y >= gridSize)
			{
				return false;
			}

			// When the frame hash logger is active, each warp is logged with the frame and time,
			// so runs can be compared step by step.
			if (battleRoom.simulator.FrameHashLogger.active)
			{
				string str = string.Format("[Warp] {0} unit:{1} {2}]",
					this.curPlayer.NickName, this.ID, this.Info.Name);

				battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, str);
			}

            movePos = agent.navService.GetWorldPosition(targetCell);
			this.agent.Warp(movePos);
			this.simViewer.SetPosition(this.agent.Position, this.GetSteeringPosition());
			this.Target = null;
			this.SubTarget = null;
			this.searchTarget = true;

			this.ResetCallSoldier();
			this.Stop();

			// The effect is spawned only for a non-empty prefab name, one unit in scale, at the
			// new center.
			if( effectPref != string.Empty)
				simViewer.MakeInstantObject(effectPref, CenterPos, 1.0f, (float)effectTime);

			return true;
		}

		/// <summary>
		/// Undoes a failed vehicle boarding. This unit and every soldier in generalSoldiers are
		/// removed from the target's reservation list, stopped and allowed to attack again. The
		/// soldiers are also told to look for new targets.
		/// </summary>
		public void GetOnVehicleFail(BattleUnit _target)
		{
			Stop();
			ResetCallSoldier();
			ForceNonAttack = false;
			_target.vehicleReserve.Remove(this);

			if (generalSoldiers != null)
			{
				for (int i = 0; i < generalSoldiers.Count; ++i)
				{
					_target.vehicleReserve.Remove(generalSoldiers[i]);
					generalSoldiers[i].Stop();
					generalSoldiers[i].ResetCallSoldier();
					generalSoldiers[i].ForceNonAttack = false;
					generalSoldiers[i].searchTarget = true;
				}
			}
		}
	} // end of class BattleUnit
} // end of namespace
