namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class BEACONUNIT_LIMITINFO
	{
		public int Count;
		public int UnitKind;
	}
}
