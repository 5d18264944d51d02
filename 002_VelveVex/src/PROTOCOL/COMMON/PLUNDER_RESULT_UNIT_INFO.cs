namespace PROTOCOL.COMMON
{
	public class PLUNDER_RESULT_UNIT_INFO
	{
		public int UnitKind;
		public int UnitLevel;
		public int UnitCount;
		public int UnitExpAdd;
	}
}
