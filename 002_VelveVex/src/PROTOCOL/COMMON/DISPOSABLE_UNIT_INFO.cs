namespace PROTOCOL.COMMON
{
	public class DISPOSABLE_UNIT_INFO
	{
		public int unitCount;
		public int unitKind;
	}
}
