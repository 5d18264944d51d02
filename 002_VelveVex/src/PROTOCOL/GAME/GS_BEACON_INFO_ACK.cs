namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BEACON_INFO_ACK reads it.
	/// </summary>
	public class GS_BEACON_INFO_ACK
	{
		public int LimitInfo_Cnt;
		public int RcvInfo_Cnt;
		public int BeaconTotalLevel;
		public int MySendUnitCnt;
		public int ReceiveUnitTotalCnt;
		public int TotalCapacity;
	}
}
