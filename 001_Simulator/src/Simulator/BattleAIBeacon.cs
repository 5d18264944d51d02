/*
 * Drives a beacon unit that spawns soldiers from its camp capacity. An unbuilt beacon starts in
 * INIT_DEPLOY, which deploys as many soldiers as capacity allows in one tick. It then alternates
 * CHECK_DEPLOY and WAIT_DEPLOY to deploy one more soldier per recharge time taken from
 * TableCampCapacity. A built beacon stays in DEACTIVITY, where each tick does nothing.
 */
using UnityEngine;
using System;
using BaseTable;


namespace Simulator
{
	public class BattleAIBeacon : BattleAIOrder
	{
		enum eState
		{
			DEACTIVITY,
			INIT_DEPLOY,
			CHECK_DEPLOY,
			WAIT_DEPLOY,
		}

		double				time_recharge;
		double				time_deploy;
		eState				state;

		public BattleAIBeacon( BattleUnit unit, double interval )
		{
			_unit 		= unit;
			_room 		= unit.BattleRoom;
			_interval 	= interval;

			// time_recharge is read from the table only for an unbuilt beacon, because a built one
			// never leaves DEACTIVITY.
			if ( ! _unit.IsBuild )
			{
				time_recharge = NrTSingleton<TableCampCapacity>.Instance.GetRechargeTime(NrUnitInfo.eInitType.BEACON, unit.Level);
				state = eState.INIT_DEPLOY;
			}
			else
			{
				state = eState.DEACTIVITY;
			}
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
			
			if ( _unit.stopUpdate )
			{
				return AiStateReturn.NoCountState;
			}

			if ( IsSkipByInterval() )
			{
				return AiStateReturn.NoCountState;
			}

			switch( state )
			{
			case eState.DEACTIVITY: 
				{
				}
				break;
			case eState.INIT_DEPLOY:
				{
					// Each successful reservation lowers capacity by the soldier's kind, so the
					// loop ends when capacity is used up or ReserveDeploySoldier returns null.
					while( _unit.BattleRoom.CanRemoveCampCapacity( _unit.ID, 1 ) )
					{
						if ( _unit.BattleRoom.simulator.FrameHashLogger.active )
						{
							string log = string.Format( "[InitDeploy BattleAIBeacon : {0} kind:{1} Lv:{2} Hp:{3}]", _unit.CurPlayer.NickName, _unit.Kind, _unit.Level, _unit.HP );
							_unit.BattleRoom.simulator.FrameHashLogger.Log( _unit.BattleRoom.SIMFRAME, _unit.BattleRoom.ELAPSEDTIME, log );			
						}
						// The position jitters around the beacon's center with two simRandom
						// draws, x before z, since C# evaluates arguments left to right.
						BattleUnit unit = _unit.BattleRoom.ReserveDeploySoldier( _unit.UID, (int)_unit.CenterPos.x + _unit.BattleRoom.simRandom.Range(-2,2), (int)_unit.CenterPos.z + _unit.BattleRoom.simRandom.Range(-2,2), _unit.ID );
						if ( unit == null )
							break;
						_unit.BattleRoom.DecreaseCampCapacity( _unit.ID, unit.Kind );
					}
					state = eState.CHECK_DEPLOY;
					break;
				}
			case eState.CHECK_DEPLOY:
				{
					// While no capacity remains, the state stays here and rechecks on every tick
					// that passes the interval.
					if ( ! _unit.BattleRoom.CanRemoveCampCapacity( _unit.ID, 1 ) )
					{
						break;
					}
					time_deploy = _unit.BattleRoom.ElapsedTime + time_recharge;
					state = eState.WAIT_DEPLOY;
					break;
				}
			case eState.WAIT_DEPLOY:
				{
					// Deploys once IsT1OverT2(time_deploy, ElapsedTime) turns false. A null
					// reservation still returns to CHECK_DEPLOY, which schedules the next attempt
					// a full recharge later.
					if ( ! SyncData.IsT1OverT2( time_deploy, _unit.BattleRoom.ElapsedTime ) )
					{
						if ( _unit.BattleRoom.simulator.FrameHashLogger.active )
						{
							string log = string.Format( "[WaitDeploy BattleAIBeacon : {0} kind:{1} Lv:{2} Hp:{3}]", _unit.CurPlayer.NickName, _unit.Kind, _unit.Level, _unit.HP );
							_unit.BattleRoom.simulator.FrameHashLogger.Log( _unit.BattleRoom.SIMFRAME, _unit.BattleRoom.ELAPSEDTIME, log );			
						}
						BattleUnit unit = _unit.BattleRoom.ReserveDeploySoldier( _unit.UID, (int)_unit.CenterPos.x + _unit.BattleRoom.simRandom.Range(-2,2), (int)_unit.CenterPos.z + _unit.BattleRoom.simRandom.Range(-2,2), _unit.ID );	
						if ( unit != null )
							_unit.BattleRoom.DecreaseCampCapacity( _unit.ID, unit.Kind );
						state = eState.CHECK_DEPLOY;
					}
					break;
				}
			}

			return AiStateReturn.NoCountState;
		}
	}
}
