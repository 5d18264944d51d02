/*
 * Deploys soldiers from a camp building over time through a four-state machine. The constructor
 * splits the player's reserved normal units evenly, rounding up, across the player's buildings of
 * kinds 9 and 41. It also loads the recharge time for this camp's kind and level. Execute then
 * deploys that initial share in one burst during INIT_DEPLOY. After that it alternates
 * CHECK_DEPLOY, which waits for spare camp capacity and starts a recharge timer, with WAIT_DEPLOY,
 * which reserves one soldier when the timer runs out. Each reserved soldier is placed at a random
 * cell near the camp's centre and lowers the camp's capacity.
 */
using System;
using BaseTable;
using UnityEngine;

namespace Simulator
{
	public class BattleAICamp : BattleAIOrder
	{
		private enum eState
		{
			DEACTIVITY = 0,
			INIT_DEPLOY = 1,
			CHECK_DEPLOY = 2,
			WAIT_DEPLOY = 3
		}

		/// <summary>
		/// Soldiers still to deploy in the opening burst. It stays 0 when the player has no
		/// building of kind 9 or 41, and in that case INIT_DEPLOY deploys nothing.
		/// </summary>
		private int _init_deploy_soldier_num;

		private double time_recharge;

		private double time_deploy;

		private BattleAICamp.eState state;

		public BattleAICamp(BattleUnit unit, double interval)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = interval;
			// A unit that IsBuild at creation starts in DEACTIVITY. Nothing in this class moves it
			// out of that state, so it never deploys.
			if (!unit.IsBuild)
			{
				int reservedUnitCount = this._unit.BattleRoom.GetReservedUnitCount(GameDef.eReserveUnitType.RUT_NORMAL, this._unit.UID, false);
				MPLOG.Log("totalunitnum = " + reservedUnitCount, new object[0]);
				int num = this._unit.BattleRoom.GetBuildingCount(this._unit.UID, 9L) + this._unit.BattleRoom.GetBuildingCount(this._unit.UID, 41L);
				if (num > 0)
				{
					// Example: 10 reserved units over 3 camps gives ceil(3.33) = 4 per camp.
					this._init_deploy_soldier_num = (int)Mathd.Ceil((double)reservedUnitCount / (double)num);
				}
				this.time_recharge = NrTSingleton<TableCampCapacity>.Instance.GetRechargeTime(unit.Kind, unit.Level);
				this.state = BattleAICamp.eState.INIT_DEPLOY;
			}
			else
			{
				this.state = BattleAICamp.eState.DEACTIVITY;
			}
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
			switch (this.state)
			{
			case BattleAICamp.eState.DEACTIVITY:
				break;
			case BattleAICamp.eState.INIT_DEPLOY:
				// The whole burst happens within one processed tick. It stops early when capacity
				// runs out or a reservation returns null, and the loop is not resumed later
				// because the state then moves on to CHECK_DEPLOY.
				while (this._init_deploy_soldier_num > 0)
				{
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string message = string.Format("[InitDeploy BattleAICamp : {0} kind:{1} Lv:{2} Hp:{3}]", new object[]
						{
							this._unit.CurPlayer.NickName,
							this._unit.Kind,
							this._unit.Level,
							this._unit.HP
						});
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SIMFRAME, this._unit.BattleRoom.ELAPSEDTIME, message);
					}
					if (!this._unit.BattleRoom.CanRemoveCampCapacity(this._unit.ID, 1))
					{
						break;
					}
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string message2 = string.Format("[CanRemoveCampCapacity : {0} id:{1} kind:{2} Lv:{3} Hp:{4}]", new object[]
						{
							this._unit.CurPlayer.NickName,
							this._unit.ID,
							this._unit.Kind,
							this._unit.Level,
							this._unit.HP
						});
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SIMFRAME, this._unit.BattleRoom.ELAPSEDTIME, message2);
					}
					// Kind 41 camps scatter soldiers by Range(-1, 1) around the centre and other
					// camps by Range(-2, 2). The centre is truncated to an int first; for example,
					// x 40.7 becomes 40 before the offset is added.
					int max = 2;
					if (this._unit.Kind == 41)
					{
						max = 1;
					}
					int x = (int)this._unit.CenterPos.x + this._unit.BattleRoom.simRandom.Range(-max, max);
					int z = (int)this._unit.CenterPos.z + this._unit.BattleRoom.simRandom.Range(-max, max);
					BattleUnit battleUnit = this._unit.BattleRoom.ReserveDeploySoldier(this._unit.UID, x, z, this._unit.ID);
					if (battleUnit == null)
					{
						break;
					}
					// Capacity is reduced by the Kind of the soldier actually reserved.
					this._unit.BattleRoom.DecreaseCampCapacity(this._unit.ID, battleUnit.Kind);
					this._init_deploy_soldier_num--;
				}
				this.state = BattleAICamp.eState.CHECK_DEPLOY;
				break;
			case BattleAICamp.eState.CHECK_DEPLOY:
				if (!this._unit.BattleRoom.CanRemoveCampCapacity(this._unit.ID, 1))
				{
					return AiStateReturn.NoCountState;
				}
				// The recharge timer starts only once capacity is available; for example, spare
				// capacity at time 50 with a recharge of 8 schedules the next deployment for 58.
				this.time_deploy = this._unit.BattleRoom.ElapsedTime + this.time_recharge;
				this.state = BattleAICamp.eState.WAIT_DEPLOY;
				break;
			case BattleAICamp.eState.WAIT_DEPLOY:
				// While time_deploy is still ahead of room time, nothing happens. After that, one
				// soldier is reserved, and the machine returns to CHECK_DEPLOY whether or not the
				// reservation succeeded.
				if (!SyncData.IsT1OverT2(this.time_deploy, this._unit.BattleRoom.ElapsedTime))
				{
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string message3 = string.Format("[WaitDeploy BattleAICamp : {0} kind:{1} Lv:{2} Hp:{3}]", new object[]
						{
							this._unit.CurPlayer.NickName,
							this._unit.Kind,
							this._unit.Level,
							this._unit.HP
						});
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SIMFRAME, this._unit.BattleRoom.ELAPSEDTIME, message3);
					}
					BattleUnit battleUnit2 = this._unit.BattleRoom.ReserveDeploySoldier(this._unit.UID, (int)this._unit.CenterPos.x + this._unit.BattleRoom.simRandom.Range(-2, 2), (int)this._unit.CenterPos.z + this._unit.BattleRoom.simRandom.Range(-2, 2), this._unit.ID);
					if (battleUnit2 != null)
					{
						this._unit.BattleRoom.DecreaseCampCapacity(this._unit.ID, battleUnit2.Kind);
					}
					this.state = BattleAICamp.eState.CHECK_DEPLOY;
					break;
				}
				break;
			}
			// Every branch that gets past the opening gates ends here with NoCountState, including
			// ticks that deployed soldiers.
			return AiStateReturn.NoCountState;
		}
	}
}
