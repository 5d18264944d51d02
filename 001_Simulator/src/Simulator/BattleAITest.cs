/*
 * A test order that returns ReleaseState on its first execution, so the queue drops it at once.
 */
using UnityEngine;
using BaseTable;


namespace Simulator
{
	public class BattleAITest : BattleAIOrder
	{
		public BattleAITest( BattleUnit unit )
		{
			_unit = unit;
			_room = unit.BattleRoom;
		}
		
		public override AiStateReturn Execute( IAiStateContainer asc )
		{
			return AiStateReturn.ReleaseState;
		}
	}
}
