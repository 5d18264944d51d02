/*
 * Runs a trap unit that waits hidden until an opponent comes within AttackArea, then reveals
 * itself and alerts. After attack_KeyTime has passed, it calls DoTrap exactly once. A kind 2001
 * trap then lingers until AttackPower seconds past its trigger time and kills itself; any other
 * kind dies on the next processed tick. Siege and RTS gating works the same way as in the caltrop
 * AI.
 */
using System;

namespace Simulator
{
	public class BattleAITrap : BattleAIOrder
	{
		private bool isworked;

		/// <summary>
		/// True while the single DoTrap hit is still pending; it is cleared right after the hit
		/// fires.
		/// </summary>
		private bool isAlreadyTrapped = true;

		private double worktime;
		public BattleAITrap(BattleUnit unit)
		{
			this._interval = 0.2f;
			this._unit = unit;
			this._room = unit.BattleRoom;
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
			if (this._unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				if (this._unit.BattleRoom.Type == SimBattleRoom.eType.SIEGE_NORMAL || this._unit.BattleRoom.Type == SimBattleRoom.eType.CONQUEST || this._unit.BattleRoom.Type == SimBattleRoom.eType.SIEGE_GUILD)
				{
					if (this._unit.IsBuild || this._unit.SubKind == BattleUnit.eSubKind.NONE)
					{
						return AiStateReturn.ReleaseState;
					}
				}
			}
			else if (this._unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && this._unit.SubKind == BattleUnit.eSubKind.NONE)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.State == BattleUnit.eState.Die || this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			if (!this.isworked)
			{
				if (!this._unit.BattleRoom.HasCloseOpponentUnit(this._unit, this._unit.Info.AttackArea))
				{
					return AiStateReturn.CountState;
				}
				this.isworked = true;
				this.worktime = this._unit.BattleRoom.ElapsedTime;
				this._unit.Show(true);
				this._unit.Alert();
			}
			else if (this.isAlreadyTrapped)
			{
				if (SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.worktime + this._unit.Info.attack_KeyTime))
				{
					this._unit.BattleRoom.DoTrap(this._unit, this._unit.Info.AttackRangeMax, this._unit.Info.AttackPower, this._unit.Info.AttackSpeed);
					this.isAlreadyTrapped = false;
					return AiStateReturn.CountState;
				}
			}
			else if (this._unit.Kind == 2001)
			{
				// Kind 2001 uses AttackPower as a lifetime: triggered at 10 with AttackPower 5, it
				// dies once room time passes 15.
				if (this._unit.BattleRoom.ElapsedTime > this.worktime + (double)this._unit.AttackPower)
				{
					this._unit.Die(this._unit);
					return AiStateReturn.ReleaseState;
				}
			}
			else
			{
				// Other kinds remove themselves on the first processed tick after the hit, which
				// also releases this AI.
				this._unit.Die(this._unit);
				return AiStateReturn.ReleaseState;
			}
			return AiStateReturn.NoCountState;
		}
	}
}
