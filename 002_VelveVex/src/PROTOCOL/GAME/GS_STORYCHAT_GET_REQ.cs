namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_STORYCHAT_GET_REQ.
	/// </summary>
	public class GS_STORYCHAT_GET_REQ
	{
		public long UID;
		public int Type;
		public int Page;
		public int PageSize;
		public long FirstChatID;
		public long LastChatID;
		public int NextRequest;
	}
}
