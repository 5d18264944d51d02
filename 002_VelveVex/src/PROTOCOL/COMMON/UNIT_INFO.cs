namespace PROTOCOL.COMMON
{
	public class UNIT_INFO
	{
		public int i32UnitKind;
		public int i32UnitExp;
		public int i32UnitLevel;
		public long TreatmentCompleteTime;
		public int i32Cnt;
	}
}
