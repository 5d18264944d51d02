/*
 * Runs one unit's special ability in the battle simulator. It loads the ability's row from the
 * magic table and keeps its cooldown as the battle-clock time of last use. Casting takes two
 * steps. UsePassiveMagic (automatic: passive abilities, or active ones for CPU players) or
 * UseActiveMagic (a player order with a point and a unit) checks readiness, stores the resolve
 * time in magicKeyTime, picks targetPos and raises castingMotion and castingMagic. On each call,
 * MagicActionCheck compares the clock to magicKeyTime, plays the skill motion and then runs the
 * MagicAction delegate that MagicSetting chose from the row's MAGIC_ACTION string; most actions
 * spawn bullets through owner.bulletMgr. The static IsMagicTarget and ActiveMagicTarget apply the
 * row's team, shape and selector filters to units being hit.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using NavMeshPlus.Plugin;
using UnityEngine;

namespace Simulator
{
	public class BattleMagicObj
	{
		/// <summary>
		/// Signature of the per-kind action run when a cast resolves. A true result lets
		/// MagicActionCheck apply the row's CHANGE_MAGIC swap.
		/// </summary>
		private delegate bool MAGIC_ACTION();

		/// <summary>
		/// Extra gate installed by SetMagicCpuFunc. When it returns false, UsePassiveMagic gives up
		/// this attempt without touching the cooldown.
		/// </summary>
		public delegate bool CPU_MAGIC_CHECK(BattleUnit _unit);

		/// <summary>
		/// When false, UsePassiveMagic does nothing and UseActiveMagic returns MISS.
		/// </summary>
		private bool enable = true;

		/// <summary>
		/// Kind to restore after a CHANGE_MAGIC swap; -1 means no restore is pending. It is paired
		/// with backupTime.
		/// </summary>
		private int backupKind = -1;

		/// <summary>
		/// RTS-only latch for CheckCoolTime. The "cooldown finished" UI effects fire when it flips
		/// to true, not on every call while the ability stays ready.
		/// </summary>
		private bool checkCoolTimeMagic = true;

		private BattleUnit owner;

		private BattleUnit target;

		/// <summary>
		/// World point the current cast aims at. Vector3d.zero is treated as "no point" by
		/// MagicActionCheck, and GetTarget resets it to zero.
		/// </summary>
		private Vector3d targetPos = Vector3d.zero;

		public int magicKind;

		/// <summary>
		/// UsePassiveMagic fires only while this is true; nothing in this class sets it.
		/// </summary>
		public bool searchTarget;

		public NrMagicInfo magicInfo;

		/// <summary>
		/// Battle time after which backupKind is restored; set to -1 once the restore has run.
		/// </summary>
		private double backupTime;

		/// <summary>
		/// Subtracted from the remaining cooldown in UsePassiveMagic's readiness test. It is set to
		/// reuse/5 after a failed success roll or 0.5 when no target is found, and cleared once the
		/// test passes.
		/// </summary>
		private double subCheckTime;

		/// <summary>
		/// Battle time of the last use, read and written through Time_UseMagic. Remaining cooldown
		/// is Time_UseMagic + GetReuseTime() - ElapsedTime, so -9999999 means ready at once.
		/// </summary>
		private AC.ACDouble time_usemagic;

		/// <summary>
		/// Absolute battle time at which the pending cast resolves; 0 while no cast is pending.
		/// </summary>
		private double magicKeyTime;

		/// <summary>
		/// True from cast start until MagicActionCheck runs the action at magicKeyTime.
		/// </summary>
		private bool castingMagic;

		/// <summary>
		/// True from cast start until the motion point, MAGIC_TIME seconds before magicKeyTime.
		/// </summary>
		private bool castingMotion;

		private MAGIC_ACTION MagicAction;

		/// <summary>
		/// While true, UsePassiveMagic skips this ability. UseActiveMagic clears it.
		/// </summary>
		public bool checkActiveMagic;

		private CPU_MAGIC_CHECK cpuMagicCheck;

		public BattleMagicObj(BattleUnit _owner, int _magickind)
		{
			time_usemagic = new AC.ACDouble(0.0, AC.Instance.NewKey);
			owner = _owner;
			magicKind = _magickind;
			magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(_magickind, _owner.BattleRoom.Type);
			if (magicInfo == null)
			{
				MPLOG.LogServerError(string.Format("magicinfo is null. kind:{0}", _magickind));
			}
			else
			{
				MagicSetting();
			}
		}

		public BattleUnit Owner => owner;

		public double Time_UseMagic
		{
			get
			{
				return time_usemagic.value;
			}
			private set
			{
				time_usemagic.value = value;
			}
		}

		public double MagicKeyTime
		{
			get
			{
				return magicKeyTime;
			}
			set
			{
				magicKeyTime = value;
			}
		}

		public bool UseMagic
		{
			get
			{
				return castingMagic;
			}
			set
			{
				castingMagic = value;
			}
		}

		public NrMagicInfo GetMagicInfo()
		{
			return magicInfo;
		}

		public void SetMagicCpuFunc(CPU_MAGIC_CHECK checkFunc)
		{
			cpuMagicCheck = checkFunc;
		}

		/// <summary>
		/// Rewinds the last-use time so the remaining cooldown equals setCoolTimeValue plus
		/// ReduceCoolTime. Example: REUSETIME 10, ReduceCoolTime 2 (owner alive) gives GetReuseTime
		/// 8. With setCoolTimeValue 5, Time_UseMagic = E - 8 + 5 + 2 = E - 1, so 7 s remain.
		/// </summary>
		public void SetMagicCoolTime(double setCoolTimeValue)
		{
			Time_UseMagic = owner.BattleRoom.ElapsedTime - GetReuseTime() + setCoolTimeValue + owner.ReduceCoolTime;
		}

		/// <summary>
		/// Moves the last-use time later by a fraction of the reuse time, which lengthens the
		/// remaining cooldown. Example: reuse 8 and 0.25 add 2 s. Nothing clamps the result, so the
		/// remaining time can exceed a full reuse.
		/// </summary>
		public void SubtractMagicCoolTimePer(double setCoolTimeValue)
		{
			double num = GetReuseTime() * setCoolTimeValue;
			Time_UseMagic += num;
		}

		/// <summary>
		/// First clamps a future last-use time to now, then moves it earlier by the fraction, which
		/// shortens the remaining cooldown. Example: reuse 8, 6 s left, value 0.5: the remaining
		/// time becomes 8 - 4 = 4 after the clamp, since the clamp itself resets the remaining time
		/// to a full 8.
		/// </summary>
		public void AddMagicCoolTimePer(double setCoolTimeValue)
		{
			double num = GetReuseTime() * setCoolTimeValue;
			if (Time_UseMagic > owner.BattleRoom.ElapsedTime)
			{
				Time_UseMagic = owner.BattleRoom.ElapsedTime;
			}
			Time_UseMagic -= num;
		}

		/// <summary>
		/// Remaining cooldown becomes reuse × (1 - value). Example: reuse 8 and 0.25 leave 6 s; a
		/// value of 1 makes the ability ready at once.
		/// </summary>
		public void SetMagicCoolTimePer(double setCoolTimeValue)
		{
			double num = GetReuseTime() * setCoolTimeValue;
			Time_UseMagic = owner.BattleRoom.ElapsedTime - num;
		}

		/// <summary>
		/// Table reuse time minus the owner's ReduceCoolTime, applied only while the owner is
		/// alive. The result can be zero or negative.
		/// </summary>
		public double GetReuseTime()
		{
			double num = magicInfo.REUSETIME;
			if (GameDef.IsTargetLive(owner))
			{
				num -= owner.ReduceCoolTime;
			}
			return num;
		}

		public double GetMagicCoolTime()
		{
			// Negative reuse time: returns 0 when owner.extraValue > 0, otherwise the negative
			// reuse time itself.
			if (GetReuseTime() < 0.0)
			{
				return (owner.extraValue > 0) ? 0.0 : GetReuseTime();
			}
			// Seconds left until ready, clamped at 0.
			double num = Time_UseMagic + GetReuseTime() - owner.BattleRoom.ElapsedTime;
			if (num < 0.0)
			{
				num = 0.0;
			}
			return num;
		}

		/// <summary>
		/// Remaining cooldown as a fraction of the reuse time, rounded by SyncData.Round3. It is 1
		/// just after use and 0 when ready.
		/// </summary>
		public double GetMagicCoolTimePercent()
		{
			return SyncData.Round3(GetMagicCoolTime() / GetReuseTime());
		}

		/// <summary>
		/// Absolute resolve time. Example: now 30, CASTING_TIME 1.5, MAGIC_TIME 0.5, ReduceCastTime
		/// 0.5 gives 31.5.
		/// </summary>
		private double GetCastTime()
		{
			return owner.BattleRoom.ElapsedTime + (double)magicInfo.CASTING_TIME + (double)magicInfo.MAGIC_TIME - owner.ReduceCastTime;
		}

		public void SetMagicEnable(bool _enable)
		{
			enable = _enable;
		}

		/// <summary>
		/// Only acts in RTS battles and compares against ELAPSEDTIME. The latch is cleared while a
		/// cooldown runs and set again once it has passed; that rising edge plays the two
		/// cooldown-square UI effects, but only for ACTIVE abilities.
		/// </summary>
		public void CheckCoolTime()
		{
			if (owner.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if (!checkCoolTimeMagic)
				{
					if (Time_UseMagic + GetReuseTime() < (double)owner.BattleRoom.ELAPSEDTIME)
					{
						checkCoolTimeMagic = true;
						if (magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.ACTIVE)
						{
							owner.BattleRoom.simBattleViewer.MakeSideUIEffect("interface/eff_ui_cooldownsquare", 0f, 5f, 0.67f, owner.Kind, owner.ID, owner.UID);
							owner.BattleRoom.simBattleViewer.MakeMagicUIEffect("interface/eff_ui_cooldownsquare", 0f, 5f, 1f, owner.ID, owner.UID);
						}
					}
				}
				else if (Time_UseMagic + GetReuseTime() > (double)owner.BattleRoom.ELAPSEDTIME)
				{
					checkCoolTimeMagic = false;
				}
			}
		}

		/// <summary>
		/// Advances a pending cast. Order inside a call: cancel on the owner's death, restore a
		/// swapped-out kind, enter the motion phase, update the casting gauge, and finally resolve
		/// the action once magicKeyTime has passed.
		/// </summary>
		public void MagicActionCheck()
		{
			if (MagicAction == null)
			{
				return;
			}
			// A dead owner drops any pending cast without running its action or starting a swap.
			if (GameDef.IsTargetDead(Owner))
			{
				if (castingMotion || castingMagic)
				{
					castingMotion = false;
					castingMagic = false;
					magicKeyTime = 0.0;
				}
				return;
			}
			// Restores the original ability once backupTime has passed. Stamping last-use to now
			// gives the restored ability a full cooldown.
			if (backupKind >= 0 && backupTime > 0.0 && backupTime < owner.BattleRoom.ElapsedTime)
			{
				magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(backupKind, Owner.BattleRoom.Type);
				backupKind = -1;
				backupTime = -1.0;
				Owner.simViewer.InvalidateMagicInfo(owner.UID);
				Time_UseMagic = owner.BattleRoom.ElapsedTime;
			}
			// Motion phase starts MAGIC_TIME before resolve. Example: magicKeyTime 31.5 and
			// MAGIC_TIME 0.5 trigger after 31.0. castingMotion is cleared so this runs once per
			// cast.
			if (castingMotion && magicKeyTime > 0.0 && magicKeyTime - (double)magicInfo.MAGIC_TIME < owner.BattleRoom.ElapsedTime)
			{
				castingMotion = false;
				if (magicInfo.UNCANCEL)
				{
					// UNCANCEL abilities mark the owner until now + SKILL_TIME.
					Owner.MagicUnCancelTime = owner.BattleRoom.ElapsedTime + (double)magicInfo.SKILL_TIME;
				}
				// A point off the navigation grid is pulled to the nearest edge cell. Each grid
				// coordinate is clamped to [0, size-1]; for example, with size 128, x = 140
				// becomes 127 and y = -3 becomes 0. The clamped cell is then converted back to a
				// world position.
				GridCell cell = owner.agent.navService.GetCell(targetPos);
				if (cell == null)
				{
					owner.agent.navService.GetGridCoord(targetPos, out var gridCoord);
					int num = owner.agent.navService.GetSize() - 1;
					if (gridCoord.x >= num)
					{
						gridCoord.x = (short)num;
					}
					if (gridCoord.x < 0)
					{
						gridCoord.x = 0;
					}
					if (gridCoord.y >= num)
					{
						gridCoord.y = (short)num;
					}
					if (gridCoord.y < 0)
					{
						gridCoord.y = 0;
					}
					targetPos = owner.agent.navService.GetWorldPosition(gridCoord);
				}
				// Point for the skill motion: targetPos when set, else the target unit's center,
				// else the owner's own center. Casts with CASTING_TIME 0 skip the motion call.
				Vector3d centerPos = owner.CenterPos;
				if (targetPos != Vector3d.zero)
				{
					centerPos = targetPos;
				}
				else if (target != null)
				{
					centerPos = target.CenterPos;
				}
				if (magicInfo.CASTING_TIME > 0f)
				{
					owner.simViewer.GeneralUseSkill(GameDef.eMAGIC_RESULT.SUCCESS, centerPos, magicInfo.SKILL_MOTION);
				}
			}
			if (castingMagic && magicKeyTime > (double)owner.BattleRoom.ElapsedTime && magicInfo.CASTING_GAUGE > 0)
			{
				// Gauge fill is 1 - remaining/(CASTING_TIME + MAGIC_TIME). Example: a 2 s total
				// with 0.5 s left shows 0.75. ReduceCastTime shortens magicKeyTime, so the gauge
				// then starts above 0.
				double num2 = 1.0 - SyncData.Round3((magicKeyTime - (double)owner.BattleRoom.ElapsedTime) / (double)(magicInfo.CASTING_TIME + magicInfo.MAGIC_TIME));
				owner.simViewer.ShowGauge(true, (float)num2, 1f, magicInfo.CASTING_GAUGE);
			}
			// Everything below runs only once the clock is past magicKeyTime for a live cast.
			if (!(castingMagic && magicKeyTime > 0.0 && magicKeyTime < (double)owner.BattleRoom.ElapsedTime))
			{
				return;
			}
			if (magicInfo.CASTING_GAUGE > 0)
			{
				owner.simViewer.ShowGauge(false, 1f, 1f, magicInfo.CASTING_GAUGE);
			}
			// Cast state is cleared before the action runs.
			castingMagic = false;
			magicKeyTime = 0.0;
			// Human players lose their targetingPosition here; CPU players keep theirs.
			// Owner.targetPos is cleared in both cases.
			if (!Owner.CurPlayer.cpuMode)
			{
				Owner.targetingPosition = Vector3d.zero;
			}
			Owner.targetPos = Vector3d.zero;
			// Same edge clamp as above, applied again before the action reads targetPos.
			GridCell cell2 = owner.agent.navService.GetCell(targetPos);
			if (cell2 == null)
			{
				owner.agent.navService.GetGridCoord(targetPos, out var gridCoord2);
				int num3 = owner.agent.navService.GetSize() - 1;
				if (gridCoord2.x >= num3)
				{
					gridCoord2.x = (short)num3;
				}
				if (gridCoord2.x < 0)
				{
					gridCoord2.x = 0;
				}
				if (gridCoord2.y >= num3)
				{
					gridCoord2.y = (short)num3;
				}
				if (gridCoord2.y < 0)
				{
					gridCoord2.y = 0;
				}
				targetPos = owner.agent.navService.GetWorldPosition(gridCoord2);
			}
			// "NONE" in MAGIC_SOUND means no resolve sound.
			if (magicInfo.MAGIC_SOUND != "NONE")
			{
				owner.simViewer.PlayAudio(false, magicInfo.MAGIC_SOUND);
			}
			bool flag = MagicAction();
			// A swap happens only when the action returned true and CHANGE_MAGIC names a kind. A
			// non-negative CHANGE_MAGIC_BACK schedules the return to the current kind that many
			// seconds from now. MagicChange then resets Time_UseMagic through MagicSetting from
			// the new row's PRE_REUSETIME.
			if (flag && magicInfo.CHANGE_MAGIC >= 0)
			{
				if (magicInfo.CHANGE_MAGIC_BACK >= 0f)
				{
					backupKind = magicInfo.MAGICKIND;
					backupTime = owner.BattleRoom.ElapsedTime + (double)magicInfo.CHANGE_MAGIC_BACK;
				}
				Time_UseMagic = -9999999.0;
				MagicChange(magicInfo.CHANGE_MAGIC);
			}
			// Reported for every resolved cast, whether or not the action succeeded.
			owner.simViewer.SetEventUnitSkillUse(owner.UID, owner.Kind);
		}

		/// <summary>
		/// Loads the new row, rebinds MagicAction and resets the cooldown from that row through
		/// MagicSetting, then refreshes the views that show this unit's ability.
		/// </summary>
		public void MagicChange(int magicKind)
		{
			magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, Owner.BattleRoom.Type);
			MagicSetting();
			Owner.simViewer.InvalidateMagicInfo(owner.UID);
			Owner.Update_All_Select_UI(owner.UID);
		}

		/// <summary>
		/// Automatic casting path. PASSIVE abilities always use it; ACTIVE ones use it only for
		/// CPU-mode players. It returns silently unless the ability is idle, enabled and not held
		/// by checkActiveMagic.
		/// </summary>
		public void UsePassiveMagic()
		{
			if (MagicAction == null || !enable || checkActiveMagic || UseMagic)
			{
				return;
			}
			if (magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.PASSIVE || (owner.CurPlayer.cpuMode && magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.ACTIVE))
			{
				if (owner.CurPlayer.dbgNonMagic)
				{
					return;
				}
				if (magicInfo.TARGET_TEAM == NrMagicInfo.eTargetType.NONE)
				{
					return;
				}
				// A true entry for this kind in enable_magicKind blocks the ability; a missing or
				// false entry allows it.
				if (owner.CurPlayer.enable_magicKind.ContainsKey(magicInfo.MAGICKIND) && owner.CurPlayer.enable_magicKind[magicInfo.MAGICKIND])
				{
					return;
				}
				// Ready when remaining cooldown minus subCheckTime is at most 1e-6; the small
				// tolerance absorbs floating-point noise around zero. searchTarget must also be
				// true.
				double num = Time_UseMagic + GetReuseTime() - owner.BattleRoom.ElapsedTime - subCheckTime;
				if (!searchTarget || !(num <= 1E-06))
				{
					return;
				}
				subCheckTime = 0.0;
				if (cpuMagicCheck != null && !cpuMagicCheck(Owner))
				{
					return;
				}
				MapCell curCell = owner.GetCurCell();
				MapCell cell = owner.BattleRoom.cellManager.GetCell(targetPos);
				if (magicInfo.NON_SKILL_FLOOR)
				{
					if (curCell == null || cell == null)
					{
						return;
					}
					if (curCell.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR) || cell.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR))
					{
						return;
					}
				}
				// A roll above SUCCESSRATE fails. The last-use time is rewound by exactly one
				// reuse, so the cooldown reads zero and the next call can try again. Example:
				// SUCCESSRATE 30 fails on rolls from 31 upward.
				int num2 = owner.BattleRoom.simRandom.Range(0, 100);
				if (num2 > magicInfo.SUCCESSRATE)
				{
					Time_UseMagic = owner.BattleRoom.ElapsedTime - GetReuseTime();
					subCheckTime = GetReuseTime() / 5.0;
					return;
				}
				// With no qualifying target the cooldown is likewise zeroed and subCheckTime is
				// set to 0.5.
				target = GetTarget();
				if (target == null)
				{
					Time_UseMagic = owner.BattleRoom.ElapsedTime - GetReuseTime();
					subCheckTime = 0.5;
					return;
				}
				// Siege battles refuse casts whose line from the owner to the target center (or
				// targetPos for a dead target) crosses a wall. Last-use becomes E - reuse + 0.5,
				// so a retry is possible after 0.5 s.
				if (owner.BattleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
				{
					Vector3d to = targetPos;
					if (GameDef.IsTargetLive(target))
					{
						to = target.CenterPos;
					}
					if (owner.CheckLineInWall(owner.Pos, to))
					{
						Time_UseMagic = owner.BattleRoom.ElapsedTime - GetReuseTime() + 0.5;
						return;
					}
				}
				// When CHECK_AREA is set, a weighted cell on the line from the owner's center to
				// the target delays the next try by 1 s.
				if (magicInfo.CHECK_AREA > 0)
				{
					Vector3d to2 = targetPos;
					if (GameDef.IsTargetLive(target))
					{
						to2 = target.CenterPos;
					}
					if (owner.CheckLineInWeight(owner.CenterPos, to2))
					{
						Time_UseMagic = owner.BattleRoom.ElapsedTime - GetReuseTime() + 1.0;
						return;
					}
				}
				// Abilities that swap into another kind do not start their own cooldown here;
				// MagicSetting sets it for the new kind.
				if (magicInfo.CHANGE_MAGIC < 0)
				{
					Time_UseMagic = owner.BattleRoom.ElapsedTime;
				}
				magicKeyTime = GetCastTime();
				// Aim point by shape. CIRCLE and TARGET aim at the target's center. SECTOR and
				// STRAIGHT aim TARGET_AREA along the owner-to-target direction; example: owner
				// (0,0,0), target (6,0,8), TARGET_AREA 5 gives (3,0,4). SELF aims at the owner.
				// STAND_CIRCLE aims MAGIC_RANGE - 0.5 toward the target. Other shapes keep the
				// zero set by GetTarget.
				if (magicInfo.USETYPE == NrMagicInfo.eUseType.CIRCLE || magicInfo.USETYPE == NrMagicInfo.eUseType.TARGET)
				{
					targetPos = target.CenterPos;
				}
				else if (magicInfo.USETYPE == NrMagicInfo.eUseType.SECTOR || magicInfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT)
				{
					targetPos = (target.CenterPos - owner.CenterPos).normalized * magicInfo.TARGET_AREA + owner.CenterPos;
				}
				else if (magicInfo.USETYPE == NrMagicInfo.eUseType.SELF)
				{
					targetPos = owner.CenterPos;
				}
				else if (magicInfo.USETYPE == NrMagicInfo.eUseType.STAND_CIRCLE)
				{
					targetPos = (target.CenterPos - owner.CenterPos).normalized * (double)(magicInfo.MAGIC_RANGE - 0.5f) + owner.CenterPos;
				}
				// Only casts with a casting time halt the owner; instant ones keep it moving.
				if (magicInfo.CASTING_TIME > 0f)
				{
					owner.Stop();
					owner.ResetCallSoldier();
				}
				owner.lastTargetingPosition = Vector3d.zero;
				CastingEffect();
				// Stamps the target with this marking value until now + KEEPTIME. SelectUnit and
				// IsMagicTarget skip units with an unexpired mark of the same value, so one unit
				// is not picked again while the mark lasts.
				if (magicInfo.MARKING_VALUE >= 0)
				{
					if (!target.marking.ContainsKey(magicInfo.MARKING_VALUE))
					{
						target.marking.Add(magicInfo.MARKING_VALUE, target.BattleRoom.ElapsedTime + (double)magicInfo.KEEPTIME);
					}
					else
					{
						target.marking[magicInfo.MARKING_VALUE] = target.BattleRoom.ElapsedTime + (double)magicInfo.KEEPTIME;
					}
				}
				// From here MagicActionCheck drives the cast to completion.
				castingMotion = true;
				castingMagic = true;
			}
		}

		/// <summary>
		/// Player-ordered cast. It returns MISS when disabled, passive or blocked by
		/// enable_magicKind, COOLTIME while cooldown remains, and otherwise SUCCESS after starting
		/// the cast. Unlike the automatic path, there is no success roll or line check, and the
		/// owner is always stopped.
		/// </summary>
		public GameDef.eMAGIC_RESULT UseActiveMagic(Vector2d magicPos, BattleUnit targetUnit)
		{
			if (!enable)
			{
				return GameDef.eMAGIC_RESULT.MISS;
			}
			// Cleared before any check, so the hold on UsePassiveMagic ends even when this call
			// returns MISS or COOLTIME.
			checkActiveMagic = false;
			if (magicInfo.MAGIC_TYPE == NrMagicInfo.eMagicType.PASSIVE)
			{
				return GameDef.eMAGIC_RESULT.MISS;
			}
			if (owner.CurPlayer.enable_magicKind.ContainsKey(magicInfo.MAGICKIND) && owner.CurPlayer.enable_magicKind[magicInfo.MAGICKIND])
			{
				return GameDef.eMAGIC_RESULT.MISS;
			}
			if (Time_UseMagic + GetReuseTime() > owner.BattleRoom.ElapsedTime)
			{
				return GameDef.eMAGIC_RESULT.COOLTIME;
			}
			if (magicInfo.CHANGE_MAGIC < 0)
			{
				Time_UseMagic = owner.BattleRoom.ElapsedTime;
			}
			magicKeyTime = GetCastTime();
			if (magicInfo.USETYPE == NrMagicInfo.eUseType.CIRCLE || magicInfo.USETYPE == NrMagicInfo.eUseType.TARGET || magicInfo.USETYPE == NrMagicInfo.eUseType.STAND_CIRCLE)
			{
				// The 2D order point maps to world x and z with y 0; CastingEffect later fills the
				// ground height for the target effect.
				targetPos = new Vector3d(magicPos.x, 0.0, magicPos.y);
			}
			else if (magicInfo.USETYPE == NrMagicInfo.eUseType.SELF)
			{
				targetPos = Owner.CenterPos;
			}
			else if (magicInfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT || magicInfo.USETYPE == NrMagicInfo.eUseType.SECTOR)
			{
				targetPos = new Vector3d(magicPos.x, 0.0, magicPos.y);
				// The clicked point only gives a direction; the aim point is fixed at TARGET_AREA
				// from the owner. Example: owner at the origin, click (3,4), TARGET_AREA 10 gives
				// (6,0,8).
				targetPos = (targetPos - Owner.CenterPos).normalized * magicInfo.TARGET_AREA + Owner.CenterPos;
			}
			target = targetUnit;
			Owner.UseMagicNonAttack = false;
			owner.Stop();
			owner.ResetCallSoldier();
			owner.lastTargetingPosition = Vector3d.zero;
			CastingEffect();
			// Extra skill-use line for the frame hash log, written only when that logger is
			// active.
			if (owner.BattleRoom.simulator.FrameHashLogger.active)
			{
				string tempText = $"[SKILL: {owner.CurPlayer.NickName}{owner.ID}.{owner.Info.Name} > {magicInfo.MAGIC_NAME}]";
				owner.BattleRoom.simulator.FrameHashLogger.Log(owner.BattleRoom.SIMFRAME, owner.BattleRoom.ELAPSEDTIME, tempText);
			}
			castingMotion = true;
			castingMagic = true;
			return GameDef.eMAGIC_RESULT.SUCCESS;
		}

		/// <summary>
		/// Starts the visible and audible cast. CastTime is set to now + CASTING_TIME + SKILL_TIME
		/// when that sum is positive, and the soldier cast effect always plays. Sounds, prefabs and
		/// the ground marker run only for abilities with a casting time; "NONE" or an empty name
		/// means no asset.
		/// </summary>
		private void CastingEffect()
		{
			if (magicInfo.CASTING_TIME + magicInfo.SKILL_TIME > 0f)
			{
				owner.CastTime = (double)(magicInfo.CASTING_TIME + magicInfo.SKILL_TIME) + owner.BattleRoom.ElapsedTime;
			}
			if (magicInfo.CASTING_TIME > 0f)
			{
				if (magicInfo.CASTING_SOUND != "NONE")
				{
					owner.simViewer.PlayAudio(false, magicInfo.CASTING_SOUND);
				}
				if (magicInfo.CASTING_EFFECT != string.Empty && magicInfo.CASTING_EFFECT != "NONE")
				{
					owner.simViewer.MakeInstantObject($"Prefabs/Effects/{magicInfo.CASTING_EFFECT}", Vector3d.down, 1f, (float)magicInfo.CASTING_TIME + (float)magicInfo.MAGIC_TIME, owner.ID);
				}
				if (magicInfo.CASTING_TARGET_EFFECT != string.Empty && magicInfo.CASTING_TARGET_EFFECT != "NONE")
				{
					// The ground marker defaults to a square of side 2 × TARGET_AREA around
					// targetPos. SECTOR uses TARGET_AREA and passes USETYPE_PARAM. STRAIGHT uses
					// width 2 × the parsed USETYPE_PARAM and length TARGET_AREA. TARGET passes the
					// unit id. SECTOR, SELF and STRAIGHT hand the viewer Vector3d.down in place of
					// a ground point.
					short targetUnitId = -1;
					Vector3d targetPos = this.targetPos;
					string usetypeParam = string.Empty;
					double num = magicInfo.TARGET_AREA * 2f;
					double num2 = magicInfo.TARGET_AREA * 2f;
					if (magicInfo.USETYPE == NrMagicInfo.eUseType.SECTOR)
					{
						num = magicInfo.TARGET_AREA;
						num2 = magicInfo.TARGET_AREA;
						targetPos = Vector3d.down;
						usetypeParam = magicInfo.USETYPE_PARAM;
					}
					else if (magicInfo.USETYPE == NrMagicInfo.eUseType.SELF)
					{
						targetPos = Vector3d.down;
					}
					else if (magicInfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT)
					{
						targetPos = Vector3d.down;
						// USETYPE_PARAM is parsed with the invariant culture, so "1.5" reads the
						// same on every locale; a non-numeric value makes double.Parse throw
						// FormatException.
						num = double.Parse(magicInfo.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) * 2.0;
						num2 = magicInfo.TARGET_AREA;
					}
					else if (magicInfo.USETYPE == NrMagicInfo.eUseType.TARGET && target != null)
					{
						targetUnitId = target.ID;
					}
					// Only real ground points get a nav-mesh height, and the height is also
					// written back into the field so the aim point keeps it.
					if (targetPos != Vector3d.down)
					{
						targetPos.y = owner.BattleRoom.NavService.GetHeight(targetPos);
						this.targetPos.y = targetPos.y;
					}
					double num3 = (double)magicInfo.CASTING_TIME + (double)magicInfo.MAGIC_TIME;
					// When IsT1OverT2(2.0, duration) holds, the marker is shown for 2 s instead of
					// the shorter cast-plus-magic total. The optional magic line lasts 0.5 s less
					// than the marker and takes the team's building color.
					if (SyncData.IsT1OverT2(2.0, num3))
					{
						num3 = 2.0;
					}
					owner.simViewer.ShowEffectLookAllyColor($"Prefabs/Effects/{magicInfo.CASTING_TARGET_EFFECT}", targetPos, this.targetPos, owner.TeamID, (float)num, (float)num2, (float)num3, targetUnitId, usetypeParam);
					NrColorInfo.tColorInfo color = NrTSingleton<TableColorInfo>.Instance.GetColor(TableColorInfo.eColorType.CT_BUILDING, owner.TeamID);
					Color _col = new Color(color.R, color.G, color.B, color.A);
					if (magicInfo.CASTING_MAGIC_LINE != "NONE" && magicInfo.CASTING_MAGIC_LINE != string.Empty)
					{
						owner.simViewer.MakeLineRenderer($"Prefabs/Effects/{magicInfo.CASTING_MAGIC_LINE}", Vector3d.down, this.targetPos, _col, (float)(num3 - 0.5), -1, targetUnitId);
					}
				}
				owner.simViewer.MagicCasting(targetPos, magicInfo.CASTING_MOTION);
			}
			owner.simViewer.PlaySoldierCastEffect();
		}

		/// <summary>
		/// Binds the row to this object. It copies MAGICKIND, sets the initial cooldown and selects
		/// MagicAction from MAGIC_ACTION. If magicInfo or owner is null, it logs and leaves
		/// everything unchanged.
		/// </summary>
		private void MagicSetting()
		{
			if (magicInfo == null)
			{
				MPLOG.LogError("magicInfo is NULL");
				return;
			}
			if (owner == null)
			{
				MPLOG.LogError("owner is NULL");
				return;
			}
			magicKind = magicInfo.MAGICKIND;
			// With PRE_REUSETIME > 0, last-use is E + PRE - reuse, so exactly PRE seconds remain.
			// Example: PRE 3 means ready 3 s after setup or a swap. Otherwise -9999999 makes the
			// ability ready at once.
			Time_UseMagic = ((!(magicInfo.PRE_REUSETIME > 0f)) ? (-9999999.0) : (owner.BattleRoom.ElapsedTime + (double)magicInfo.PRE_REUSETIME - GetReuseTime()));
			if (magicInfo.MAGIC_ACTION == "NONE")
			{
				MagicAction = Magic_None;
			}
			else if (magicInfo.MAGIC_ACTION == "NORMAL")
			{
				MagicAction = Magic_ActionNormal;
			}
			else if (magicInfo.MAGIC_ACTION == "TARGET")
			{
				MagicAction = Magic_ActionTarget;
			}
			else if (magicInfo.MAGIC_ACTION == "POISON")
			{
				MagicAction = Magic_Poison;
			}
			else if (magicInfo.MAGIC_ACTION == "PLUNDER")
			{
				MagicAction = Magic_Plunder;
			}
			else if (magicInfo.MAGIC_ACTION == "POWERUP")
			{
				MagicAction = Magic_PowerUp;
			}
			else if (magicInfo.MAGIC_ACTION == "DOHEAL")
			{
				MagicAction = Magic_DoHeal;
			}
			else if (magicInfo.MAGIC_ACTION == "DOSTUN")
			{
				MagicAction = Magic_DoStun;
			}
			else if (magicInfo.MAGIC_ACTION == "DODECEIVE")
			{
				MagicAction = Magic_DoDeceive;
			}
			else if (magicInfo.MAGIC_ACTION == "WARP")
			{
				MagicAction = Magic_Warp;
			}
			else if (magicInfo.MAGIC_ACTION == "SHUTTLE_ON")
			{
				MagicAction = Magic_Shuttle_On;
			}
			else if (magicInfo.MAGIC_ACTION == "SHUTTLE_OFF")
			{
				MagicAction = Magic_Shuttle_Off;
			}
			else if (magicInfo.MAGIC_ACTION == "SCOUT")
			{
				MagicAction = Magic_Scout;
			}
			else if (magicInfo.MAGIC_ACTION == "BOMBER")
			{
				MagicAction = Magic_Bomber;
			}
			else if (magicInfo.MAGIC_ACTION == "METEO")
			{
				MagicAction = Magic_Meteo;
			}
			else if (magicInfo.MAGIC_ACTION == "WINDKICK")
			{
				MagicAction = Magic_WindKick;
			}
			else if (magicInfo.MAGIC_ACTION == "WAVEATTACK")
			{
				MagicAction = Magic_WaveAttack;
			}
			else if (magicInfo.MAGIC_ACTION == "GREATHEAL")
			{
				MagicAction = Magic_GreatHeal;
			}
			else if (magicInfo.MAGIC_ACTION == "FURY")
			{
				MagicAction = Magic_Fury;
			}
			else if (magicInfo.MAGIC_ACTION == "IMMORTAL")
			{
				MagicAction = Magic_Immortal;
			}
			else if (magicInfo.MAGIC_ACTION == "RAGEAXE")
			{
				MagicAction = Magic_RageAxe;
			}
			else if (magicInfo.MAGIC_ACTION == "MONEYMANY")
			{
				MagicAction = Magic_MoneyMany;
			}
			else if (magicInfo.MAGIC_ACTION == "WINDSLASH")
			{
				MagicAction = Magic_WindSlash;
			}
			else if (magicInfo.MAGIC_ACTION == "CHARMSONG")
			{
				MagicAction = Magic_CharmSong;
			}
			else if (magicInfo.MAGIC_ACTION == "QUICKWALK")
			{
				MagicAction = Magic_QuickWalk;
			}
			else if (magicInfo.MAGIC_ACTION == "MARIONETTE")
			{
				MagicAction = Magic_Marionette;
			}
			else if (magicInfo.MAGIC_ACTION == "PUNISH")
			{
				MagicAction = Magic_Punish;
			}
			else if (magicInfo.MAGIC_ACTION == "ICENEEDLE")
			{
				MagicAction = Magic_IceNeedle;
			}
			else if (magicInfo.MAGIC_ACTION == "ADAMANT")
			{
				MagicAction = Magic_Adamant;
			}
			else if (magicInfo.MAGIC_ACTION == "ARROWSHOWER")
			{
				MagicAction = Magic_ArrowShower;
			}
			else if (magicInfo.MAGIC_ACTION == "HOLYPROTECT")
			{
				MagicAction = Magic_HolyProtect;
			}
			else if (magicInfo.MAGIC_ACTION == "WARHAMMER")
			{
				MagicAction = Magic_WarHammer;
			}
			else
			{
				MPLOG.LogError(string.Concat("마법 이펙트가 없습니다! kind : ", owner.Kind, " MagicName ", magicInfo.MAGIC_NAME, " EffectOption ", magicInfo.MAGIC_ACTION));
			}
		}

		/// <summary>
		/// Clears target and targetPos, then asks SelectTeam for candidates. A null list (SELF or
		/// any unmatched team type) returns the owner; an empty list returns null. Otherwise
		/// SelectUnit searches around the owner's center and may still return null. The caller
		/// stores the result.
		/// </summary>
		public BattleUnit GetTarget()
		{
			target = null;
			targetPos = Vector3d.zero;
			List<BattleUnit> unitList = null;
			BattleUnit markUnit = null;
			SelectTeam(ref unitList, magicInfo.TARGET_TEAM);
			if (unitList == null)
			{
				return owner;
			}
			if (unitList.Count == 0)
			{
				return null;
			}
			SelectUnit(unitList, ref markUnit, Owner.CenterPos);
			return markUnit;
		}

		/// <summary>
		/// Leaves unitList null for SELF and any unlisted type. The lists for OWNER, ENEMY, ALLY
		/// and ALL come from the battle room.
		/// </summary>
		private void SelectTeam(ref List<BattleUnit> unitList, NrMagicInfo.eTargetType type)
		{
			if (type == NrMagicInfo.eTargetType.SELF)
			{
				return;
			}
			if (type == NrMagicInfo.eTargetType.OWNER)
			{
				unitList = owner.BattleRoom.GetUserUnitList(owner.UID);
				return;
			}
			if (type == NrMagicInfo.eTargetType.ENEMY)
			{
				unitList = owner.BattleRoom.GetEnemyUnitList(owner.TeamID);
				return;
			}
			if (type == NrMagicInfo.eTargetType.ALLY)
			{
				unitList = owner.BattleRoom.GetTeamUnitList(owner.TeamID);
				return;
			}
			if (type == NrMagicInfo.eTargetType.ALL)
			{
				unitList = owner.BattleRoom.GetAllUnitList();
			}
		}

		/// <summary>
		/// 몬스터가 마법을 사용할 대상을 지정한다.
		/// </summary>
		/// <param name="unitList">타겟 정보가 리스트로</param>
		/// <param name="markUnit">선정된 타겟</param>
		private void SelectUnit(List<BattleUnit> unitList, ref BattleUnit markUnit, Vector3d _targetPos)
		{
			// Search radius is MAGIC_RANGE, unless MAGIC_RANGE is 0 or the search center is not
			// the owner; then it is TARGET_AREA + 0.5. When MAGIC_RANGE is 0 and the search is
			// centered on the owner, flag makes any found unit be replaced by the owner at the
			// end. Example: TARGET_AREA 3 finds units within 3.5 and casts on self.
			NrMagicInfo.eSelectTargetType[] selectTarget = magicInfo.SELECT_TARGETTYPE;
			int num = 0;
			int num2 = 0;
			double num3 = 0.0;
			bool flag = false;
			double num4 = magicInfo.MAGIC_RANGE;
			if (magicInfo.MAGIC_RANGE == 0f || _targetPos != Owner.CenterPos)
			{
				num4 = magicInfo.TARGET_AREA + 0.5f;
				if (_targetPos == Owner.CenterPos)
				{
					flag = true;
				}
			}
			for (num = 0; num < unitList.Count; num++)
			{
				// Dead, non-targetable, invincible, wrong-team, cloaked, out-of-radius and
				// still-marked units are dropped before the selectors run.
				if (GameDef.IsTargetDead(unitList[num]) || GameDef.IsNonTargetUnit(unitList[num].Kind) || unitList[num].invincible)
				{
					continue;
				}
				if (magicInfo.TARGET_TEAM == NrMagicInfo.eTargetType.OWNER && unitList[num].UID != owner.UID)
				{
					continue;
				}
				if (magicInfo.TARGET_TEAM == NrMagicInfo.eTargetType.ALLY && unitList[num].TeamID != owner.TeamID)
				{
					continue;
				}
				if (magicInfo.TARGET_TEAM == NrMagicInfo.eTargetType.ENEMY && unitList[num].TeamID == owner.TeamID)
				{
					continue;
				}
				if (unitList[num].Cloaking)
				{
					continue;
				}
				if (NkArithmeticD.Distance2DFromVec3(unitList[num].CenterPos, _targetPos) > num4)
				{
					continue;
				}
				if (magicInfo.MARKING_VALUE >= 0 && unitList[num].marking.ContainsKey(magicInfo.MARKING_VALUE) && unitList[num].marking[magicInfo.MARKING_VALUE] > unitList[num].BattleRoom.ElapsedTime)
				{
					continue;
				}
				// Walks SELECT_TARGETTYPE until a NONE entry. Leaving the loop early accepts the
				// unit; num2 reaching the array length rejects it, so a unit matching no entry is
				// rejected, while NONE as the first entry accepts everything.
				for (num2 = 0; num2 < selectTarget.Length; num2++)
				{
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.NONE)
					{
						break;
					}
					// A SELF entry seen for any unit other than the owner ends the whole search
					// with the owner chosen. For the owner itself it just moves to the next entry.
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.SELF)
					{
						if (unitList[num] == owner)
						{
							continue;
						}
						markUnit = owner;
						return;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_OWNER && unitList[num] == owner)
					{
						num2 = selectTarget.Length;
						break;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_SAME_KIND && unitList[num].Kind == owner.Kind)
					{
						num2 = selectTarget.Length;
						break;
					}
					// In RTS battles, rejects a unit whose Space would push the player's
					// Total_UnitSpace above MaxCapacity; otherwise the next entry is checked.
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_UNITSPACE)
					{
						if (owner.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && owner.CurPlayer.Total_UnitSpace + unitList[num].Info.Space > owner.CurPlayer.MaxCapacity)
						{
							num2 = selectTarget.Length;
							break;
						}
						continue;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.EXCLUDE_SPECIAL)
					{
						for (int i = 0; i < magicInfo.SELECT_EXCLUDE_TARGET.Count; i++)
						{
							if (unitList[num].Kind == magicInfo.SELECT_EXCLUDE_TARGET[i])
							{
								num2 = selectTarget.Length;
								break;
							}
						}
						if (num2 == selectTarget.Length)
						{
							break;
						}
						continue;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.GENERAL && unitList[num].UnitType == GameDef.eUnitType.General)
					{
						break;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.MECHANIC && unitList[num].UnitType == GameDef.eUnitType.Mechanic)
					{
						break;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.SOLDIER && unitList[num].UnitType == GameDef.eUnitType.Soldier)
					{
						break;
					}
					if (selectTarget[num2] == NrMagicInfo.eSelectTargetType.BUILDING && unitList[num].UnitType == GameDef.eUnitType.Building)
					{
						break;
					}
				}
				if (num2 >= selectTarget.Length)
				{
					continue;
				}
				// With option NONE, the last accepted unit in list order wins.
				if (magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.NONE)
				{
					markUnit = unitList[num];
				}
				else if (magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.HP_LOW)
				{
					// HP_LOW keeps only damaged units and prefers the lowest HP/MaxHP ratio. On
					// equal ratios the earlier unit stays.
					if (unitList[num].HP >= unitList[num].MaxHP)
					{
						continue;
					}
					if (markUnit == null)
					{
						markUnit = unitList[num];
					}
					else
					{
						if (markUnit.HP <= 0 || unitList[num].HP <= 0)
						{
							continue;
						}
						if ((double)markUnit.HP / (double)markUnit.MaxHP > (double)unitList[num].HP / (double)unitList[num].MaxHP)
						{
							markUnit = unitList[num];
						}
					}
				}
				else if (magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.HP_LOW90)
				{
					// HP_LOW90 keeps units below 90% of MaxHP, truncated to int. Example: MaxHP
					// 1000 gives a threshold of 900, so HP 899 qualifies and 900 does not.
					if (unitList[num].HP >= (int)((double)unitList[num].MaxHP * 0.9))
					{
						continue;
					}
					if (markUnit == null)
					{
						markUnit = unitList[num];
					}
					else
					{
						if (markUnit.HP <= 0 || unitList[num].HP <= 0)
						{
							continue;
						}
						if ((double)markUnit.HP / (double)markUnit.MaxHP > (double)unitList[num].HP / (double)unitList[num].MaxHP)
						{
							markUnit = unitList[num];
						}
					}
				}
				else if (magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.NEAR)
				{
					if (markUnit == null)
					{
						markUnit = unitList[num];
						num3 = NkArithmeticD.Distance2DFromVec3(owner.CenterPos, markUnit.CenterPos);
					}
					else
					{
						double num5 = NkArithmeticD.Distance2DFromVec3(owner.CenterPos, unitList[num].CenterPos);
						// NEAR replaces the mark when the stored distance is over the new one; FAR
						// below uses the reverse test.
						if (SyncData.IsT1OverT2(num3, num5))
						{
							markUnit = unitList[num];
							num3 = num5;
						}
					}
				}
				else if (magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.FAR)
				{
					if (markUnit == null)
					{
						markUnit = unitList[num];
						num3 = NkArithmeticD.Distance2DFromVec3(owner.CenterPos, markUnit.CenterPos);
					}
					else
					{
						double num6 = NkArithmeticD.Distance2DFromVec3(owner.CenterPos, unitList[num].CenterPos);
						if (SyncData.IsT1OverT2(num6, num3))
						{
							markUnit = unitList[num];
							num3 = num6;
						}
					}
				}
				else if (magicInfo.SELECT_TARGETOPTION == NrMagicInfo.eSelectTargetOption.MONK_ONLY)
				{
					// MONK_ONLY scores each unit. A unit with originUid equal to the owner's UID
					// (and not the owner) scores -distance - 100000. The owner, when damaged,
					// scores -distance - missing HP. Everything else scores 0. Starting from 0, a
					// unit replaces the mark when IsT1OverT2(best, score) holds, so lower wins: a
					// linked unit at 10 (-100010) beats one at 4 (-100004), and any linked unit
					// beats a damaged owner.
					double num7 = 0.0;
					if (unitList[num].originUid == owner.UID && unitList[num].UID != owner.UID)
					{
						num7 = num7 - NkArithmeticD.Distance2DFromVec3(owner.CenterPos, unitList[num].CenterPos) - 100000.0;
					}
					else if (unitList[num].UID == owner.UID && unitList[num].HP < unitList[num].MaxHP)
					{
						num7 -= NkArithmeticD.Distance2DFromVec3(owner.CenterPos, unitList[num].CenterPos);
						num7 -= (double)(unitList[num].MaxHP - unitList[num].HP);
					}
					if (num3 != num7 && SyncData.IsT1OverT2(num3, num7))
					{
						markUnit = unitList[num];
						num3 = num7;
					}
				}
			}
			if (flag && markUnit != null)
			{
				markUnit = owner;
			}
		}

		/// <summary>
		/// Static resolver that a hit action can use without this object. SELF abilities aim at the
		/// owner when it is alive. The active point is a live target's center, else targetPosition,
		/// and the general Action() runs once.
		/// </summary>
		public static BattleUnit ActiveMagicTarget(SimBattleRoom battleRoom, short ownerId, int ownerKind, long ownerUid, int ownerTeamId, Vector3d ownerCenterPos, BattleUnit target, Vector3d targetPosition, Vector3d dirPosition, BattleMagicAction hitAction, NrMagicInfo Info)
		{
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.SELF)
			{
				BattleUnit unit = battleRoom.GetUnit(ownerId);
				if (GameDef.IsTargetLive(unit))
				{
					target = unit;
				}
			}
			if (GameDef.IsTargetLive(target))
			{
				hitAction.SetActivePos(target.CenterPos);
			}
			else
			{
				hitAction.SetActivePos(targetPosition);
			}
			hitAction.SetDirPos(dirPosition);
			hitAction.SetStartPos(ownerCenterPos);
			hitAction.Action();
			// TARGET_AREA 0 means a single target. A live target is hit; if it is gone, the
			// owner's first ability gets a remaining cooldown of half its reuse plus
			// ReduceCoolTime via SetMagicCoolTime.
			if (Info.TARGET_AREA == 0f)
			{
				if (GameDef.IsTargetLive(target))
				{
					hitAction.Action(target);
				}
				else
				{
					BattleUnit unit2 = battleRoom.GetUnit(ownerId);
					if (GameDef.IsTargetLive(unit2))
					{
						unit2.magics[0].SetMagicCoolTime(unit2.magics[0].GetReuseTime() / 2.0);
					}
				}
			}
			else
			{
				// Area abilities hit every live unit in range that passes IsMagicTarget.
				// FIRST_TARGET stops at the first one and returns it; otherwise the original
				// target is returned.
				List<BattleUnit> unitInDivideDist = battleRoom.GetUnitInDivideDist(targetPosition, Info.TARGET_AREA);
				for (int i = 0; i < unitInDivideDist.Count; i++)
				{
					BattleUnit battleUnit = unitInDivideDist[i];
					if (!GameDef.IsTargetDead(battleUnit) && IsMagicTarget(ownerId, ownerKind, ownerUid, ownerTeamId, ownerCenterPos, battleUnit, targetPosition, Info))
					{
						hitAction.Action(battleUnit);
						if (Info.FIRST_TARGET)
						{
							return battleUnit;
						}
					}
				}
			}
			return target;
		}

		/// <summary>
		/// Tests whether one unit can be hit. Non-target kinds pass only when the row sets
		/// TARGETTPYE_NONTARGET and the kind is IsNonTargetButMagicTargetUnit. Team, owner and
		/// unexpired-mark checks follow, then a shape test, then the selector list.
		/// </summary>
		public static bool IsMagicTarget(short ownerID, int ownerKind, long ownerUID, int ownerTeamID, Vector3d ownerPos, BattleUnit target, Vector3d targetPosition, NrMagicInfo Info)
		{
			NrMagicInfo.eSelectTargetType[] selectTarget = Info.SELECT_TARGETTYPE;
			if (target.Dead || (GameDef.IsNonTargetUnit(target.Kind) && (!Info.TARGETTPYE_NONTARGET || !GameDef.IsNonTargetButMagicTargetUnit(target.Kind))))
			{
				return false;
			}
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.ALLY && ownerTeamID != target.TeamID)
			{
				return false;
			}
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.ENEMY && ownerTeamID == target.TeamID)
			{
				return false;
			}
			if (Info.TARGET_TEAM == NrMagicInfo.eTargetType.OWNER && ownerUID != target.UID)
			{
				return false;
			}
			if (Info.MARKING_VALUE >= 0 && target.marking.ContainsKey(Info.MARKING_VALUE) && target.marking[Info.MARKING_VALUE] > target.BattleRoom.ElapsedTime)
			{
				return false;
			}
			if (Info.USETYPE == NrMagicInfo.eUseType.SECTOR)
			{
				// A bullet-carried sector is a band: the target must lie within 2 of the
				// owner-to-targetPosition distance and inside half the USETYPE_PARAM angle.
				// Example: aim distance 10 and param 90 accept 8–12 within 45°.
				if (Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
				{
					double num = NkArithmeticD.Distance2DFromVec3(ownerPos, targetPosition);
					double num2 = NkArithmeticD.Distance2DFromVec3(ownerPos, target.CenterPos);
					if (Mathd.Abs(num - num2) > 2.0)
					{
						return false;
					}
					if (SyncData.IsT1OverT2(NkArithmeticD.GetAngle(ownerPos, targetPosition, target.CenterPos), double.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) / 2.0))
					{
						return false;
					}
				}
				else
				{
					// Other sectors accept targets within TARGET_AREA of the owner and inside half
					// the USETYPE_PARAM angle.
					if (NkArithmeticD.Distance2DFromVec3(ownerPos, target.CenterPos) > (double)Info.TARGET_AREA)
					{
						return false;
					}
					if (SyncData.IsT1OverT2(NkArithmeticD.GetAngle(ownerPos, targetPosition, target.CenterPos), double.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) / 2.0))
					{
						return false;
					}
				}
			}
			else if (Info.USETYPE == NrMagicInfo.eUseType.STRAIGHT)
			{
				if (Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
				{
					// A bullet-carried line hits units within USETYPE_PARAM of targetPosition.
					// Other lines use a box from the owner out to TARGET_AREA toward
					// targetPosition, with USETYPE_PARAM passed as its width.
					if (NkArithmeticD.Distance2DFromVec3(targetPosition, target.CenterPos) > double.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture))
					{
						return false;
					}
				}
				else
				{
					Vector3d to = (targetPosition - ownerPos).normalized * Info.TARGET_AREA + ownerPos;
					if (!NkArithmeticD.GetBoxInPoint(ownerPos, to, double.Parse(Info.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture), target.CenterPos))
					{
						return false;
					}
				}
			}
			else if (Info.USETYPE == NrMagicInfo.eUseType.CIRCLE || Info.USETYPE == NrMagicInfo.eUseType.TARGET || Info.USETYPE == NrMagicInfo.eUseType.SELF || Info.USETYPE == NrMagicInfo.eUseType.STAND_CIRCLE || Info.BULLETTYPE == NrMagicInfo.eBulletType.ZONE || Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
			{
				// Circle-like shapes, and any ZONE or BULLET row not matched above, use a circle
				// of TARGET_AREA around targetPosition. The distance is also logged when the frame
				// hash logger is active.
				if (target.BattleRoom.simulator.FrameHashLogger.active)
				{
					string tempText = $"[IsMagicTarget Dist: {target.CurPlayer.NickName}{target.ID}.{target.Info.Name} {Info.MAGIC_NAME} Area:{NkArithmeticD.Distance2DFromVec3(targetPosition, target.CenterPos)} Dist:{Info.TARGET_AREA}]";
					target.BattleRoom.simulator.FrameHashLogger.Log(target.BattleRoom.SIMFRAME, target.BattleRoom.ELAPSEDTIME, tempText);
				}
				if (SyncData.IsT1OverT2(NkArithmeticD.Distance2DFromVec3(targetPosition, target.CenterPos), Info.TARGET_AREA))
				{
					return false;
				}
			}
			// Unlike SelectUnit, the first decisive entry returns at once. NONE, SELF (the owner),
			// INCLUDE_SPECIAL kinds and matching unit types accept; EXCLUDE entries reject;
			// running off the end rejects.
			for (int i = 0; i < selectTarget.Length; i++)
			{
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.NONE)
				{
					return true;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.INCLUDE_SPECIAL)
				{
					for (int j = 0; j < Info.SELECT_INCLUDE_TARGET.Count; j++)
					{
						if (target.Kind == Info.SELECT_INCLUDE_TARGET[j])
						{
							i = selectTarget.Length;
							return true;
						}
					}
					continue;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.SELF)
				{
					if (target.ID == ownerID)
					{
						return true;
					}
					continue;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.EXCLUDE_OWNER && target.ID == ownerID)
				{
					i = selectTarget.Length;
					return false;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.EXCLUDE_SAME_KIND && target.Kind == ownerKind)
				{
					i = selectTarget.Length;
					return false;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.EXCLUDE_SPECIAL)
				{
					for (int k = 0; k < Info.SELECT_EXCLUDE_TARGET.Count; k++)
					{
						if (target.Kind == Info.SELECT_EXCLUDE_TARGET[k])
						{
							i = selectTarget.Length;
							return false;
						}
					}
					continue;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.GENERAL && target.UnitType == GameDef.eUnitType.General)
				{
					return true;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.MECHANIC && target.UnitType == GameDef.eUnitType.Mechanic)
				{
					return true;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.SOLDIER && target.UnitType == GameDef.eUnitType.Soldier)
				{
					return true;
				}
				if (selectTarget[i] == NrMagicInfo.eSelectTargetType.BUILDING && target.UnitType == GameDef.eUnitType.Building)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Placeholder action with no effect. Returning true still lets a CHANGE_MAGIC swap happen.
		/// </summary>
		private bool Magic_None()
		{
			return true;
		}

		private bool Magic_Poison()
		{
			return true;
		}

		private bool Magic_Plunder()
		{
			return true;
		}

		/// <summary>
		/// Fires a magic bullet at the aim point with a fresh hit action, and shows MAGIC_EFFECT
		/// there at diameter 2 × TARGET_AREA.
		/// </summary>
		private bool Magic_ActionNormal()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowMagic(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.TARGET_AREA * 2f, 5.0);
			return true;
		}

		/// <summary>
		/// Same as the normal action, but the bullet is given the target unit in place of a point.
		/// </summary>
		private bool Magic_ActionTarget()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, target, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowMagic(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.TARGET_AREA * 2f, 5.0);
			return true;
		}

		private bool Magic_PowerUp()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowTargetMagic(magicInfo.MAGIC_EFFECT, owner.CenterPos, 1.0, 2.2000000476837158, owner.ID);
			return true;
		}

		private bool Magic_Meteo()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic battleBullet_Magic = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(battleBullet_Magic);
			owner.ShowMagic(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.TARGET_AREA * 2f, 5.0);
			return true;
		}

		private bool Magic_Fury()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowMagic(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.TARGET_AREA * 2f, 5.0);
			return true;
		}

		private bool Magic_WindKick()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowEffectLook(magicInfo.MAGIC_EFFECT, owner.CenterPos, targetPos, 1.0, 2.0);
			return true;
		}

		private bool Magic_WaveAttack()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowEffectLook(magicInfo.MAGIC_EFFECT, owner.CenterPos, targetPos, 1.0, 2.0);
			return true;
		}

		private bool Magic_GreatHeal()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic_Zone battleBullet_Magic_Zone = new BattleBullet_Magic_Zone(owner, targetPos, magicInfo.MAGICKIND);
			battleBullet_Magic_Zone.SetLoop(hitAction, magicInfo.BULLETSPEED);
			owner.bulletMgr.Create(battleBullet_Magic_Zone);
			return true;
		}

		/// <summary>
		/// No bullet: the hit action's targetAction is applied straight to the target. This needs a
		/// non-null target, which GetTarget or the player order provides.
		/// </summary>
		private bool Magic_DoHeal()
		{
			BattleMagicAction battleMagicAction = new BattleMagicAction(owner, magicKind);
			owner.simViewer.Heal(target.ID);
			owner.simViewer.PlaySoldierReloadEffect(1f);
			battleMagicAction.targetAction.Action(target);
			return true;
		}

		private bool Magic_DoStun()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			owner.simViewer.LookAt(target.CenterPos);
			owner.simViewer.Attack(target.ID);
			owner.bulletMgr.Create(new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction));
			owner.simViewer.ShowBullet(target.ID, targetPos, GameDef.GetMagicKind(magicInfo.MAGIC_NAME));
			return true;
		}

		private bool Magic_DoDeceive()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			owner.simViewer.Attack(target.ID);
			owner.simViewer.PlaySoldierReloadEffect((float)GetMagicCoolTimePercent());
			owner.bulletMgr.Create(new BattleBullet_Magic(owner, target, magicInfo.MAGICKIND, hitAction));
			owner.simViewer.ShowBullet(target.ID, target.CenterPos, GameDef.GetMagicKind(magicInfo.MAGIC_NAME));
			return true;
		}

		private bool Magic_Warp()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			return true;
		}

		private bool Magic_Immortal()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic_Zone battleBullet_Magic_Zone = new BattleBullet_Magic_Zone(owner, targetPos, magicInfo.MAGICKIND);
			battleBullet_Magic_Zone.SetLoop(hitAction, magicInfo.BULLETSPEED);
			owner.bulletMgr.Create(battleBullet_Magic_Zone);
			return true;
		}

		/// <summary>
		/// Reserves the target for boarding only if the owner carries nobody, the target is alive
		/// and not already aboard, and any earlier reservation belongs to a dead vehicle or this
		/// owner. The owner then chases the target and ignores user commands; returning false skips
		/// the swap.
		/// </summary>
		private bool Magic_Shuttle_On()
		{
			if (owner.vehicleRide.Count == 0 && GameDef.IsTargetLive(target) && target.isGetOnVehicle == null && (GameDef.IsTargetDead(target.isReservedVehicle) || target.isReservedVehicle == owner))
			{
				target.isReservedVehicle = owner;
				owner.targetAggroUnit = target;
				owner.IgnoreUserCommand = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unloading needs riders and a nav cell at the aim point with weight at most 1; otherwise
		/// it returns false and the swap is skipped.
		/// </summary>
		private bool Magic_Shuttle_Off()
		{
			if (owner.vehicleRide.Count != 0)
			{
				GridCell cell = owner.agent.navService.GetCell(targetPos);
				if (cell == null || cell.weight > 1)
				{
					return false;
				}
				owner.vehicleGetOffPos = targetPos;
				owner.IgnoreUserCommand = true;
				return true;
			}
			return false;
		}

		private bool Magic_RageAxe()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			return true;
		}

		/// <summary>
		/// Bullet whose hit action is attached through SetFinish rather than passed to the
		/// constructor.
		/// </summary>
		private bool Magic_MoneyMany()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic_Attack battleBullet_Magic_Attack = new BattleBullet_Magic_Attack(owner, targetPos, magicInfo.MAGICKIND);
			battleBullet_Magic_Attack.SetFinish(hitAction);
			owner.bulletMgr.Create(battleBullet_Magic_Attack);
			return true;
		}

		private bool Magic_WindSlash()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			// MAGIC_EFFECT is read as an integer bullet id here, so int.Parse throws if the row
			// holds a prefab name.
			BattleBullet_Magic_Bullet battleBullet_Magic_Bullet = new BattleBullet_Magic_Bullet(owner, targetPos, magicInfo.MAGICKIND, 0.699999988079071);
			battleBullet_Magic_Bullet.SetLoop(hitAction, 0.0);
			owner.bulletMgr.Create(battleBullet_Magic_Bullet);
			owner.simViewer.ShowBullet(int.Parse(magicInfo.MAGIC_EFFECT), battleBullet_Magic_Bullet);
			return true;
		}

		private bool Magic_CharmSong()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_CharmSong battleBullet_CharmSong = new BattleBullet_CharmSong(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(battleBullet_CharmSong);
			owner.simViewer.Skill_CharmSong(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.KEEPTIME + 1f, battleBullet_CharmSong);
			return true;
		}

		/// <summary>
		/// The zone bullet repeats the hit action via SetLoop with BULLETSPEED, and the viewer
		/// receives BULLETSPEED / 3 for its display.
		/// </summary>
		private bool Magic_QuickWalk()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic_Attack battleBullet_Magic_Attack = new BattleBullet_Magic_Attack(owner, targetPos, magicInfo.MAGICKIND);
			battleBullet_Magic_Attack.SetLoop(hitAction, magicInfo.BULLETSPEED);
			owner.bulletMgr.Create(battleBullet_Magic_Attack);
			owner.simViewer.Skill_QuickWalk(targetPos, magicInfo.TARGET_AREA, magicInfo.KEEPTIME, magicInfo.BULLETSPEED / 3f);
			return true;
		}

		private bool Magic_Marionette()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			owner.ShowMagic(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.TARGET_AREA * 2f, 5.0);
			return true;
		}

		private bool Magic_Punish()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic battleBullet_Magic = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(battleBullet_Magic);
			owner.ShowMagic(magicInfo.MAGIC_EFFECT, targetPos, magicInfo.TARGET_AREA * 2f, 5.0);
			return true;
		}

		private bool Magic_IceNeedle()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic battleBullet_Magic = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(battleBullet_Magic);
			owner.ShowEffectLook(magicInfo.MAGIC_EFFECT, owner.CenterPos, targetPos, 1.0, 2.0);
			return true;
		}

		private bool Magic_Adamant()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic_Attack battleBullet_Magic_Attack = new BattleBullet_Magic_Attack(owner, targetPos, magicInfo.MAGICKIND);
			battleBullet_Magic_Attack.SetFinish(hitAction);
			owner.bulletMgr.Create(battleBullet_Magic_Attack);
			return true;
		}

		private bool Magic_ArrowShower()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			return true;
		}

		private bool Magic_HolyProtect()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, target, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			return true;
		}

		/// <summary>
		/// Looping bullet with a fixed 0.1 SetLoop argument; the look effect is scaled by
		/// TARGET_AREA.
		/// </summary>
		private bool Magic_WarHammer()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic_Bullet bullet = new BattleBullet_Magic_Bullet(owner, targetPos, magicInfo.MAGICKIND);
			bullet.SetLoop(hitAction, 0.10000000149011612);
			owner.bulletMgr.Create(bullet);
			owner.ShowEffectLook(magicInfo.MAGIC_EFFECT, owner.CenterPos, targetPos, magicInfo.TARGET_AREA, 10.0);
			return true;
		}

		private bool Magic_Scout()
		{
			BattleMagicAction hitAction = new BattleMagicAction(owner, magicKind);
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, hitAction);
			owner.bulletMgr.Create(bullet);
			return true;
		}

		private bool Magic_Bomber()
		{
			BattleBullet_Magic bullet = new BattleBullet_Magic(owner, targetPos, magicInfo.MAGICKIND, new BattleMagicAction(owner, magicKind));
			owner.bulletMgr.Create(bullet);
			return true;
		}
	}
}
