namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class ITEM_WAITQUE_INFO
	{
		public int i32Kind;
		public int i32Cnt;
		public long i64FirstRegTime;
	}
}
