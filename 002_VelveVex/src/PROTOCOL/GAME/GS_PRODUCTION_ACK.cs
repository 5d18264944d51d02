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
		public long AddCoolect;
		public long LastCoolect;
		public long productionStartTime;
	}
}
