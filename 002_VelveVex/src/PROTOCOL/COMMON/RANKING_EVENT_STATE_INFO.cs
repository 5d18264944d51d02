namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class RANKING_EVENT_STATE_INFO
	{
		public long i64StartTime;
		public int i32EventType;
		public int i32EventState;
		public long i64OneCycleStartTime;
		public long i64NextStartTime;
	}
}
