namespace PROTOCOL.COMMON
{
	public class ITEM_WAITQUE_INFO
	{
		public int i32Kind;
		public int i32Cnt;
		public long i64FirstRegTime;
	}
}
