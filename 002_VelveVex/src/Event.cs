using System;
using System.Collections.Generic;

namespace EventTriggerSystem
{
	/// <summary>
	/// Something a trigger waits for. Once registered, each EventTriggerManager.OnEvent of this
	/// type hands it the event's values; when Verify accepts them the event has occurred (its
	/// trigger sees IsOccurred) and its functions are called.
	/// </summary>
	public abstract class Event : TriggerItem
	{
		public delegate void EventFunc();

		private List<EventFunc> m_kEventFuncs = new List<EventFunc>();

		private bool m_bOccurred = false;

		public bool IsOccurred
		{
			get { return m_bOccurred; }
		}

		public abstract bool Verify( EventArgs e );

		public void RegisterEvent()
		{
			m_bOccurred = false;
			EventTriggerManager.Instance.RegisterEvent( this );
		}

		public void RegEventFunc( EventFunc func )
		{
			if ( func != null )
				m_kEventFuncs.Add( func );
		}

		public void CleanEvent()
		{
			EventTriggerManager.Instance.UnRegisterEvent( this );
			m_kEventFuncs.Clear();
		}

		public void ResetEvent()
		{
			m_bOccurred = false;
		}

		internal void OnEvent( EventArgs e )
		{
			if ( !Verify( e ) )
				return;

			m_bOccurred = true;

			EventFunc[] kFuncs = m_kEventFuncs.ToArray();
			foreach ( EventFunc kFunc in kFuncs )
			{
				kFunc();
			}
		}
	}
}
