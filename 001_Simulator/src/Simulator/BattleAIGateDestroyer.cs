/*
 * Targets castle gates before anything else. While its target is dead, it picks the nearest gate
 * of the opposing player. Only when no gates remain does it fall back to a normal enemy search,
 * and that search is used only until it first yields a live enemy. With no live target left, the
 * unit dies.
 */
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleAIGateDestroyer : BattleAINormal
	{
		private bool checkEnemy = false;
		private BattlePlayer enemyPlayer;
		private BattleUnit _targetUnit;
		
		public BattleAIGateDestroyer( BattleUnit unit ) : base(unit)
		{
			enemyPlayer = unit.BattleRoom.GetOtherUser(unit.UID);
		}	
		
		protected override void FindEnemy()
		{
			if(GameDef.IsTargetDead(_targetUnit))
			{
				if(enemyPlayer.CastleGateList.Count > 0)
				{
					double distance = 1000000;
					
					for( int i = 0; i < enemyPlayer.CastleGateList.Count; i++ )
					{
						double d = NkArithmeticD.Distance2DFromVec3(enemyPlayer.CastleGateList[i].pos, _unit.CenterPos);
			         	if ( SyncData.IsT1OverT2( distance, d ) )
						{
							_targetUnit = enemyPlayer.CastleGateList[i].unit;
				            distance = d;
			         	}
			      	}
				}
				else if(!checkEnemy)
				{
					_unit.BattleUnitFindEnemy(_unit, false);
					_targetUnit = _unit.Target;
					if(GameDef.IsTargetLive(_targetUnit)) checkEnemy = true;
				}
			}
			if(GameDef.IsTargetDead(_targetUnit)) _unit.Die();
			else  _unit.Target = _targetUnit;
		}
	}
}
