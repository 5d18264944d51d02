namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class TARGET_QUEST_BUILD_INFO
	{
		public int TeamNumber;
		public int i32BuildKind;
		public long i64IDX;
		public short i16Cell_X;
		public short i16Cell_Y;
		public int i32Level;
		public byte i8BuildStatus;
		public int i32CollectCnt;
		public int i32SubKind;
		public int i32HpLevel;
	}
}
