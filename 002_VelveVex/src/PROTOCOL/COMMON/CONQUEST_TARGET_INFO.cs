namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class CONQUEST_TARGET_INFO
	{
		public int order;
		public int destroy_percent;
		public long userID;
	}
}
