using System.Collections.Generic;

/// <summary>
/// The banner events the server announces (GS_EVENTINFO_NFY replaces the whole list), keyed by
/// event index. Start and end are due days, compared with PublicMethod.GetDueDay(0).
/// </summary>
public class EventInfoManager : NrTSingleton<EventInfoManager>
{
	private Dictionary<long, PROTOCOL.COMMON.EVENT_INFO> m_EventList = new Dictionary<long, PROTOCOL.COMMON.EVENT_INFO>();

	private EventInfoManager()
	{
	}

	public void RemoveAllEvent()
	{
		m_EventList.Clear();
	}

	public void AddEvent(long eventIdx, PROTOCOL.COMMON.EVENT_INFO info)
	{
		m_EventList[eventIdx] = info;
	}

	public PROTOCOL.COMMON.EVENT_INFO Get(long eventIdx)
	{
		PROTOCOL.COMMON.EVENT_INFO info = null;
		m_EventList.TryGetValue(eventIdx, out info);
		return info;
	}

	public List<PROTOCOL.COMMON.EVENT_INFO> GetList()
	{
		return new List<PROTOCOL.COMMON.EVENT_INFO>(m_EventList.Values);
	}

	public int GetCount()
	{
		return m_EventList.Count;
	}

	public bool IsEventTime(PROTOCOL.COMMON.EVENT_INFO info)
	{
		if (info == null)
			return false;

		long today = PublicMethod.GetDueDay(0);
		return info.StartTime <= today && today <= info.EndTime;
	}

	/// <summary>
	/// True while any event is still to be shown, that is, not past its end day.
	/// </summary>
	public bool IsShow()
	{
		long today = PublicMethod.GetDueDay(0);
		foreach (PROTOCOL.COMMON.EVENT_INFO info in m_EventList.Values)
		{
			if (today <= info.EndTime)
				return true;
		}
		return false;
	}
}
