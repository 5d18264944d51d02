/*
 * Watchtower attack bullet run as a small state machine, and only for owners of Kind 1000; any
 * other owner removes it on its first update. FIRE waits 0.3 seconds, then ATTACKING hits the
 * owner's current Target every 0.2 seconds. CHANGING_TARGET notifies the viewer and returns to
 * attacking. DESTROYING lingers 0.6 seconds before removal, and is entered whenever the owner's
 * target is missing, dead or not finished creating. Damage always goes to owner.Target, not to the
 * bullet's target field.
 */
using Simulator;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleBullet_WatchTower : BattleBullet
	{
		enum eWATCHTOWER_STATE
		{
			FIRE,
			ATTACKING,
			CHANGING_TARGET,
			DESTROYING
		}
		
		public BattleBullet_WatchTower( BattleUnit _owner, BattleUnit _target, double elapsedTime )
		{
			InitBullet(_owner);			
			target = _target;

			time_watchtower_start   = elapsedTime;	
			time_watchtower_damage  = elapsedTime;
			watchtower_state        = eWATCHTOWER_STATE.FIRE;
		}

		public override BattleBullet Update()
        {
			if (owner != null && owner.Kind == 1000)
			{
				// watchtower_action returns true to keep the bullet queued.
				result = watchtower_action( this.elapsedTime ) ? STATE_BULLET.REUSE : STATE_BULLET.REMOVE;
			}
			else
			{
				result = STATE_BULLET.REMOVE;
			}
			
			return this;
        }
		//
		// 감시탑 Bullet
		//
		double time_watchtower_damage;
		double time_watchtower_start;		
		double time_watchtower_destroying;

		eWATCHTOWER_STATE watchtower_state;

		bool watchtower_check_destroy()
		{
			if ( owner.Target == null || owner.Target.Dead == true || owner.Target.createFinish == false )
				return true;
			return false;
		}

		bool watchtower_action( double elapsedTime )
		{
			// A dead owner ends the bullet immediately.
			if ( owner.Dead == true )
				return false;

			#region // 파괴 시기 체크
			// Checked before the switch, so any state can drop into DESTROYING. The deadline is
			// set only once, on entry.
			if ( watchtower_state != eWATCHTOWER_STATE.DESTROYING && watchtower_check_destroy() == true )
			{
				watchtower_state = eWATCHTOWER_STATE.DESTROYING;
				time_watchtower_destroying = elapsedTime + 0.6f;
			}
			#endregion
			
			switch ( watchtower_state )
			{
				case eWATCHTOWER_STATE.FIRE :
				{	
					// 발사체의 딜레이 시간
					if ( SyncData.IsT1OverT2(time_watchtower_start + 0.3, elapsedTime ) == true )
						return true;
					
					watchtower_state = eWATCHTOWER_STATE.ATTACKING;
				}
				break;

				case eWATCHTOWER_STATE.ATTACKING :
				{	
					if ( SyncData.IsT1OverT2(time_watchtower_damage + 0.2, elapsedTime ) == true )
						return true;

					time_watchtower_damage = elapsedTime;

					{
						// Damage per 0.2-second tick keeps the rate at AttackPower / AttackSpeed
						// per second, truncated; e.g. power 100 and speed 1.5 deal 13 per tick.
						int nAttack = (int)(0.2 * owner.AttackPower / owner.AttackSpeed);
						owner.Hit( false, nAttack, owner.Target );
					}
				}
				break;
				
				case eWATCHTOWER_STATE.CHANGING_TARGET :			// 타겟 검사를 위한 스테이트
				{
					watchtower_state = eWATCHTOWER_STATE.ATTACKING;		
					
					// owner.Target is non-null here, because the destroy check above would
					// otherwise have switched state.
					owner.simViewer.WatchTower_ChangeTarget( owner.Target.ID );
				}
				break;
							
				case eWATCHTOWER_STATE.DESTROYING :
				{					
					// The bullet stays until elapsed time passes the 0.6-second deadline.
					if ( SyncData.IsT1OverT2(elapsedTime, time_watchtower_destroying ) == true )
						return false;
				}
				break;
			}

			return true;
		}

		public void watchtower_change_target( double elapsedTime, BattleUnit new_target, ref double time_changing)
		{
			target = new_target;
			// The viewer is told on the next Update, unless the destroy check switches state
			// first.
			watchtower_state = eWATCHTOWER_STATE.CHANGING_TARGET;	
		}		
	}
}
