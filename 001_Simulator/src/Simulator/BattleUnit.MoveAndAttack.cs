using System;
using System.Collections.Generic;
using UnityEngine;
using expedition;
using BaseTable;
using NavMeshPlus.Plugin;

using Random = UnityEngine.Random;
using eUnitType = GameDef.eUnitType;

namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary>
        /// Return codes: 0 in range, 1 too far, 2 too close for the minimum range, 3 target dead.
        /// tDist is -1 only when the target is dead.
        /// </summary>
        public int CheckDistanceRange(BattleUnit _target, double rangeMax, double rangeMin, out double tDist)
		{
			if (IsTargetDead(_target))
			{
				tDist = -1f;
				return 3;
			}

			double myX= this.sizeX;
			double myY = this.sizeY;
			Vector3d myPos = this.CenterPos;
			Vector3d targetPos = _target.CenterPos;
			// Ranged units that ride a host measure range from the host's body while the host
			// lives.
			if(GameDef.IsHostRangeAttackUnit(kind)== true &&
				GameDef.IsTargetLive(hostLink)== true)
			{
				myX = hostLink.sizeX;
				myY = hostLink.sizeY;
				myPos = hostLink.CenterPos;
			}

			//상대 유닛과 나의 길이를 적용하고 나의 길이 반만큼 빼줍니다!
			double dist = NkArithmeticD.Distance2DFromVec3(myPos, targetPos) - (bound + _target.bound);
			// When the bodies already overlap, both ranges are pushed to 1000000. The unit then
			// always reports too far, unless it has a minimum range, in which case it reports too
			// close.
			if (dist > 0)
			{
				double tAngle = GetTargetAngle(_target);

				// Both points are moved toward each other by half the footprint along the facing,
				// so range is measured edge to edge.
				Vector3d dir = this.RotateSquareVec(tAngle, 1.0f, 1.0f);
		
				myPos.x += SyncData.Round3(dir.x * (-myX / 2));
				myPos.z += SyncData.Round3(dir.z * (-myY / 2));

				targetPos.x += SyncData.Round3(dir.x * (_target.sizeX / 2));
				targetPos.z += SyncData.Round3(dir.z * (_target.sizeY / 2));
			}
			else
			{
				rangeMax = 1000000;
				if (rangeMin > 0)
					rangeMin = 1000000;
			}

			// Large targets (bound 2 or more) shrink the minimum range by one so they can still be
			// hit at close quarters.
			if (_target.bound >= 2)
			{
				rangeMin -= 1;
			}

			double _dist = NkArithmeticD.Distance2DFromVec3(targetPos, myPos);
			tDist = _dist;
			if (SyncData.IsT1OverT2(_dist, rangeMax) == true)
			{
				return 1;
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				// In siege, kind 1016 is exempt from the minimum range check, so it can be engaged
				// at any distance.
				if (rangeMin > 0 && (SyncData.IsT1OverT2(rangeMin, _dist) == true && _target.kind != 1016)) //히든공성이고 캐논타워 아니면 근접무시
				{
					return 2;
				}
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if (rangeMin > 0 && (SyncData.IsT1OverT2(rangeMin, _dist) == true)) //PVP면 근접무시
				{
					return 2;
				}
			}

			return 0;
		}

		public void ReturnToCamp()
		{
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
				return;

			if (campID < 0)	//캠프가 없으면 되돌아가지 않는다.
				return;

			// A unit returns to its spawn point only after more than 10 seconds idle with no live
			// target, and only while its camp still stands.
			if (lastAttackTime + 10 < elapsedTime && GameDef.IsTargetDead(Target) && State == eState.Idle)
			{ // 10초동안 멍때리고 있다.
				BattleUnit t = battleRoom.GetUnit(campID);
				if(t != null && t.Dead == false)
				{
					double dist = NkArithmeticD.Distance2DFromVec3(CenterPos, createPos);
					// Units within 3 of their spawn point stay put, so they do not re-path every
					// frame.
					if (dist > 3.0f)
					{
						targetPos = Vector3d.zero;
						RequestPathFind(createPos, true);
					}
				}
			}
		}

		public void RideTheLift()
		{
			if (unitInfo.JoinSoldierMover != 0 && bUsePortal == false)
			{
				ushort passMask = 15;
				// Mask 15 marks a floating cell. While over one the lift's team board may be
				// missing, so lift selection is skipped.
				if (agent.Cell != null && agent.Cell.GetFlagMask(passMask) == true)
				{
					//떠가는 중이면 리프트팀보드가 없을수 있습니다.
					return;
				}

				double ret;
				double rideDist = 5.5;
				int curDist = 999999;
				double curCalcDist = 999999.0;
				BattleTeam portalTeam = battleRoom.GetTeam(teamID);
				if(portalTeam == null)
				{
					MPLOG.LogError("portalTeam 이 널이네? uid:"+uid+" kind:"+kind+" teamId:"+teamID);
					return;
				}

				WarpPortal choosePoint = null;
				foreach (WarpPortal item in portalTeam.portalList)
				{
					//리프트 파괴되면 패스
					if(GameDef.IsTargetDead(item.unit))
					{
						continue;
					}

					ret = NkArithmeticD.Distance2DFromVec3(this.CenterPos, item.unit.CenterPos);
					rideDist = item.unit.Info.AttackRangeMax + item.unit.Info.Size/2f;

					if (ret < rideDist )
					{
						// Picks the lift in reach with the fewest waiting units. Ties go to the
						// nearest one.
						if((curDist == item.waitUnitNum && curCalcDist > ret) || curDist > item.waitUnitNum)
						{
							curDist = item.waitUnitNum;
							curCalcDist = ret;
							choosePoint = item;
						}
					}
				}

				if(choosePoint != null)
				{
					// Moving to another lift releases the waiting slot held on the previous one
					// first, so waitUnitNum stays a true count.
					if(this.rideLift != null && GameDef.IsTargetLive(rideLift.unit) == true)
					{
						rideLift.waitUnitNum -= 1;
					}

					this.rideLift = choosePoint;
					rideLift.waitUnitNum += 1;

					portal_pos = this.SurroundPosition(choosePoint.unit, 1.5, RotateCircleVec, checkRideCell);
					// Attacks are suppressed for 3 seconds while walking to the lift.
					NonAttackTime = elapsedTime + 3.0;

                    RequestPathFind(portal_pos, true);

                    debugCheck(portal_pos);
				}
			}
		}

		bool checkRideCell(GridCell _cell)
		{
            ushort passMask = 143;
            return !_cell.GetFlagMask(passMask);
        }

        public Vector3d GetEndPos()
        {
            Vector3d pos = Vector3d.zero;
            // Degrees to radians with a 90 degree offset. The constant approximates pi/180.
            double _ang = (angle + 90d) * 0.017453294444444444;
            pos.x = this.CenterPos.x + SyncData.Round3(this.unitInfo.AttackRangeMax * Mathd.Cos(_ang) * -1d);
            pos.z = this.CenterPos.z + SyncData.Round3(this.unitInfo.AttackRangeMax * Mathd.Sin(_ang));
            return pos;
        }

        public void WarpToWall(Vector3d pos)
        {
            if (Dead) return;

            simViewer.Stop();
            MapCell wall = battleRoom.CellManager.FindNearestCell(pos, MapCell.eCELLATB.CELLATB_WALLFLOOR, 2);
            if (wall == null) return;

            agent.Warp(new Vector3d(wall.X + 0.5f, 0f, wall.Y + 0.5f));
            targetPos = Vector3d.zero;
            this.Target = null;
            searchTarget = true;
            this.ResetCallSoldier();
        }

        public void MoveSoundPlay()
        {
            if (this.agent.State == ActionState.Move)
            {
                // Looping move sounds alternate between files 01 and 02 every 0.5 seconds.
                // Balloon-type kinds play once per move instead.
                if (this.kind == 1020)	//토고리는 예외로 따로 처리
                {
                    if (elapsedTime >= nextmovesound)
                    {
                        string soundPath = string.Format("Char/gatedestroyer_run_0{0}", (soundIdx % 2) + 1);
                        simViewer.PlayAudio(false, soundPath, true, (int)AudioRolloffMode.Logarithmic + 1);

                        nextmovesound = elapsedTime + 0.5;
                        soundIdx++;
                    }
                }
                else if (this.kind == 1017 || this.kind == 1052) //사다리
                {
                    if (elapsedTime >= nextmovesound)
                    {
                        string soundPath = string.Format("Char/ladder_run_0{0}", (soundIdx % 2) + 1);
                        simViewer.PlayAudio(false, soundPath, true, (int)AudioRolloffMode.Logarithmic + 1);

                        nextmovesound = elapsedTime + 0.5;
                        soundIdx++;
                    }
                }
                else if (this.kind == 1028 || this.kind == 1050 ||
                    this.kind == 1051)
                {
                    if (!this.firstMoveFlag)
                    {
                        this.firstMoveFlag = true;
                        simViewer.PlayAudio(false, "Char/sfx_baloon_move", true, (int)AudioRolloffMode.Logarithmic + 1);
                    }
                }
                else if (this.kind == 1027)	//해전에서 쓰는 테스트 유닛
                {
                    if (!this.firstMoveFlag)
                    {
                        this.firstMoveFlag = true;
                        simViewer.PlayAudio(false, "Char/gatedestroyer_run_01", true, (int)AudioRolloffMode.Logarithmic + 1);
                    }
                }
            }
            else
            {
                // Clearing the flag on stop lets the one-shot sound play again on the next move.
                if (this.agent.State == ActionState.Stop && this.firstMoveFlag)//이동을 멈추고 있다가 이동을 시작할때 이전 프레임에서 체크해놨던 값을 false시켜준다.
                {
                    this.firstMoveFlag = false;
                }
            }
        }

		void CheckPathFindForCoc()
		{
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
				return;

			BattleTeam team = battleRoom.GetTeam(this.TeamID);
			if (team == null)
				return;

			if (team.Type == BattleTeam.eTeamType.Defense)	//수비대 팀이라면
			{
				MapCell cell = battleRoom.CellManager.GetCell(this.targetPos.x, this.targetPos.z);

				//벽 타겟을 bypass 할 수 없어서 갇히면 정문으로 향하게 한다.
				if (this.agent.PathDepth > 30 && !cell.IsBattleInsideWithWall())
				{
					this.Target = null;
					this.Stop();
				}
			}
		}

		void CheckPathFindObstacle(int obsID)
		{
			if (obsID < 0)
				return;

			if (AttackPower > 0) //공격력이 있으면 OE로 바꿔준다.
			{
				BattleUnit t = battleRoom.GetUnit((short)obsID);
				if (GameDef.IsTargetLive(t))
				{
					// An enemy blocking the path becomes the main target, and the previous target
					// is remembered as ObstacleTarget.
					if (t != this.Target && t.TeamID != this.TeamID)
					{
						searchTarget = false;
						ObstacleTarget = Target;
						SubTarget = t;

						Target = t;
						lastTargetPos = Target.Pos;

						Vector3d attackablePos = GetAttackablePos(Target);
						// If the attackable spot equals the current goal, the goal becomes the
						// blocker's centre instead, which forces a new path request.
						if (attackablePos == targetPos)
						{
							targetPos = Target.CenterPos;
						}
						else
						{
							targetPos = attackablePos;
						}

						if (CanAttack(Target) >= BattleUnit.eCanAttackResult.FAIL_Range)
						{
							RequestPathFind(targetPos, true);
						}
					}
					else if (t.TeamID == this.TeamID)
					{
						if (t.Kind == 17) //사다리이뭐면 게임 정지
						{
							Target = null;
							this.Stop();
						}
					}
				}
			}
		}

		public int CallBackPathFind()
		{
			if (requestPos == Vector3d.zero)
				return CALLBACKPATHFIND_LEASTTOKEN;

			int obsID = MoveTo(requestPos);
			CheckPathFindObstacle(obsID);
			CheckPathFindForCoc();

			// requestPos is cleared after handling so the same position can be requested again
			// later.
			requestPos = Vector3d.zero;

			// The return value never drops below CALLBACKPATHFIND_LEASTTOKEN, even when no move
			// was pending.
			return agent.PathDepth < CALLBACKPATHFIND_LEASTTOKEN ? CALLBACKPATHFIND_LEASTTOKEN : agent.PathDepth;
		}

		public void RequestPathFind(Vector3d pos, bool _useRP = true)
		{
			if (GameDef.IsTargetDead(this) == true)
				return;

			

			// Repeating the pending position or requesting zero is ignored, which prevents
			// duplicate path requests.
			if (pos == Vector3d.zero || requestPos == pos || NonMove)
				return;

			//팀이 RP카드에 사용하는 길찾기를 등록 했으면 RP도 함께 요청해 줍니다.
			//이미 요청된 위치라면 패스~
			//혹시나 내 위치로 RP를 요청하는 경우도 없도록 합니다.
			requestPos = pos;

			//유닛의 바운더리를 제대로 계산하며 끼임없이 움직이는 니어기간법과 그렇지 않은 기간법중에 선택

			if(ShortMoveCheck())
            {
				if(_useRP == true)
				{
					this.rpPath.Clear();
				}
				// Short straight hops skip the path finder. Asking for road points then only
				// clears the old road-point path.
				ShortMoveTo(requestPos);
				return;
			}

			requestRoadPoint = _useRP;

			agent.RequestPathFind();

			return;
		}

		//거리나 직선길찾기방식의 한계에서 벗어나 있으면 리턴 false, 그 외에는 true
		bool RPSearch(Vector3d _pos)
		{
			if(battleRoom.RPMain == null)
			{
				return false;
			}

			//상태에 따라서 이동타입을 정해주고
			int passMask = 0;
			if (moveType == BaseTable.NrUnitInfo.eMoveType.Ground)
            {
				passMask |= 1;
			}

			if(moveType == BaseTable.NrUnitInfo.eMoveType.Water)
            {
				passMask |= 2;
			}

			bool usenrz = false;
            if (battleRoom.NavService != null)
                usenrz = true;

			int power = -1;
			if(curPlayer.cpuAi_powerScore == true)
			{
				// With power scoring on, team IDs map to path-finder power indices starting at 0.
				power = teamID - 1;
			}

			bool useLine;

			List<Vector3d> tempPath = battleRoom.RPMain.SearchPath(Pos, _pos,usenrz, passMask, power, out useLine);

			this.rpPath.Clear();

			// Points are pushed in list order onto a stack, so Peek returns the last point of the
			// search result.
			for(int i = 0; i < tempPath.Count; i++)
			{
				this.rpPath.Push(tempPath[i]);
			}

			return useLine;
		}

		public bool ShortMoveCheck()
        {
			double dist = NkArithmeticD.Distance2DFromVec3(this.Pos, this.requestPos);

			//유닛의 바운더리를 제대로 계산하며 끼임없이 움직이는 니어기간법과 그렇지 않은 기간법중에 선택
			if (climbCheck == false && dist < 7 && callBackStopChance == true &&
				agent.PathType == PathFindType.cell && moveType == BaseTable.NrUnitInfo.eMoveType.Ground
				&& unitType == GameDef.eUnitType.Soldier && !CheckLineInWeight(Pos, requestPos))
            {
				return true;
            }

			return false;
        }

		public void ShortMoveTo(Vector3d pos)
        {
			// cell의 값은 생각해본뒤에 moveTo로 보냅니다.
			this.movePoint = pos;

			battleRoom.simBattleViewer.DbgPathFindCnt(1);
			if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
			{
				agent.State_IgnoreMove(pos, true);
			}
			else
			{
				agent.State_Line(pos);
			}
		}

		public int MoveTo(Vector3d _pos, bool _requestPathFind)
		{
			this.requestRoadPoint = _requestPathFind;
			return MoveTo(_pos);
		}

		// private
		int MoveTo(Vector3d _pos)
		{
			if (battleRoom.dbgStopAiMoveTo)
				return -10000;

			if (Dead)
			{
				if (battleRoom.simulator.FrameHashLogger.active)
				{
					var move_error = string.Format("[MOVE_ERROR: {0}{1}.{2} {3} > {4} [Dead]", curPlayer.NickName, ID, Info.Name, Pos, _pos);
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, move_error);
				}
				return -1;
			}

			if (createFinish == false || MoveSpeed <= 0 || NonMove || climbCheck || _pos == Vector3d.zero)
			{
				if (battleRoom.simulator.FrameHashLogger.active)
				{
					var move_error = string.Format("[MOVE_ERROR: {0}{1}.{2} {3} > {4} [{5},{6},{7},{8},{9}]", curPlayer.NickName, ID, Info.Name, Pos, _pos, (createFinish == false), (MoveSpeed <= 0), NonMove, climbCheck, (_pos == Vector3d.zero));
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, move_error);
				}
				return -10000;
			}

			if (requestRoadPoint)
			{
				this.movePoint = _pos;
			}

			//나는 무시하라고 설정
			agent.IgnoreObstacleID = -2;
			// _pos의 y 높이값을 설정해 줍니다.
			GridCell gridCell = agent.navService.GetCell(_pos);
			if(gridCell == null)
			{
                MPLOG.LogError(string.Format("[MoveTo] Error-NoCell pos:{0} kind:{1} name:{2} id:{3}", _pos, kind, this.Info.Name, id));
				return -1;
			}

			_pos.y = gridCell.height;

			int obsID = -1;
			//이동할 거리
			double dist = NkArithmeticD.Distance2DFromVec3(this.Pos, _pos);

			if (moveType == BaseTable.NrUnitInfo.eMoveType.Ground)
			{
				battleRoom.simBattleViewer.DbgPathFindCnt(0);//dbg
				
				BattleUnit targetUnit = Target;

				//빌딩 포탈같은 곳 위치만 알수있는 경우에는 이동하는 위치로 물체를 찾아 타깃을 지정해주게 합니다.
				//다른 팀의 유닛만 타기팅으로 잡도록 해서 이동하는 도중또는 이동완료 후에 다른팀 물체로 바뀌지 않도록 합니다.
				if (GameDef.IsTargetDead(targetUnit) == true)
				{
					// With no live target, a building at the goal cell is used, so its own body
					// does not block the path to it.
					targetUnit = battleRoom.GetBuildingPos((int)_pos.x, (int)_pos.z);
				}

				//현재 타겟이 지정된 경우에는 무시할 타겟을 현재 타겟으로 해 줍니다.
				if (targetUnit != null)
				{
					agent.IgnoreObstacleID = targetUnit.ID;
				}
				else if(gridCell != null && gridCell.cellAgentList.Count > 0)
				{
					//목적지 타일에 유닛이 존재하면 해당 유닛의 id를 무시해 줍니다.
					//유닛이 존재해도 그 방향으로 이동하므로 해당 유닛과의 길찾기 방해 연산에서는 무시해 줍니다.
					agent.IgnoreObstacleID = gridCell.cellAgentList[0].Id;	
				}

				// Road points are used only beyond 20 units. Shorter trips go straight to the
				// agent path finder.
				if (dist > 20.0f)
				{
					if (battleRoom.RPMain != null && requestRoadPoint == true)
					{
						this.rpPath.Clear();
						//일반 벽장애의 최대크기보다 거리가 먼 경우에만 진행한다.

						bool useLine = RPSearch(_pos);
						if (useLine == true)
						{
							agent.State_Move(rpPath.Peek());	//길찾기를 호출하지 않고 일반함수로 해결할 수 있으면... 차지가 한발 늦죠!					
						}
						else
						{
							if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
							{
								agent.State_IgnoreMove(_pos, true);
							}
							else
							{
								agent.State_Line(_pos);
							}
						}
					}
					else
					{
						if (requestRoadPoint == true)
						{
							this.rpPath.Clear();
						}
						obsID = agent.State_Move(_pos);
						// -10000 from State_Move means no path. The unit stops, and loses its
						// call-soldier state unless a stop callback is still pending.
						if (obsID == -10000)
						{
							if (battleRoom.simulator.FrameHashLogger.active)
							{
								var move_error = string.Format("[MOVE_ERROR: {0}{1}.{2} {3} > {4}]", curPlayer.NickName, ID, Info.Name, Pos, _pos);
								battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, move_error);
							}

							this.Stop();
							if (this.callBackStopChance == false)
							{
								this.ResetCallSoldier();
								this.targetingPosition = Vector3d.zero;
							}
							return -10000;
						}
					}
				}
				else
				{
					if (requestRoadPoint == true)
					{
						this.rpPath.Clear();
					}
					
					obsID = agent.State_Move(_pos);
					if (obsID == -10000)
					{
						if (battleRoom.simulator.FrameHashLogger.active)
						{
							var move_error = string.Format("[MOVE_ERROR: {0}{1}.{2} {3} > {4}]", curPlayer.NickName, ID, Info.Name, Pos, _pos);
							battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, move_error);
						}

						this.Stop();
						if (this.callBackStopChance == false)
						{
							this.ResetCallSoldier();
							this.targetingPosition = Vector3d.zero;
						}
						return -10000;
					}
				}
			}
			else if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
			{
				agent.State_IgnoreMove(_pos, true); //장애물을 무시한체, 자리만 잡을수 있는가?(이동제한지역까지만 움직여야 한다)
			}

			if (battleRoom.simulator.FrameHashLogger.active)
			{
				var move = string.Format("[MOVE: {0}{1}.{2} {3} > {4}]", curPlayer.NickName, ID, Info.Name, Pos, _pos);
				battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, move);
			}

			return obsID;

		}

		public void MoveStraight(Vector3d _pos)
		{
			//목적지가 없는 상태이면 움직이지 않습니다.
			
			if (GameDef.IsTargetDead(this) == true)
				return;

			if (moveType == BaseTable.NrUnitInfo.eMoveType.Ground)
			{
				//RP가 있으면 길찾기방식으로 움직이기 때문에 RP를 날려줍시다.
				this.rpPath.Clear();
				agent.State_Straight(_pos);
			}
			else if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
			{
				agent.State_IgnoreMove(_pos, true); //장애물을 무시한체, 자리만 잡을수 있는가?(이동제한지역까지만 움직여야 한다)
			}
		}

		public void MoveStraightIgnore(Vector3d _pos)
		{
			//목적지가 없는 상태이면 움직이지 않습니다.
			
			if (GameDef.IsTargetDead(this) == true)
				return;

			if (moveType == BaseTable.NrUnitInfo.eMoveType.Ground)
			{
				this.rpPath.Clear();
				agent.State_StraightIgnoreUnit(_pos);
			}
			else if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
			{
				agent.State_IgnoreMove(_pos, true);
			}
		}

		public void MoveStraightIgnore2(Vector3d _pos)
		{
			//목적지가 없는 상태이면 움직이지 않습니다.
			if (GameDef.IsTargetDead(this) == true)
				return;

			this.rpPath.Clear();
			agent.State_IgnoreMove(_pos, true);
		}

		// return : true 면 탔다.
		public bool MoveToPortal()
		{
			// 부유포탈만
			if (unitInfo.JoinSoldierMover == 0)
				return false;
			
			if (bUsePortal == true)
				return false;

			var curCell = this.GetCurCell();
			if (curCell == null || curCell.IsBattleInsideWithWall() == true)
				return false;

            //타고 있는 부유포탈이 없습니다. 그냥 리턴하게 합니다.
            if (this.rideLift == null || this.rideLift.unit == null || this.rideLift.unit.Dead)
				return false;


			double dist = NkArithmeticD.Distance2DFromVec3(this.CenterPos, this.rideLift.unit.CenterPos);

			//현재 위치에서 타깃팅한 포탈의 거리가 3.0f보다 크면 난 이동하는데...  
			//지금은 3.0f이라고 해도 범위 공격을 덜컥 맞아버립니다!!!!
			//시간도 이동중일때는 3.0초로 무게를 두지 말고  실제도착할수 있을때만 아주 잠시만 얹어 줄수있는것으로 해줍시다.
			if (dist > 3.0f || this.rideLift.nextUseTime > elapsedTime)
			{
				Resume();
				return true;
			}

            decreaseTargetRound();
            this.Stop();

			//벽 밖에 서있는 포탈에 들어 갔을 때만 이동할 수 있다.
			//PvP이기 때문에 벽이 없을 수도 있지만, 그때는 문에 바짝 붙어있으면 되기 때문에, 이 방식을 사용한다.
			//문안에 들어가면 Idle 상태로 가고 문이 무너지면서 해당 유닛도 Die 상태가 되므로 Target을 정리해준다.
			this.WarpToWall(rideLift.Dst);
			// The waiting slot is released and the lift cooldown starts before the lift reference
			// is dropped.
			this.rideLift.waitUnitNum -= 1;

            this.rideLift.SetNextUseTime(elapsedTime + rideLift.delay);
			this.bUsePortal = true;
			this.Target = null;
			this.rideLift = null;
			return true;
		}

		public Vector3d FindToFloor(double findRange)
		{
			// (-1, 0, -1) is returned when no floor is found and for any team that is not Defense.
			Vector3d ret = new Vector3d(-1, 0, -1);

			BattleTeam team = battleRoom.GetTeam(teamID);
			if (team.Type == BattleTeam.eTeamType.Defense)
			{ // 수비대는 성벽 안으로 들어올 수 없으므로 가장 가까운 성벽 밖으로 빠져 나가야 한다.
				List<MapCell> _list = battleRoom.CellManager.GetCellListByATB(MapCell.eCELLATB.CELLATB_WALLFLOOR);
				if (_list == null || _list.Count == 0)
					return ret;

				List<MapCell> cells = new List<MapCell>();
				List<MapCell> closeCells = new List<MapCell>();
				int closeValue = int.MaxValue;

				Vector3d targetPos = Vector3d.zero;
				foreach (MapCell point in _list)
				{
					targetPos.x = point.X;
					targetPos.z = point.Y;
					double _distance = NkArithmeticD.Distance2DFromVec3(this.CenterPos, targetPos);

					// 성바닥의 높이는
					//  - 외곽 : 4m
					//  - 내부 : 2m
					// 이므로 이 값을 기준으로 삼아 특정 높이 이상에 있는 cell 만 후보군에 올려 놓는다.
					if (_distance <= findRange && point.gridCell.height > 2.5f)
					{
						// closeValue tracks the lowest cell value among the candidates, so only
						// the least-picked cells are chosen.
						if (point.cellValue < closeValue)
							closeValue = point.cellValue;

						cells.Add(point);
					}
				}

				foreach (MapCell cell in cells)
				{
					if (cell.cellValue == closeValue)
						closeCells.Add(cell);
				}

				if (closeCells.Count > 0)
				{
					// The chosen cell's value is raised so later callers spread out over other
					// cells.
					int idx = battleRoom.simRandom.Range(0, closeCells.Count - 1);
					closeCells[idx].cellValue += 1;
					ret.x = closeCells[idx].X + 0.5;
					ret.z = closeCells[idx].Y + 0.5;
				}
			}

			return ret;
		}

		public bool MoveToWallSide_New(Vector3d pos, out Vector3d goal, out Vector3d dst)
		{
			var wallPoint = new Point();
			goal = Vector3d.zero;
			dst = Vector3d.zero;

			if (Dead) return false;
			if (!battleRoom.CellManager.GetCloseATBPoint(pos, 100, agent.Size, out wallPoint, battleRoom.CellManager.closeFunc_Wall_Ignore))
			{
				return false;
			}

			dst = agent.navService.GetWorldPosition(wallPoint);

			// 성벽 가까이에서 기다리는 경우가 많아, 기다리는 위치 조정 ?
			dst.y = pos.y = 0.0f; // y 좌표 무시
			// The wait point is set 2 units back from the wall toward the unit.
			Vector3d v = (dst - pos).normalized * 2.0f;
			goal = dst - v;
			goal.y = 0.1f;
			dst.y = 3f;
			var cell = agent.navService.GetCell(goal);
			// If that point cannot be walked, each of the four cells 2 units away on the axes is
			// tried. The last open one found wins.
			if (!cell.isNavigable)
			{
				ushort curmask = 15;
				var tempCell = agent.navService.GetCell(dst + new Vector3d(2, 0, 0));
				if (tempCell != null && tempCell.weight == 1 && tempCell.GetFlagMask(curmask) == false)
				{
					goal = dst + new Vector3d(2, 0, 0);
				}

				tempCell = agent.navService.GetCell(dst + new Vector3d(-2, 0, 0));
				if (tempCell != null && tempCell.weight == 1 && tempCell.GetFlagMask(curmask) == false)
				{
					goal = dst + new Vector3d(-2, 0, 0);
				}

				tempCell = agent.navService.GetCell(dst + new Vector3d(0, 0, 2));
				if (tempCell != null && tempCell.weight == 1 && tempCell.GetFlagMask(curmask) == false)
				{
					goal = dst + new Vector3d(0, 0, 2);
				}

				tempCell = agent.navService.GetCell(dst + new Vector3d(0, 0, -2));
				if (tempCell != null && tempCell.weight == 1 && tempCell.GetFlagMask(curmask) == false)
				{
					goal = dst + new Vector3d(0, 0, -2);
				}

				goal.y = 0.1f;
			}

			// Only a unit that has stopped is sent to the goal, so a move already in progress is
			// not interrupted.
			if (agent.State == ActionState.Stop)
			{
				agent.State_NoPathMoveForLift(goal);
			}

			return true;
		}

		public void Attack()
		{
			if (Dead || NonAttack) return;

            if (IsBuild)
				return;
			_AttackState(Target);
		}

		bool NeedAdjustAttackPosition()
		{
			//max범위에 맞추어 공격하면 끼이는 경우가 있어 내부에서 따로 체크한다.
			//혹시 공격할자리가 비전투지역이라면 싸울수있는 위치로 이동시킨다.
			Vector3d oldPos = agent.Position;

			//공격하려는 위치가 전투지역이 필요한 경우에만 사용합니다.
			oldPos = agent.navService.FindAttackablePosition(agent.Position, agent.Position, agent, attackType == BaseTable.NrUnitInfo.eAttackType.Melee, attackRange);

			if (oldPos != agent.Position)
			{
				//현재 자리와 목표가 0.15이내이면 즉시 옮겨줍니다.
				//약간 카티가 있을때 끼임을 방지
				if (NkArithmeticD.Distance2DFromVec3(oldPos, agent.Position) < 0.15f)
				{
					agent.Position = oldPos;
				}
				else
				{
					MoveTo(oldPos);
					this.State = eState.AttackMove;
					return true;
				}
			}

			return false;
		}

		private void _AttackState(BattleUnit _target)
		{
			if (GameDef.IsTargetDead(_target) == true)
				return;

            //정지상태로 변경하고 공격타겟을 지정했음을 알림
            if (battleRoom.simulator.FrameHashLogger.active)
			{
				var atkstate = string.Format("[_AttackState: {0}{1}.{2} target:{3}.{4}]", curPlayer.NickName, ID, Info.Name, _target.id, _target.Info.Name);
				battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, atkstate);
			}

            
            Stop();
			this.State = eState.Attack;

			// The animation is scaled by the ratio of current to base attack speed, and an
			// explicit animation time overrides that base.
			double tempTargetSpeed = SyncData.Round3(AttackSpeed / Info.AttackSpeed);
			if (attackAniTime > 0)
				tempTargetSpeed = SyncData.Round3(AttackSpeed / attackAniTime);

			this.attackKeyTime = elapsedTime + Info.attack_KeyTime * tempTargetSpeed;
			this.attackEndTime = elapsedTime + this.AttackSpeed + Info.attack_EndTime * tempTargetSpeed;

			// The hit key time is clamped so the hit always lands no later than the end of the
			// attack.
			if (SyncData.IsT1MoreT2(this.attackKeyTime, this.attackEndTime))
            {
				this.attackKeyTime = this.attackEndTime;
            }

			//장군일경우 자신에게 타겟을 잡아주기 때문에 내 보좌관들에게 타겟을 잡아주어야 한다.
			if (GameDef.IsTargetLive(this.hostTarget) == true)
			{
				if (GameDef.IsGeneral(this.hostTarget.Kind) == true && _target.teamID != this.teamID)
				{
					//기존에는 자신이 장군 보좌관을 가리켜 공격하도록 했다.
					//장군의 공격속도가 보좌관 공격속도보다 빠르면 보좌관이 공격을 하지 않았다.
					this.hostTarget.SubTarget = _target;
				}
			}
			else if (GameDef.IsGeneral(this.Kind) == true)
			{
				if (generalSoldiers != null)
				{
					for (int i = 0; i < generalSoldiers.Count; i++)
					{
						//보좌관을 죽이러 들어온 적군이라 장군에게 가는 경우나 장군 주변에 있는 적군을 메인타겟으로 한다.
						//하지만 보좌관이 이것을 메인타겟으로 하다가는 공격을 하지 않는 경우가 발생할수도 있으므로 장군을 가리킬때는 보좌관의 서브타겟으로만 잡아 줍시다.
						generalSoldiers[i].SubTarget = _target;
					}
				}
				//장군 보좌관처럼 장군을 가리키지 않고 보좌관이 장군 건물을 가리켜 나를 칠 수 있으므로 보좌관의 타겟이 장군을 가리킬수있다.
				//보좌관이 장군을 가리끼더라도 보통 장군 방어팀이면 건물을 가리키게 하므로 이쪽으로 들어오는 경우 방어팀은 영향을 받지 않는다.
				List<BattleUnit> generals = curPlayer.GetGeneralList();

				if (generals != null)
				{
					for(int i = 0; i < generals.Count; i++)
					{
						double _dist = NkArithmeticD.Distance2DFromVec3(CenterPos, generals[i].CenterPos);
						// Only generals within 6 units pick up this target as a sub-target.
						if (_dist < 6)
						{
							generals[i].SubTarget = _target;
						}
					}
				}
			}

			//타격 후 자신이 죽을 수 있으므로 이팩트 생성 부터 먼저 한다.
			if (specialAttack != null && specialAttack.SpecialAttackEffect(_target) == true)
			{
				//특수공격 이팩트가 있으면 기본 이팩트는 보여주지 않는다.
				//내부에서 효과가 처리된다
			}
			else
			{
				NrHitInfo hitInfo = NrTSingleton<TableHitInfo>.Instance.Get(Info.HitCode);
				if (hitInfo != null && hitInfo.attackEffectName != "NONE")
				{
					string hitstr = string.Format("Prefabs/Effects/{0}", hitInfo.attackEffectName);
					ShowEffectLook(hitstr, CenterPos, _target.CenterPos, 1, 2);
				}
			}

			this.simViewer.Attack(_target.id, true);
			this.attackProcessTarget = _target;
		}

		public void AttackProcess()
		{
			if (State != eState.Attack)
				return;

			//전방타겟을 잡은 경우에는 전방에 누가죽나 나오면서 그쪽만 신경쓰지만 실제 타겟만 잡은 경우에는 HP가 0 이하가 되는게 먼저 나오고 그대로 타겟을 한개를 죽인다.
			if (this.attackKeyTime > 0)
			{
				//ElapsedTime 체크는 >= 가 아닌 >로 합니다.
				if (SyncData.IsT1OverT2(elapsedTime, attackKeyTime))
				{
					if (battleRoom.simulator.FrameHashLogger.active)
					{
						var msg = string.Format("[ATTACK:{0} {1} {2}.{3} > {4}]", attackKeyTime, curPlayer.NickName, ID, Info.Name, attackProcessTarget.Info.Name);
						battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, msg);
					}

					// Setting the key time to -1 makes each swing hit at most once.
					this.attackKeyTime = -1;

					if (attacklimit > 0)
					{
						attacklimit--;
						simViewer.ShowAttackLimit(attacklimit);
					}

					if (specialAttack != null && specialAttack.SpecialAttackAction(attackProcessTarget) == true)
					{
						specialAttack.RecordCondition(false);
						//특수공격을 한 경우에는 특수공격 타격함수가 있으므로 보통공격 타격부분은 실행하지 않는다.(자신이 죽을수있으므로)
					}
					else if (AttackAction != null)
					{
						AttackAction(attackProcessTarget);
					}
					else
					{
						// With neither a special nor a normal action, lastAttackTime is left alone
						// and the end-time check is skipped this frame.
						return;
					}

					lastAttackTime = elapsedTime;

				}
			}
			if (this.attackEndTime > 0)
			{
				//ElapsedTime 체크는 >= 가 아닌 >로 합니다.
				if (SyncData.IsT1OverT2(elapsedTime, attackEndTime))
				{
					this.attackEndTime = -1;

					this.State = eState.Idle;

					if (battleRoom.simulator.FrameHashLogger.active)
					{
						var endstert = string.Format("[AttackProcess: {0}{1}.{2} target:{3}.{4} {5}]", curPlayer.NickName, ID, Info.Name, attackProcessTarget.id, attackProcessTarget.Info.Name, attackProcessTarget.Pos);
						battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, endstert);
					}
				}
			}
		}

		public void SplashHit(Vector3d pos)
		{
			//reset된 유닛도 들어가 있으므로 타입이 0인 경우는 제외합니다.
			double range = Info.AttackArea;

			//참조로 값을 가져와서 list에서 ref로 변경해주면 참조가 날라가는 문제 때문에 리스트를 하나 생성해서 처리함.
			List<BattleUnit> lstBattleUnit = new List<BattleUnit>();
			// The units are copied into a new list so hits applied during the loop do not disturb
			// the room's own collection.
			lstBattleUnit.AddRange(battleRoom.GetUnitInDivideDist(pos, range));

			for (int i = 0; i < lstBattleUnit.Count; i++)
			{
				BattleUnit target = lstBattleUnit[i];
				//장애물, 도로타입이거나 같은 팀인 경우는 넘어 간다.
				if (target.UnitType == GameDef.eUnitType.Decoration ||
					target.UnitType == GameDef.eUnitType.Road ||
					target.teamID == this.teamID)
					continue;

				//죽은 상태이거나 이동속도가 0(안움직이거나 아직 만들어지지 않은 상태)인 경우는 공격대상이 아니다.
				if (GameDef.IsTargetDead(target) == true ||
					GameDef.IsNonHitUnit(target.kind) == true ||
					CanAttackMoveType(target) == false)
				{
					continue;
				}

				double dist = NkArithmeticD.Distance2DFromVec3(pos, target.CenterPos);
				if (dist <= range)
				{
					// Hidden units inside the splash radius are skipped.
					if (target.IsHide())
						continue;
					//공격!
					Hit(false, target);
				}
			}
		}

		public void Hit(bool killinstantly, BattleUnit _target)
		{
			this.Hit(killinstantly, AttackPower, _target);
		}

		public void Hit(bool killinstantly, int _apower, BattleUnit _target)
		{
			//탄도가 거스르지 못하는 타입이다.
			//변신이라 HP가 0이어도 맞을 수 있는 것도 있다.
			//면역처리도 타입을 체크해서 맞지 않게 해준다.
			if (GameDef.IsTargetDead(_target) == true || _target.BeImmortal == true)
				return;

			//움직이지 않는 타입의 유닛은 공격대상이 아닙니다.
			if (GameDef.IsNonHitUnit(_target.kind) == true)
				return;

			//공격하려는 유닛이 자신을 공격할수 있는 타입인지 확인 합니다.
			if (CanAttackMoveType(_target) == false)
				return;

			//우선순위 체크
			int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this.Kind, _target.Kind, battleRoom.Type);
			// A zero or negative priority from the table means this pair may never hit each other.
			if (priority <= 0)
				return;

			//몹별 데미지 가중치
			double damageweight = -1;
			//비밀전장 추가
			damageweight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(this.kind, _target.kind, battleRoom.Type);

			//날씨 발동 중이면
			if (battleRoom.battleWeather != null)
			{
				// Each multiply is rounded to three places right away so every client reaches the
				// same value in lockstep.
				damageweight *= battleRoom.battleWeather.GetAtkVal(kind);
				damageweight = SyncData.Round3(damageweight);
				// The weather defence value is a fraction removed from the weight. A value of 0.2
				// leaves 80 percent.
				damageweight *= (1 - battleRoom.battleWeather.GetDefVal(_target.kind));
				damageweight = SyncData.Round3(damageweight);
			}

			//추가로 영향 주는 가중치가 있으면...
			if (dicAttackWeight.ContainsKey(_target.kind) == true)
			{
				damageweight *= dicAttackWeight[_target.kind];
				damageweight = SyncData.Round3(damageweight);
			}

            

			//charge 형의 경우 시간이 지날수록 데미지가 상승하게 됩니다.
			if (attackEffect_channelingTime > 0)
			{
				// Charge scaling rises linearly from the start fraction to full. With start 0.4
				// and half the charge time elapsed, rate is 0.5 * 0.6 = 0.3 and the weight is
				// multiplied by 0.3 + 0.4 = 0.7.
				double rate = SyncData.Round3(attackEffect_channelingTime_Last / attackEffect_channelingTime) * (1 - attackEffect_channelingStart);

				damageweight *= rate + attackEffect_channelingStart;

				// The first hit only records a timestamp. Charge accumulates from the second hit
				// onward, measured as time between hits.
				if (attackEffect_channelingTime_LastTime > 0)
				{
					attackEffect_channelingTime_Last += (elapsedTime - attackEffect_channelingTime_LastTime);
				}

				attackEffect_channelingTime_LastTime = elapsedTime;

				// Accumulated charge is capped at the full charge time, so the multiplier never
				// exceeds 1.
				if (SyncData.IsT1OverT2(attackEffect_channelingTime_Last, attackEffect_channelingTime) == true)
				{
					attackEffect_channelingTime_Last = attackEffect_channelingTime;
				}
			}



			// A zero or negative weight from the tables or weather is treated as no weighting at
			// all rather than as zero damage.
			if (damageweight <= 0)
				damageweight = 1;

			//대미지 계산
			_apower = (int)SyncData.Round3(_apower * damageweight) - _target.acstat.DefensePower;

			//% 방어력이 있어 데미지를 몇프로만 적용 받게 한다.
			if (_target.defensePowerPer > 0)
			{
				// Percent defence applies after flat defence. 130 with 0.25 per gives (int)(130 *
				// 0.75) = 97.
				_apower = (int)(SyncData.Round3((float)_apower) * (1.0f - _target.defensePowerPer));
			}

			if (_apower < 0)
				_apower = 0;

			// Damage is clamped to remaining HP, and an instant kill deals exactly the remaining
			// HP.
			if (killinstantly == true || _apower > _target.HP)
				_apower = _target.HP;

			//자신이 부과하는 직접 대미지(DPS)
			_target.OnDamaged(this, _apower, true, false);



			//넉백 타입과 0.5 보다 낮은 넉백 시간은 긴히 죽으라고 넣어준 효과의 경우다.
			bool useKnockback = false;
			double tempSpeed = 0;
			double tempTime = 0;
			useKnockback = NrTSingleton<TableKnockbackSpeed>.Instance.Get(kind, ref tempSpeed, ref tempTime);

			// Mechanic units are never knocked back by the table-driven knockback. The
			// attack-effect knockback further down does not check this.
			if(useKnockback == true && _target.unitType == GameDef.eUnitType.Mechanic)
			{
				useKnockback = false;
			}

			if (useKnockback == true)
			{
				_target.Knockback(CenterPos, tempSpeed, tempTime);
			}

			if (attackEffect.Length > 0)
			{
				// Buff key 100 is used unless the unit has its own effect key, so effects from
				// units with the same key share one buff slot.
				int key = 100;
				bool repeat = attackEffect_Repeat;
				double time = attackEffect_Time;

				List<BuffOption> options = new List<BuffOption>();

				if (attackEffect_Key > 0)
				{
					key = attackEffect_Key;
				}

				if (attackEffect_TargetLvTime > 0)
				{
					// Higher-level targets get a shorter effect. Each level of difference removes
					// attackEffect_TargetLvTime seconds.
					time -= (_target.acstat.Level - Level) * attackEffect_TargetLvTime;
				}

				if (attackEffect_Freeze == true)
				{
					// Freeze time is shortened by the target's Regist_Freeze taken as a
					// percentage of a second. 50 removes 0.5 seconds.
					time -= (_target.Info.Regist_Freeze / 100f);
					options.Add(new BuffFreeze(time));
				}

				if (attackEffect_Burn == true)
				{
					options.Add(new BuffFBurn(time));
				}

				if (attackEffect_Stun == true)
				{
					options.Add(new BuffStun(time));
				}

				if (attackEffect_DotDmg > 0)
				{
					options.Add(new BuffDotDamage(attackEffect_DotDmg, this));
				}

				if (attackEffect_KnockBackDist > 0)
				{
					_target.Knockback(CenterPos, attackEffect_KnockBackDist, attackEffect_KnockBackTime);
				}

				// The buff is only added when at least one option was built. Knockback alone adds
				// no buff.
				if (options.Count > 0)
				{
					_target.buffs.Add(key, repeat, time, options);
				}
			}
		}

		public void CheckPvPGameEnd(BattlePlayer attacker)
		{
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;

			if (battleRoom.Type == SimBattleRoom.eType.USEMAP)
				return;

			// Only a fully built kind 15 building at zero HP can end the match, and only outside
			// USEMAP RTS rooms.
			if (HP > 0 || Kind != 15 || IsBuild)
				return;

			// A count of 1 or less includes the building now falling, so this is the player's last
			// one.
			if (curPlayer.GetCompleteBuildingCount(Kind) <= 1)
			{
				MPLOG.Log("Player ID:" + uid + " Destroy Palace");
				battleRoom.simBattleViewer.GameOverPlayer(uid);
				battleRoom.CheckPvPGameEnd(this, attacker);
				curPlayer.GameOver = true;
			}
		}

		public void GameOverUnit()
		{
			this.Stop();
			this.Target = null;
			stopUpdate = true;
		}
	}//end of class
}
