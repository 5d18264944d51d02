/*
 * Two magic kinds that fire actions through BattleMagicObj.ActiveMagicTarget. Magic_Bullet flies
 * straight toward a target position fixed at creation, at BULLETSPEED units per second. It fires
 * loopAction at its current position every loopTime, then finishAction on arrival. Magic_Zone
 * stays at its target position for KEEPTIME, firing loopAction at an interval and finishAction at
 * the end. SetLoop and SetFinish attach the actions after construction. Both types are removed
 * early when CANCEL_BREAK is set and the owner stops casting.
 */
using System;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleBullet_Magic_Bullet : BattleBullet
	{
		NrMagicInfo			Info;
		BattleMagicAction	finishAction;
		BattleMagicAction	loopAction;
		double				loopTime      = -1;
		double				lastLoopTime;

		double				startTime;
		
		public BattleBullet_Magic_Bullet( BattleUnit owner, Vector3d targetPos, int magicKind )
		{
			this.BulletSetting( owner, null, targetPos, magicKind, -1 );
		}
		public BattleBullet_Magic_Bullet( BattleUnit owner, Vector3d targetPos, int magicKind, double endPlayTime)
		{
			this.BulletSetting( owner, null, targetPos, magicKind, endPlayTime );
		}
        public BattleBullet_Magic_Bullet( BattleUnit owner, BattleUnit target, int magicKind )
		{
			this.BulletSetting( owner, target, Vector3d.zero, magicKind, -1 );
		}

		public void BulletSetting( BattleUnit owner, BattleUnit target, Vector3d targetPos, int magicKind, double endPlayTime )
		{
			InitBullet( owner );
			
			this.magicKind = magicKind;
			this.Info	   = NrTSingleton<TableMagicInfo>.Instance.Get( magicKind, owner.BattleRoom.Type );
			
			this.owner	= owner;
			this.target	= target;
			// A zero targetPos means aim at the target's center as it is now; the position is not
			// tracked afterwards.
			if ( targetPos == Vector3d.zero ){ this.targetPosition = target.CenterPos; }
			else							{ this.targetPosition = targetPos; }
			
			this.startPosition	= owner.CenterPos;
			// Starts one unit along the flight direction from the owner's center.
			this.bulletPosition	= (this.startPosition  + (this.targetPosition - this.startPosition).normalized);

			this.startTime		= owner.BattleRoom.ElapsedTime;
			this.lastLoopTime   = this.startTime;

            double dis = NkArithmeticD.Distance2DFromVec3(this.startPosition, this.targetPosition);
            if (endPlayTime > 0)
            {
                // Arrival time minus endPlayTime, with BULLETSPEED as units per second; e.g.
                // elapsed 10, distance 12, speed 6 arrives at 12, so endPlayTime 0.5 gives 11.5.
                this.endMotionTime = SyncData.Round3((this.elapsedTime + dis / Info.BULLETSPEED) - endPlayTime);
            }
		}
		
		public void SetLoop( BattleMagicAction _loopAction, double _loopTime )
		{
			this.loopAction = _loopAction;
			this.loopTime	= _loopTime;
		}

		public void SetFinish( BattleMagicAction _hitAction )
		{
			this.finishAction  = _hitAction;            
        }

		override public BattleBullet Update()
		{
			double dist       = NkArithmeticD.Distance2DFromVec3( this.bulletPosition, this.targetPosition ); 
			// Distance covered this tick: the time step multiplied by BULLETSPEED.
			double speedDelta = (this.elapsedTime - this.beforeTime) * Info.BULLETSPEED;
            
            
            if ( SyncData.IsT1OverT2( dist, speedDelta ) == true )
			{
				Vector3d dir       = Vector3d.Normalize( this.targetPosition - this.bulletPosition ) * speedDelta;
				this.bulletPosition += dir;	
			}
			else
			{
	            // Snapping to the target makes the exact equality check below true on arrival.
	            this.bulletPosition = this.targetPosition;
            }

			// 캐스팅 방해
			if ( Info.CANCEL_BREAK == true )
			{
				if ( GameDef.IsTargetDead(owner) == true || owner.Casting == false )
				{
					result = STATE_BULLET.REMOVE;
                    return this;
				}
			}
						
			// A loopTime of -1 disables looping. The check comes before the arrival test, so a
			// loop can also fire on the arrival tick.
			if ( this.loopTime >= 0 && SyncData.IsT1OverT2( this.elapsedTime, this.lastLoopTime + this.loopTime ) == true )
			{
				lastLoopTime	= this.elapsedTime;
				if ( this.loopAction != null )
				{
					BattleMagicObj.ActiveMagicTarget( battleRoom
													, this.ownerID
													, this.ownerKind
													, this.ownerUid
													, this.ownerTeamId
													, this.ownerPos
													, null
													, this.bulletPosition
													, this.bulletPosition
													, loopAction, Info);
				}
			}
			
			// Exact comparison works because arrival snaps bulletPosition to targetPosition.
			if ( this.bulletPosition != this.targetPosition )
			{				
				result	= STATE_BULLET.REUSE; 
				return this;
			}
			
			if ( this.finishAction != null )
			{
                BattleMagicObj.ActiveMagicTarget(battleRoom
                                                , this.ownerID
                                                , this.ownerKind
                                                , this.ownerUid
                                                , this.ownerTeamId
                                                , this.ownerPos
                                                , this.target
                                                , this.targetPosition
                                                , this.targetPosition
                                                , this.finishAction, Info);
            }

            result = STATE_BULLET.REMOVE;
            return this;
		}
    }
	
	public class BattleBullet_Magic_Zone : BattleBullet
	{
		NrMagicInfo			Info;
		BattleMagicAction	finishAction;
		BattleMagicAction	loopAction;
		/// <summary>
		/// Stays 0 unless SetLoop is called; the interval check then passes every tick, but nothing
		/// fires without a loopAction.
		/// </summary>
		double				loopTime;
		double				lastLoopTime;

		double			startTime;		
		double 			endTime;
		
		public BattleBullet_Magic_Zone( BattleUnit owner, Vector3d targetPos, int magicKind )
		{			
			InitBullet(owner);
			
			this.magicKind = magicKind;
			this.Info  	   = NrTSingleton<TableMagicInfo>.Instance.Get( magicKind, owner.BattleRoom.Type );
			this.targetPosition = targetPos;
			
			this.startTime		= owner.BattleRoom.ElapsedTime;
			// Lifetime is KEEPTIME seconds from creation.
			this.endTime		= this.startTime + Info.KEEPTIME;
			this.lastLoopTime   = this.startTime;
			
			// The effect is shown only when MAGIC_EFFECT is neither empty nor "0", sized
			// TARGET_AREA × 2.
			if ( Info.MAGIC_EFFECT != string.Empty && Info.MAGIC_EFFECT != "0" )
			{	
				owner.ShowEndPlayEffect( Info.MAGIC_EFFECT, targetPos, Info.TARGET_AREA * 2, Info.KEEPTIME, 2.0f );
			}
		}
		
		public void SetLoop( BattleMagicAction _LoopAction, double _LoopTime )
		{
			this.loopAction = _LoopAction;
			this.loopTime	= _LoopTime;
		}

		public void SetFinish( BattleMagicAction _hitAction )
		{
			this.finishAction = _hitAction;
		}	
		
		override public BattleBullet Update()
		{
			if ( Info.CANCEL_BREAK == true )
			{
				if ( GameDef.IsTargetDead(owner) == true || owner.Casting == false )
				{
					result = STATE_BULLET.REMOVE;
                    return this;
				}
			}
			
			// lastLoopTime takes the actual tick time, so intervals count from when a loop really
			// fired; e.g. loopTime 1 with ticks at 11.05 gives the next loop at 12.05 or later.
			if ( SyncData.IsT1OverT2( this.elapsedTime, this.lastLoopTime + this.loopTime  ) == true )
			{
				lastLoopTime	= this.elapsedTime;
				if ( this.loopAction != null )
				{
                    BattleMagicObj.ActiveMagicTarget(battleRoom
                                                    , this.ownerID
                                                    , this.ownerKind
                                                    , this.ownerUid
                                                    , this.ownerTeamId
                                                    , this.ownerPos
                                                    , null
                                                    , this.targetPosition
                                                    , this.targetPosition
                                                    , loopAction, Info);
				}
			}

			// The finish action fires once at expiry, and the bullet is removed on the same tick.
			if ( SyncData.IsT1OverT2( this.elapsedTime, this.endTime ) == true )
			{
                if (finishAction != null)
                {
                    BattleMagicObj.ActiveMagicTarget( battleRoom
													, this.ownerID
													, this.ownerKind
													, this.ownerUid
													, this.ownerTeamId
													, this.ownerPos
													, null
													, this.targetPosition
													, this.targetPosition
													, finishAction, Info);
                }

                result	= STATE_BULLET.REMOVE;
                return this;
			}
            result = STATE_BULLET.REUSE;
            return this;
		}
    }
}
