namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_STORYCHAT_SET_ACK reads it.
	/// </summary>
	public class GS_STORYCHAT_SET_ACK
	{
		public long CommentID;
	}
}
