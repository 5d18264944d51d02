namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CASH_USE_SET_ACK reads it.
	/// </summary>
	public class GS_CASH_USE_SET_ACK
	{
		public int Result;
		public int TotalCash;
		public int TotalResourceCnt;
		public int Type;
		public long BIDX;
		public int i32BuyResourcePercent;
	}
}
