namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class BEACON_UNIT_INFO
	{
		public long i64BeaconID;
		public long i64UserID;
		public long i64SendID;
		public int i32UnitKind;
		public int i32UnitLevel;
		public int i32UnitCount;
		public int i32Capacity;
	}
}
