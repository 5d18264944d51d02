namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class WORK_INFO
	{
		public long i64CompleteTime;
		public long i64Target_IDX;
		public long i64IDX;
		public long i64UID;
		public int i32Kind;
		public int i32SkillKind;
		public GameDef.eCOMMAND_TYPE uiCommandType;
		public sbyte i8Prisoner;
		public byte CASH_WORKER;
	}
}
