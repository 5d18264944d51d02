/*
 * Applies incoming damage to a battle unit, resolves its death, blocks or frees the map cells it
 * covers, and reacts to its nav agent's move and stop events. Damage enters through OnDamaged,
 * which looks up the attacker's player; the second overload then applies reflection, shields,
 * critical and resist factors, subtracts HP, drives viewer feedback, retaliation and alarms, and
 * calls Die once HP stays at or below zero. Die runs ReleaseProcess and usemap scoring, then
 * cleanup by unit type and battle type, kills linked units and removes the unit from its player.
 * EnableObstacle is called with false from Die to clear what a true call set. CallBackMove arms
 * callBackStopChance, and CallBackStop uses it for a single path retry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BaseTable;
using NavMeshPlus.Plugin;
using System.Linq;

namespace Simulator
{
	public partial class BattleUnit
	{
		/// <summary>
		/// Absorbs damage with shield buffs, changing the caller's value through ref. A shield
		/// larger than the remaining damage keeps the difference; otherwise the damage drops by the
		/// shield's truncated value and the buff is removed. Example: a shield of 80 against 50
		/// damage leaves the shield at 30 and damage at 0; a shield of 30.7 against 50 leaves
		/// damage at 20 and removes the shield.
		/// </summary>
		public void ReduceDamageByShield(ref int damage)
		{
			for (int i = 0; i < this.buffShield.Count; ++i)
			{
				// Empty shields are passed over, and once damage reaches 0 no further shield is
				// touched.
				if (this.buffShield[i].value > 0.0 && damage > 0)
				{
					if (this.buffShield[i].value > damage)
					{
						this.buffShield[i].value -= damage;
						damage = 0;
					}
					else
					{
						damage -= (int)(this.buffShield[i].value);
						this.buffShield[i].value = 0;
						this.buffs.RemoveBuff(this.buffShield[i]);
					}
				}
			}
		}

		/// <summary>
		/// Entry point when only the attacking unit is known. Non-natural objects raise their
		/// owner's being-attacked alert first. A null attacker gives a null attacking player.
		/// </summary>
		public void OnDamaged(BattleUnit attacker, int damage, bool playHitSound = true, bool magicDamage = false)
        {
			if (!GameDef.IsNaturalObject(this.kind))
			{
				curPlayer.BeAttackAlert(attacker, this);
			}
			BattlePlayer attackPlayer = null;
			if (attacker != null)
			{
				attackPlayer = battleRoom.GetPlayer(attacker.UID);
			}
			OnDamaged(attacker, attackPlayer, damage, playHitSound, magicDamage);
		}

        /// <summary>
        /// Step order matters: reflection uses the raw incoming damage, shields absorb before
        /// critical and resist factors so those scale only what gets through, and the final value
        /// drives HP, life steal, loot and death. The early returns leave HP untouched and also
        /// skip the lastOnDamagedTime update at the end.
        /// </summary>
        public void OnDamaged(BattleUnit attackerUnit, BattlePlayer attackPlayer, int damage, bool playHitSound = true, bool magicDamage = false)
        {
			if (battleRoom.IsEndGame)
			{
				return;
			}
			if (this.unitType == GameDef.eUnitType.Decoration || this.unitType == GameDef.eUnitType.Road)
			{
				return;
			}
			if (this.issuperunit == true)
			{
				return;
			}
			if (this.BeImmortal == true)
			{
				return;
			}
			if (this.invincible == true)
			{
				return;
			}
			// Example: 100 incoming damage with BeReflect 0.2 takes 20 HP from a live attacker. If
			// that kills the attacker, the kill is credited to this unit and its player, before
			// this unit's own damage is applied.
			if (this.BeReflect > 0.0 && GameDef.IsTargetLive(attackerUnit) && !GameDef.IsNonHitUnit(attackerUnit.Kind))
			{
				int num = (int)SyncData.Round3(damage * BeReflect);
				attackerUnit.HP -= num;
				attackerUnit.simViewer.ShowHP(attackerUnit.HP, attackerUnit.MaxHP, 2f);
				if (attackerUnit.HP <= 0)
				{
					attackerUnit.Die(this, curPlayer);
					curPlayer.AddKillUnitPoint(attackerUnit.unitType);
				}
			}

			ReduceDamageByShield(ref damage);
			// Zeroing comes after the shields, so shields still lose their share while the
			// tutorial is updatable.
			if (this.simViewer.TutorialIsUpdatable())
			{
				damage = 0;
			}
			if (GameDef.IsTargetLive(attackerUnit))
			{
				// Uses the physical or magic critical factor depending on the damage kind,
				// whenever the matching chance is above zero. Example: 40 damage with a factor of
				// 1.5 becomes 60.
				if (!magicDamage && attackerUnit.CriticalChance > 0)
				{
					damage = (int)(damage * attackerUnit.CriticalDamage);
				}
				else if (magicDamage && attackerUnit.CriticalChanceMagic > 0)
				{
					damage = (int)(damage * attackerUnit.CriticalDamageMagic);
				}
			}
			// Resists are multipliers, each applied only when positive and truncated toward zero,
			// and they stack. Example: 60 magic damage from a general with ResistGeneral 0.5 and
			// ResistMagic 0.5 becomes 30, then 15.
			if (this.ResistGeneral > 0.0 && GameDef.IsTargetLive(attackerUnit) && attackerUnit.UnitType == GameDef.eUnitType.General)
			{
				damage = (int)(damage * this.ResistGeneral);
			}
			if (this.ResistSoldier > 0.0 && GameDef.IsTargetLive(attackerUnit) )
			{
				if (attackerUnit.UnitType == GameDef.eUnitType.Soldier || attackerUnit.UnitType == GameDef.eUnitType.Mechanic)
				{
					damage = (int)(damage * this.ResistSoldier);
				}
			}
			if (this.ResistBuilding > 0.0 && GameDef.IsTargetLive(attackerUnit) && attackerUnit.UnitType == GameDef.eUnitType.Building)
			{
				damage = (int)(damage * this.ResistBuilding);
			}
			if (this.ResistMagic > 0.0 && magicDamage == true)
			{
				damage = (int)(damage * this.ResistMagic);
			}
			// HP may go below zero here; the checks further down treat any value at or below zero
			// as death.
			this.HP -= damage;

			// Life steal uses the final damage. Example: 30 damage with AttackToLifeSteal 0.1
			// heals the attacker by 3.
			if (GameDef.IsTargetLive(attackerUnit) && 0.0 < attackerUnit.AttackToLifeSteal)
			{
				attackerUnit.StatusChange_Hp((int)(attackerUnit.AttackToLifeSteal * damage), false);
			}

			// These heals go to the attacker and do not check IsTargetLive; they are skipped
			// when there is no attacker.
			if (0 < this.AttackToHeal && attackerUnit != null)
			{
				attackerUnit.StatusChange_Hp(this.AttackToHeal, false);
			}

			if (0 < this.MagicToHeal && attackerUnit != null)
			{
				attackerUnit.StatusChange_Hp(this.MagicToHeal, false);
			}
			simViewer.DoTutorialHpCheck(HP, MaxHP, kind);
			if (battleRoom.simulator.FrameHashLogger.active)
			{
				if (GameDef.IsTargetLive(attackerUnit))
				{
					string logString = string.Format("[OnDamage : atk:{0}.{1} > def:{2}.{3} dmg:{4} hp:{5}", attackerUnit.ID, attackerUnit.Info.Name, this.ID, this.Info.Name, damage, this.HP);
					battleRoom.simulator.FrameHashLogger.Log(simFrame, elapsedTime, logString);
				}
				else
				{
					string logString = string.Format("[OnDamage : def:{0}.{1} dmg:{2} hp:{3}", this.ID, this.Info.Name, damage, this.HP);
					battleRoom.simulator.FrameHashLogger.Log(simFrame, elapsedTime, logString);
				}
			}

			// The game-end check runs before this unit's death is handled. LootResource returns
			// the amount taken by this hit, which feeds the hit display and the collect feedback
			// below.
			CheckPvPGameEnd(attackPlayer);
			int addAmount = battleRoom.LootResource(attackPlayer, this.UID, this.id, damage);
			if (GameDef.IsResourceObject(this.kind))
			{
				simViewer.ShowRiceHit(this.HP, this.MaxHP);
			}
			else
			{
				int attackerKind = -1;
				if (attackerUnit != null)
				{
					attackerKind = (int)attackerUnit.kind;
				}
				simViewer.ShowHP(this.HP, this.MaxHP, 2);
				simViewer.Hit(attackerKind, this.HP, this.MaxHP, addAmount, damage, playHitSound);
			}

			if (GameDef.IsTargetLive(attackerUnit))
			{
				if (false == GameDef.IsResourceObject(this.kind))
				{
					if (GameDef.IsCanFightUnit(this.kind) || this.unitType == GameDef.eUnitType.General)
					{
						// A fighting unit or general that is idle, has no host, target or sub
						// target, and has neither attacked nor moved in the last 3 seconds walks
						// toward the attacker's center.
						if (this.hostTarget == null && Target == null && SubTarget == null && State == eState.Idle
							&& this.lastAttackTime + 3.0f < this.elapsedTime && this.lastMoveTime + 3.0f < this.elapsedTime
							&& CanAttackMoveType(attackerUnit) == true)
						{
							RequestPathFind(attackerUnit.CenterPos);
						}
					}

					if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
					{
						// When the attacker stands in fog for this unit's team, a revealer is
						// placed at the attacker's position for that team.
						if (battleRoom.IsPosFog(attackerUnit.CenterPos, teamID))
						{
							battleRoom.MakeMapRevealer(this.uid, teamID, attackerUnit.CenterPos, 5.0, 4);
						}

						if (curPlayer.cpuMode)
						{
							// CPU-owned units that cannot fight and are neither generals nor
							// buildings flee unless they carry riders. They path 6 units straight
							// away from the attacker. Example: a unit at (10,0,10) hit from
							// (10,0,4) gets the direction (0,0,1) and the destination (10,0,16).
							if (!GameDef.IsCanFightUnit(this.kind) && this.unitType != GameDef.eUnitType.General && this.unitType != GameDef.eUnitType.Building)
							{
								if (GameDef.IsTargetLive(attackerUnit))
								{
									if (vehicleRide == null || vehicleRide.Count == 0)
									{
										Vector3d bom = Pos - attackerUnit.Pos;
										Vector3d avoidDestPos = Pos + bom.normalized * 6;
										RequestPathFind(avoidDestPos);
									}
								}
							}
						}
					}
				}
			}



			if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				// Kind 1016 units are frozen in siege battles: NonMoveTime is set 6 seconds ahead,
				// the unit stops, and the viewer plays an attack toward the attacker.
				if (this.kind == 1016)
				{
					this.NonMoveTime = elapsedTime + 6.0;
					Stop();
					if (attackerUnit != null)
					{
						simViewer.Attack(attackerUnit.id, false);
					}
				}
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if (false == GameDef.IsResourceObject(this.kind))
				{
					int i = 0;
					// Prunes alarms older than 8 seconds, where the decrement keeps the index on
					// the element shifted into place, and stops at the first alarm that remains
					// within 15 units. If no alarm stops the loop, i ends equal to Count and a new
					// alarm is raised. Example: an alarm 3 seconds old and 12 units away
					// suppresses a new one.
					for (i = 0; i < curPlayer.AttackAlarmList.Count; ++i)
					{
						if (curPlayer.AttackAlarmList[i].alarmTime + 8.0 < elapsedTime)
						{
							curPlayer.AttackAlarmList.RemoveAt(i);
							--i;
						}
						else if (NkArithmeticD.Distance2DFromVec3(curPlayer.AttackAlarmList[i].alarmPosition, CenterPos) < 15.0)
						{
							//15.0 이내의 알림을 한 봤으면
							break;
						}
					}

					if (curPlayer.AttackAlarmList.Count <= i)
					{
						curPlayer.AddAttackAlarm(elapsedTime, CenterPos);
						simViewer.ShowMinimapEffect(uid, CenterPos, "eff_ui_PvpMinimap_alarm02", 3.0f);
						simViewer.ShowGeneralSideUIEffect(uid, this.kind, "Prefabs/Effects/eff_ui_generalhit");
						if (this.kind == 15)
						{
							simViewer.ShowPalaceSideUIEffect(uid, "Prefabs/Effects/eff_ui_generalhit");
						}
						battleRoom.simBattleViewer.AlertAttackAlarm(uid, CenterPos);
					}

					// Kind 15 updates its fill sprite on every hit, not only when a new alarm is
					// raised.
					if (this.kind == 15)
					{
						simViewer.ControlPalaceFillSprite(uid, true);
					}

					if (GameDef.IsTargetLive(attackerUnit))
					{
						// Fighting units and generals take the attacker as SubTarget. A building
						// instead recruits idle units whose uid matches its own within 8 units,
						// but only when more than 5 seconds have passed since its previous hit.
						// Because lastOnDamagedTime is refreshed on every call, a building hit at
						// least every 5 seconds recruits only on the first of those hits.
						if (this.unitType == GameDef.eUnitType.General || GameDef.IsCanFightUnit(this.kind))
						{
							SubTarget = attackerUnit;
						}
						else if (this.unitType == GameDef.eUnitType.Building && this.lastOnDamagedTime + 5.0f < this.elapsedTime)
						{
							List<BattleUnit> unitList = battleRoom.GetUnitInDivideDist(CenterPos,5.0+3.0);
							for (int j = 0; j < unitList.Count; ++j)
							{
								BattleUnit temp = unitList[j];
								if (temp.uid == uid)
								{
									double dist = NkArithmeticD.Distance2DFromVec3(temp.CenterPos, CenterPos);
									if (isTargetIdle(temp) && dist < (5.0+3.0))
									{
										temp.SubTarget = attackerUnit;
									}
								}
							}
						}
					}
				}
			}

			// The rice-taking sound is throttled through resourceDropTime to at most once every
			// 0.5 seconds, while the count and capacity display update on every looting hit.
			if (0 < addAmount)
			{
				simViewer.ShowCollectCount((int)addAmount);
				simViewer.ChangeResourceCapacity(HP, MaxHP, addAmount);

				if (this.elapsedTime > this.resourceDropTime)
				{
					simViewer.PlayAudio(false, "BUILDING/UI_SFX_TAKE_RICE", false, 1);
					this.resourceDropTime = this.elapsedTime + 0.5;
				}
			}

			// Units whose Info.Type is 3 report their current HP to the viewer by grid position
			// and kind.
			if (this.Info.Type == 3)
			{
				this.simViewer.SetEventBuildingHp((int)Pos.x, (int)Pos.z, kind, (int)acstat.HP);
			}

			// A roll below immortalChance leaves the unit at 1 HP instead of dying. Example: a
			// chance of 30 saves it on rolls 0 through 29.
			if (this.HP <= 0 && this.immortalChance > 0)
			{
				int rand = battleRoom.simRandom.Range(0, 99);
				if (rand < this.immortalChance)
				{
					this.HP = 1;
				}
			}

			if (this.HP <= 0)
			{
				if (battleRoom.Type == SimBattleRoom.eType.HUNT)
				{
					// The killer fields of the hunt record are filled only when there is an
					// attacker unit.
					HuntRecord record = new HuntRecord();
					if (attackerUnit != null)
					{
						record.killer_unit_uid = attackerUnit.uid;
						record.killer_unit_kind = attackerUnit.kind;
						record.killer_unit_level = attackerUnit.acstat.Level;
					}
					record.dead_unit_uid = uid;
					record.dead_unit_kind = kind;
					record.dead_unit_level = acstat.Level;
					record.record_time = battleRoom.ELAPSEDTIME;
					battleRoom.HuntRecordList.Add(record);
				}
				// Die receives the original attacker and player, so kill credit follows them. The
				// attacker's viewer is told about the kill afterward.
				this.Die(attackerUnit, attackPlayer);
				if (attackerUnit != null)
				{
					attackerUnit.simViewer.Kill(this.ID);
				}
			}
			// Read by the building branch above as the time of the previous hit.
			lastOnDamagedTime = elapsedTime;
		}

		/// <summary>
		/// For kind 1055 only. On death, the unit hits every enemy unit and every unit of its own
		/// team for which CheckDistanceRange returns 0 with its attack range limits, so allies in
		/// range are hit too.
		/// </summary>
		private void FirebatDie()
		{
			if (this.kind != 1055)
			{
				return;
			}
			for (int i = 0; i < battleRoom.GetEnemyUnitList(this.teamID).Count; ++i)
			{
				BattleUnit target = battleRoom.GetEnemyUnitList(this.teamID)[i];
				double distance;
				int range = CheckDistanceRange(target, AttackRange, AttackRangeMin, out distance);
				if (range == 0)
				{
					Hit(false, target);
				}
			}
			for (int i = 0; i < battleRoom.GetTeamUnitList(this.teamID).Count; ++i)
			{
				BattleUnit target = battleRoom.GetTeamUnitList(this.teamID)[i];
				double distance;
				int range = CheckDistanceRange(target, AttackRange, AttackRangeMin, out distance);
				if (range == 0)
				{
					Hit(false, target);
				}
			}
		}

		/// <summary>
		/// These overloads forward to Die(attackUnit, attackPlayer) and pass null for the missing
		/// side, which means no kill credit from that side.
		/// </summary>
		public void Die()
		{
			Die(null, null);
		}
		public void Die(BattleUnit attackUnit)
		{
			Die(attackUnit, null);
		}


		public void Die(BattlePlayer attackPlayer)
		{
			Die(null, attackPlayer);
		}

		/// <summary>
		/// Runs before the Dead check, so the anti-cheat object removal and the log also happen on
		/// repeated calls.
		/// </summary>
		public void Die(BattleUnit attackUnit, BattlePlayer attackPlayer)
		{
			AC.Instance.DelACO(acstat);

			if (battleRoom.simulator.FrameHashLogger.active)
			{
				string logString = string.Format("[DIE: {0} {1}.{2}]", this.curPlayer.NickName, this.ID, this.Info.Name);
				battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logString);
			}


			// A buff object captured by kill is taken over instead of dying: if BuffObjectAction
			// succeeds, the unit only marks itself as having no death motion and returns before
			// any release or scoring.
			if (this.buffObject != null && this.buffObject.captureType == BaseTable.NrPvpBuffObject.eCapture.Kill && GameDef.IsTargetLive(attackUnit) == true)
			{
				if (this.BuffObjectAction(attackUnit) == true)
				{
					this.isNonDieMotion = true;
					return;
				}
			}

			// ReleaseProcess sets State to Dead, so later calls for the same unit stop here.
			if (this.Dead)
			{
				return;
			}

			this.ReleaseProcess();
			ProcessUseMapDieScore(attackUnit);

			// Without a viewer, cleanup ends after release and scoring: no type cleanup,
			// linked-unit deaths or RemoveUnit.
			if (this.simViewer == null)
			{
				return;
			}

			// Buildings free their cells and award break points to the attacking player's team, or
			// to the attacking unit's team when there is no player. They also cancel upgrades and
			// any unit production in barracks.
			if (this.unitType == GameDef.eUnitType.Building)
			{
				EnableObstacle(false);
				if (attackPlayer != null)
				{
					BattleTeam team = battleRoom.GetTeam(attackPlayer.teamID);
					battleRoom.AddBreakPoint(team.ID, kind);
				}
				else if (attackUnit != null)
				{
					BattleTeam team = battleRoom.GetTeam(attackUnit.teamID);
					battleRoom.AddBreakPoint(team.ID, kind);
				}
				this.curPlayer.UpgradeCancel((int)this.id);
				this.simViewer.DeleteBuildingHeadup();
				simViewer.SetEventBuildingDestroyed((int)createPos.x, (int)createPos.z, kind);

				if (GameDef.IsResourceObject(kind))
				{
					battleRoom.SubtractMultiPosResource(this);
				}
				if (GameDef.IsBarrack(kind))
				{
					MakingUnitCancel(true);
				}
			}
			else if (this.unitType == GameDef.eUnitType.Decoration)
			{
				EnableObstacle(false);
			}
            else
            {
				simViewer.DeleteUnitHeadUp("build_ing_gauge2");
				simViewer.DeleteUnitHeadUp("building_headuptext_catapult");
				decreaseTargetRound();
				BattleTeam team = battleRoom.GetTeam(this.teamID);
				// Units of a defense team return their slot to their camp's capacity.
				if (team.Type == BattleTeam.eTeamType.Defense)
				{
					battleRoom.IncreaseCampCapacity(this.campID, this.kind);
				}
				if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					if (GameDef.IsSoldier(this.kind))
					{
						// A soldier frees one slot in its general's count and list, and the
						// general's capacity display is refreshed.
						if (this.hostTarget != null)
						{
							this.hostTarget.generalUnitSpace--;
							if (this.hostTarget.generalSoldiers != null)
							{
								this.hostTarget.generalSoldiers.Remove(this);
							}
							this.hostTarget.simViewer.ShowGeneralCapacity(this.hostTarget.generalUnitSpace, this.hostTarget.generalMaxUnitSpace);
						}
					}
					else if (GameDef.IsGeneral(this.kind))
					{
						// A general releases the soldiers following it and leaves the deception
						// lists of its origin player and of its current player.
						FollowSoldierFree();
						BattlePlayer player = battleRoom.GetPlayer(originUid);
						if (player != null)
						{
							player.BeDeceived_GeneralList.Remove(this);
						}
						curPlayer.Deceived_GeneralList.Remove(this);
					}
					else if (GameDef.IsMechanic(this.kind))
					{
					}

					if (GameDef.IsDropship(kind))
					{
						if (vehicleRide != null)
						{
							// Each rider loses about half its MaxHP (50.1%, truncated) and then
							// dismounts. The loop always reads index 0 until the list is empty, so
							// it relies on GetOffVehicle shrinking vehicleRide.
							while (vehicleRide.Count > 0)
							{
								vehicleRide[0].StatusChange_Hp((int)SyncData.Round3(vehicleRide[0].MaxHP * -0.501), false);
								vehicleRide[0].GetOffVehicle(this, CenterPos);
							}
						}
					}

					if (GameDef.IsWorker(kind))
					{
						// A dying worker clears its target's back reference and then its own
						// target.
						if (Target != null)
						{
							if (Target.Target != null)
							{
								Target.Target = null;
							}
							Target = null;
						}

					}

				}
				simViewer.SetEventUnitKilling(kind);
			}


			// Kind 15 destroys every gate in the room when it dies.
			if (this.kind == 15)
			{
				this.battleRoom.DestoryAllGate();
			}

			FirebatDie();

			// Linked units die with this unit, with no attacker passed and null entries skipped.
			// Kind 58 first switches them to a run-away motion.
			for (int i = 0; i < linkUnitList.Count; i++)
			{
				BattleUnit linkUnit = linkUnitList[i];
				if (linkUnit == null)
				{
					continue;
				}

				if (this.kind == 58)
				{
					linkUnit.simViewer.SetRunAwayMotion(true);
				}

				linkUnit.Die();
			}

			// Decrements the host's linkUnitCount once for each entry equal to this unit. The
			// entry itself stays in the host's list.
			if (GameDef.IsTargetLive(hostLink))
			{
				for (int i = 0; i < hostLink.linkUnitList.Count; i++)
				{
					BattleUnit unit = hostLink.linkUnitList[i];
					if (unit == this)
					{
						hostLink.linkUnitCount--;
					}
				}
			}
			this.curPlayer.RemoveUnit(this);

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				this.simViewer.DeleteMinimapObject();
				RemoveRPSetting();

				if (GameDef.IsBarrack(kind))
				{
					// 죽을 때 연동된 병영도 같이 취소
					RemoveAllWaitUnit();
				}

				// Kill points are added only while the battle has not ended. In PVP modes a killed
				// general pays the killer the PVP_GENERAL_KILL_BONUS constant when it exists, and
				// the notify message is sent either way.
				if (GameDef.IsTargetLive(attackUnit))
				{
					if (false == battleRoom.IsBattleEnd)
					{
						attackUnit.curPlayer.AddKillUnitPoint(unitType);
					}
					
					if (battleRoom.Type == SimBattleRoom.eType.PVP || battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
					{
						if (this.UnitType == GameDef.eUnitType.General)
						{
							BaseTable.NrBattleConstant bc = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_GENERAL_KILL_BONUS");
							if (bc != null)
							{
								attackUnit.curPlayer.AddAmount((int)bc.Value);
								attackUnit.simViewer.ShowCollectCount((long)bc.Value);
							}
							battleRoom.simBattleViewer.SetSystemNotifyMessage(21, string.Empty, string.Empty, attackUnit.uid);
						}
					}
					else if (battleRoom.Type == SimBattleRoom.eType.USEMAP)
					{
						
					}
				}
				// 건설 중인 건물이라면 UI 업데이트
				if (unitType == GameDef.eUnitType.Building)
				{
					simViewer.UpdateReservedBuildCountUI();
				}
				// 부대 스페이스 업데이트
				CurPlayer.Total_UnitSpace -= (int)Info.Space;
				// 유닛 소멸에 따른 건설 후, 업그레이드가 미완료된 부분 자동으로 채워주기
				CurPlayer.UpgradeCheckSubType(kind, unitType);

				// 연계 업그레이드 패시브 취소
				if (GameDef.IsTargetLive(Born_Building))
				{
					// Passive upgrades linked to the building this unit was born from are
					// cancelled only while that building is live.
					CurPlayer.UpgradeCancel_Linked(Born_Building, Born_TechKind);
				}
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				// In siege battles, kind 1020 splits into kinds 1019 and 1006 at its position,
				// with the same uid and level. Kind 1017 removes its warp portal, and a building
				// killed by a unit triggers the destroy option for the attacker's player.
				if (this.kind == 1020)
				{
					this.battleRoom.CreateUnit(this.uid, 1019, acstat.Level, this.Pos.x, this.Pos.z, false);
					this.battleRoom.CreateUnit(this.uid, 1006, acstat.Level, this.Pos.x, this.Pos.z, false);
				}
				if (this.kind == 1017)
				{
					battleRoom.RemoveWarpPortal(this.uid, this.id);
				}
				if (this.unitType == GameDef.eUnitType.Building && attackUnit != null)
				{
					battleRoom.DestroyBuildingOption(attackUnit.curPlayer, kind, acstat.Level);
				}
			}


			// Units whose Type is 3 turn their alert off on death.
			if (unitInfo.Type == 3)
			{
				simViewer.ShowAlert(false);
			}
		}

		/// <summary>
		/// Only in usemap battles: adds Info.Point to usemap value 47 for buildings or 48 for other
		/// units, or subtracts it when addUnit is false. ReleaseProcess calls it with false, so a
		/// death of a unit worth 10 lowers the total by 10.
		/// </summary>
		void ProcessUseMapUnitScore(bool addUnit)
		{
			if (battleRoom.Type != SimBattleRoom.eType.USEMAP)
			{
				return;
			}

			int point = (int)this.Info.Point;
			if (addUnit == false)
			{
				point = -point;
			}

			if (this.unitType == GameDef.eUnitType.Building)
			{
				this.curPlayer.usemapValues[47] += point;
			}
			else
			{
				this.curPlayer.usemapValues[48] += point;
			}
		}

		/// <summary>
		/// Counts kills for the attacker's player and deaths for this unit's player in
		/// dictionaries. Positive kind keys hold per-kind counts, and negative keys hold category
		/// counts: -1 for every death, -2 for soldiers, -3 for generals, -4 for mechanics, -5 for
		/// buildings, -6 for any army unit, and -7 for army units that IsCountSoldierUnit rejects.
		/// Other unit types land on key 0. Kill entries and usemap value 49 are updated only for a
		/// live attacker.
		/// </summary>
		void ProcessUseMapDieScore(BattleUnit attackUnit)
		{
			if (battleRoom.Type != SimBattleRoom.eType.USEMAP)
			{
				return;
			}

			int deathAmount = 0;
			bool isArmy = false;
			if (this.unitType == GameDef.eUnitType.Soldier)
			{
				deathAmount = -2;
				isArmy = true;
			}
			else if (this.unitType == GameDef.eUnitType.General)
			{
				deathAmount = -3;
				isArmy = true;
			}
			else if (this.unitType == GameDef.eUnitType.Mechanic)
			{
				deathAmount = -4;
				isArmy = true;
			}
			else if (this.unitType == GameDef.eUnitType.Building)
			{
				deathAmount = -5;
			}

			if (GameDef.IsTargetLive(attackUnit))
			{
				attackUnit.curPlayer.usemapValues[49] += (int)this.Info.Point;
				if (attackUnit.curPlayer.killUnitPointDic.ContainsKey((int)this.kind) == false)
				{
					attackUnit.curPlayer.killUnitPointDic.Add((int)this.kind, 1);
				}
				else
				{
					attackUnit.curPlayer.killUnitPointDic[(int)this.kind]++;
				}
				if (attackUnit.curPlayer.killUnitPointDic.ContainsKey(deathAmount) == false)
				{
					attackUnit.curPlayer.killUnitPointDic.Add(deathAmount, 1);
				}
				else
				{
					attackUnit.curPlayer.killUnitPointDic[deathAmount]++;
				}

				if (attackUnit.curPlayer.killUnitPointDic.ContainsKey(-1) == false)
				{
					attackUnit.curPlayer.killUnitPointDic.Add(-1, 1);
				}
				else
				{
					attackUnit.curPlayer.killUnitPointDic[-1]++;
				}

				if (isArmy == true)
				{
					if (attackUnit.curPlayer.killUnitPointDic.ContainsKey(-6) == false)
					{
						attackUnit.curPlayer.killUnitPointDic.Add(-6, 1);
					}
					else
					{
						attackUnit.curPlayer.killUnitPointDic[-6]++;
					}


					if (GameDef.IsCountSoldierUnit(this.kind) == false)
					{
						if (attackUnit.curPlayer.killUnitPointDic.ContainsKey(-7) == false)
						{
							attackUnit.curPlayer.killUnitPointDic.Add(-7, 1);
						}
						else
						{
							attackUnit.curPlayer.killUnitPointDic[-7]++;
						}
					}
				}
			}

			if (curPlayer.deathUnitPointDic.ContainsKey((int)this.kind) == false)
			{
				curPlayer.deathUnitPointDic.Add((int)this.kind, 1);
			}
			else
			{
				curPlayer.deathUnitPointDic[(int)this.kind]++;
			}
			if (curPlayer.deathUnitPointDic.ContainsKey(deathAmount) == false)
			{
				curPlayer.deathUnitPointDic.Add(deathAmount, 1);
			}
			else
			{
				curPlayer.deathUnitPointDic[deathAmount]++;
			}

			if (curPlayer.deathUnitPointDic.ContainsKey(-1) == false)
			{
				curPlayer.deathUnitPointDic.Add(-1, 1);
			}
			else
			{
				curPlayer.deathUnitPointDic[-1]++;
			}

			if (isArmy == true)
			{
				if (curPlayer.deathUnitPointDic.ContainsKey(-6) == false)
				{
					curPlayer.deathUnitPointDic.Add(-6, 1);
				}
				else
				{
					curPlayer.deathUnitPointDic[-6]++;
				}


				if (GameDef.IsCountSoldierUnit(this.kind) == false)
				{
					if (curPlayer.deathUnitPointDic.ContainsKey(-7) == false)
					{
						curPlayer.deathUnitPointDic.Add(-7, 1);
					}
					else
					{
						curPlayer.deathUnitPointDic[-7]++;
					}
				}
			}
		}

		/// <summary>
		/// Registers or clears the unit's footprint. CellManager blocks cover the whole size at
		/// createPos, and building positions store this unit, or null when disabling. Nav obstacle
		/// costs differ by category, and clearing passes id 0, team -1 and cost 1.
		/// </summary>
		public void EnableObstacle(bool isEnable)
		{
			BattleUnit instance = null;
			if (isEnable == true)
			{
				instance = this;
			}


			
			byte cost = (byte)1;
			int teamIndex = isEnable ? teamID : -1;
			short id = isEnable ? this.id : (short)0;

			MapCell cell = battleRoom.CellManager.GetCell(createPos.x, createPos.z);

			if (isEnable == true)
			{
				battleRoom.CellManager.AddBlock(cell, (int)sizeX, (int)sizeY, kind);
			}
			else
			{
				battleRoom.CellManager.RemoveBlock(cell, (int)sizeX, (int)sizeY, kind);
			}

			if (this.unitType == GameDef.eUnitType.Decoration)
			{
				if (isEnable == true)
				{
					cost = 255;
				}

				// Decorations block every cell at cost 255.
				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						battleRoom.NavService.EnableObstacle(x + createPos.x, z + createPos.z, isEnable, id, teamIndex, cost);
							battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
			else if (this.sizeX == 1.0 && this.sizeY == 1.0 && false == GameDef.IsResourceObject(kind))
			{
				// Single-cell units that are not resource objects block one cell with the
				// CALLBACKPATHFIND_LEASTTOKEN cost.
				if (isEnable == true)
				{
					cost = CALLBACKPATHFIND_LEASTTOKEN;
				}

				battleRoom.NavService.EnableObstacle(createPos.x, createPos.z, isEnable, id, teamIndex, cost);
				battleRoom.SetBuildingPos((int)createPos.x, (int)createPos.z, instance);
			}
			else if (kind == 17)
			{
				// For kind 17, subkinds 1 to 4 widen the footprint by one cell in x or z by
				// changing sizeX or sizeY directly, and subkinds 1 and 4 start one cell lower.
				// Cells are taken from Pos rather than createPos, and only nav cells with a weight
				// below 5 are changed.
				int szX = 0;
				int szY = 0;
				if (subkind == 1)
				{
					szX = -1;
					sizeX += 1;
				}
				if (subkind == 2)
				{
					sizeY += 1;
				}
				if (subkind == 3)
				{
					sizeX += 1;
				}
				if (subkind == 4)
				{
					szY = -1;
					sizeY += 1;
				}

				if (isEnable == true)
				{
					cost = 4;
				}

				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						Vector3d curVector = new Vector3d(x + Pos.x + szX, 0, z + Pos.z + szY);
						GridCell gridCell = battleRoom.NavService.GetCell(curVector);
						if (gridCell != null)
						{
							if (gridCell.weight < 5)
							{
								battleRoom.NavService.EnableObstacle((int)(curVector.x), (int)(curVector.z), isEnable, id, teamIndex, cost);
								battleRoom.SetBuildingPos((int)(curVector.x), (int)(curVector.z), instance);
							}
						}
					}
				}
			}
			else if (isTrap == true)
			{
				// Traps, camps and resource objects only record building positions and leave nav
				// weights alone.
				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
			else if (GameDef.IsBarricadeBuilding(kind))
			{
				if (isEnable == true)
				{
					cost = 8;
				}

				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						// Barricades use a separate nav call with cost 8.
						battleRoom.NavService.EnableObstacleBrricade(x + createPos.x, z + createPos.z, isEnable, id, teamIndex, cost);
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
			else if (GameDef.IsCamp(kind) || GameDef.IsResourceObject(kind))
			{
				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
			else if (GameDef.IsNonHitUnit(kind))
			{
				if (isEnable == true)
				{
					cost = 255;
				}

				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						battleRoom.NavService.EnableObstacle(x + createPos.x, z + createPos.z, isEnable, id, teamIndex, cost);
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
			else if (GameDef.IsDefenseTower(kind) || GameDef.IsNaturalObject(kind))
			{
				if (isEnable == true)
				{
					cost = 5;
				}

				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						battleRoom.NavService.EnableObstacle(x + createPos.x, z + createPos.z, isEnable, id, teamIndex, cost);
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
			else
			{
				if (isEnable == true)
				{
					cost = 5;
				}

				// Only inner cells become nav obstacles. Example: a 4x4 building blocks the 2x2
				// cells at offsets 1 and 2, while all 16 cells record the building. A building of
				// size 2 or less blocks no nav cell.
				for (int x = 1; x < this.sizeX - 1; ++x)
				{
					for (int z = 1; z < this.sizeY - 1; ++z)
					{
						battleRoom.NavService.EnableObstacle(x + createPos.x, z + createPos.z, isEnable, id, teamIndex, cost);
					}
				}

				for (int x = 0; x < this.sizeX; ++x)
				{
					for (int z = 0; z < this.sizeY; ++z)
					{
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(z + createPos.z), instance);
					}
				}
			}
		}

		public void ReleaseSpecialEffect()
		{
			if(simViewer != null)
			{
				simViewer.Skill_CharmSong_Stop();
			}
		}

		/// <summary>
		/// Sets State to Dead first, which makes the Dead checks of repeated Die calls return
		/// early. It then strips buffs, the nav agent, special effects, fog sight and the HP bar,
		/// and withdraws the usemap unit score.
		/// </summary>
		private void ReleaseProcess()
		{
			this.State = eState.Dead;
			if (this.buffs != null)
			{
				this.buffs.RemoveAll();
			}
			if (this.agent != null)
			{
				this.agent.RemoveNavAgent();
			}
			
			ReleaseSpecialEffect();

			this.SubtractFogSight();
			if(this.simViewer != null)
			{
				this.simViewer.ShowHP(0, 0, -1);
			}
			ProcessUseMapUnitScore(false);
		}

		/// <summary>
		/// Ignored for dead units and for states below Idle. Idle, Move, Attack and AttackMove
		/// become Move, and callBackStopChance is armed so the next stop event may retry the path
		/// once.
		/// </summary>
		public void CallBackMove()
		{
			if (this.State < eState.Idle || GameDef.IsTargetDead(this))
			{
				return;
			}

			if (this.State == eState.Idle || this.State == eState.Move || this.State == eState.Attack || this.State == eState.AttackMove)
			{
				this.State = eState.Move;
				this.simViewer.Move();

				callBackStopChance = true;
			}
		}
		/// <summary>
		/// Ignored while a live pullTarget exists. For idle or moving units, a stop while a rally
		/// path remains but the agent has no path is left alone.
		/// </summary>
		public void CallBackStop()
		{
			if (GameDef.IsTargetLive(pullTarget) == true)
			{
				return;
			}

			if (this.State == eState.Idle || this.State == eState.Move)
			{
				if (this.rpPath.Count > 0 && !this.agent.hasPath)
				{
					return;
				}

				GridCell cell = battleRoom.NavService.GetCell(this.movePoint);
				// A single retry applies in RTS when the chance is armed, a move point is set, and
				// the agent reports a block at a destination cell of weight 1. Beyond 1 unit away
				// it re-paths to targetPos, or to movePoint when targetPos is zero; otherwise it
				// stops. The chance is cleared on every branch.
				if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS && false == this.NonMove && null != cell 
					&& this.callBackStopChance == true
					&& this.movePoint != Vector3d.zero
					&& this.agent.hasPath && this.agent.CheckBlock(cell, agent, 1) && cell.weight == 1)
				{
					double dist = NkArithmeticD.Distance2DFromVec3(this.movePoint, this.Pos);
					if (dist > 1.0)
					{
						Vector3d pos = this.movePoint;
						if (this.targetPos != Vector3d.zero)
						{
							pos = this.targetPos;
						}
						this.callBackStopChance = false;
						this.Stop();
						this.RequestPathFind(pos);
					}
					else
					{
						this.callBackStopChance = false;
						ResetCallSoldier();
						this.Stop();
					}
				}
				else
				{
					this.callBackStopChance = false;
					ResetCallSoldier();
					this.Stop();
				}
			}
			else if (this.Casting && this.State == eState.Casting)
			{
				// A cast is cancelled only when callBackStopSkillCancel is set, and
				// forceSkillFinish is placed 1 second ahead. The flag is cleared either way.
				if (callBackStopSkillCancel == true)
				{
					ResetCallSoldier();
					this.Stop();
					this.Casting = false;
					forceSkillFinish = elapsedTime+1.0f;
				}

				callBackStopSkillCancel = false;
			}
		}

		public void Resume()
		{
			if (this.Dead)
			{
				return;
			}
			// Resumes only when the agent reports a next path.
			if ( agent.CheckNextPath())
			{
				this.agent.Resume();
			}
		}

		public void Stop()
		{
            if (this.Dead)
            {
                return;
            }

			// Move goals are cleared even for states below Idle, before that check returns.
			targetPos = Vector3d.zero;
			movePoint = Vector3d.zero;
			requestPos = Vector3d.zero;

            if (this.State < eState.Idle)
            {
                return;
            }
            if (battleRoom.simulator.FrameHashLogger.active)
            {
				string logString = string.Format("[Stop: {0}{1}.{2} ]", this.curPlayer.NickName,ID, Info.Name);
				battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logString);
			}

			lastStopTime = elapsedTime;

            this.rpPath.Clear();

            this.agent.Stop();

            this.simViewer.Stop();

            this.State = eState.Idle;
		}

		/// <summary>
		/// Opens a gate and switches to Attack state. SiegeTowerOpenGate below does the same with a
		/// range of 3 and no tutorial check.
		/// </summary>
		public void OpenGate()
		{
			if (this.Dead)
			{
				return;
			}
			this.State = eState.Attack;
			this.simViewer.OpenGate();
			this.simViewer.ShowRange(true);
			this.simViewer.PlayAudio(false, "CHAR/sfx_ladder_dooropen");
			this.simViewer.DoTutorialOpenGateCheck();
		}

		public void SiegeTowerOpenGate()
		{
			if (this.Dead)
			{
				return;
			}
			this.State = eState.Attack;
			this.simViewer.OpenGate();
			this.simViewer.ShowRange(3.0f);
			this.simViewer.PlayAudio(false, "CHAR/sfx_ladder_dooropen");
		}
	}
}
