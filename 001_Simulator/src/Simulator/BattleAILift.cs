/*
 * Moves a lift unit to a wall side and, on arrival, opens a gate for its team and ends its own
 * order. MoveToWallSide_New picks the goal and the destination; a failed pick returns CountState
 * and retries on a later tick.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;


namespace Simulator
{
	public class BattleAILift : BattleAIOrder
	{
		private bool 			startMove = false;
		private bool			openGate = false;
		private Vector3d		goal = Vector3d.zero;
		private Vector3d		dst = Vector3d.zero;
		
		public BattleAILift( BattleUnit unit )
		{
			_unit = unit;
			_room = unit.BattleRoom;
			_interval = 1.0;
		}
		
		public override AiStateReturn Execute( IAiStateContainer asc )
		{
			if ( _unit.Dead )
			{
				return AiStateReturn.ReleaseState;
			}
			
			if ( _unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL )
			{
				return AiStateReturn.NoCountState;
			}
			
			if ( IsSkipByInterval() || _unit.State == BattleUnit.eState.Ready )
			{
				return AiStateReturn.NoCountState;
			}
						
			if ( _unit.stopUpdate )
			{
				return AiStateReturn.NoCountState;
			}
						
			// Once the unit is idle and free to move again, the move counts as finished, so a new
			// wall-side move is requested.
			if ( startMove && _unit.State == BattleUnit.eState.Idle && ! _unit.NonMove )
			{
				startMove = false;
			}
						
			if ( ! startMove && ! openGate )
			{
				if ( _unit.MoveToWallSide_New( _unit.CenterPos, out goal, out dst ) )
				{
					startMove = true;
				}
				else
				{
					return AiStateReturn.CountState;
				}
			}
			
			// Within 1.5 of the goal, the unit faces dst, stops, locks its movement and adds a
			// warp portal to dst. It then calls RideTheLift on every team unit and releases the
			// order.
			if ( NkArithmeticD.Distance2DFromVec3( _unit.CenterPos, goal ) < 1.5 && ! openGate )
			{
				_unit.simViewer.LookAt( dst );
				_unit.Stop();
				_unit.ForceNonMove = true;
				_unit.AddWarpPortal( dst );
				_unit.OpenGate( );
				openGate = true;
				List<BattleUnit> list = _unit.BattleRoom.GetTeamUnitList( _unit.TeamID );
				foreach ( BattleUnit unit in list )
				{
					unit.RideTheLift( );
				}
				return AiStateReturn.ReleaseState;
			}
			return AiStateReturn.NoCountState;
		}
	}
}
