namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TERRITORY_VISIT_ACK reads it.
	/// </summary>
	public class GS_TERRITORY_VISIT_ACK
	{
		public short MapUniq;
		public int Score;
		public int Rice;
		public int Tree;
		public long GuardTime;
		public char[] NickName = new char[21];
		public int RankingGroupKind;
		public int BuildCnt;
		public int CampGeneralDataCnt;
		public int CampUnitDataCnt;
		public long OwnerUID;
		public int UnitCnt;
		public int beaconUnitCnt;
		public int workCnt;
	}
}
