namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GENERAL_CASH_TREAT_ACK reads it.
	/// </summary>
	public class GS_GENERAL_CASH_TREAT_ACK
	{
		public int Result;
		public int kind;
		public int gold_cur;
		public int cash_cur;
	}
}
