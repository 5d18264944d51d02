namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAILBOX_HISTORY_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_MAILBOX_HISTORY_LIST_GET_ACK
	{
		public int Result;
		public int TotalMailHistoryNum;
		public int MailHistoryNum;
	}
}
