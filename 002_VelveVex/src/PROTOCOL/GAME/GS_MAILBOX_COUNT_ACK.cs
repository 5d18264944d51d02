namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAILBOX_COUNT_ACK reads it.
	/// </summary>
	public class GS_MAILBOX_COUNT_ACK
	{
		public int count;
	}
}
