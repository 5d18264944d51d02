/*
 * Ranged normal-attack bullet queued by a unit's attack action. On creation it sets a hit time
 * from the hit table's bulletSpeed multiplied by the distance to the target. Once that time
 * arrives, it applies a splash at the target's position as it was at creation, or a single hit on
 * the target, depending on the owner kind's AttackArea. It is then removed.
 */
using System;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleBullet_Normal : BattleBullet
	{
		double	hitTime;
		int		damege;
		
		double 	splashRadius;
		

		private NrUnitInfoType	type;
		private int hitCode = -1;

		public BattleBullet_Normal( BattleUnit owner, BattleUnit target, double elapsedTime, int hitCode )
		{
            this.BulletSetting(owner, target, elapsedTime, hitCode);
        }

		public void BulletSetting( BattleUnit owner, BattleUnit target, double elapsedTime, int hitCode )
		{
			InitBullet( owner );
			
			this.owner		= owner;
			this.target		= target;
			// The splash centre is fixed here and does not follow the target.
			this.targetPosition = target.CenterPos;
			this.startPosition = owner.CenterPos;

            this.hitCode = hitCode;
            // Info type kept so Update can look up the owner's kind for this room type.
            type = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(owner.BattleRoom.Type);

            NrHitInfo hitData = NrTSingleton<TableHitInfo>.Instance.Get(this.hitCode);
            double dis = NkArithmeticD.Distance2DFromVec3(owner.CenterPos, target.CenterPos);
            // bulletSpeed is seconds per unit of distance; e.g. 0.02 × 25 lands 0.5 seconds later.
            hitTime = elapsedTime + (hitData.bulletSpeed * dis);
        }

		override public BattleBullet Update()
		{
			if ( SyncData.IsT1OverT2( hitTime, elapsedTime ) == true ) 
			{
				result	= STATE_BULLET.REUSE; 
				return this;
			}
            
			NrUnitInfo kindData = NrTSingleton<TableUnitInfo>.Instance.Get( ownerKind, type );
			// A positive AttackArea selects splash over a single hit. With a null owner nothing is
			// applied, but the bullet is still removed.
			if ( kindData.AttackArea > 0 )
            {
                // 원거리 광역공격 처리
                if (owner != null)
                    owner.SplashHit(targetPosition);
            }
            else
            {
                // 원거리 단일공격 처리
                if (owner != null)
                    owner.Hit(false, target);
            }

			result = STATE_BULLET.REMOVE;
			return this;
		}			
	}
}
