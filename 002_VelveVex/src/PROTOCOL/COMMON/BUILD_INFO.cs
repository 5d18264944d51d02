namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class BUILD_INFO
	{
		public int i32BuildKind;
		public long i64IDX;
		public short i16Cell_X;
		public short i16Cell_Y;
		public int i32Level;
		public int i32SubKind;
		public int uiStatus;
		public long i64Production_StartTime;
		public long accelerate_start;
		public long accelerate_end;
		public int i32CollectCnt;
	}
}
