using System.Collections.Generic;

/// <summary>
/// The farm-accelerate events the game server announces: each runs from its start time to its end
/// time and speeds farming up by its rate. The server resends the whole list (Clear, then Add).
/// </summary>
public class EventFarmAccelerateManager : NrTSingleton<EventFarmAccelerateManager>
{
	public class EventInfo
	{
		public long startTime;
		public long endTime;
		public int rate;
	}

	private List<EventInfo> m_EventList = new List<EventInfo>();

	private EventFarmAccelerateManager()
	{
	}

	public void Clear()
	{
		m_EventList.Clear();
	}

	public void Add(long startTime, long endTime, int rate)
	{
		EventInfo info = new EventInfo();
		info.startTime = startTime;
		info.endTime = endTime;
		info.rate = rate;
		m_EventList.Add(info);
	}
}
