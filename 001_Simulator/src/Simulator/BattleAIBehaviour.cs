/*
 * BattleAIBehaviour owns one AiStateQueue and offers factory methods that enqueue the matching
 * BattleAIOrder subclass for a unit. Its Update forwards to the queue and ignores dt.
 * BattleAIOrder is the base of those orders: it holds the unit, its room and a throttle.
 * IsSkipByInterval lets each subclass run its logic at most once per _interval seconds of room
 * ElapsedTime.
 */
using UnityEngine;

namespace Simulator
{
	public class BattleAIBehaviour
	{
		private AiStateQueue aiQue = new AiStateQueue();
		
		public BattleAIBehaviour(int aiUpdateNum)
		{
			// A zero or negative value leaves processAiNum at -1, so every queued order runs on
			// each Update.
			if( aiUpdateNum > 0 )
				SetUpdateCnt(aiUpdateNum);
		}

		public void Stop()
		{
			aiQue.Stop();
		}
		
		public void Resume()
		{
			aiQue.Resume();
		}
		
		public bool GetAiActiveState()
		{
			return aiQue.GetActiveState();
		}
		
		public int Count
		{
			get { return aiQue.Count; }
		}

		public void Update( double dt )
		{
			aiQue.Update();
		}
		
		public void SetUpdateCnt(int num)
		{
			aiQue.processAiNum = num;
		}

		public void CreateBasicAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAINormal(unit) );
		}

		public void CreateCampAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAICamp( unit, 1.0 ) );
		}

		public void CreateLiftAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAILift( unit ) );
		}

		public void CreateSiegeTowerAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAISiegeTower( unit ) );
		}
		
		public void CreateDogHouseAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAIDogHouse( unit ) );
		}

		public void CreatePoongSanAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAIPoongSan( unit ) );
		}

		public void CreateBeaconAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAIBeacon( unit, 1.0 ) );
		}

		public void CreateWorkerAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAIWorker( unit ) );
		}
				
		public void CreateHealingAI(BattleUnit unit)
		{
		}

		public void CreateTrapAI(BattleUnit unit)
		{
			aiQue.Enqueue( new BattleAITrap( unit ) );
		}

		public void CreateCaltropAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAICaltrop( unit ) );
		}

		public void CreateFourDevasAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIFourdevas( unit ) );
		}
		
		public void CreateFlagManAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIFlagMan( unit ) );
		}

		public void CreateHeavymanAI( BattleUnit unit )
		{
		}

		public void CreateCastleGateAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAICastleGate( unit ) );
		}
		
		public void CreateBalloonAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIBalloon( unit ) );
		}
		
		public void CreateDropShipAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIDropShip( unit ) );
		}
		
		public void CreateScoutAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIScout( unit ) );
		}
		
		public void CreateGateDestoryerAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIGateDestroyer( unit ) );
		}
		
		public void CreateFirebatAI( BattleUnit unit )
		{
			aiQue.Enqueue( new BattleAIFirebat( unit ) );
		}

		public void CreateNoneAI( BattleUnit unit )
		{
		}
		
		public void CreateNaturalAI( BattleUnit unit )
		{
		}
		
		public void CreatAI( BattleAIOrder order )
		{
			aiQue.Enqueue( order );
		}
		
		public void Add( BattleAIOrder aiOrder )
		{
			aiQue.Enqueue( aiOrder );
		}
		
		public void Clear( )
		{
			// This empties the queue even with a processAiNum cap, because the capped Count stays
			// positive until the queue is empty.
			while ( aiQue.Count > 0 )
			{
				aiQue.Dequeue( );
			}
		}
	}
	
	public abstract class BattleAIOrder : IAiState
	{
		public enum eOption
		{
			Once,
			Always,
		}
						
		protected	BattleUnit 		_unit;
		protected	SimBattleRoom 	_room;
		protected	double			_start;
		protected   double			_interval = 1.0;
		public   	string      	status = string.Empty;

		protected	BattleAIOrder()
		{
		}
		
		public abstract AiStateReturn Execute( IAiStateContainer asc );
		
		/// <summary>
		/// Returns true while _start + _interval is still ahead of ElapsedTime; otherwise it
		/// records the current time as the new start and returns false. Since _start begins at 0,
		/// the first run waits until about one interval has elapsed. Example: with _interval 0.5
		/// and a last run at 10.0, a call at 10.3 is skipped, while a call at 10.6 runs and sets
		/// _start to 10.6.
		/// </summary>
		public bool IsSkipByInterval()
		{
			if ( SyncData.IsT1OverT2( _start + _interval, _room.ElapsedTime ) )
			{
				return true;  
			}
			
			_start = _room.ElapsedTime;
			return false;
		}
	}
}
