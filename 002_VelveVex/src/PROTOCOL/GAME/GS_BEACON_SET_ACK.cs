namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BEACON_SET_ACK reads it.
	/// </summary>
	public class GS_BEACON_SET_ACK
	{
		public int Result;
		public int SendUnitKind;
		public int UnitCnt_Cur;
		public int BeaconLevel;
		public int TotalCapacity;
		public long UID;
		public long SendTime;
	}
}
