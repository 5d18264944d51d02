namespace PROTOCOL.COMMON
{
	public class BEACONUNIT_LIMITINFO
	{
		public int Count;
		public int UnitKind;
	}
}
