namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CASH_USE_SET_REQ.
	/// </summary>
	public class GS_CASH_USE_SET_REQ
	{
		public int Type;
		public long BIDX;
		public int KIND;
		public int CostCash;
		public int CurCash;
		public int BuyResourceCnt;
		public int i32BuyResourcePercent;
	}
}
