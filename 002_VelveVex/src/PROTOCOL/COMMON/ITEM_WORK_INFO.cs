namespace PROTOCOL.COMMON
{
	public class ITEM_WORK_INFO
	{
		public long i64CompleteTime;
		public long i64IDX;
		public long i64UID;
		public int i32Kind;
	}
}
