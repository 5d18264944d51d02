namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_MAILBOX_GET_REQ.
	/// </summary>
	public class GS_MAILBOX_GET_REQ
	{
		public long MailID;
	}
}
