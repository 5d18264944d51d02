namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class RUNE_BOX_TIME_INFO
	{
		public int i32_box_kind;
		public long i64_buy_time;
	}
}
