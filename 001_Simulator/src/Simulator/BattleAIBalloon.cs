/*
 * Drives a balloon unit's AI one tick at a time. Execute filters out calls for dead units,
 * natural-owned units, halted units and interval-skipped ticks, then runs the AiUpdate delegate
 * followed by CpuAI. CpuAI acts only for CPU-controlled owners, and only while the unit's
 * hostTarget is dead. It keeps two room-time deadlines: one for attaching the balloon to living
 * generals, and one for sending it wandering, either to a random multi-position or near the
 * owner's palace. All randomness comes from the room's simRandom.
 */
using System;
using UnityEngine;

namespace Simulator
{
	public class BattleAIBalloon : BattleAIOrder
	{
		private delegate void AIUPDATE();

		private double followGeneralCheckTime;

		private double patrolCheckTime;

		/// <summary>
		/// Per-tick state handler. The constructor points it at State_Normal, which does nothing,
		/// so each processed tick's real work comes from CpuAI.
		/// </summary>
		private BattleAIBalloon.AIUPDATE AiUpdate;

		public BattleAIBalloon(BattleUnit unit)
		{
			this._room = unit.BattleRoom;
			this._unit = unit;
			// Half a second of room time separates processed ticks; IsSkipByInterval in Execute
			// uses this value.
			this._interval = 0.5;
			this.AiUpdate = new BattleAIBalloon.AIUPDATE(this.State_Normal);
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
			this.AiUpdate();
			this.CpuAI();
			return AiStateReturn.CountState;
		}

		private void State_Normal()
		{
		}

		private void CpuAI()
		{
			if (!this._unit.CurPlayer.cpuMode)
			{
				return;
			}
			// The follow check runs at most every 2 seconds of room time. The deadline starts at
			// 0, so the first processed tick runs it.
			if (this.followGeneralCheckTime < this._room.ElapsedTime)
			{
				this.followGeneralCheckTime = this._room.ElapsedTime + 2.0;
				if (GameDef.IsTargetDead(this._unit.hostTarget))
				{
					System.Collections.Generic.List<BattleUnit> generalList = this._unit.CurPlayer.GetGeneralList();
					for (int i = 0; i < generalList.Count; i++)
					{
						BattleUnit battleUnit = generalList[i];
						if (!GameDef.IsTargetDead(battleUnit))
						{
							int num = 0;
							num = 0;
							// Scans the general's followers for one with this balloon's Kind.
							// Reaching the end of the list means none was found, so the balloon is
							// handed to FollowGeneral for that general.
							while (num < battleUnit.generalFollowUnit.Count && battleUnit.generalFollowUnit[num].Kind != this._unit.Kind)
							{
								num++;
							}
							if (num >= battleUnit.generalFollowUnit.Count)
							{
								battleUnit.FollowGeneral(this._unit, false, false);
							}
						}
					}
				}
			}
			if (this.patrolCheckTime < this._room.ElapsedTime && GameDef.IsTargetDead(this._unit.hostTarget))
			{
				// The next patrol roll comes 3 to 10 seconds later; for example, at time 100 with
				// a draw of 6, the next roll is at 106.
				this.patrolCheckTime = this._room.ElapsedTime + this._room.simRandom.Range(3.0, 10.0);
				int num2 = this._room.simRandom.Range(0, 100);
				// A draw below 20 out of Range(0, 100) picks a multi-position destination and
				// pushes the next roll 10 to 30 seconds out. Otherwise, an idle balloon wanders
				// near a living palace.
				if (num2 < 20)
				{
					System.Collections.Generic.List<SimBattleRoom.MultiPos> multiPos = this._room.GetMultiPos();
					if (multiPos.Count > 0)
					{
						this.patrolCheckTime = this._room.ElapsedTime + this._room.simRandom.Range(10.0, 30.0);
						int index = this._room.simRandom.Range(0, multiPos.Count - 1);
						this._unit.RequestPathFind(multiPos[index].pos, true);
					}
				}
				else if (GameDef.IsTargetLive(this._unit.CurPlayer.playerPalace) && this._unit.State == BattleUnit.eState.Idle)
				{
					Vector3d vector3d = this._unit.CurPlayer.playerPalace.Pos;
					// Adds a random offset of up to 15 on x and z: a palace at (50, 50) gives a
					// destination inside the square from 35 to 65.
					vector3d.x += this._room.simRandom.Range(-15.0, 15.0);
					vector3d.z += this._room.simRandom.Range(-15.0, 15.0);
					this._unit.RequestPathFind(vector3d, true);
				}
			}
		}
	}
}
