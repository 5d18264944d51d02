using System.Collections.Generic;

namespace EventTriggerSystem
{
	/// <summary>
	/// A trigger: events it waits for, states it checks and actions it runs. Once switched on
	/// (Active), it waits until every event has occurred (a trigger with no events does not
	/// wait) while every state verifies, then runs its actions in order: each starts once the
	/// one before reports IsNext, and runs until its Execute returns false. The trigger is done
	/// when its last action has ended.
	/// </summary>
	public class EventTrigger
	{
		public string Name = string.Empty;

		public List<Event> Events = new List<Event>();
		public List<State> States = new List<State>();
		public List<Action> Actions = new List<Action>();

		private List<Action> m_kExcuteItems = new List<Action>();
		private int m_iNextAction = 0;
		private bool m_bActive = false;
		private bool m_bActionRunning = false;
		private bool m_bFinished = false;

		public EventTrigger()
		{
		}

		public EventTrigger( string strName )
		{
			Name = strName;
		}

		/// <summary>
		/// How many of this trigger's actions are executing now.
		/// </summary>
		public int ExcuteItemCount
		{
			get { return m_kExcuteItems.Count; }
		}

		public bool IsActive
		{
			get { return m_bActive; }
		}

		public bool IsActionRunning
		{
			get { return m_bActionRunning; }
		}

		public bool IsFinished
		{
			get { return m_bFinished; }
		}

		public void AddItem( TriggerItem kItem )
		{
			if ( kItem == null )
				return;

			kItem.Parent = this;

			if ( kItem is Event )
				Events.Add( (Event)kItem );
			else if ( kItem is State )
				States.Add( (State)kItem );
			else if ( kItem is Action )
				Actions.Add( (Action)kItem );
		}

		public void Active()
		{
			if ( m_bActive )
				return;

			m_bActive = true;
			m_bFinished = false;
			m_bActionRunning = false;
			m_iNextAction = 0;
			m_kExcuteItems.Clear();

			foreach ( Event kEvent in Events )
			{
				kEvent.Parent = this;
				kEvent.OnActive();
				kEvent.RegisterEvent();
			}
			foreach ( State kState in States )
			{
				kState.Parent = this;
				kState.OnActive();
			}
			foreach ( Action kAction in Actions )
			{
				kAction.Parent = this;
				kAction.OnActive();
			}
		}

		public void DeActive()
		{
			if ( !m_bActive )
				return;

			m_bActive = false;
			m_bActionRunning = false;
			m_kExcuteItems.Clear();

			foreach ( Event kEvent in Events )
			{
				kEvent.CleanEvent();
				kEvent.OnDeActive();
			}
			foreach ( State kState in States )
			{
				kState.OnDeActive();
			}
			foreach ( Action kAction in Actions )
			{
				kAction.OnDeActive();
			}
		}

		bool IsAllEventOccurred()
		{
			foreach ( Event kEvent in Events )
			{
				if ( !kEvent.IsOccurred )
					return false;
			}
			return true;
		}

		bool IsAllStateVerified()
		{
			foreach ( State kState in States )
			{
				if ( !kState.Verify() )
					return false;
			}
			return true;
		}

		/// <summary>
		/// One frame of the trigger.
		/// </summary>
		public void Update()
		{
			if ( !m_bActive || m_bFinished )
				return;

			if ( !m_bActionRunning )
			{
				if ( !IsAllEventOccurred() || !IsAllStateVerified() )
					return;

				m_bActionRunning = true;
				StartNextAction();
			}

			for ( int i = 0; i < m_kExcuteItems.Count; )
			{
				if ( m_kExcuteItems[i].Execute() )
					++i;
				else
					m_kExcuteItems.RemoveAt( i );
			}

			while ( m_iNextAction < Actions.Count && m_iNextAction > 0 && Actions[m_iNextAction - 1].IsNext() )
			{
				StartNextAction();
			}

			if ( m_iNextAction >= Actions.Count && m_kExcuteItems.Count == 0 )
			{
				m_bActionRunning = false;
				m_bFinished = true;
				DeActive();
			}
		}

		void StartNextAction()
		{
			if ( m_iNextAction >= Actions.Count )
				return;

			Action kAction = Actions[m_iNextAction++];
			kAction.Init();
			m_kExcuteItems.Add( kAction );
		}
	}
}
