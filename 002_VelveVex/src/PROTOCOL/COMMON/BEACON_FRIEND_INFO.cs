namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class BEACON_FRIEND_INFO
	{
		public int i32BeaconLevel;
		public int i32BeaconUnitCapacity;
		public int i32BeaconUnitLimitCount;
		public char[] ID = new char[21];
		public byte ui8IsNewIcon;
		public int i32RankingKind;
		public int i32Score;
		public int i32BeaconUnitLimitKind;
		public long i64FriendUID;
		public long i64RegDate;
		public long i64UnitSupportedTime;
	}
}
