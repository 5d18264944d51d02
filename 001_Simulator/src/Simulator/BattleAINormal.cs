/*
 * Default combat AI for a unit. Execute passes a chain of guards, then runs FindEnemy,
 * checkEnemyRunAway, OrderMove and process_target_trailer in that order, so movement uses the
 * target just chosen and the viewer trailer follows the final target. The constructor installs the
 * unit's attack callback: a watch tower keeps one persistent bullet that is retargeted, while
 * other units fire a normal bullet or hit directly. Returning CountState makes each full run use
 * two slots of a capped AiStateQueue pass.
 */
using UnityEngine;
using System;
using BaseTable;


namespace Simulator
{
	public class BattleAINormal : BattleAIOrder
	{
		BattleUnit							targettrailer_oldtarget = null;	
		bool 								targettrailer_firstsearch = false;
		bool 								targettrailer_aggroSearch = false;
		BattleBullet_WatchTower				watchtower_bullet = null;

		public BattleAINormal( BattleUnit unit )
		{
			_unit 		= unit;
			_room 		= unit.BattleRoom;

			// SIEGE and RTS battles run this AI twice a second; other battle types keep the base
			// 1.0 second interval.
			if ( _room.BattleType == SimBattleRoom.eBattleType.SIEGE ) 	
				_interval	= 0.5;
			else if ( _room.BattleType == SimBattleRoom.eBattleType.RTS ) 	
				_interval	= 0.5;

			if( _unit.Kind == BaseTable.NrUnitInfo.eInitType.WATCH_TOWER ) 
			{
				_unit.AttackAction	        = new BattleUnit.ATTACKACTION(this.AttackAction_WatchTower);
		  		_unit.OnBulletRemoveCallBack= new BattleUnit.BulletRemoveCallBack( this.WatchTower_OnBulletRemove); 
			}
			else 
			{
				_unit.AttackAction	= new BattleUnit.ATTACKACTION( this.AttackAction_Normal );	
			}
			_unit.isAttackTypeNormal = true;
		}
		
		public override AiStateReturn Execute( IAiStateContainer asc )
		{
			// 공성의 경우 점령 전이라면 돌지 않는다.
			if ( ! _room.IsBattleRun &&  _room.Type == SimBattleRoom.eType.SIEGE_QUEST )
			{
				return AiStateReturn.NoCountState;  
			}

			if ( _unit.Dead )
			{
				return AiStateReturn.ReleaseState;
			}
			
			if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
			{
				return AiStateReturn.NoCountState;
			}
						
			if (_unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			
			if (BattleUnit.eState.Ready == _unit.State || _unit.State == BattleUnit.eState.Casting || _unit.BeStun || _unit.BeTrap || _unit.BeFreezing)
			{
				return AiStateReturn.NoCountState;
			}

			if (_unit.NonAttack && _unit.NonMove)
			{
				return AiStateReturn.NoCountState;
			}

			// The interval is checked after the guards, so blocked ticks do not move _start
			// forward.
			if ( IsSkipByInterval() )
			{
				return AiStateReturn.NoCountState;
			}
			
			if ( _unit.MoveToPortal() )
			{
				return AiStateReturn.NoCountState;
			}

			FindEnemy();

			checkEnemyRunAway();

			checkBattleReturn();

			OrderMove();

			process_target_trailer();
			
			return AiStateReturn.CountState;
		}

		protected void checkEnemyRunAway()
		{
			if ( _room.BattleType == SimBattleRoom.eBattleType.RTS )
			{
				// In RTS, a moving live target is dropped when, for over 3 seconds, the unit has
				// not set a target, attacked, been hit or moved, and a previous targeting position
				// exists. Example: at ElapsedTime 20, all four times must be before 17.
				if ( GameDef.IsTargetLive(_unit.Target) && _unit.Target.State == BattleUnit.eState.Move && 
					_unit.lastSetTargetTime + 3.0f < _room.ElapsedTime && 
					_unit.lastAttackTime + 3.0f < _room.ElapsedTime && 
					_unit.lastOnDamagedTime + 3.0f < _room.ElapsedTime && 
					_unit.lastMoveTime + 3.0f < _room.ElapsedTime && 
					_unit.lastTargetingPosition != Vector3d.zero )
				{
					_unit.Target = null;
					_unit.NonAttackTime = _room.ElapsedTime + 0.10000000149011612d;
					_unit.targetPos = _unit.lastTargetingPosition;
					_unit.RequestPathFind( _unit.lastTargetingPosition, true );
				}
			}
		}

		protected void checkBattleReturn()
		{
		}

		protected void OrderMove()
		{
			if ( !_unit.NonMove && _unit.MoveSpeed > 0 && _unit.State != BattleUnit.eState.Attack && _unit.State != BattleUnit.eState.Casting && ! _unit.Casting )
			{
				if ( _unit.CallFlag || _unit.CallFollow )
					return;

				if ( GameDef.IsTargetLive(_unit.Target) && ! _unit.NonAttack )
				{
				 	// The attackable position is recomputed only when the target has moved since
				 	// the last calculation or no position is set. When CanAttack returns 0,
				 	// targetPos is cleared and no path is requested this tick.
				 	if ( _unit.lastTargetPos != _unit.Target.Pos || _unit.targetPos == Vector3d.zero ) // 타겟이 직전에 도달한 포지션과 다르면 패스파인드
					{
						_unit.lastTargetPos = _unit.Target.Pos;
						_unit.targetPos = _unit.GetAttackablePos(_unit.Target);
					}
					
					if ( _unit.CanAttack(_unit.Target) == 0 )
					{
						_unit.targetPos = Vector3d.zero;
					}
				}
				else if ( _unit.targetPos == Vector3d.zero && _unit.targetingPosition != Vector3d.zero ) 
				{
					// The position is dropped when the unit already headed to it, is within 4
					// units of it, and its agent cannot take that cell. targetPos then becomes
					// zero too, so the unit stops seeking it.
					if ( _unit.lastTargetPos == _unit.targetingPosition )
					{
						double distance = NkArithmeticD.Distance2DFromVec3( _unit.Pos, _unit.targetingPosition );
						NavMeshPlus.Plugin.GridCell cell = _room.NavService.GetCell( _unit.targetingPosition );
						if ( SyncData.IsT1OverT2( 4.0, distance ) && ! _room.NavService.curContext.CheckAgentCell( cell, _unit.agent ) )
						{
							_unit.targetingPosition = Vector3d.zero;
						}
					}
					
					_unit.lastTargetPos = _unit.targetingPosition;
					_unit.targetPos = _unit.targetingPosition;
				}
				
				if ( _unit.targetPos != Vector3d.zero )
				{
					// A path is requested only for a new destination, or when a stop callback is
					// pending and the agent has stopped. In both cases the unit must be more than
					// 0.1 away.
					if ( _unit.targetPos != _unit.movePoint || (_unit.callBackStopChance && _unit.agent.State == NavMeshPlus.Plugin.ActionState.Stop) )
					{
						double diff = NkArithmeticD.Distance2DFromVec3( _unit.targetPos, _unit.Pos );
						if ( diff > 0.1f )
						{
							_unit.RequestPathFind( _unit.targetPos, true );
						}
					}
				}
			}
		}

		protected void process_target_trailer()
		{
			if ( _unit.BattleRoom.Type != SimBattleRoom.eType.PVP && _unit.BattleRoom.Type != SimBattleRoom.eType.PVP_QUEST )
			{
				return;
			}
			
			if ( GameDef.IsTargetDead(_unit.Target))
			{
				targettrailer_aggroSearch = false;
				return;
			}
			
			// References are compared through object so that any overloaded == on BattleUnit is
			// bypassed. The viewer is updated only when the target changes.
			if ( (object)targettrailer_oldtarget == (object)_unit.Target )
			{
				return;
			}
			
			BattleUnit target = _unit.Target;
			targettrailer_oldtarget = target;

			if( _unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS )
			{
				var distance = NkArithmeticD.Distance2DFromVec3(_unit.Target.CenterPos, _unit.CenterPos);
				// In RTS, the first trailer needs the target within Sight + 8. Otherwise the
				// checks below still run, because the old target has already been recorded.
				if ( distance < _unit.Info.Sight + 8f && ! targettrailer_firstsearch ) {
					_unit.simViewer.SetTrailerTarget(_unit.Target.ID);
					targettrailer_firstsearch = true;
					return ;
				}
			}
			else 
			{
				if ( ! targettrailer_firstsearch ) 
				{
					_unit.simViewer.SetTrailerTarget(_unit.Target.ID);
					targettrailer_firstsearch = true;
					return ;
				}
			}

			// Later target changes update the trailer in three cases: for a monkey commander, when
			// the target holds aggro from this unit, or once for the aggro unit until the target
			// dies and resets the flag.
			if ( _unit.Kind == BaseTable.NrUnitInfo.eInitType.MONKEY_COMMANDER )
			{
				_unit.simViewer.SetTrailerTarget(_unit.Target.ID);
			}
            else if (_unit.Target.getAggro(_unit.UID) > 0)
            {
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
            }
            else if ( (object)_unit.targetAggroUnit == (object)_unit.Target && ! targettrailer_aggroSearch )
			{
				_unit.simViewer.SetTrailerTarget(_unit.Target.ID);
				targettrailer_aggroSearch = true;
			}
		}
		
		protected virtual void FindEnemy()
		{
			_unit.BattleUnitFindEnemy( _unit, false );
		}

		public void AttackAction_Normal( BattleUnit _target )
		{			
			if ( _unit.AttackType == NrUnitInfo.eAttackType.Range )
			{
				var bound = _target.Bound / 2.0f;
				
				_unit.bulletMgr.Create(
					new BattleBullet_Normal(
						_unit, 
						_target, 
						_room.ElapsedTime,
						_unit.Info.HitCode
						)
					);

				_unit.simViewer.ShowBullet( _target.ID, _target.CenterPos, _unit.Info.HitCode, bound );
			}
			else
			{
				_unit.Hit( false, _target );
			}
		}

		public void WatchTower_OnBulletRemove( BattleBullet bullet )
		{
			// The stored bullet is cleared only if it is this tower's bullet, but the tower effect
			// is stopped for any removed bullet.
			if ( (object)watchtower_bullet == (object)bullet )
			{
				watchtower_bullet = null;
			}
			_unit.simViewer.WatchTower_Stop();
		}

		public void AttackAction_WatchTower( BattleUnit _target )
		{
			// A tower keeps one bullet: a new target retargets it, and a new bullet is created
			// only when none exists.
			if ( watchtower_bullet != null )
			{
				if ( (object)watchtower_bullet.target != (object)_target )
				{
					double damage = 0;
					watchtower_bullet.watchtower_change_target( _room.ElapsedTime, _target, ref damage );
					_unit.simViewer.WatchTower_ChangeTarget( _target.ID );
				}
			}
			else 
			{
				watchtower_bullet = _unit.bulletMgr.Create(
					new BattleBullet_WatchTower(
						_unit, 
						_target, 
						_room.ElapsedTime
						)
					) as BattleBullet_WatchTower;
	
				_unit.simViewer.WatchTower_Attack(_target.ID);
			}
		}
		
	}
}
