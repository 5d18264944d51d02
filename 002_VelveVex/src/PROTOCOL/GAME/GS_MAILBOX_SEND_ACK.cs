namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAILBOX_SEND_ACK reads it.
	/// </summary>
	public class GS_MAILBOX_SEND_ACK
	{
		public int Result;
		public char[] CharName_Recv = new char[21];
	}
}
