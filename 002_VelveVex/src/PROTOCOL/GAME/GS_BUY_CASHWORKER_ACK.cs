namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BUY_CASHWORKER_ACK reads it.
	/// </summary>
	public class GS_BUY_CASHWORKER_ACK
	{
		public int result;
		public int cash;
		public long expireDate;
	}
}
