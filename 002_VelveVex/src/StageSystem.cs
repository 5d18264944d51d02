using System.Collections;
using System.Collections.Generic;

namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// Runs the current stage. A stage reserved with ReserveMoveStage takes over at the start of
	/// the next Update: it prepares the scene change, the current stage exits, and the new stage
	/// enters. Common parallel tasks run every frame whatever the stage.
	/// </summary>
	public static class StageSystem
	{
		private static AStage m_kCurStage = null;
		private static AStage m_kReservedStage = null;
		private static List<StageTask> m_kCommonPararellTasks = new List<StageTask>();

		/// <summary>
		/// Queues the next stage; a later reservation in the same frame replaces an earlier one.
		/// </summary>
		public static void ReserveMoveStage( AStage kStage )
		{
			if ( kStage == null )
			{
				NDebug.LogError( "StageSystem.ReserveMoveStage : stage is null" );
				return;
			}

			m_kReservedStage = kStage;
			NDebug.Log( "StageSystem.ReserveMoveStage : {0}", kStage.GetType().Name );
		}

		/// <summary>
		/// Runs the current stage again from its start: it exits and enters anew.
		/// </summary>
		public static void ReloadStage()
		{
			if ( m_kCurStage == null )
				return;

			ReserveMoveStage( m_kCurStage );
		}

		public static void AddCommonPararellTask( IEnumerator task )
		{
			if ( task == null )
				return;

			m_kCommonPararellTasks.Add( new StageTask( task ) );
		}

		public static void Update()
		{
			if ( m_kReservedStage != null )
			{
				MoveStage();
			}

			for ( int i = 0; i < m_kCommonPararellTasks.Count; )
			{
				if ( m_kCommonPararellTasks[i].Step() )
					++i;
				else
					m_kCommonPararellTasks.RemoveAt( i );
			}

			if ( m_kCurStage != null )
			{
				m_kCurStage.Update();
			}
		}

		private static void MoveStage()
		{
			AStage kNext = m_kReservedStage;
			m_kReservedStage = null;

			NDebug.Log( "StageSystem.MoveStage : {0} -> {1}", m_kCurStage != null ? m_kCurStage.GetType().Name : "none", kNext.GetType().Name );

			kNext.OnPrepareSceneChange();

			AStage kPrev = m_kCurStage;
			m_kCurStage = null;
			if ( kPrev != null )
			{
				kPrev.Exit();
			}

			m_kCurStage = kNext;
			kNext.Enter();
		}
	}
}
