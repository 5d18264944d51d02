/*
 * Magic projectile whose timing comes from the magic table's bullet type. BULLET waits for the
 * distance multiplied by BULLETSPEED, INSTANT and ZONE wait BULLETSPEED, and HOMING moves toward
 * its target until contact. When the wait ends, Update runs hitAction through
 * BattleMagicObj.ActiveMagicTarget at targetPosition. ZONE bullets re-arm and repeat until
 * KEEPTIME. CANCEL_BREAK magic is removed without effect once the owner stops casting.
 */
using System;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleBullet_Magic : BattleBullet
	{		
		BaseTable.NrMagicInfo	Info;
		BattleMagicAction		hitAction;
		double					hitTime;
		double                  loopTime = -1;
		
		public BattleBullet_Magic( BattleUnit owner, Vector3d targetPos, int magicKind, BattleMagicAction _hitAction )
		{
			this.BulletSetting( owner, null, null, targetPos, magicKind, _hitAction );
		}
        public BattleBullet_Magic(BattleUnit owner, BattleUnit target, int magicKind, BattleMagicAction _hitAction)
        {
            this.BulletSetting(owner, null, target, Vector3d.zero, magicKind, _hitAction);
        }
        public BattleBullet_Magic( BattlePlayer ownerPlayer, Vector3d targetPos, int magicKind, BattleMagicAction _hitAction )
		{
			this.BulletSetting( null, ownerPlayer, null, targetPos, magicKind, _hitAction );
		}

		public void BulletSetting( BattleUnit owner, BattlePlayer ownerPlayer, BattleUnit target, Vector3d targetPos, int bulletKind, BattleMagicAction _hitAction )
		{
			// When the owner is dead or null, the player overload is used with targetPos as
			// origin.
			if ( GameDef.IsTargetLive(owner) == true )
			{
				InitBullet( owner );
			}
			else
			{
				InitBullet( ownerPlayer, targetPos );
			}			
			
			this.target = target;
			if ( GameDef.IsTargetLive(target))	{ this.targetPosition = target.CenterPos; }
			else								{ this.targetPosition = targetPos; }
			
			this.startPosition		= Vector3d.zero;
			if ( GameDef.IsTargetLive(owner) )	{ this.startPosition = owner.CenterPos; }
			else								{ this.startPosition = targetPos; }
			
			this.bulletPosition        = this.startPosition;
			this.magicKind = bulletKind;
			this.hitAction = _hitAction;			
			// Looked up after InitBullet, because battleRoom is only set there.
			this.Info      = NrTSingleton<TableMagicInfo>.Instance.Get( bulletKind, battleRoom.Type );
			
			if ( this.Info.BULLETTYPE == BaseTable.NrMagicInfo.eBulletType.BULLET )
			{
				// This measures to targetPosition, which holds the target unit's position
				// when a unit-target call passes zero.
				double dis = NkArithmeticD.Distance2DFromVec3( this.startPosition, this.targetPosition );
				// BULLETSPEED acts as seconds per unit of distance here; e.g. 0.05 × 20 means the
				// hit lands 1.0 second later.
				this.hitTime	= elapsedTime + (Info.BULLETSPEED * dis);
			}
			else if ( this.Info.BULLETTYPE == BaseTable.NrMagicInfo.eBulletType.INSTANT )
			{				
				this.hitTime = elapsedTime + Info.BULLETSPEED;
			}
			else if ( this.Info.BULLETTYPE == BaseTable.NrMagicInfo.eBulletType.ZONE )
			{
				this.hitTime 		= elapsedTime + Info.BULLETSPEED;
				this.loopTime		= elapsedTime + Info.KEEPTIME;
			}
			else if ( this.Info.BULLETTYPE == BaseTable.NrMagicInfo.eBulletType.HOMING )
			{
				// -1 marks a homing bullet that has no fixed hit time.
				this.hitTime	= -1;
			}
			else
			{
				MPLOG.LogError( "Magic Bullet Type = NULL"  );
			}
		}
		
		override public BattleBullet Update()
		{
			// Still in flight: the bullet is requeued untouched.
			if ( SyncData.IsT1OverT2( hitTime, elapsedTime ) == true && this.hitTime >= 0 ) 
			{
				result	= STATE_BULLET.REUSE; 
				return this;
			}

			if ( this.hitTime == -1 && Info.BULLETTYPE == BaseTable.NrMagicInfo.eBulletType.HOMING )
			{
				if ( GameDef.IsTargetDead(this.target) == true )
				{
					if ( GameDef.IsTargetLive( this.owner ) && this.owner.magics[0] != null )
					{
						// When the homing target dies, the owner's first magic cooldown is set to
						// half its reuse time before the bullet is removed.
						owner.magics[0].SetMagicCoolTime( this.owner.magics[0].GetReuseTime() / 2 );
					}
                    result	= STATE_BULLET.REMOVE; 
					return this;
				}

				double dist = NkArithmeticD.Distance2DFromVec3( this.bulletPosition, this.target.CenterPos ); 
				double delta = (this.elapsedTime - this.beforeTime);
				// Here BULLETSPEED divides, so the step is distance per tick; e.g. delta 0.1 and
				// speed 0.01 give a step of 10.
				delta = SyncData.Round3( delta / Info.BULLETSPEED );

				// The bullet moves only while it is farther than both the target's Bound and one
				// step; otherwise it falls through to the hit.
				if ( SyncData.IsT1OverT2( dist, this.target.Bound ) == true && SyncData.IsT1OverT2( dist, delta ) == true )
				{								
					Vector3d dir =  Vector3d.Normalize(this.target.CenterPos - this.bulletPosition) * delta;
					bulletPosition += dir;
                    
                    result	= STATE_BULLET.REUSE;
					return this;
				}
			}
			

			// 캐스팅 방해
			if ( Info.CANCEL_BREAK == true )
			{
				// Removed with no effect if the caster died or stopped casting.
				if ( GameDef.IsTargetDead(owner) == true || owner.Casting == false )
				{
					result = STATE_BULLET.REMOVE;
                    return this;
				}
			}
						
			// 실질적인 Magic 발동
			if ( this.hitAction != null )
            {
				BattleMagicObj.ActiveMagicTarget( battleRoom
												, this.ownerID
												, this.ownerKind
												, this.ownerUid
												, this.ownerTeamId
												, this.ownerPos
												, this.target
												, this.targetPosition
												, this.targetPosition
												, this.hitAction, Info);
			}
	
			// 다시 루프 하는가?
			if ( loopTime > 0 && SyncData.IsT1OverT2( loopTime, elapsedTime ) == true )
			{
				// ZONE re-arms, so the effect repeats every BULLETSPEED seconds while loopTime is
				// ahead; e.g. speed 1 and KEEPTIME 5 give about one hit per second.
				hitTime		= elapsedTime + Info.BULLETSPEED;
				result      = STATE_BULLET.REUSE; 
				return this;
			}

			result = STATE_BULLET.REMOVE; 

            return this;
		}
	}
}
