namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class EVENT_INFO
	{
		public char[] EventCode = new char[21];
		public long EndTime;
		public long StartTime;
		public long EventIdx;
	}
}
