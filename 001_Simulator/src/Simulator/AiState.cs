/*
 * A throttled round-robin queue of AI states. Update does nothing while stopped and otherwise runs
 * up to Count states. It re-enqueues states that return CountState or NoCountState and drops any
 * other result. When processAiNum is positive, Count, and with it each pass, is capped at that
 * many states.
 */
using System.Collections.Generic;


namespace Simulator
{
	public class AiStateQueue : IAiStateContainer
	{
		private Queue<IAiState>	m_asQueue = new Queue<IAiState>( );
		private bool			update_flag = true;
		public int				processAiNum = -1;

		public AiStateQueue()
		{
		}
		
		public bool GetActiveState()
		{
			return update_flag;
		}
		
		public void Stop()
		{
			update_flag = false;
		}
		
		public void Resume()
		{
			update_flag = true;
		}

		public void Update()
		{
			if ( !update_flag )
				return;
			
			IAiState ai;
						
			for ( int i = Count ; i > 0 ; --i )
			{
				ai = Dequeue();
				if ( ai != null )
				{
					AiStateReturn ret = ai.Execute( this );

					if ( ret == AiStateReturn.CountState )
					{
						Enqueue( ai );
						// The extra decrement makes a CountState result use two slots of the pass.
						// With Count 4 and every state returning CountState, only two states run.
						--i;
					}
					else if ( ret == AiStateReturn.NoCountState)
					{
						Enqueue( ai );
					}						
				}
			}
		}

		public int Count
		{
			get 
			{ 
				if ( processAiNum > 0 )
				{
					return processAiNum < m_asQueue.Count ? processAiNum : m_asQueue.Count;
				}
				else
				{
					return m_asQueue.Count;
				}
			}
		}

		public void Enqueue( IAiState ias )
		{
			m_asQueue.Enqueue( ias );
		}
		
		public IAiState Dequeue()
		{
			if ( Count > 0 )
			{
				return m_asQueue.Dequeue();
			}
			
			return null;
		}
		
		public void Clear()
		{
			m_asQueue.Clear();
		}
	}

	
	public class AiStateDelegate : IAiState
	{
		public delegate AiStateReturn Callback( IAiStateContainer asc );
		
		private Callback callback { get; set; }

		public AiStateDelegate( Callback cb )
		{
			callback = cb; 
		}
		
		public AiStateReturn Execute( IAiStateContainer asc )
		{
			return AiStateReturn.NoCountState;
		}
	}
}
