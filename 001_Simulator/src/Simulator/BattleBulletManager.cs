/*
 * Holds a room's live bullets in one queue. Create enqueues a new bullet. Update takes out exactly
 * as many bullets as were queued when it started, runs each one's Update, then re-enqueues it on
 * REUSE or calls the owner's OnBulletRemoved on REMOVE. Bullets re-enqueued or created during a
 * pass wait for the next tick.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleBulletManager 
	{
		SimBattleRoom battleRoom = null;
		public Queue<BattleBullet> BulletQue = null;
        public int BulletCount { get; private set; }

		public BattleBulletManager(SimBattleRoom _battleRoom )
		{
			this.BulletQue	= new Queue<BattleBullet>();
			this.battleRoom = _battleRoom;
		}

		// Bullet 처리 루틴
		public void Update( double elapsedTime )
		{
			BattleBullet bullet = null;

			// The count is taken before the loop so re-enqueued bullets are not processed twice in
			// one tick.
			int bulet_count = this.BulletQue.Count;
			while ( bulet_count-- > 0 )
			{
				bullet = this.BulletQue.Dequeue( );
                
				bullet.elapsedTime = elapsedTime;

                bullet = bullet.Update( );
				// Set after Update so the next tick's step is measured from this tick.
				bullet.beforeTime = bullet.elapsedTime;
				// A result other than REMOVE or REUSE drops the bullet with no callback.
				switch ( bullet.result )
				{
					case STATE_BULLET.REMOVE : if ( bullet.owner != null ) {																						
																							bullet.owner.OnBulletRemoved( bullet );
						                                      } break;
					case STATE_BULLET.REUSE  : this.BulletQue.Enqueue( bullet ); break;
				}
			}
		}

		public BattleBullet Create( BattleBullet bulletData )
		{
            // The manager's room replaces whatever room the bullet had.
            bulletData.battleRoom = battleRoom;                        

			BulletQue.Enqueue ( bulletData );

			return bulletData;
		}
	}
}
