namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAILBOX_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_MAILBOX_LIST_GET_ACK
	{
		public int Result;
		public int TotalMailNum;
		public int Type;
		public int MailBoxNum;
		public int ActionFlag;
	}
}
