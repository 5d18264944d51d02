using System.Threading;

namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The thread a patch works on. Abort asks the work to stop at its next step and waits a
	/// moment for it.
	/// </summary>
	public class PatchThread
	{
		Thread m_kThread;
		volatile bool m_bAbort = false;

		public PatchThread( ThreadStart kWork )
		{
			m_kThread = new Thread( kWork );
			m_kThread.IsBackground = true;
			m_kThread.Name = "NPatch";
		}

		public bool IsAborted
		{
			get { return m_bAbort; }
		}

		public bool IsAlive
		{
			get { return m_kThread.IsAlive; }
		}

		public void Start()
		{
			m_kThread.Start();
		}

		public void Abort()
		{
			m_bAbort = true;
			if ( m_kThread.IsAlive && Thread.CurrentThread != m_kThread )
				m_kThread.Join( 1000 );
		}
	}
}
