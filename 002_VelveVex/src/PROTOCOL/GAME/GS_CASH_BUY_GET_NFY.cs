namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CASH_BUY_GET_NFY reads it.
	/// </summary>
	public class GS_CASH_BUY_GET_NFY
	{
		public int HistoryBuyTotalCash;
		public int HistoryBuyTotalMoney;
	}
}
