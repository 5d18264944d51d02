namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class ITEM_WORK_INFO
	{
		public long i64CompleteTime;
		public long i64IDX;
		public long i64UID;
		public int i32Kind;
	}
}
