using System.Collections;
using System.Collections.Generic;

namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// A stage of the game (login, lobby, territory, battle, ...). StageSystem calls
	/// OnPrepareSceneChange when the stage is about to replace the current one, then OnEnter, where
	/// the stage queues its loading work as tasks. Serial tasks run one after another, parallel
	/// tasks all at once; once every serial task (the stage's prework) has ended,
	/// OnUpdateAfterStagePrework runs every frame. OnExit runs when the next stage takes over.
	/// </summary>
	public abstract class AStage
	{
		private Queue<StageTask> m_kSerialTasks = new Queue<StageTask>();
		private List<StageTask> m_kPararellTasks = new List<StageTask>();

		public abstract Scene.Type SceneType();

		public abstract void OnPrepareSceneChange();

		public abstract void OnEnter();

		public abstract void OnExit();

		protected abstract void OnUpdateAfterStagePrework();

		protected void StartTaskSerial( IEnumerator task )
		{
			if ( task == null )
				return;

			m_kSerialTasks.Enqueue( new StageTask( task ) );
		}

		protected void StartTaskPararell( IEnumerator task )
		{
			if ( task == null )
				return;

			m_kPararellTasks.Add( new StageTask( task ) );
		}

		internal void Enter()
		{
			ClearTasks();
			OnEnter();
		}

		internal void Exit()
		{
			ClearTasks();
			OnExit();
		}

		/// <summary>
		/// One frame of the stage: the front serial task (and the ones it hands over to), every
		/// parallel task, then the stage's own update once the serial tasks are done.
		/// </summary>
		internal void Update()
		{
			// A serial task that ends hands over to the next one in the same frame.
			while ( m_kSerialTasks.Count > 0 )
			{
				StageTask kTask = m_kSerialTasks.Peek();
				bool bRunning = false;
				try
				{
					bRunning = kTask.Step();
				}
				finally
				{
					if ( !bRunning && m_kSerialTasks.Count > 0 && m_kSerialTasks.Peek() == kTask )
						m_kSerialTasks.Dequeue();
				}

				if ( bRunning )
					break;
			}

			for ( int i = 0; i < m_kPararellTasks.Count; )
			{
				StageTask kTask = m_kPararellTasks[i];
				bool bRunning = false;
				try
				{
					bRunning = kTask.Step();
				}
				finally
				{
					if ( bRunning )
						++i;
					else if ( i < m_kPararellTasks.Count && m_kPararellTasks[i] == kTask )
						m_kPararellTasks.RemoveAt( i );
				}
			}

			if ( m_kSerialTasks.Count == 0 )
			{
				OnUpdateAfterStagePrework();
			}
		}

		private void ClearTasks()
		{
			m_kSerialTasks.Clear();
			m_kPararellTasks.Clear();
		}
	}
}
