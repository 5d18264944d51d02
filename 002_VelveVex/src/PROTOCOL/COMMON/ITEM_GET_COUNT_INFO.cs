namespace PROTOCOL.COMMON
{
	public class ITEM_GET_COUNT_INFO
	{
		public int daily_get_count;
		public int kind;
	}
}
