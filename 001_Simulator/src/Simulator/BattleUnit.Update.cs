/*
 * Builds a battle unit and runs its per-frame simulation. Create attaches the viewer, buff manager
 * and nav agent, then applies creation parameters in two passes around viewer creation. Between
 * those passes it registers the unit with its player and runs a fixed chain of setting steps.
 * UpdateTime stores the frame's clock and adds dt to logicDeltaTime, which UpdateUnit's sub-steps
 * consume and which is reset to zero only at the end of a full pass. UpdateImportance separately
 * drives movement, spatial division, magic cooldowns and targeting. Building construction,
 * demolition, auto-repair, mechanic build-up, unit replacement, removal and the ordered attack
 * gates of CanAttack hang off these loops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BaseTable;

namespace Simulator
{
	public partial class BattleUnit
	{
		/// <summary>
		/// Runs only when extensionCreate is set, which ChangeBuilding does on a replacement unit.
		/// The completion effect is scaled to the larger side of the footprint: sizeX 3 and sizeY 4
		/// give boundSize 4.
		/// </summary>
		private void CreateExtensionSetting()
		{
			if (!extensionCreate)
				return;

			double boundSize = sizeX > sizeY ? sizeX : sizeY;

			simViewer.PlayAudio (false, "BUILDING/UI_SFX_BUILD_COMPLETE", false, 1);
			simViewer.MakeInstantObject ("Prefabs/Effects/eff_levelup_building", CenterPos, (float)boundSize, 5);
		}

		/// <summary>
		/// The order matters. Cells are set up first, then the parent building's spawn point may
		/// overwrite agent.Position, and only then is the viewer synced, so it shows the final
		/// position.
		/// </summary>
		private void CreatePositionSetting()
		{
			agent.AgentCellSetting ();

			StartUnitPosSetting();

			simViewer.SetPosition (agent.Position, GetSteeringPosition ());
		}

		private void CreateSpecialActionSetting()
		{
			if(unitType == GameDef.eUnitType.General || unitType == GameDef.eUnitType.Soldier)
			{
				RideTheLift ();
			}
		}

		/// <summary>
		/// Skipped when the parent building is dead, which keeps whatever position the agent
		/// already has. The spawn search radius is twice the building's Bound: a Bound of 1.5 gives
		/// a radius of 3.
		/// </summary>
		private void StartUnitPosSetting()
		{
			if( GameDef.IsTargetDead( start_parentbuilding) )
				return;

			agent.Position = Barrack_FindMakePos ( start_parentbuilding.createPos, (int)(start_parentbuilding.Bound*2d), Info.Size);
		}
		/// <summary>
		/// Adds the unit's attack power to the RP power score at its position for team index
		/// teamID-1, only for unitInfo.Type 3. RemoveRPSetting subtracts the same truncated amount,
		/// so paired calls cancel, though the removal is applied at the position the unit has when
		/// it is removed.
		/// </summary>
		private void CreateRPSetting()
		{
			if( BattleRoom.RPMain == null )
				return;

			if (unitInfo.Type == 3) 
			{
				BattleRoom.RPMain.AddPowerScore(Pos, teamID-1, (int)unitInfo.AttackPower);
			}
		}

		private void RemoveRPSetting()
		{
			if( BattleRoom.RPMain == null )
				return;

			if (unitInfo.Type == 3) 
			{
				BattleRoom.RPMain.AddPowerScore(Pos, teamID-1, (int)-unitInfo.AttackPower);
			}
		}

		/// <summary>
		/// createParam is a flat key/value list: even indexes hold keys and odd indexes hold
		/// values. Because the step is 2, flag-only keys such as NO_SKILL still take a value slot,
		/// for example {"HP","500","NO_SKILL","","ATK","30"}. Keys it does not know are ignored, so
		/// the same array can also carry the viewer keys read by CreateUserSettingAfter.
		/// </summary>
		private void CreateUserSettingBefore()
		{
			if( createParam == null || createParam.Length == 0 )
				return;

			// 특수 명령 분류
			for (int i = 0; i < createParam.Length; i += 2)
			{
				if (createParam[i] == "HP") 
				{
					acstat.HP = int.Parse(createParam[i + 1]);
				}
				else if (createParam[i] == "MAXHP")
				{
					// MAXHP also refills HP, so the order of keys decides the result. With
					// {"HP","10","MAXHP","50"} HP ends at 50, while with MAXHP first and HP second
					// it ends at 10.
					acstat.MaxHP = int.Parse(createParam[i + 1]);
					acstat.HP = acstat.MaxHP;
				}
				else if (createParam[i] == "ATK")
				{
					acstat.AttackPower = int.Parse(createParam[i + 1]);
				}
				else if (createParam[i] == "COOL")
				{
					// COOL only affects the first magic, and it is silently ignored when the unit
					// has no magics.
					if(magics != null && magics[0] != null)
						magics[0].SetMagicCoolTime( double.Parse(createParam[i + 1], CultureInfo.InvariantCulture) );
				}
				else if (createParam[i] == "NO_SKILL")
				{
					ForceNonSkill = true;
				}
				else if (createParam[i] == "COMPLETE_TIME")
				{
					// completeTime holds a duration here, not an absolute elapsed-time point.
					completeTime = int.Parse(createParam[i + 1]);
				}
				else if (createParam[i] == "ARCHER")
				{
					// Spawns two linked units of kind 1023 at fixed offsets from createPos. The
					// value slot that follows ARCHER is not read.
					BattleRoom.CreateLinkSoldier(uid, 1023, Level, createPos.x+1.25, createPos.z+0.75, this);
					BattleRoom.CreateLinkSoldier(uid, 1023, Level, createPos.x+0.6f, createPos.z+1.25, this);
				}
				else if(createParam[i] == "CLIMB")
				{
					climbDist = double.Parse(createParam[i+1], CultureInfo.InvariantCulture);
				}
				else if(createParam[i] == "MOVE")
				{
					// The value is "x,z". The unit is sent to (x, 0, z) through CallSoldier.
					string[] token = createParam[i+1].Split(',');
					UnityEngine.Vector3d pos = new UnityEngine.Vector3d(double.Parse(token[0]), 0, double.Parse(token[1]));

					CallSoldier(pos, 2, false);
				}	
				else if(createParam[i] == "WORKER")
				{
					// Creates a linked unit of kind 1024 and fills its extraValue2 and extraValue
					// from the first parameter of PvP tech rows 7019 and 7020 for this room type.
					BattleUnit workerClass = BattleRoom.CreateLinkSoldier(uid, 1024, Level, createPos.x+1.25, createPos.z+0.75, this);

					NrPvpTech param = NrTSingleton<TablePvpTech>.Instance.Get(7019, battleRoom.Type);
					workerClass.extraValue2 = double.Parse(param.param_value[0], CultureInfo.InvariantCulture);

					param = NrTSingleton<TablePvpTech>.Instance.Get(7020, battleRoom.Type);
					workerClass.extraValue = Int32.Parse(param.param_value[0]);
				}
				else if (createParam[i] == "INVISIBLE")
				{
					invincible = true;
				}
			}

			// Applies only in GAME_HELP_SIEGE rooms to kind 4: it sets the saved resource to 100
			// and adds supply to the player using MaxHP.
			if( battleRoom.Type == SimBattleRoom.eType.GAME_HELP_SIEGE )
			{
				if(kind == 4)
				{
					battleRoom.SetResourceSaved(100);

					curPlayer.AddSupply(-1, id, MaxHP, MaxHP );
				}
			}
		}

		/// <summary>
		/// A BuffObjectKind of zero or less means there is no buff object. A NoKill capture type
		/// sets invincible. Because this runs after CreateUserSettingBefore, it can only turn
		/// invincible on and never clears a value set by INVISIBLE.
		/// </summary>
		private void CreateBuffObjectSetting()
		{
			if( unitInfo.BuffObjectKind <= 0 )
				return;

			buffObject = NrTSingleton<TablePvpBuffObject>.Instance.Get( unitInfo.BuffObjectKind );

			if( buffObject.captureType == NrPvpBuffObject.eCapture.NoKill )
			{
				invincible = true;
			}
		}

		/// <summary>
		/// Runs last in Create, after simViewer.Create, so the viewer exists when scale, facing and
		/// the demolish flag are applied. It ignores the stat keys handled by the earlier pass.
		/// </summary>
		private void CreateUserSettingAfter()
		{
			if( createParam == null || createParam.Length == 0 )
				return;

			for (int i = 0; i < createParam.Length; i += 2)
			{
				if (createParam[i] == "SCALE") 
				{
					simViewer.SetUnitScale( float.Parse(createParam[i + 1], CultureInfo.InvariantCulture) );
				}
				else if (createParam[i] == "LOOK") 
				{
					simViewer.LookAt( float.Parse(createParam[i + 1], CultureInfo.InvariantCulture) );
				}
				else if (createParam[i] == "NO_REMOVE") 
				{
					simViewer.SetDemolish( false );
				}
			}
		}

		/// <summary>
		/// Each entry has the form "NAME/arg1/arg2". 100TIME divides by 100, so "100TIME/150" gives
		/// 1.5, while TIME stores its value as given. Both write attackEffect_Time, so a later
		/// entry overrides an earlier one. KNOCKBACK and CHANNELING read a third part only when it
		/// is present.
		/// </summary>
		private void CreateAttackEffectSetting()
		{
			if( attackEffect.Length <= 0 )
				return;

			for( int i = 0; i < attackEffect.Length; i++ )
			{
				string[] args = attackEffect[i].Split('/');
				if (args[0] == "KEY")
				{
					attackEffect_Key = (int)Int32.Parse(args[1]);
				}
				else if (args[0] == "REPEAT")
				{
					attackEffect_Repeat = true;
				}
				else if(args[0] == "100TIME")
				{
					attackEffect_Time = double.Parse(args[1], CultureInfo.InvariantCulture)/100d;
				}
				else if(args[0] == "TIME")
				{
					attackEffect_Time = double.Parse(args[1], CultureInfo.InvariantCulture);
				}
				else if(args[0] == "LVTIME")
				{
					attackEffect_TargetLvTime = double.Parse(args[1], CultureInfo.InvariantCulture);
				}
				else if (args[0] == "FREEZE")
				{
					attackEffect_Freeze = true;
				}
				else if (args[0] == "BURN")
				{
					attackEffect_Burn = true;
				}
				else if (args[0] == "STUN")
				{
					attackEffect_Stun = true;
				}
				else if(args[0] == "DOTDMG")
				{
					attackEffect_DotDmg = double.Parse(args[1], CultureInfo.InvariantCulture);
				}
				else if(args[0] == "KNOCKBACK")
				{
					attackEffect_KnockBackDist = double.Parse(args[1], CultureInfo.InvariantCulture);
					if(args.Length > 2)
					{
						attackEffect_KnockBackTime = double.Parse(args[2], CultureInfo.InvariantCulture);
					}
				}
				else if(args[0] == "CHANNELING")
				{
					attackEffect_channelingTime = double.Parse(args[1], CultureInfo.InvariantCulture);
					if(args.Length > 2)
					{
						attackEffect_channelingStart = double.Parse(args[2], CultureInfo.InvariantCulture);
					}
				}
			}
		}

		/// <summary>
		/// An empty attack_param or "0" means the unit has no special attack.
		/// </summary>
		private void CreateSpecialAttackSetting()
		{
			if (Info.attack_param == string.Empty || Info.attack_param == "0")
				return;

			specialAttack = new BattleSpecialAttack(this, Info.attack_param);
        }

        /// <summary>
        /// The buff manager is created only once, and a null viewer keeps the current simViewer.
        /// CreateUserSettingBefore runs after MagicStateSetting because COOL reads magics[0]. It
        /// also runs before simViewer.Create, so overridden stats exist when the viewer is built.
        /// </summary>
        public void Create(ISimUnitViewer viewer)
		{
			bulletMgr = battleRoom.bulletMgr;

			if(buffs == null)
			{
				buffs = new BattleUnitBuffManager(this);
			}


			if (viewer != null) 
			{
				simViewer = viewer;
			} 

			NavAgentSetting();
			UnitStatusDataSetting();
			MagicStateSetting();

			CreateUserSettingBefore();

			simViewer.Create(this);

			curPlayer.AddUnit (this);

			// createFinish is set after the unit has been added to its player and before the
			// remaining setting steps run.
			createFinish = true;

			ReinForceSetting();
			RuneStatSettingUnit();
			UpgradeStateSetting();
			WeatherStateSetting();
			CreateGeneralSetting();
			CreateSoldierSetting();
			CreateMechanicSetting();
			CreateBuildingSetting();
			CreateDecorationSetting();
			CreateRoadSetting();
			AiStateSetting();
			AngleStateSetting();
			CreateQuestSetting();
			CreateExtensionSetting();
			CreatePositionSetting();
			CreateSpecialActionSetting();
			CreateRPSetting();
			CreateAttackEffectSetting();
			CreateSpecialAttackSetting();
			CreateBuffObjectSetting();
			ProcessUseMapUnitScore( true );
			CreateUserSettingAfter();

			// When the frame hash logger is active, a creation record is logged with the
			// simulation frame and elapsed time.
			if( battleRoom.simulator.FrameHashLogger.active )
			{
				string hashKeyString = string.Format("[Create: {0} kind:{1} Lv:{2} Hp:{3} Pos:{4}]", curPlayer.NickName, kind, Level, HP, Pos);
				battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, hashKeyString);
			}
		}

        public bool IsCreateGeneral
        {
            get
            {
                return iscreategeneral;
            }
            set
            {
                iscreategeneral = value;
            }
        }

        public double GeneralCoolTime
        {
            get
            {
                return generalcooltime;
            }
            set
            {
                generalcooltime = value;
            }
        }

        public double GeneralCoolTime_Start
        {
            get
            {
                return generalcooltime_Start;
            }
            set
            {
                generalcooltime_Start = value;
            }
        }

        /// <summary>
        /// logicDeltaTime accumulates until UpdateUnit completes a full pass. Two calls with dt
        /// 0.05 give logic steps 0.1. Early returns in UpdateUnit leave the total in place, so it
        /// carries into the next full pass.
        /// </summary>
        public void UpdateTime(double elapsed, double dt, int curSimFrame)
		{
			elapsedTime = elapsed;
			simFrame = curSimFrame;
			deltaTime = dt;
			logicDeltaTime += dt;
		}

		/// <summary>
		/// Returns false when the unit is skipped: it is reserved for destroy, stopped, owned by a
		/// NATURAL player, or is a decoration, road or natural object. It returns true after the
		/// full pass. A Dead unit becomes ReserveDestroy inside UpdateDead, but the rest of the
		/// current call still runs. Only the next call returns early.
		/// </summary>
		public bool UpdateUnit()
		{
			if (State == eState.ReserveDestroy)
				return false;

			UpdateDead ();

			BuffObjectCheck ();

			bool stopUnitUpdate = stopUpdate || 
								  battleRoom.dbgStopAiBattleUnit || 
								  curPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL;

			if(stopUnitUpdate)  //유닛 업데이트 정지
				return false;

			// 이펙트 UI 상자 등 업데이트 불필요
			if (unitType == GameDef.eUnitType.Decoration ||
				unitType == GameDef.eUnitType.Road ||
				GameDef.IsNaturalObject(kind))
				return false;

			AttackProcess ();

            UpdateRP();

            buffs.Update(elapsedTime);

            // 캣아폴트 성벽올라가는 높이
            ClimbCatleStair();

			UpdateSoldierOverLap ();
			UpdateAirUnitOverLap ();
			UpdateRtsOverLap ();
			
			UpdateBuildBuilding (simFrame);
			UpdateRemoveBuilding (simFrame);
			UpdateBuilding_PvPAutoRepair();

			//메카닉
			UpdateBuildUpMechanic(logicDeltaTime);

			UpdateRideLift();

			UpdateHeal ();

			UsePassiveMagic ();

			UpdateAlert ();

			MakeUnit_Ai_Execute ();

			CheckUseActiveMagic ();

			CheckChangeUnit ();

			CheckSpecialUnit ();

			ReturnToCamp ();

			MoveSoundPlay ();

			UpdateEndCheck ();

			debugTest ();

			UpdateTotalWaitTimeCheck ();

			SearchFollower ();

			UpdateTimeStat ();

			UpdateJunkYardDog ();

			// Resetting here means every sub-step above received the same accumulated time.
			logicDeltaTime = 0;

			return true;
		}

		
		/// <summary>
		/// rpPath is used as a stack of waypoints. Once SyncData.IsT1OverT2 reports 6.5 over the
		/// distance to the top waypoint, that waypoint is popped and path finding moves on to the
		/// next one. When the stack is empty, nothing further happens.
		/// </summary>
		public void UpdateRP() {
			if (battleRoom.RPMain == null || rpPath.Count == 0)
				return;

			double dist = NkArithmeticD.Distance2DFromVec3(rpPath.Peek(), Pos);
			if (SyncData.IsT1OverT2(6.5d, dist)) {
				rpPath.Pop();
                if (rpPath.Count > 0)
                {
                    RequestPathFind(rpPath.Peek(), false);
                }
            }
		}

		/// <summary>
		/// A unit on a vehicle is warped to the vehicle's position and skips its own steering.
		/// Buildings never move. lastMoveTime is refreshed when Pos has changed since the previous
		/// tick, and this comparison happens before the agent steps.
		/// </summary>
		public void UpdateNavAgent()
        {
            if (agent == null)
                return;

			if( isGetOnVehicle != null )
			{
				agent.Warp(isGetOnVehicle.agent.Position);
				return;
			}

            if (UnitType == GameDef.eUnitType.Building)
                return;
 
	
			if( beforePos != Pos )
			{
				beforePos = Pos;
				lastMoveTime = elapsedTime;				
			}

            agent.FixedUpdate(deltaTime);
            simViewer.SetPosition(agent.Position, GetSteeringPosition());
        }

        /// <summary>
        /// Resource objects and dead units do not take part in spatial division.
        /// </summary>
        public void UpdateDividePos()
        {
            if (GameDef.IsResourceObject(Kind) || GameDef.IsTargetDead(this))
                return;

            battleRoom.ChangeUnitDivdePos(this);
        }

		/// <summary>
		/// The countdown uses the accumulated logic time, so totalwaittime can drop below zero by
		/// up to one step before it stops.
		/// </summary>
		private void UpdateTotalWaitTimeCheck()
		{
			if (totalwaittime > 0 && IsWaitTimeStop == false)
			{
				totalwaittime -= logicDeltaTime;
				UpdateTotalWaitTime(true);
			}
		}

		/// <summary>
		/// The agent moves first, so division, magic and target checks all use this tick's
		/// position.
		/// </summary>
		public void UpdateImportance()
		{
			UpdateNavAgent();
			UpdateDividePos();
			UpdateMagic();
			CheckAttackTarget();
			CheckCallMove();
		}

		public void UpdateEndCheck()
		{
			if(GameDef.IsTargetDead(this))
				return;

			FollowToHostAI ();
			CheckTimeValue ();
			CheckTargetDead();

			CheckMoveCell ();
			CheckTargeting();
			CheckPullOption();
		}

        /// <summary>
        /// A zero vector means no targeting position is set. The stored position is cleared once
        /// the unit comes within its bound of that point.
        /// </summary>
        private void CheckTargeting()
        {
			if (targetingPosition != UnityEngine.Vector3d.zero)
			{
				double dist = NkArithmeticD.Distance2DFromVec3(Pos, targetingPosition);
				if (SyncData.IsT1OverT2(bound, dist) == true)
				{
					targetingPosition = UnityEngine.Vector3d.zero;
				}
			}
        }

        /// <summary>
        /// On a cell change, the sight from the old cell is removed before sight is added at the
        /// new cell's grid coordinates. If the new cell has no grid cell, the old sight is removed
        /// and none is added. Target searches are then re-armed.
        /// </summary>
        private void CheckMoveCell()
		{
			if (Prev_Cell != GetCurCell())
			{
				SubtractFogSight();
				Prev_Cell = GetCurCell();
                if (Prev_Cell != null && Prev_Cell.gridCell != null)
                {
                    AddFogSight(Prev_Cell.gridCell.coord.x, Prev_Cell.gridCell.coord.y, (int)Sight, TeamID);
                }

                SetSearchTarget();

                searchTarget = true;
			}
		}

		/// <summary>
		/// Flags both the unit and every one of its magics to search for a target again.
		/// </summary>
		public void SetSearchTarget()
		{
			searchTarget = true;

			if(magics != null)
			{
				for (int i = 0; i < magics.Count; i++)
				{
					magics[i].searchTarget = true;
				}
			}
		}

		/// <summary>
		/// Throttled to once per second: lastUpdateRideTime is pushed one second ahead before the
		/// portal check, so portal use also waits. A missing or dead lift unit triggers RideTheLift
		/// again. Otherwise the unit repaths to portal_pos while it is more than 0.5 away.
		/// </summary>
		private void UpdateRideLift()
		{
			if ( lastUpdateRideTime > elapsedTime || rideLift == null )
				return;

			lastUpdateRideTime = elapsedTime + 1;

			if( bUsePortal == true )
				return;

			if( rideLift.unit == null || rideLift.unit.Dead)
			{
				RideTheLift();

				return;
			}

			double dist = NkArithmeticD.Distance2DFromVec3(portal_pos, Pos);

			if(dist > 0.5d)
			{
				RequestPathFind(portal_pos, true);
			}
		}


		/// <summary>
		/// Applies only to RTS generals. Any state other than Idle resets the timer. The first idle
		/// tick starts it, and after 60 seconds of idling the timer restarts if unit info exists
		/// for this kind.
		/// </summary>
		private void CheckGeneralIdle()
		{
			if( battleRoom.BattleType != SimBattleRoom.eBattleType.RTS )
				return;

			if( GameDef.IsGeneral(kind) == false )
				return;

			if( State != eState.Idle )
			{
				generalIdleTime = 0;
				return;
			}

			if( generalIdleTime <= 0 )
			{
				generalIdleTime = elapsedTime;
				return;
			}

			if( generalIdleTime + 60 > elapsedTime )
				return;

			NrUnitInfoType infoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
			NrUnitInfo generalInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, infoType);

			if(generalInfo == null )
				return;

			generalIdleTime = elapsedTime;
		}

		/// <summary>
		/// Construction supplies half of MaxHP spread over completeTime, and the fraction is
		/// carried in floatingBuildHP. With MaxHP 1000, completeTime 20 and dt 0.1, each tick adds
		/// 2.5: the first tick gives +2 HP and keeps 0.5, and the next gives +3 and keeps 0.
		/// </summary>
		public void BuildBuildingProgress(double deltaTime)
		{
			if (makeTime <= 0)
				return;

			double addHp = SyncData.Round3( MaxHP * 0.5 * (deltaTime / completeTime) );
			floatingBuildHP += addHp;
			HP += (int)floatingBuildHP;
			floatingBuildHP %= 1.0f;
			makeTime -= deltaTime;

			Show_PVP_BuildingGuage(true, completeTime, makeTime);
		}

		/// <summary>
		/// Restores the table sight value and refreshes fog at the stored coordinates. completeTime
		/// -1 stops UpdateBuildBuilding from calling progress again. The second half of MaxHP is
		/// added here and clamped. lastOnDamagedTime is set to now, which delays auto-repair by 6
		/// seconds.
		/// </summary>
		public void BuildBuildingComplete()
		{
			NrUnitInfoType infoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
			sight = NrTSingleton<TableUnitInfo>.Instance.Get (kind, infoType).Sight;
			SubtractFogSight();
			AddFogSight(checkFogCoodX, checkFogCoodY, (int)Sight, TeamID);

			lastOnDamagedTime = elapsedTime;
			floatingBuildHP = 0;

			completeTime = -1;
			SetBuildState(false);
			simViewer.SetEventBuildComplete(uid, kind);
			
			Show_PVP_BuildingGuage(false, -1, -1);

			simViewer.UpdateReservedBuildCountUI ();

			BattleTeam team = battleRoom.GetTeam( teamID );
		    if( (eComType)team.Type == eComType.PC )
			{
				simViewer.PlayAudio(false, "BUILDING/UI_SFX_DROP_{0}", unitInfo.Code, true); 
			}
				

			if( isTrap	== true)
			{
				Cloaking = true;
			}

			HP += (int)(MaxHP * 0.5f);
			if( HP > MaxHP )
				HP = MaxHP;
		}

		/// <summary>
		/// RTS only. Completion requires makeTime to reach zero while the state is still Build.
		/// </summary>
		public void UpdateBuildBuilding(int curSimFrame)
		{
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;

			if (completeTime > 0)
			{
				BuildBuildingProgress(logicDeltaTime);

				if (makeTime <= 0 && State == eState.Build)
				{
					BuildBuildingComplete();
				}
			}
		}

		/// <summary>
		/// A non-zero m_i32RemoveCompleteFrame marks a demolition in progress. The refund is
		/// HP/MaxHP times the truncated TotalCost×rate. With HP 600, MaxHP 1000, cost 500 and rate
		/// 0.4, the refund is 0.6×200 = 120. If the building info is missing, an error is logged
		/// and the method returns before the refund and Die.
		/// </summary>
		public void UpdateRemoveBuilding(int curSimFrame)
		{
			//건물철거
			if (m_i32RemoveCompleteFrame != 0)
			{
				if (removeTime >= 0)
				{
					removeTime -= logicDeltaTime;
					Show_PVP_BuildingGuage(true, completeTime, removeTime);
				}

				//건물철거완료
				if (m_i32RemoveCompleteFrame <= curSimFrame
					&& State == eState.Remove)
				{
					m_i32RemoveCompleteFrame = 0;
					SetRemoveState(false);
					Show_PVP_BuildingGuage(false, -1, -1);

					NrPvpUnitBasicInfo plInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get( kind );
					NrBattleConstant constValue = NrTSingleton<TableBattleConstant>.Instance.Get("PVP_DEMOLISH_GET_RICE_RATE");
					
					if( plInfo == null )
					{
						MPLOG.LogServerError( "Building Info Find Fail !! = {0}", kind );
						return;
					}

					if( CurPlayer != null )
					{
						CurPlayer.AddAmount( (int)((double)HP/(double)MaxHP * (int)(plInfo.m_i32TotalCost*constValue.Value)));
					}
					curPlayer.qeust_RemoveBuildingCount++;
					Die();
					simViewer.ShowRemoveBuilding(false, uid);
				}
			}
		}

		/// <summary>
		/// An RTS building that is not under construction heals 5% of MaxHP once it has taken no
		/// damage for 6 seconds, then again every 6 seconds. With MaxHP 1000 that is +50 each time,
		/// clamped to the maximum. Reaching full HP hides the fire effect.
		/// </summary>
		public void UpdateBuilding_PvPAutoRepair()
		{
			if(battleRoom.BattleType == SimBattleRoom.eBattleType.RTS )
			{
				if(unitType == GameDef.eUnitType.Building && State != eState.Build)
				{
					if(lastOnDamagedTime + 6 < elapsedTime && HP < MaxHP && buildrepair_time < elapsedTime)
					{
						HP += (int)(MaxHP * 0.05f);

						if( HP > MaxHP )
							HP = MaxHP;

						if(HP == MaxHP)
						{
							simViewer.HideFireEffect();
						}

						buildrepair_time = elapsedTime + 6;
						
						simViewer.ControlPalaceFillSprite(uid, false);
					}
				}
			}
		}

		//메카닉
		public void UpdateBuildUpMechanic(double dt)
		{
			// The build-up length is 10 seconds for kind 1018 and 5 for the others. The gauge
			// shows the whole seconds left and the progress so far: 2.5 seconds left of 5 shows
			// "2" and 0.5. Completion happens on the first tick where buildup_time is already zero
			// or below. The unit then becomes Idle, gets its AI, and kind 1018 also searches for
			// enemies.
			if(State == eState.Build && GameDef.IsMechanic(kind))
			{
                double buildupTime = 5.0;

                if (kind == 1017)
                    buildupTime = 5.0;
                else if (kind == 1052)
                    buildupTime = 5.0;
                else if(kind == 1020)
                    buildupTime = 5.0;
                else if (kind == 1018)
                    buildupTime = 10.0;

                simViewer.ShowSlidePanel("build_ing_gauge2", string.Format("{0}", (int)buildup_time), (float)(1.0 - buildup_time / buildupTime));

                if (buildup_time > 0)
				{
					buildup_time -= dt;
				}
				else
				{
					State = eState.Idle;

					simViewer.BuildUp(false);

					CreateAI();

                    simViewer.DeleteUnitHeadUp("build_ing_gauge2");

                    if (kind == 1017)
                        simViewer.PlayAudio(false, "CHAR/sfx_ladder_complete", true ); 
                    else if (kind == 1020)
						simViewer.PlayAudio(false, "CHAR/sfx_gatedestroyer_complete", true); 
					else if(kind == 1018)
					{
						simViewer.PlayAudio(false, "CHAR/sfx_catapult_complete", true); 
						BattleUnitFindEnemy(this, false);
					}
				}
			}
		}

		/// <summary>
		/// Switching to ReserveDestroy makes this block run only once per death. Units with
		/// unitInfo.Type 1 feed their Space into the anger and refill gauges before they are
		/// removed from the room.
		/// </summary>
		public void UpdateDead()
		{
			if (State == eState.Dead)
			{
				State = eState.ReserveDestroy;

				if (isNonDieMotion == false)
					simViewer.Die();

				if (unitInfo.Type == 1)
				{
					battleRoom.AddAngerGauge(uid, unitInfo.Space);
					battleRoom.AddRefillGauge(uid, unitInfo.Space);
				}

				battleRoom.RemoveUnit( this );
			}
		}

		/// <summary>
		/// Each magic's cooldown and actions are ticked. Only the first ACTIVE or NONAUTO magic
		/// drives the cooldown display, while the skill-enabled event is sent for each magic.
		/// </summary>
		public void UpdateMagic()
		{
			if (magics == null || magics.Count == 0)
				return;

			bool first = true;
			for (int i = 0; i < magics.Count; i++)
			{
				magics[i].CheckCoolTime();
				magics[i].MagicActionCheck();

				if (magics[i].magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.ACTIVE || 
					magics[i].magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.NONAUTO)
				{
					if(first)
					{
						first = false;
						battleRoom.simBattleViewer.ShowSkillCoolTime(kind, ID, (float)magics[i].GetMagicCoolTimePercent(), uid);
					}
				}

				simViewer.SetEventUnitSkillEnableCheck(uid, kind, state, (magics[i].GetMagicCoolTime() <= 0) ? true : false);
			}
		}

		/// <summary>
		/// NonSkill and Casting are checked again inside the loop because a passive magic that has
		/// just been used can set them, which stops the remaining magics.
		/// </summary>
		public void UsePassiveMagic()
		{
			if (magics == null || magics.Count == 0 || NonSkill || (NonMove && NonAttack) || Casting)
				return;

			for (int i = 0; i < magics.Count; i++)
			{
				if (NonSkill || Casting)
					break;

				magics[i].UsePassiveMagic();
			}
		}

		public void CheckSpecialUnit()
		{
			if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
			}
		}

		/// <summary>
		/// Creates the replacement at the same position and level, passes the facing angle as
		/// subkind, and marks extensionCreate for CreateExtensionSetting. Kind 46 takes over the
		/// linked units, and the upgrades are copied before the old unit is removed.
		/// </summary>
		public void ChangeBuilding(int changeKind)
		{
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;

			if (Dead)
				return;

			BattleUnit unit = battleRoom.CreateUnit( uid, changeKind, acstat.Level, Pos.x, Pos.z);
			unit.subkind = (int)angle;
			unit.extensionCreate = true;

		    simViewer.Show_PVP_BuildingGuage (false, 0, 0);

			if( changeKind == 46)
			{
				for( int i = 0; i< linkUnitList.Count; i++ )
				{
					unit.linkUnitList.Add( linkUnitList[i] );
					unit.linkUnitCount ++;
				}
				linkUnitList.Clear();
			}

			foreach( var pair in upgradeComplete )
			{
				unit.upgradeComplete.Add( pair.Key, pair.Value );
			}

			RemoveUnit();
			simViewer.RemoveUnit();

		}

		/// <summary>
		/// Replaces the unit with the player's mapped upgrade kind, but not while it is dead,
		/// deceived or carrying vehicle riders. The general's soldier count goes up for the new
		/// unit. RemoveUnit on the old soldier lowers it again and subtracts the old Space, so both
		/// totals adjust by the difference only.
		/// </summary>
		public void CheckChangeUnit()
		{
			if ( battleRoom.BattleType != SimBattleRoom.eBattleType.RTS )
				return;
			
			if ( !curPlayer.upgrade_changeUnit.ContainsKey( kind ) )
				return;

			if ( IsTargetDead(this) )
				return;

			if ( bedeceived )
				return;

			if(vehicleRide != null && vehicleRide.Count > 0)
				return;

			BattleUnit unit = battleRoom.CreateUnit(uid, curPlayer.upgrade_changeUnit[kind], acstat.Level, Pos.x, Pos.z);
			unit.hostTarget = hostTarget;
			unit.sight  = Info.Sight;
			CurPlayer.Total_UnitSpace += unit.Info.Space;

			// 사령관이랑 연결
			BattleUnit general = unit.hostTarget;
			if(general != null)
			{
				general.generalUnitSpace++;
				general.generalSoldiers.Add(unit); 

				general.simViewer.ShowGeneralCapacity( general.generalUnitSpace, general.generalMaxUnitSpace, true);
				unit.followPos = followPos;
			}

			RemoveUnit();
		}

		/// <summary>
		/// The stat object is released before the Dead check, so that happens even for dead units.
		/// isNonDieMotion is set so that a later UpdateDead skips the die animation. Linked units
		/// are removed recursively.
		/// </summary>
		public void RemoveUnit()
		{
			AC.Instance.DelACO(acstat);

			if (Dead)
				return;

			isNonDieMotion = true;
			ReleaseProcess();

			if (unitType == GameDef.eUnitType.Building)	//건물
			{
				EnableObstacle(false);

				simViewer.DeleteBuildingHeadup();

				simViewer.SetEventBuildingDestroyed( (int)createPos.x, (int)createPos.z, kind);
			}
			else if (unitType == GameDef.eUnitType.Decoration)
			{
				EnableObstacle(false);
			}
			else
			{
				simViewer.DeleteUnitHeadUp("build_ing_gauge2");

				simViewer.DeleteUnitHeadUp("building_headuptext_catapult");

				//넥스트 타겟이 된 적을 검사 슈뢰딩거적 존재
				decreaseTargetRound();						

				BattleTeam team = battleRoom.GetTeam( teamID );
				// Units on a Defense team give their capacity back to their camp.
				if ((BattleTeam.eTeamType)team.Type == BattleTeam.eTeamType.Defense)
				{
					battleRoom.IncreaseCampCapacity(campID, kind);
				}

				if ( battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
				    if (GameDef.IsSoldier(kind))
				    {
						if(hostTarget != null)
						{
							hostTarget.generalUnitSpace -- ;
							if(hostTarget.generalSoldiers != null)
							{
								hostTarget.generalSoldiers.Remove(this);
							}
						}
				    }
				    else if (GameDef.IsGeneral(kind))
				    {
						FollowSoldierFree();
				    }
				}

				simViewer.SetEventUnitKilling(kind);
			}

			if( kind == 1017 )
			{
				battleRoom.RemoveWarpPortal( uid, id );
			}
            
            foreach (BattleUnit link in linkUnitList)
            {
				if( link != null )
                	link.RemoveUnit();
            }

			//소환 유닛 삭제
			if( GameDef.IsBarrack(kind))
			{
				RemoveAllWaitUnit();
			}

			curPlayer.RemoveUnit(this);

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)//RTS전투
			{
				simViewer.DeleteMinimapObject();

				CurPlayer.Total_UnitSpace -= Info.Space;

				RemoveRPSetting();

				if( unitType == GameDef.eUnitType.Building )
					simViewer.UpdateReservedBuildCountUI();
			}

			if( unitInfo.Type == 3 )
			{
				simViewer.ShowAlert( false );
			}

			simViewer.RemoveUnit();
		}

		/// <summary>
		/// Only RTS battles use fog, so in other battle types a target is never treated as hidden.
		/// </summary>
		public bool isTargetInFog( BattleUnit _target )
		{
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.RTS )
				return battleRoom.IsPosFog( _target.CenterPos, teamID );
			
			return false;
		}

		/// <summary>
		/// The checks run in order, and the first one that fails decides the reported result. Melee
		/// attacks fail on a height difference of 1 or more unless the target is a defense tower:
		/// own y 0 against target y 1.5 gives FAIL_HEIGHT. Ranged attacks by kinds other than 1023
		/// and 1053 have extra wall and cell-flag checks.
		/// </summary>
		public eCanAttackResult CanAttack(BattleUnit _target)
		{
			if (NonAttack)
				return eCanAttackResult.FAIL;

			if (attackMoveType == BaseTable.NrUnitInfo.eAttackMoveType.DISABLE)
				return eCanAttackResult.FAIL;

			if (attacklimit == 0)
				return eCanAttackResult.FAIL;

			if (GameDef.IsTargetDead(_target))
				return eCanAttackResult.FAIL;

			MapCell myCell = GetCurCell();
			if (myCell == null)
				return eCanAttackResult.FAIL;

			if (_target.GetCurCell() == null)
				return eCanAttackResult.FAIL;

			if( isTargetInFog( _target ))
			{
				return eCanAttackResult.FAIL_FOG;
			}

			double heightVleve = CenterPos.y - _target.CenterPos.y;

			NavMeshPlus.Plugin.GridCell myGridCell = battleRoom.NavService.GetCell( CenterPos );
			if (attackType == BaseTable.NrUnitInfo.eAttackType.Melee)
			{
				if ( UnityEngine.Mathd.Abs( heightVleve ) >= 1 && !_target.IsDefenseTower() )
				{
					return eCanAttackResult.FAIL_HEIGHT;
				}
			}
			else if (attackType == BaseTable.NrUnitInfo.eAttackType.Range && kind != 1023 && kind != 1053)// 궁수 제외
			{
				if (unitType == GameDef.eUnitType.General || unitType == GameDef.eUnitType.Soldier)
				{
					if (kind != 1016) // 수도지키미 제외
					{
						// A ground-level ranged general or soldier (y below 2) cannot hit a low
						// target (y below 1.2, not kind 17) when the line between them crosses a
						// wall.
						if( CenterPos.y < 2d )
						{
							// 적이 낮은높이, 벽 속이면 공격 안됨
							if( _target.CenterPos.y < 1.2f && _target.kind != 17 && CheckLineInWall(CenterPos, _target.CenterPos) == true )
							{
								return eCanAttackResult.FAIL_WALL;
							}
						}
					}
				}

				// A ranged attacker standing on a grid cell with both flag 128 and flag 8 set
				// cannot attack.
				if(myGridCell.GetFlagMask(128) && myGridCell.GetFlagMask(8) )
				{
					return eCanAttackResult.FAIL;
				}
			}

			int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(Kind, _target.Kind, battleRoom.Type);
			if ( priority <= 0)
			{
				return eCanAttackResult.FAIL_BATTLEPRIORITY;
			}

			if( CheckAttackAngle( _target) == false )
			{
				return eCanAttackResult.FAIL_ANGLE;
			}

			if( CheckAttackRange( _target ) == false )
			{
				return eCanAttackResult.FAIL_Range;
			}

			return eCanAttackResult.SUCCESS;
		}


		/// <summary>
		/// An AttackAngle of zero or less means no firing cone. Otherwise the cone is centred on
		/// the facing. With AttackAngle 90, the check fails when IsT1OverT2 reports the absolute
		/// angle to the target over 45.
		/// </summary>
		public bool CheckAttackAngle( BattleUnit _target )
		{
			if(Info.AttackAngle > 0)
			{
				double angle = GetAngle(_target);

				if (SyncData.IsT1OverT2( UnityEngine.Mathd.Abs(angle), Info.AttackAngle * 0.5f))
				{
					return false;
				}
			}


			return true;
		}

		/// <summary>
		/// Units that use their host's range take the host's maximum and minimum range while the
		/// host is alive. The range check passes only when CheckDistanceRange returns 0.
		/// </summary>
		public bool CheckAttackRange( BattleUnit _target )
		{
			double attackRange = AttackRange;
			double attackRange_min = attackRange_Min;

			if( GameDef.IsHostRangeAttackUnit( kind ) && GameDef.IsTargetLive( hostLink ) )
			{
				attackRange = hostLink.AttackRange;
				attackRange_min = hostLink.AttackRangeMin;
			}

			double dist;
			int rangeCheck = CheckDistanceRange(_target, attackRange, attackRange_min, out dist);
			if (rangeCheck == 0 )	// 사거리 판정
				return true;

			return false;
		}

		/// <summary>
		/// Treats both inputs as axis-aligned rectangles on x/z, centred on pos, with the sizes
		/// given as full widths. Overlapping or touching rectangles return 0: (0,0) and (1.5,0),
		/// both 2×2, overlap because 1 is not below 0.5. Otherwise each centre is offset by its
		/// half-size along radVec, with opposite signs, and the 2D distance between the offset
		/// points is returned.
		/// </summary>
		public double GetRectSideDistance(UnityEngine.Vector3d pos1, double sizeX1, double sizeY1, UnityEngine.Vector3d pos2, double sizeX2, double sizeY2)
		{
			sizeX1 *= 0.5f;
			sizeY1 *= 0.5f;

			sizeX2 *= 0.5f;
			sizeY2 *= 0.5f;

			double sx1 = pos1.x - sizeX1, dex1 = pos2.x - sizeX2;
			double sy1 = pos1.z - sizeY1, dey1 = pos2.z - sizeY2;

			double sx2 = pos1.x + sizeX1, dex2 = pos2.x + sizeX2;
			double sy2 = pos1.z + sizeY1, dey2 = pos2.z + sizeY2;

			if (!(sx1 > dex2	|| sx2 < dex1 || sy2 < dey1 || sy1 > dey2))
			{
				return 0;
			}
			else
			{
				UnityEngine.Vector3d temp1 = pos1;
				UnityEngine.Vector3d temp2 = pos2;

				UnityEngine.Vector3d radVec = RotateSquareVec(NkArithmeticD.GetAngle(pos1, pos2), 1, 1);

				temp1.x += radVec.x*(-sizeX1);
				temp1.z += radVec.z*(-sizeY1);
				temp2.x += radVec.x*(sizeX2);
				temp2.z += radVec.z*(sizeY2);

				return NkArithmeticD.Distance2DFromVec3( temp1, temp2 );
			}
		}
	}
}
