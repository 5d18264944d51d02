namespace Simulator
{
	/// <summary>
	/// Units stationed at a beacon: who sent them, the kind, level and count, and the beacon's capacity.
	/// </summary>
	public class BEACON_UNIT_INFO
	{
		public long i64BeaconID;
		public long i64SendID;
		public long i64UserID;
		public int i32UnitKind;
		public int i32UnitLevel;
		public int i32UnitCount;
		public int i32Capacity;

		public BEACON_UNIT_INFO Clone()
		{
			return (BEACON_UNIT_INFO)MemberwiseClone();
		}
	}
}
