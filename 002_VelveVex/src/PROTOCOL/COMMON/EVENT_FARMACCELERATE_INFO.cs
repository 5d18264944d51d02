namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class EVENT_FARMACCELERATE_INFO
	{
		public long endTime;
		public int rate;
		public long startTime;
	}
}
