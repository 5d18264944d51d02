namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CASH_BUY_SET_ACK reads it.
	/// </summary>
	public class GS_CASH_BUY_SET_ACK
	{
		public int CurCash;
		public int HistoryTotalCash;
		public int HistoryTotalMoney;
	}
}
