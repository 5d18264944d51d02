namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PRODUCTION_ACK reads it.
	/// </summary>
	public class GS_PRODUCTION_ACK
	{
		public int Result;
		public long BIDX;
		public int ProduceItemKind;
		public int ProduceItemNum;
		public int TotalResourceCnt;
		public int AddCoolect;
		public int LastCoolect;
		public long productionStartTime;
	}
}
