/*
 * Holds an order that does no work: every Execute keeps it queued with NoCountState, and it is
 * released only once the unit is dead.
 */
using UnityEngine;
using BaseTable;


namespace Simulator
{
	public class BattleAINatural : BattleAIOrder
	{
		public BattleAINatural( BattleUnit unit )
		{
			_unit = unit;
			_room = unit.BattleRoom;
			_interval = 1000d;
		}
		
		public override AiStateReturn Execute( IAiStateContainer asc )
		{
			if ( _unit.Dead )
			{
				return AiStateReturn.ReleaseState;
			}
						
			if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
			{
				return AiStateReturn.NoCountState;
			}
			
			if ( IsSkipByInterval() )
			{
				return AiStateReturn.NoCountState;
			}
			
			return AiStateReturn.NoCountState;
		}
	}
}
