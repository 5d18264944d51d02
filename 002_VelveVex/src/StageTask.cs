using System.Collections;
using System.Collections.Generic;

namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// A coroutine run by the stage system: each Step advances it by one frame. A yielded
	/// IEnumerator is run to its end first, as a nested coroutine; any other yielded value waits
	/// one frame.
	/// </summary>
	public class StageTask
	{
		private Stack<IEnumerator> m_kStack = new Stack<IEnumerator>();

		public StageTask( IEnumerator task )
		{
			m_kStack.Push( task );
		}

		public bool IsDone
		{
			get { return m_kStack.Count == 0; }
		}

		/// <summary>
		/// Returns false once the task has run to its end.
		/// </summary>
		public bool Step()
		{
			while ( m_kStack.Count > 0 )
			{
				IEnumerator kTop = m_kStack.Peek();
				if ( !kTop.MoveNext() )
				{
					m_kStack.Pop();
					continue;
				}

				IEnumerator kNested = kTop.Current as IEnumerator;
				if ( kNested != null )
				{
					m_kStack.Push( kNested );
					continue;
				}

				return true;
			}

			return false;
		}
	}
}
