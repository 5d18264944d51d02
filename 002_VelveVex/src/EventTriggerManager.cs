using System;
using System.Collections.Generic;

namespace EventTriggerSystem
{
	/// <summary>
	/// Runs the triggers and hands events to the Events waiting for them: OnEvent(typeof(Event_X),
	/// values) fills an EventValue_X with the values and gives it to every registered Event_X.
	/// </summary>
	public class EventTriggerManager : NrTSingleton<EventTriggerManager>
	{
		private List<EventTrigger> m_kTriggers = new List<EventTrigger>();
		private Dictionary<Type, List<Event>> m_kEvents = new Dictionary<Type, List<Event>>();

		private EventTriggerManager()
		{
		}

		public List<EventTrigger> Triggers
		{
			get { return m_kTriggers; }
		}

		public void AddTrigger( EventTrigger kTrigger )
		{
			if ( kTrigger == null || m_kTriggers.Contains( kTrigger ) )
				return;

			m_kTriggers.Add( kTrigger );
			kTrigger.Active();
		}

		public void RemoveTrigger( EventTrigger kTrigger )
		{
			if ( kTrigger == null )
				return;

			kTrigger.DeActive();
			m_kTriggers.Remove( kTrigger );
		}

		/// <summary>
		/// The triggers whose actions are running now.
		/// </summary>
		public List<EventTrigger> GetActionTrigger()
		{
			List<EventTrigger> kList = new List<EventTrigger>();
			foreach ( EventTrigger kTrigger in m_kTriggers )
			{
				if ( kTrigger.IsActionRunning )
					kList.Add( kTrigger );
			}
			return kList;
		}

		public void RegisterEvent( Event kEvent )
		{
			List<Event> kList = null;
			if ( !m_kEvents.TryGetValue( kEvent.GetType(), out kList ) )
			{
				kList = new List<Event>();
				m_kEvents.Add( kEvent.GetType(), kList );
			}

			if ( !kList.Contains( kEvent ) )
				kList.Add( kEvent );
		}

		public void UnRegisterEvent( Event kEvent )
		{
			List<Event> kList = null;
			if ( m_kEvents.TryGetValue( kEvent.GetType(), out kList ) )
			{
				kList.Remove( kEvent );
			}
		}

		/// <summary>
		/// Reports an event of the given Event_X type with its values.
		/// </summary>
		public void OnEvent( Type eventType, params object[] values )
		{
			List<Event> kList = null;
			if ( !m_kEvents.TryGetValue( eventType, out kList ) || kList.Count == 0 )
				return;

			EventValue kValue = CreateEventValue( eventType );
			if ( kValue != null )
			{
				kValue.SetValue( values );
			}

			EventArgs kArgs = kValue != null ? (EventArgs)kValue : EventArgs.Empty;
			foreach ( Event kEvent in kList.ToArray() )
			{
				kEvent.OnEvent( kArgs );
			}
		}

		static EventValue CreateEventValue( Type eventType )
		{
			string strName = eventType.Name;
			if ( !strName.StartsWith( "Event_" ) )
				return null;

			string strValueName = "EventValue_" + strName.Substring( "Event_".Length );
			Type kValueType = eventType.Assembly.GetType( string.IsNullOrEmpty( eventType.Namespace ) ? strValueName : eventType.Namespace + "." + strValueName );
			if ( kValueType == null || !typeof(EventValue).IsAssignableFrom( kValueType ) )
				return null;

			return (EventValue)Activator.CreateInstance( kValueType );
		}

		/// <summary>
		/// One frame of every trigger; finished triggers are dropped.
		/// </summary>
		public void Update()
		{
			foreach ( EventTrigger kTrigger in m_kTriggers.ToArray() )
			{
				kTrigger.Update();
				if ( kTrigger.IsFinished )
				{
					m_kTriggers.Remove( kTrigger );
				}
			}
		}
	}
}
