/*
 * A unit AI that reuses BattleAINormal's Execute pipeline and adds a lingering cone attack. When
 * the unit attacks, AttackAction_Firebat hits every enemy that is in range and within 45 degrees
 * of its facing, and remembers the rest. For the next 0.7 seconds, AreaInAttack runs on each
 * executed tick. It hits, once each, any remembered enemy that has since moved into range and into
 * the cone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BaseTable;

namespace Simulator
{
	public class BattleAIFirebat : BattleAINormal
	{
		private double AreaAttackTime = 0.0;
		private List<BattleUnit> NonAttack_EnemyList = new List<BattleUnit>();
		private List<BattleUnit> delet_list = new List<BattleUnit>();
		
		public BattleAIFirebat( BattleUnit unit ) : base(unit)
		{
			// This replaces the callback set by the base constructor, which runs first.
			_unit.AttackAction = new BattleUnit.ATTACKACTION(this.AttackAction_Firebat);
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
			
			AreaInAttack();
			
			return AiStateReturn.CountState;
		}
		
		public void AttackAction_Firebat( BattleUnit _target )
		{
			var battleEnemys = _unit.BattleRoom.GetEnemyUnitList( _unit.TeamID );
			// Each attack starts a fresh list and a fresh 0.7 second window.
			NonAttack_EnemyList.Clear();
				
			AreaAttackTime = _unit.BattleRoom.ElapsedTime + 0.7f;
			
			for (var i = 0; i < battleEnemys.Count; i++)
            {
				var enemy = battleEnemys[i];

				// Enemies whose table priority is negative are never hit or remembered. Without a
				// table entry, the priority defaults to 1000.
				var priorityInfo = NrTSingleton<TableBattlePriority>.Instance.GetPriorityInfo(_unit.Kind, _unit.BattleRoom.Type);
				var priority = 1000;
				
				if (priorityInfo != null)
					priority = priorityInfo.GetPriority(enemy.Kind);
					
				if (priority < 0)
					continue;

				double distance = 0;

				int ret =  _unit.CheckDistanceRange( enemy, _unit.AttackRange, _unit.AttackRangeMin, out distance );
				if ( ret > 0 )
				{
					NonAttack_EnemyList.Add(enemy);
				}else
				{
					// The unit turns toward the attacked target before each angle check, so the
					// cone is measured from that target's direction.
					var angle = _unit.GetTargetAngle( _target );
					_unit.SetAngle( angle );
	
					double targetAngle = UnityEngine.Mathd.Abs(_unit.GetAngle(enemy));
					
					if ( SyncData.IsT1OverT2( targetAngle, 45.0f ) )
					{
						NonAttack_EnemyList.Add(enemy);
						continue;
					}
					
					_unit.Hit(false, enemy);
				}
			}
		}
		
		private void AreaInAttack()
		{
			// Nothing happens once the window has passed; at exactly AreaAttackTime the check
			// still runs.
			if (AreaAttackTime < _unit.BattleRoom.ElapsedTime) return;
			
			delet_list.Clear();
			
			for (var i = 0; i < NonAttack_EnemyList.Count; i++)
            {
				var enemy = NonAttack_EnemyList[i];
				double distance = 0;

				int ret =  _unit.CheckDistanceRange( enemy, _unit.AttackRange, _unit.AttackRangeMin, out distance );
				if ( ret > 0 )
					continue;
				
				double targetAngle = UnityEngine.Mathd.Abs(_unit.GetAngle(enemy));
					
				if ( SyncData.IsT1OverT2( targetAngle, 45.0f ) )
				{
					continue;
				}

				_unit.Hit(false, enemy);
				delet_list.Add(enemy);
			}
			
			// Removal happens after the scan so the list is not changed while it is being indexed.
			for (var i = 0; i < delet_list.Count; i++)
            {
				NonAttack_EnemyList.Remove(delet_list[i]);
			}
		}
	}
}
