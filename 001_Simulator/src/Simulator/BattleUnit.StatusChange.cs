/*
 * Handles a battle unit's status effects, healing, ownership changes and attack checks in the
 * simulator. Timed effects such as stun, trap, freeze, burn, knockback, immortality, non-target
 * and immunity are stored as absolute end times. CheckTimeValue resets each of them to -1 once
 * that time has passed. Healing is queued by Healed and applied later by UpdateHeal. Deception and
 * team changes both end in ChangePlayer, which detaches the unit from its general, camp and
 * targets before moving it to the new player's team. CanAttackPos and CheckAttackTarget gate
 * attacks through grid cells and target state, and decide_follower splits follower capacity across
 * unit kinds by rate.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;
using NavMeshPlus;

namespace Simulator
{
	public partial class BattleUnit
	{
		/// <summary>
		/// Picks the AI builder on battleRoom.AIbehavior by matching the table's Ai_Name string
		/// exactly. Decoration and road units, and quest-description units in a siege-quest room,
		/// get no AI. "0" and "none" are accepted as units without AI, while any other unmatched
		/// name only logs an error and leaves the unit without one.
		/// </summary>
		public void CreateAI()
		{
			if (unitType == GameDef.eUnitType.Decoration ||
				unitType == GameDef.eUnitType.Road)
			{
				return;
			}

			if (IsQuestDescriptionUnit &&
				battleRoom.Type == SimBattleRoom.eType.SIEGE_QUEST)			//시즈전투이면서 퀘스트가 있는 곳인가
			{
				return;
			}
			
			if (unitInfo.Ai_Name == "normal")
			{
				battleRoom.AIbehavior.CreateBasicAI(this);
			}
			else if (unitInfo.Ai_Name == "caltrop")
			{
				battleRoom.AIbehavior.CreateCaltropAI(this);
			}
			else if (unitInfo.Ai_Name == "camp")
			{
				battleRoom.AIbehavior.CreateCampAI(this);
			}
			else if (unitInfo.Ai_Name == "trap")
			{
				battleRoom.AIbehavior.CreateTrapAI(this);
			}
			else if (unitInfo.Ai_Name == "siegetower")
			{
				battleRoom.AIbehavior.CreateSiegeTowerAI(this);
			}
			else if (unitInfo.Ai_Name == "doghouse")
			{
				battleRoom.AIbehavior.CreateDogHouseAI(this);
			}
			else if (unitInfo.Ai_Name == "poongsan")
			{
				battleRoom.AIbehavior.CreatePoongSanAI(this);
			}
			else if (unitInfo.Ai_Name == "lift")
			{
				battleRoom.AIbehavior.CreateLiftAI(this);
			}
			else if (unitInfo.Ai_Name == "worker")
			{
				battleRoom.AIbehavior.CreateWorkerAI(this);
			}
			else if (unitInfo.Ai_Name == "fourdevas")
			{
				battleRoom.AIbehavior.CreateFourDevasAI(this);
			}
			else if (unitInfo.Ai_Name == "flagman")
			{
				battleRoom.AIbehavior.CreateFlagManAI(this);
			}
			else if (unitInfo.Ai_Name == "beacon")
			{
				battleRoom.AIbehavior.CreateBeaconAI(this);
			}
			else if (unitInfo.Ai_Name == "castlegate")
			{
				battleRoom.AIbehavior.CreateCastleGateAI(this);
			}
			else if (unitInfo.Ai_Name == "balloon")
			{
				battleRoom.AIbehavior.CreateBalloonAI(this);
			}
			else if (unitInfo.Ai_Name == "dropship")
			{
				battleRoom.AIbehavior.CreateDropShipAI(this);
			}
			else if (unitInfo.Ai_Name == "scout")
			{
				battleRoom.AIbehavior.CreateScoutAI(this);
			}
			else if (unitInfo.Ai_Name == "gatedestroyer")
			{
				battleRoom.AIbehavior.CreateGateDestoryerAI(this);
			}
			else if (unitInfo.Ai_Name == "firebat")
			{
				battleRoom.AIbehavior.CreateFirebatAI(this);
			}
			//AI가 정의되지 않은 UnitPrefab의 경우
			else if (unitInfo.Ai_Name == "0" || unitInfo.Ai_Name == "none")
			{ }
			else
			{
				MPLOG.LogError(string.Format("[CreateAI] {0} 는 AI 항목에 없습니다.", unitInfo.Ai_Name));
			}
		}

		/// <summary>
		/// Queues a heal rather than applying it: returns false for non-targetable kinds or a unit
		/// at full HP, otherwise adds amount to HealAmount. Only the first call of a healing window
		/// stamps HealingStateTime and shows the HP bar; later calls just grow the pending sum.
		/// UpdateHeal applies the total after more than 0.3 s, so Healed(30) at 5.0 and Healed(20)
		/// at 5.1 give one +50, capped at MaxHP, on the first update after 5.3.
		/// </summary>
		public bool Healed(int amount)
		{
			if (GameDef.IsNonTargetUnit(kind))
				return false;
			else if (HP >= MaxHP)
				return false;


			HealAmount += amount;
			if (HealingStateTime != 0f)
				return true;
			HealingStateTime = elapsedTime;

			simViewer.ShowHP(HP, MaxHP, 2.0f);
			return true;
		}
		
		/// <summary>
		/// Stores the trap end time as elapsedTime plus duration. A duration of 0 or less is stored
		/// unchanged, and since it is not positive CheckTimeValue never resets it. Dead, immune and
		/// non-targetable units, and units with bit 0x10 set in regist_status, are unaffected.
		/// </summary>
		public void BeTrapped(double duration)
		{
			if (Dead || ImmuneBadStatus || GameDef.IsNonTargetUnit(kind))
				return;

			if ((regist_status & 0x10) > 0) return;

			if(duration > 0)
				duration += elapsedTime;
			// A trapped cloaked unit is revealed: DeCloakingTime is pushed to 1000000 so
			// CheckTimeValue keeps it until elapsedTime passes that value, and the viewer is made
			// fully visible with the uncloaking effect.
			if (Cloaking)
			{
				DeCloakingTime = 1000000f;
				simViewer.SetVisiblelity(1.0f);
				simViewer.MakeInstantObject("prefabs/Effects/eff_cast_uncloaking" , CenterPos, 1,3,ID);
			}
				
			BeTrapTime = duration;
		}

		/// <summary>
		/// Same end-time rule as BeTrapped, blocked by bit 4 of regist_status; a 2.0 s stun at
		/// elapsedTime 10 sets BeStunTime to 12.
		/// </summary>
		public void BeStuned(double duration)
		{
			if (Dead || ImmuneBadStatus || GameDef.IsNonTargetUnit(kind))
				return;

			if ((regist_status & 4) > 0) return;

			if(duration > 0)
				duration += elapsedTime;
			BeStunTime = duration;
		}

		/// <summary>
		/// Unlike stun and trap, freezing skips the non-target kind check here; bit 2 of
		/// regist_status blocks it.
		/// </summary>
		public void Freezing(double duration)
		{
			if (Dead || ImmuneBadStatus)
				return;

			if ((regist_status & 2) > 0) return;

			if(duration > 0)
				duration += elapsedTime;
			BeFreezingTime = duration;
		}

		/// <summary>
		/// Burning is only refused for dead units; no immunity or regist_status bit is consulted.
		/// </summary>
		public void Burning(double duration)
		{
			if (Dead)
				return;

			if (duration > 0)
				duration += elapsedTime;
			BurningTime = duration;
		}

		/// <summary>
		/// Bit 1 of regist_status blocks knockback. The speed argument is added to elapsedTime as
		/// the knockback end time, and the agent performs the push relative to pos.
		/// </summary>
		public void Knockback(Vector3d pos, double distance, double speed)
		{
			if (Dead || GameDef.IsNonTargetUnit(kind) || ImmuneBadStatus)
				return;

			if ((regist_status & 1) > 0) return;

			BeKnockBackTime = elapsedTime + speed;
			agent.State_KnockBack(pos, distance, speed);
		}

		/// <summary>
		/// Scales damage by the table weight for (caltrop kind, this kind, room type) and truncates
		/// it to int, so 7 × 0.5 = 3.5 gives 3. After OnDamaged, a cloaked unit is revealed as in
		/// BeTrapped. A knockback from the caltrop's center follows only if the knockback table has
		/// an entry for the caltrop's Kind.
		/// </summary>
		public void DamagedByCaltrop(int _damage, BattleUnit unit_caltrop)
		{
			if (GameDef.IsNonTargetUnit(kind) || BeImmortal)
				return;

			// 데미지 비율 조정 (테이블로 관리) 
			double _fbRatio = -1f;
			_fbRatio = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(unit_caltrop.kind, this.kind, battleRoom.Type);
			_damage = (int)(_damage * _fbRatio);

			OnDamaged(unit_caltrop, _damage, false);
			if (Cloaking)
			{
				DeCloakingTime = 1000000f;
				simViewer.SetVisiblelity(1.0f);
				simViewer.MakeInstantObject("prefabs/Effects/eff_cast_uncloaking" , CenterPos, 1,3,ID);
			}

			double knockbackDist = 0f;
			double knockbackSpeed = 0f;
			if(NrTSingleton<BaseTable.TableKnockbackSpeed>.Instance.Get(unit_caltrop.Kind, ref knockbackDist, ref knockbackSpeed))
			{
				Knockback(unit_caltrop.CenterPos, knockbackDist, knockbackSpeed);
			}
		}

		/// <summary>
		/// Passes this unit as its own attacker to OnDamaged with the extra trailing flag set, and
		/// skips the damage-weight table used for caltrops.
		/// </summary>
		public void DamagedByItem( int _damage )
		{
			if ( GameDef.IsNonTargetUnit(kind) || BeImmortal )
				return;

			OnDamaged(this, _damage, false, true);
		}
		// 매 프레임 호출
		public void UpdateHeal()
		{
			if (Dead) return;

			// Regeneration ticks once per second of battleRoom.ElapsedTime. When restoreHPTime
			// falls behind, it is moved one second ahead and RestoreHp, truncated to int, is added
			// through StatusChange_Hp, which also clamps and shows the HP bar.
			if (RestoreHp > 0)
            {
				if (restoreHPTime < battleRoom.ElapsedTime)
                {
					restoreHPTime = battleRoom.ElapsedTime + 1f;
					StatusChange_Hp((int)RestoreHp, false);
				}
			}

			if (HealAmount <= 0)
				return;
			// The pending heal from Healed lands only after more than 0.3 s since
			// HealingStateTime. Resetting HealingStateTime to 0 lets the next Healed call open a
			// new window.
			double passedTime = elapsedTime - HealingStateTime;
			if (passedTime > 0.3f)
			{
				HP = Mathd.Min(HP + HealAmount, MaxHP);
				HealAmount = 0;
				HealingStateTime = 0;
			}
		}

		/// <summary>
		/// Creates the summon under this unit's uid at makePos, using x and z only. Non-building
		/// summons get this unit as hostTarget, and a link flag of 1 also tracks them in
		/// linkUnitList and linkUnitCount. A positive keep time adds a BuffDeath buff, keyed by a
		/// fixed offset plus this unit's kind, for that long. Summons whose table entry has a
		/// positive AttackAngle store the angle toward makePos in subkind. Every created summon is
		/// queued in SummonUnitQue; a failed creation logs and returns null.
		/// </summary>
		public BattleUnit SummonUnit(Vector3d makePos, int _kind, int _level, double _unit_keepTime, int _linkFlag)
		{
			BattleUnit _unit = null;
			int myLevel = _level;

			_unit = battleRoom.CreateUnit(uid, _kind, myLevel, makePos.x, makePos.z);

			if (_unit != null)
			{
				NrUnitInfo summonInfo = NrTSingleton<TableUnitInfo>.Instance.Get(_kind, _level, battleRoom.GetUnitInfoType());

				_unit.isSummonUnit = true;
				if (_unit.unitType != GameDef.eUnitType.Building)
					_unit.hostTarget = this;

				if (_linkFlag == 1)
				{
					linkUnitList.Add(_unit);
					linkUnitCount++;
				}

				if (_unit_keepTime > 0f)
					_unit.buffs.Add(123456 + kind, false, _unit_keepTime, new BuffDeath());

				//공격 각도가 있는 소환물..
				if (summonInfo.AttackAngle > 0)
				{
					_unit.subkind = (int)GetTargetAngle(makePos);
				}
				SummonUnitQue.Enqueue(_unit);
			}
			else
			{
				MPLOG.LogServerError("[SummonUnit] Make Unit Fail kind:" + _kind + " level:" + _level);
			}

			return _unit;
		}

		public void BeDeceived(long new_uid)
		{
			if ((regist_status & 8) > 0) return;

			// -10000 is the restore value: it clears the deceived state and hands the unit back to
			// originUid. For units with Info.Type 2, the unit is removed from the current player's
			// Deceived_GeneralList and from the original owner's BeDeceived_GeneralList.
			if (new_uid == -10000L)
			{
				simViewer.BeDeceived(false);
				bedeceived = false;
				new_uid = originUid;

				if (Info.Type == 2)
				{
					//원래 플레이어에게
					CurPlayer.Deceived_GeneralList.Remove(this);
					//네가 나를 지배했냐
					BattlePlayer targetPlayer = battleRoom.GetPlayer(originUid);
					targetPlayer.BeDeceived_GeneralList.Remove(this);
				}
			}
			else
			{
				simViewer.BeDeceived(true);
				bedeceived = true;

				// On deception, the new owner lists the unit in Deceived_GeneralList and curPlayer
				// lists it in BeDeceived_GeneralList, each without duplicates. This runs before
				// ChangePlayer, so curPlayer is read before the unit is moved to new_uid.
				if (Info.Type == 2)
				{
					// 변경 되는 플레이어에게
					BattlePlayer targetPlayer = battleRoom.GetPlayer(new_uid);
					if (targetPlayer.Deceived_GeneralList.Contains(this) == false)
						targetPlayer.Deceived_GeneralList.Add(this);


					// 바뀔걸 기억해라
					if (curPlayer.BeDeceived_GeneralList.Contains(this) == false)
						curPlayer.BeDeceived_GeneralList.Add(this);
				}
			}

            // In RTS battles the selection effect is turned off before the unit changes side.
            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
				simViewer.SetUnitSelectEffect(false, false, -1);
            }
			ChangePlayer(new_uid);
		}

		/// <summary>
		/// Detaches the unit from its old side before ChangeTeamApply moves it. It stops, calls
		/// decreaseTargetRound and frees its slot under a general host (generalUnitSpace and
		/// generalSoldiers). It returns its camp capacity if its current team defends, then clears
		/// targets and targeting positions. The team lookup must come before ChangeTeamApply
		/// because it uses the old teamID. Sight is recomputed last because in siege battles
		/// get_sight depends on the new team.
		/// </summary>
		public void ChangePlayer(long new_uid)
		{
			Stop();

			decreaseTargetRound();

			if (hostTarget != null && hostTarget.unitType == GameDef.eUnitType.General)
			{
				hostTarget.generalUnitSpace--;
				if (hostTarget.generalSoldiers != null)
					hostTarget.generalSoldiers.Remove(this);
				hostTarget = null;
			}
			BattleTeam team = battleRoom.GetTeam(teamID);
			if(team.Type == BattleTeam.eTeamType.Defense)
            {
				if(campID >= 0)
                {
					battleRoom.IncreaseCampCapacity(campID, kind);
					campID = -1;
                }
            }
			Target = null;
			SubTarget = null;
			targetAggroUnit = null;

			targetingPosition = Vector3d.zero;
			lastTargetingPosition = Vector3d.zero;

			BattlePlayer ChangePlayer = battleRoom.GetPlayer(new_uid);
			battleRoom.ChangeTeamApply(this, new_uid, ChangePlayer.teamID);

			//시즈에서 적, 아군 식별하여 시미 보이게 하기 
			sight = get_sight(Info);
		}

		/// <summary>
		/// Shared pattern for the timed StatusChange setters: a positive value becomes an end time
		/// on battleRoom.ElapsedTime, so 3 at 20 gives 23. A value of 0 or less is stored as is and
		/// left alone by CheckTimeValue.
		/// </summary>
		public void StatusChange_NonTarget(double value)
		{
			if (value > 0)
				value += battleRoom.ElapsedTime;
			NonTargetTime = value;
		}
		public void StatusChange_ImmuneBadStatus(double value)
		{
			if (value > 0)
				value += battleRoom.ElapsedTime;
			ImmuneBadStatusTime = value;
		}
		/// <summary>
		/// Reflect is stored as given, with no end time.
		/// </summary>
		public void StatusChange_Reflect(double value)
		{
			BeReflect = value;
		}
		public void StatusChange_Immortal(double value)
		{
			if (value > 0) value += battleRoom.ElapsedTime;
			BeImmortalTime = value;
		}

		/// <summary>
		/// A null pull target also stops the unit; pullPower accumulates across calls rather than
		/// being replaced.
		/// </summary>
		public void StatusChange_PullTarget(BattleUnit _pullTarget, double power)
		{
			if (_pullTarget == null)
			{
				Stop();
			}

			pullTarget = _pullTarget;
			pullPower += power;
		}

		// 공격자에 따라 공격 확률을 다르게 하는 기능
		public void StatusChange_AttackWeight(bool addList, int kind, double value)
		{
			// Adding keeps the first value stored for a kind, so a second add with a new value is
			// ignored; removing an absent kind does nothing.
			if (addList)
			{
				if (!dicAttackWeight.ContainsKey(kind)) dicAttackWeight.Add(kind, value);
			}
			else
			{
				if (dicAttackWeight.ContainsKey(kind)) dicAttackWeight.Remove(kind);
			}
		}

		public void StatusChange_Hp(int value, bool byMagic = false)
		{
			StatusChange_Hp(value, null, null, byMagic);
		}
		public void StatusChange_Hp(int value, BattlePlayer attackPlayer, bool byMagic)
		{
			StatusChange_Hp(value, null, attackPlayer, byMagic);
		}
		public void StatusChange_Hp(int value, BattleUnit attacker, bool byMagic = false)
		{
			StatusChange_Hp(value, attacker, null, byMagic);
		}
		/// <summary>
		/// All Hp overloads funnel here. A negative value is sent to OnDamaged as a positive
		/// amount, and a positive one is added directly. HP is then capped at MaxHP, so 90 + 25
		/// with MaxHP 100 gives 100, and the HP bar is shown for 2 s either way.
		/// </summary>
		public void StatusChange_Hp(int value, BattleUnit attacker, BattlePlayer attackPlayer, bool byMagic)
		{
			if (value < 0)
				OnDamaged(attacker, attackPlayer, -value, false, byMagic);
			else
				HP += value;

			if (HP > MaxHP)
				HP = MaxHP;

			simViewer.ShowHP(HP, MaxHP, 2.0f);
		}
		//0420 rev32
		public void StatusChange_MaxHp(int value)
		{
			MaxHP += value;
		}
		public void StatusChange_AttackPower(int value)
		{
			acstat.AttackPower += value;
		}
		public void StatusChange_DefensePower(int value)	
		{
			acstat.DefensePower += value;
		}
		public void StatusChange_DefensePowerPer(double value)	
		{
			defensePowerPer += value;
		}
		public void StatusChange_AttackSpeed(double value)	
		{
			attackspeed += value;
		}
		//0423 rev32
		public void StatusChange_MoveSpeed(double speed)
		{
			// Adds speed to the agent's current speed and floors the result at 0, so speed 3 with
			// -5 gives 0.
			if (0 > agent.speed + speed)
			{
				agent.speed = 0;
			}
			else
			{
				agent.speed = agent.speed + speed;
			}
		}

		/// <summary>The speed the unit's agent moves at from now on (a unit with no agent has none to set).</summary>
		public void SetSpeed(double speed)
		{
			if (agent != null)
			{
				agent.speed = speed;
			}
		}
		
		/// <summary>
		/// Immortal units refuse deception but still accept the -10000 restore value.
		/// </summary>
		public void StatusChange_Deceived(long value)
		{
			if (GameDef.IsNonTargetUnit(kind) || 
				(BeImmortal && value != -10000L))
				return;
			BeDeceived(value);
		}

		/// <summary>
		/// Changes side directly, without the deception list bookkeeping or the regist_status check
		/// done in BeDeceived.
		/// </summary>
		public void StatusChange_TeamChange(long _uid)
		{
			if (GameDef.IsNonTargetUnit(kind)) return;
			
            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
				simViewer.SetUnitSelectEffect(false, false, -1);
			}
			ChangePlayer(_uid);
		}

		public void StatusChange_Stun(double value)
		{
			// The stun and trap wrappers add immortality checks before the underlying setters; the
			// freeze and burn wrappers below check immortality only.
			if (GameDef.IsNonTargetUnit(kind) || BeImmortal) return;
			BeStuned(value);
		}

		public void StatusChange_Trap(double value)
		{
			if (GameDef.IsNonTargetUnit(kind) || BeImmortal) return;
			BeTrapped(value);
		}

		public void StatusChange_Freeze(double value)
		{
			if (BeImmortal) return;
			Freezing(value);
		}

		public void StatusChange_Burn(double value)
		{
			if (BeImmortal) return;
			Burning(value);
		}

		public void StatusChange_Scale(double value)
		{
			if (GameDef.IsNonTargetUnit(kind)) return;
			simViewer.ChangeUnitScale((float)value);
		}

		public void StatusChange_Blink(double value, double r, double g, double b)
		{
			if (GameDef.IsNonTargetUnit(kind)) return;
			simViewer.SetUnitBlink((float)value, (float)r, (float)g, (float)b);
		}

		public void StatusChange_Decloaking(double decloakTime)
		{
			DeCloakingTime = decloakTime;
		}

		public bool CanAttackMoveType(BattleUnit _target)
		{
			// Ground attackers hit ground and fixed units, air attackers hit only air units, and
			// Ground_Air attackers hit every move type; any other combination returns false.
			if (attackMoveType == NrUnitInfo.eAttackMoveType.Ground)
			{
				if (_target.moveType == NrUnitInfo.eMoveType.Ground ||
					_target.moveType == NrUnitInfo.eMoveType.Fixed)
				{
					return true;
				}
			}
			if (attackMoveType == NrUnitInfo.eAttackMoveType.Air &&
				_target.moveType == NrUnitInfo.eMoveType.Air)
			{
				return true;
			}
			if (attackMoveType == NrUnitInfo.eAttackMoveType.Ground_Air)
			{
				return true;
			}

			return false;
		}

		public bool CanAttackPos(BattleUnit target, Vector3d pos)
		{
			// 일단 해당 그리드 셀로 한정 (본인과 타겟이 셀이 안 붙어 있으면 이렇게 공격 가능한 timming을 잡으면 안된다)
            NavMeshPlus.Plugin.GridCell originCell = this.battleRoom.NavService.GetCell(CenterPos);
            NavMeshPlus.Plugin.GridCell targetCell = this.battleRoom.NavService.GetCell(target.CenterPos);

			// The check fails if any of the three cells is missing. It also fails if pos lies on a
			// cell with weight above 1 that is not the target's own obstacle, or if heights differ
			// by more than 0.5. For defense towers that height check compares the own cell with
			// pos, otherwise pos with the target cell. Ranged attackers other than kinds 1023 and
			// 1053 then succeed against a target cell flagged both hide and trap. Otherwise they
			// fail when a wall lies between pos and the target, unless the target's kind is 17.
			var calculatedCell = battleRoom.NavService.GetCell(pos);
			if (originCell == null || targetCell == null || calculatedCell == null)
				return false;

			// 성문 특별경우 처리 (성문의 weight은 1, 성문 가운데에서는 이동 못하며 성문 뒤에 적이 있는 경우)
			if(calculatedCell.weight > 1 &&
				calculatedCell.obstacleID != target.ID)
            {
				return false;
            }

			// 계산된 그 위치가 타겟 좌표의 높이와 일정 높이 이상 차이나면 계산 되지 않은걸로 판단
			if (target.IsDefenseTower() && Mathd.Abs(originCell.height - calculatedCell.height) > 0.5)
				return false;
			else if (!target.IsDefenseTower() && Mathd.Abs(calculatedCell.height - targetCell.height) > 0.5)
				return false;

			// 덫, 지뢰, 땅 속을 제외하고 공격자와 타겟 유닛 사이에 Wall이 있으면 타겟을 공격할 수 없다.
			if (attackType == NrUnitInfo.eAttackType.Range && kind != 1023 && kind != 1053)
			{ // 지뢰, 땅 속
				if (targetCell.GetFlagMask(NavMeshPlus.Plugin.GridCell.eFlag.hide) && targetCell.GetFlagMask(NavMeshPlus.Plugin.GridCell.eFlag.trap))
					return true;

				if (target.kind != 17)
				{
					if (CheckLineInWall(pos, target.CenterPos))
						return false;
				}
			}

			return true;
		}

		//target에게 실제 때릴 수 있는 그리드가 있다면 그 위치, 없으면 겁나 멀리 있는 위치 반환
		public Vector3d GetAttackablePos(BattleUnit _target)
		{
			return attackPoint(_target);
		}

		public void SetAngle(double angle)
		{
			// A non-negative angle also draws the replay sub-range; negative values are stored
			// without it.
			if(angle >= 0)
				simViewer.ShowSubRangeForReplay(3, (float)angle);
			this.angle = angle;
		}

		public double GetAngle()
		{
			return angle;
		}

		public double GetAngle(BattleUnit target)
		{
			// Returns how far the target lies from the facing angle, in degrees from 0 to 180.
			// Atan2(dx, dz) measures from +z toward +x. The difference is taken modulo 360 and
			// folded, so facing 350 with the target at 10 gives 340, then 360 − 340 = 20.
			if (target == null)
				return 0;
			double _atan2 = Mathd.Atan2(target.CenterPos.x - CenterPos.x, target.CenterPos.z - CenterPos.z);
			double _angle = _atan2 * 180 / 3.141593;
			//_atan2는 시계방향으로 0(12시), 90(3시), 180(6시), 270(9시)인데, 가만히 놔두면 120이나 240일떄 꼬인다.
			double diff = Mathd.Abs((angle - _angle) % 360);
			if (diff > 180)
				diff = 360 - diff;

			return SyncData.Round3(diff);
		}
		public double GetAngle(Vector3d targetPos)
		{
			// Same folding as the unit overload, measured to a fixed position; there is no null
			// check here.
			double _atan2 = Mathd.Atan2(targetPos.x - CenterPos.x, targetPos.z - CenterPos.z);
			double _angle = _atan2 * 180 / 3.141593;
			//_atan2는 시계방향으로 0(12시), 90(3시), 180(6시), 270(9시)인데, 가만히 놔두면 120이나 240일떄 꼬인다.
			double diff = Mathd.Abs((angle - _angle) % 360);
			if (diff > 180)
				diff = 360 - diff;

			return SyncData.Round3(diff);
		}
		public bool IsHide()
		{
			if (isTrap)
				return true;
			return false;
		}

		//시즈전투에서는 코스트 끝나면 시미가 보인다.
		double get_sight(NrUnitInfo unitinfo)
		{
			// RTS units and siege defenders use the table Sight. Everyone else, including siege
			// attackers and units whose team is not found, gets 999.
			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				return unitinfo.Sight;
			}
			else if(battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				BattleTeam battleTeam = battleRoom.GetTeam(teamID);
				if(battleTeam != null && battleTeam.Type == BattleTeam.eTeamType.Defense)
				{

					return unitinfo.Sight;
				}
			}
			return 999;
		}

		double get_battleSight(NrUnitInfo unitinfo)
		{
			return unitinfo.BattleSight;
		}

		public void DoHeal(BattleUnit _target, int value)
		{
			// The healer's own kind must be targetable. The heal goes through StatusChange_Hp
			// flagged as magic, so it is applied at once and capped, and the unit turns toward the
			// target.
			if (GameDef.IsNonTargetUnit(kind))
				return;
			if (_target != null && !_target.Dead)
			{
				_target.StatusChange_Hp(value, true);
				simViewer.LookAt(_target.CenterPos);
			}
		}

		public void AddWarpPortal(Vector3d dst)
		{
			// Registers a portal from this unit's current position to dst, passing AttackRange and
			// the table AttackSpeed along.
			battleRoom.AddWarpPortal(this, this.uid, this.id, CenterPos, dst, AttackRange, Info.AttackSpeed);
		}

		public void CheckTargetDead()
		{
			if (Target != null && Target.Dead)
				Target = null;
		}

		public void CheckTimeValue()
		{
			// Expires timed states: each positive end time is set to -1 once SyncData.IsT1OverT2
			// reports elapsedTime past it, while non-positive values are skipped. Cast expiry also
			// stops the unit.
			if (NonAttackTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonAttackTime))
				NonAttackTime = -1f;

			if (NonMoveTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonMoveTime))
				NonMoveTime = -1f;

			if (NonSkillTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonSkillTime))
				NonSkillTime = -1f;

			if (BeTrapTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeTrapTime))
				BeTrapTime = -1f;

			if (BeFreezingTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeFreezingTime))
				BeFreezingTime = -1f;

			if (BurningTime > 0 && SyncData.IsT1OverT2(elapsedTime, BurningTime))
				BurningTime = -1f;

			if (BeStunTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeStunTime))
				BeStunTime = -1f;

			if (CastTime > 0 && SyncData.IsT1OverT2(elapsedTime, CastTime))
			{
				CastTime = -1f;
				Stop();
			}

			if (BeKnockBackTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeKnockBackTime))
				BeKnockBackTime = -1f;

			if (BeImmortalTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeImmortalTime))
				BeImmortalTime = -1f;

			if (MagicUnCancelTime > 0 && SyncData.IsT1OverT2(elapsedTime, MagicUnCancelTime))
				MagicUnCancelTime = -1f;

			if (ImmuneBadStatusTime > 0 && SyncData.IsT1OverT2(elapsedTime, ImmuneBadStatusTime))
				ImmuneBadStatusTime = -1f;

			if (NonTargetTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonTargetTime))
				NonTargetTime = -1f;

			if (DeCloakingTime > 0 && SyncData.IsT1OverT2(elapsedTime, DeCloakingTime))
				DeCloakingTime = -1f;

		}

		public void CheckAttackTarget()
		{
			// 힐링 때문에 세팅함
			if (isAttackTypeNormal == false)
				return;

			// 공격 모션중이 아님( 끝났거나 , 하지 않았거나 ), 공격 파워가 없는 유닛일 경우  | 공격력 이 강제로 막혀있음  =  공격할수 없음
			if ((SyncData.IsT1OverT2(attackEndTime, elapsedTime)) || (SyncData.IsT1OverT2(attackKeyTime + 0.1f, elapsedTime)) || AttackPower <= 0 || NonAttack)
				return;

			if (this.attacklimit == 0)
			{
				this.ForceNonAttack = true;
				this.Target = null;
				return;
			}

			// 타겟이 무적이면 포기
			if (GameDef.IsTargetLive(Target) && Target.invincible)
			{
				Target = null;
				return;
			}

			if (GameDef.IsTargetDead(Target) || NonAttack)
			{
				if (GameDef.IsDefenseTower(kind))
					simViewer.DefenseTowerResume();

				return;
			}

			// 특수한 공격 이면 성공으로 반환합니다.
			if (specialAttack != null && specialAttack.SpecialAttackCondition(Target, true) > 0)
			{
					// 공격할수 있다.
					// 예외 처리 부분. 공격 받는 놈이 상태 이상이냐? ( 드릴 섹터 공성병기 유닛처럼 불사 무적인 유닛은 있을 수 없음 )
			}
			else
			{

				// 예외1. 타겟 :아군,덫(내부 숨겨짐) => 멈추고, 새타겟 찾음
				if (Target.isTrap && Target.Cloaking)
				{
					return;
				}
				else if (Target.teamID == teamID)
				{
					Target = null;
					searchTarget = true;
					return;
				}
			}

			// 타겟 설정과 공격 가능 확인은 따로 뺀다.
			// 공성병기에서 중간에 타겟이 바뀌는 케이스가 있음.
			BattleUnit.eCanAttackResult canAttack = CanAttack(Target);
			if (canAttack == eCanAttackResult.SUCCESS)
			{
				Attack();
				Alert();
			}
			else if (Info.MoveSpeed <= 0f || AttackRangeMin > 0)
			{
				Target = null;
				searchTarget = true;
			}
		}

		//<<< 클릭 탐지 0330
		/// <summary>
		/// 스톱한 유닛 찾기
		/// </summary>
		/// <param name="_cell"></param>
		/// <returns>0 다른 유닛</returns>
		public int CheckCellInStopUnit(NavMeshPlus.Plugin.GridCell _cell)
		{
			// Counts agents in the cell that are units, are stopped and have a Priority at least
			// equal to this unit's agent Priority; a null cell counts as 0.
			if (_cell == null)
				return 0;
			
			int StpUnitCnt = 0;

			for (int i = 0; i < _cell.cellAgentList.Count; i++)
			{
				//유닛 타입 체크 추가 rev.37

				//1118 클릭탐지 스톱 상태인 유닛만 탐지 하도록 함. 무빙 일경우 에는 클릭이상해 지는것 방지
				if (_cell.cellAgentList[i].UnitType == NavMeshPlus.Plugin.UnitType.Unit 
					&& _cell.cellAgentList[i].State == NavMeshPlus.Plugin.ActionState.Stop
					// 표기 우선순위에 따라 아군으로 숨겨진 상대 유닛이 보임
					&& _cell.cellAgentList[i].Priority >= this.agent.Priority
					)
				{
					StpUnitCnt++;
				}
			}

			return StpUnitCnt;
		}
		/// <summary>
		/// 1121 주인 유닛 중에서. 종류 별 자리가 있는지 없는지 체크 해 줄 유닛.
		/// </summary>
		/// <param name="_kind"></param>
		/// <returns> 유닛 없으면 -1 , 있음 0 이상 리턴
		/// </returns>
		public int GetGneralaSoldierSpace(int _kind)
		{
			// Returns -1 when the unit has no soldier list, otherwise how many listed soldiers
			// share _kind; two of kind 5 among four soldiers gives 2.
			if (this.generalSoldiers == null)
				return -1;

			int CurrKindSoldier = 0;
			for (int i = 0; i < generalSoldiers.Count; i++)
			{
				BattleUnit gs = generalSoldiers[i];

				if (gs.kind == _kind)
				{
					CurrKindSoldier++;
				}
			}
			return CurrKindSoldier;
		}
		//이전 >>>

		private BattleUnit FindNearbyGeneral()
		{
			// Picks the closest live general in FindGeneralList that has no hostTarget, by 2D
			// distance. The 999999 starting bound excludes anything farther, and ties keep the
			// earlier entry.
			BattleUnit nearbyGeneral = null;

			double dis = 999999;
			foreach(BattleUnit unit in FindGeneralList)
			{
				if (unit != null)
				{
					if (unit.Dead)
						continue;
					if (unit.hostTarget == null)
					{
						double tempDis = NkArithmeticD.Distance2DFromVec3(unit.CenterPos, this.CenterPos);
						if (dis > tempDis)
						{
							dis = tempDis;
							nearbyGeneral = unit;
						}
					}

				}
			}

			return nearbyGeneral;
		}

		private void decide_follower(List<BattleUnit> allunit, ref Dictionary<int, int> decide_kind, Dictionary<int, double> rate, int max_followers_capacity)
		{
			// Splits max_followers_capacity among the kinds present in allunit, counting one slot
			// per unit, and only counts kinds with a nonzero entry in rate. Each pass reshares the
			// remaining slots by rate among kinds still available and clamps each share to the
			// units left of that kind. It adds the result to decide_kind, which is not cleared
			// first. The loop ends when no kinds remain, when fewer than one slot remains, or
			// after 100 passes, where it logs the remaining state.
			local_allunit_kind.Clear();
			local_unitinfo.Clear();
			//1. 준비
			//	-들어있는 유닛 종류 구하기, 각 종류의 유닛 수 구하기, 각 종류의 유닛 정보 구하기
			foreach (var allk in allunit)
			{
				if (!rate.ContainsKey(allk.kind))
					continue;

				//비율 확률이 0인것 하지 못 하게 함
				if (rate[allk.kind] == 0)
					continue;

				if (!local_allunit_kind.ContainsKey(allk.kind))
				{
					local_allunit_kind.Add(allk.kind, 0);
					local_unitinfo.Add(allk.kind, allk.unitInfo);
				}
				local_allunit_kind[allk.kind]++;
			}

			//	-남은 공간
			int remain_follower = max_followers_capacity;
			int safeLoop = 0;

			//2. 수행
			while (true)
			{
				// 무한 루프 방지 (공간타입이 팔로워즈 초과시 AI를 멈추게 하면 이곳에 무한후프 발생 )
				safeLoop++;
				if (safeLoop > 100)
				{
					foreach (var data in local_allunit_kind)
					{
						MPLOG.LogError(" allunit : Kind {0}, Count {1}, rate {2}, space {3}, remain_follower {4}", data.Key, data.Value, rate[data.Key], local_unitinfo[data.Key].Space, remain_follower);
					}

					break;
				}

				if (local_allunit_kind.Count > 0)
				{
					//필드에 있는 유닛들 종류별 정보를 temp rate로 삽입(종류는 key로)
					//만약 인구수가 부족하거나 뽑을수 있는 횟수가 부족하다면 지움
					local_temp_rate.Clear();


					foreach (var data in rate)
					{
						int key = data.Key;
						double value = data.Value;

						if (false == local_allunit_kind.ContainsKey(key))
							continue;

						if (remain_follower >= 1)
						{
							local_temp_rate.Add(key, value);
						}
					}

					if (local_temp_rate.Count > 0)
					{
						//3. 각 종류별 비율 재계산
						double total_rate = 0;
						foreach (double r in local_temp_rate.Values)
						{
							total_rate += r;
						}

						local_rate_unit_num.Clear();

						//local_temp_rate 에 넣어놨던 유닛의 정보를 보충
						double org_damn_rate = total_rate;
						double org_remain_follower = remain_follower;

						foreach (var data in local_temp_rate)
						{
							int kind = data.Key;
							double rate_num = data.Value;
							
							// Shares are handed out in order from the shrinking remainder. With 10
							// slots and rates A=1 and B=3, A gets (int)(10×1/4)=2, leaving 8 slots
							// and rate 3, so B gets (int)(8×3/3)=8. Dividing by the remaining rate
							// lets the last kind take what earlier truncation left.
							int rate_num_1 = (int)(org_remain_follower * rate_num / org_damn_rate);
							int num_1 = rate_num_1 / 1;
							
							//연산 후. remain , total_rate 변수 조정
							org_damn_rate -= rate_num;

							if (num_1 <= 0)
								continue;

							org_remain_follower -= rate_num_1;
							local_rate_unit_num.Add(kind, num_1);
						}

						foreach (var data in local_rate_unit_num)
						{
							int kind = data.Key;
							int count = data.Value;

							// Shares are clamped to the units actually left. If only 1 A remains,
							// A gains 1, remain_follower drops to 1, and the next pass gives that
							// slot to B. Kinds that run out are removed so later passes ignore
							// them.
							int add_value = local_allunit_kind[kind] >= count ? count : local_allunit_kind[kind];

							local_allunit_kind[kind] -= add_value;
							remain_follower -= add_value;

							if (local_allunit_kind[kind] <= 0)
								local_allunit_kind.Remove(kind);

							if (!decide_kind.ContainsKey(kind))
								decide_kind.Add(kind, 0);

							decide_kind[kind] += add_value;
						}

						//1.3 디버그
						int totalcapa = 0;
						// decide_kind may already hold counts from before the call, so this total
						// includes them.
						foreach (var data in decide_kind)
						{
							totalcapa += data.Value;
						}
						if (totalcapa > max_followers_capacity)
						{
							MPLOG.LogError("ERROR!!! 홍길동씨에게 제보!! totalcapa {0}, max_followers_capacity {1}", totalcapa, max_followers_capacity);
						}
					}
						//한바퀴 돌렸는데 decide 에 첫번째 레진 적을 못 넣였다면 자원 부족
						//오토 프로덕션에서 이 케이스에 대해 panic 을 그만두도록 한다.
						//원래 답은 끝나는 조건이 while 에 있지만, 너무 많은 수정은 스폐셜 유닛 다루던 사람들을 배반하는 행동일 것 같다.
						else
					{
						//이미 공간을 다 채웠든 뭐든 그만하는게 낫다!?
						break;
					}
				}
				else
				{
					//1.3 디버그
					if (local_allunit_kind.Count < 0)
					{
						MPLOG.LogError("allunit_kind.Count {0}", local_allunit_kind.Count);
					}
					break;
				}
			}
		}

		/// <summary>
		/// True when this unit is a general and at least one kind in the owner's
		/// GeneralUnit_Probability entry for it has a positive rate. That kind must also pass
		/// IsUnit_UpgradeCheck and have its required building present. The loop checks every entry
		/// before returning.
		/// </summary>
		public bool isAutoMaker()
		{
			//1. 장군인지
			if (GameDef.IsGeneral(this.kind) == false)
				return false;

			//2. 생산 할 수 있는 것인지
			bool RV = false;

			foreach (var PossibleList in curPlayer.GeneralUnit_Probability[this.kind])
			{
				int pKind = PossibleList.Key;
				double pRate = PossibleList.Value;
				
				NrPvPMakeUnitInfo MInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(pKind, battleRoom.Type);

				// 비율 없으
				if (pRate <= 0)
					continue;

				// 업그레이드 체크
				if (false == curPlayer.IsUnit_UpgradeCheck(pKind))
					continue;
				
				// 건설 체크
				if (false == curPlayer.IsExistencebuilding(MInfo.requireBuildingKind))
					continue;
				
				RV = true;
			}
			return RV;
		}
	}
}
