namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class UNIT_INFO
	{
		public int i32UnitKind;
		public int i32UnitExp;
		public int i32UnitLevel;
		public long TreatmentCompleteTime;
		public int i32Cnt;
	}
}
