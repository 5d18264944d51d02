namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class ITEM_GET_COUNT_INFO
	{
		public int daily_get_count;
		public int kind;
	}
}
