namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SYNC_HEADER_INFO
	{
		public int i32HeaderID;
	}
}
