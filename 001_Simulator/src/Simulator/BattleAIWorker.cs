/*
 * Drives a gathering worker. The constructor installs AttackAction as the unit's attack callback
 * and reads the owner's farm timing and yield. On each processed tick, Execute first consumes a
 * player order, marked by a non-zero lastTargetingPosition, and classifies the ordered unit.
 * Failing that, in auto mode it finds a resource and attacks or approaches it. Hits go through
 * AttackAction, which builds up gatherAmount until goldTime passes, then takes a full yield and
 * calls ReturnToHome to choose the nearest finished farm. Harvest delivers the load once the
 * worker reaches that farm. A set _home switches the worker from gathering to returning.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	public class BattleAIWorker : BattleAIOrder
	{
		/// <summary>
		/// When true, Execute runs the automatic find, attack and harvest cycle; player orders
		/// switch it on or off.
		/// </summary>
		private bool autoFindResource = true;

		private double goldTime;

		private int getGold;

		private int gatherAmount;

		/// <summary>
		/// Farm that the current load is carried to; it is null while the worker is gathering.
		/// </summary>
		private BattleUnit _home;

		/// <summary>
		/// Bonus added to each delivery made at a kind 46 farm.
		/// </summary>
		private int harvestMill = 10;

		private double attackTime;

		/// <summary>
		/// Room time when the current gathering run completes. A value of -1 means no run has
		/// started, so the next hit starts one.
		/// </summary>
		private double gatherTime;

		/// <summary>
		/// Rice load shown on the worker. It is set to 3 when a run completes and back to 0 on
		/// delivery.
		/// </summary>
		private int gatherCnt;

		public BattleAIWorker(BattleUnit unit)
		{
			this.goldTime = unit.CurPlayer.farmGoldTime;
			this.getGold = unit.CurPlayer.farmGetGold;
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = 1.0;
			this._unit.AttackAction = new BattleUnit.ATTACKACTION(this.AttackAction);
			this.gatherTime = -1.0;
		}

		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			if (this._unit.Dead)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.CurPlayer != null)
			{
				if (this._unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
				{
					return AiStateReturn.NoCountState;
				}
			}
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			// A non-zero lastTargetingPosition marks a new player order. It is reset to zero at
			// the end so each order is handled only once, and any gathering run in progress is
			// cancelled.
			if (this._unit.lastTargetingPosition != Vector3d.zero)
			{
				this.gatherTime = -1.0;
				if (this._unit.targetAggroUnit == null || this._unit.targetAggroUnit.Dead)
				{
					this.autoFindResource = false;
				}
				else if (this._unit.targetAggroUnit != null && !this._unit.targetAggroUnit.Dead)
				{
					if (GameDef.IsResourceObject(this._unit.targetAggroUnit.Kind))
					{
						this.autoFindResource = true;
					}
					else if (GameDef.IsResourceFarm(this._unit.targetAggroUnit.Kind))
					{
						this.autoFindResource = true;
						this._home = this._unit.targetAggroUnit;
						this._unit.targetAggroUnit = null;
					}
					else if (this._unit.targetAggroUnit.Kind == 3001 || this._unit.targetAggroUnit.Kind == 3002)
					{
						this.autoFindResource = false;
						this._unit.Target = this._unit.targetAggroUnit;
						this._unit.targetAggroUnit = null;
					}
					else
					{
						this.autoFindResource = false;
						this._unit.targetAggroUnit = null;
					}
				}
				this._unit.lastTargetingPosition = Vector3d.zero;
			}
			else if (this.autoFindResource)
			{
				if (this._home == null)
				{
					// A new target is searched for only when there is no home and the current
					// target is missing, dead or not yet fully created.
					if (this._unit.Target == null || this._unit.Target.Dead || !this._unit.Target.createFinish)
					{
						this._unit.Target = this._unit.BattleRoom.FindEnemy(this._unit, false);
						if (this._unit.Target != null)
						{
							double num = NkArithmeticD.Distance2DFromVec3(this._unit.CenterPos, this._unit.Target.CenterPos);
							// Targets farther than 20 are not pursued. A quest description unit
							// falls back to FindResource; any other worker is removed together
							// with its view.
							if (SyncData.IsT1OverT2(num, 20.0))
							{
								if (this._unit.IsQuestDescriptionUnit)
								{
									this._unit.Target = this.FindResource();
								}
								else
								{
									this._unit.RemoveUnit();
									this._unit.simViewer.RemoveUnit();
									return AiStateReturn.ReleaseState;
								}
							}
							if (this._unit.Target != null)
							{
								// Marks the resource as claimed by this worker; FindResource skips
								// resources whose Target is some other unit.
								this._unit.Target.Target = this._unit;
							}
						}
						else if (!this._unit.usemapUnit && this._unit.Target == null && GameDef.IsTargetLive(this._unit.hostLink))
						{
							this.autoFindResource = false;
							this._unit.RemoveUnit();
							this._unit.simViewer.RemoveUnit();
							return AiStateReturn.ReleaseState;
						}
					}
				}
				// Attacks when in range and once attackTime has passed, scheduling the next attack
				// at now plus AttackSpeed. Otherwise it requests a path only when the move point
				// differs from the target, so an unchanged path is not requested again each tick.
				if (this._home == null && GameDef.IsTargetLive(this._unit.Target))
				{
					if (this._unit.CanAttack(this._unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
					{
						if (SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.attackTime))
						{
							this.attackTime = this._unit.BattleRoom.ElapsedTime + this._unit.AttackSpeed;
							this._unit.Attack();
						}
					}
					else if (this._unit.movePoint != this._unit.Target.CenterPos)
					{
						this._unit.RequestPathFind(this._unit.Target.CenterPos, true);
					}
				}
				// Harvest does nothing until ReturnToHome or a player order has set _home.
				this.Harvest();
			}
			else if (this._unit.Target != null && !this._unit.Target.Dead)
			{
				// Manual mode acts only on kind 3001 and 3002 targets, using the same
				// attack-or-approach rule as auto mode.
				if (this._unit.Target.Kind == 3001 || this._unit.Target.Kind == 3002)
				{
					if (this._unit.CanAttack(this._unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
					{
						if (SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.attackTime))
						{
							this.attackTime = this._unit.BattleRoom.ElapsedTime + this._unit.AttackSpeed;
							this._unit.Attack();
						}
					}
					else if (this._unit.movePoint != this._unit.Target.CenterPos)
					{
						this._unit.RequestPathFind(this._unit.Target.CenterPos, true);
					}
				}
			}
			return AiStateReturn.CountState;
		}

		/// <summary>
		/// Scores explored deco units that are unclaimed, or that are claimed by this worker while
		/// it is dead. The score is 1000 minus 10 per unit of distance, plus 10000 if within 15 of
		/// the player's kind 46 farm, or else 5000 if within 15 of a kind 0 farm. The best strictly
		/// positive score wins. For example, a resource 30 away scores 700, while one 120 away
		/// scores -200 and is never chosen without a bonus. Returns null if nothing qualifies.
		/// </summary>
		private BattleUnit FindResource()
		{
			BattleUnit result = null;
			double num = 0.0;
			List<BattleUnit> decoUnitList = this._room.GetDecoUnitList();
			for (int i = 0; i < decoUnitList.Count; i++)
			{
				double num2 = 1000.0;
				BattleUnit battleUnit = decoUnitList[i];
				if (this._room.IsPosExploreFog(battleUnit.CenterPos, this._unit.TeamID))
				{
					if (battleUnit.Target == null || (battleUnit.Target == this._unit && battleUnit.Target.Dead))
					{
						double num3 = NkArithmeticD.Distance2DFromVec3(this._unit.Pos, battleUnit.Pos);
						num2 -= num3 * 10.0;
						double num4 = 0.0;
						List<BattleUnit> buildingList = this._unit.CurPlayer.GetBuildingList();
						for (int j = 0; j < buildingList.Count; j++)
						{
							if (GameDef.IsResourceFarm(buildingList[j].Kind))
							{
								double num5 = NkArithmeticD.Distance2DFromVec3(buildingList[j].Pos, battleUnit.Pos);
								if (num5 < 15.0)
								{
									if (buildingList[j].Kind == 46)
									{
										num4 = 10000.0;
									}
									else if (buildingList[j].Kind == 0)
									{
										num4 = ((num4 < 5000.0) ? 5000.0 : num4);
									}
								}
							}
						}
						num2 += num4;
						if (num < num2)
						{
							num = num2;
							result = decoUnitList[i];
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Called for each of the worker's attacks. The first hit starts a run that ends goldTime
		/// later. Hits before that end only add getGold / 3, using integer division (10 adds 3),
		/// and raise the rice display. The first hit after the end deals the full yield as damage
		/// to the target. The yield is getGold, plus the truncated getGold * extraValue2, plus any
		/// positive AddResource of a living home; for example, getGold 30 with extraValue2 0.5
		/// gives 45.
		/// </summary>
		public void AttackAction(BattleUnit _target)
		{
			if (this.gatherTime == -1.0)
			{
				this.gatherTime = this.goldTime + this._unit.BattleRoom.ElapsedTime;
			}
			if (this.gatherTime > this._unit.BattleRoom.ElapsedTime)
			{
				this.gatherAmount += this.getGold / 3;
				this._unit.simViewer.SetWorkerRice(this.gatherCnt++);
			}
			else
			{
				int value = this.getGold;
				value += (int)(value * this._unit.extraValue2);
				if (GameDef.IsTargetLive(this._home) && this._home.AddResource > 0)
				{
					value += this._home.AddResource;
				}
				_target.OnDamaged(this._unit, value, true, false);
				// Only resource targets end the run. The partial sums are replaced by the full
				// yield, attacking is suppressed, and the worker heads for a farm.
				if (GameDef.IsResourceObject(_target.Kind))
				{
					this.gatherTime = -1.0;
					this.gatherAmount = value;
					// Target is read before ForceNonAttack is set and written back afterwards, so
					// the worker ends up still targeting the same resource whatever that setter
					// does.
					BattleUnit target = this._unit.Target;
					this._unit.ForceNonAttack = true;
					this._unit.Target = target;
					this.gatherCnt = 3;
					this._unit.simViewer.SetWorkerRice(this.gatherCnt);
					this.ReturnToHome();
				}
			}
		}

		/// <summary>
		/// Picks the nearest of the owner's farms that are not IsBuild, counting kind 46 farms as 8
		/// closer. For example, a farm at 20 loses to a kind 46 farm at 26, which counts as 18. If
		/// no farm qualifies, _home is left as it was.
		/// </summary>
		private void ReturnToHome()
		{
			List<BattleUnit> buildingList = this._room.GetPlayer(this._unit.UID).GetBuildingList();
			double num = 99999.0;
			foreach (BattleUnit current in buildingList)
			{
				if (GameDef.IsResourceFarm(current.Kind))
				{
					if (!current.IsBuild)
					{
						double num2 = NkArithmeticD.Distance2DFromVec3(current.CenterPos, this._unit.CenterPos);
						if (current.Kind == 46)
						{
							num2 -= 8.0;
						}
						if (num2 < num)
						{
							this._home = current;
							num = num2;
						}
					}
				}
			}
		}

		private void Harvest()
		{
			if (this._home == null)
			{
				return;
			}
			double a = NkArithmeticD.Distance2DFromVec3(this._home.CenterPos, this._unit.CenterPos);
			// Delivery happens within Bound + 1.5 of the farm's centre. CPU owners scale the load
			// by resource_advantage, kind 46 farms add harvestMill, and then extraValue is added;
			// for example, 45 × 1.2 = 54, plus 10 gives 64. Afterwards all carry state resets and
			// attacking is allowed again.
			if (SyncData.IsT1OverT2((double)this._home.Bound + 1.5, a))
			{
				this._unit.Stop();
				BattlePlayer player = this._unit.BattleRoom.GetPlayer(this._unit.UID);
				if (player.cpuMode)
				{
					this.gatherAmount = (int)((float)this.gatherAmount * player.battleCPU.resource_advantage);
				}
				if (this._home.Kind == 46)
				{
					this.gatherAmount += this.harvestMill;
				}
				this.gatherAmount += this._unit.extraValue;
				this._home.simViewer.ShowCollectCount(this.gatherAmount);
				this._home.simViewer.PlayAudio(false, "Etc/sfx_success_rice_01", false, 1);
				player.AddAmount(this.gatherAmount);
				this._unit.simViewer.MakeInstantObject("Prefabs/Effects/eff_bg_rice", this._home.CenterPos, 1f, 2f);
				this._home.extraValue++;
				this._home = null;
				this.gatherAmount = 0;
				this.gatherCnt = 0;
				this._unit.simViewer.SetWorkerRice(this.gatherCnt);
				this._unit.ForceNonAttack = false;
			}
			else if (this._unit.movePoint != this._home.CenterPos)
			{
				// While the worker walks home, its claim on the resource is cleared, so
				// FindResource can offer that resource to other workers.
				if (this._unit.Target != null && this._unit.Target.Target != null)
				{
					this._unit.Target.Target = null;
				}
				this._unit.RequestPathFind(this._home.CenterPos, true);
			}
		}
	}
}
