namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_STORYCHAT_LIKE_SET_ACK reads it.
	/// </summary>
	public class GS_STORYCHAT_LIKE_SET_ACK
	{
		public int Result;
		public long ChatID;
	}
}
