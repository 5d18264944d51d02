/*
 * Runs a caltrop unit as a hidden hazard, checked every 0.2 s. It waits for an opponent within
 * AttackArea, then reveals itself and alerts. Once attack_KeyTime has passed since triggering, it
 * calls DoCaltrop on every processed tick for as long as the unit lives.
 */
using System;

namespace Simulator
{
	public class BattleAICaltrop : BattleAIOrder
	{
		/// <summary>
		/// Set when an opponent first comes close and never cleared, so the caltrop stays armed
		/// from then on.
		/// </summary>
		private bool isworked;

		private double worktime;
		public BattleAICaltrop(BattleUnit unit)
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
			// In normal, conquest and guild siege rooms, a unit that IsBuild or has no SubKind
			// drops this AI for good. In RTS rooms, a unit with no SubKind only idles and keeps
			// the state.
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
				// Until an opponent is within AttackArea, nothing changes. worktime then records
				// the trigger moment that the key-time delay is measured from.
				if (!this._unit.BattleRoom.HasCloseOpponentUnit(this._unit, this._unit.Info.AttackArea))
				{
					return AiStateReturn.CountState;
				}
				this.isworked = true;
				this.worktime = this._unit.BattleRoom.ElapsedTime;
				this._unit.Show(true);
				this._unit.Alert();
			}
			else if (this.isworked && SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.worktime + this._unit.Info.attack_KeyTime))
			{
				// Example: triggered at 12.0 with attack_KeyTime 0.5, DoCaltrop fires from about
				// 12.5 onward, once per processed tick.
				this._unit.BattleRoom.DoCaltrop(this._unit, this._unit.Info.AttackRangeMax, this._unit.Info.AttackPower, (double)this._unit.Info.attack_EndTime, this._unit.Info.AttackSpeed);
				return AiStateReturn.CountState;
			}
			return AiStateReturn.NoCountState;
		}
	}
}
