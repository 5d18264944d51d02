namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_MAILBOX_LIST_GET_REQ.
	/// </summary>
	public class GS_MAILBOX_LIST_GET_REQ
	{
		public int Page;
		public int PageSize;
		public int MailType_Begin;
		public int MailType_End;
		public long FirstMailID;
		public long LastMailID;
		public int NextRequest;
		public int Type;
	}
}
