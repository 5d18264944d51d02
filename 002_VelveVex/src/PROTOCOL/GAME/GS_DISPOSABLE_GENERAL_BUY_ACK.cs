namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_DISPOSABLE_GENERAL_BUY_ACK reads it.
	/// </summary>
	public class GS_DISPOSABLE_GENERAL_BUY_ACK
	{
		public int result;
		public int cash;
		public int count;
	}
}
