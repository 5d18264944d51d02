namespace PROTOCOL.COMMON
{
	public class RUNE_BOX_TIME_INFO
	{
		public int i32_box_kind;
		public long i64_buy_time;
	}
}
