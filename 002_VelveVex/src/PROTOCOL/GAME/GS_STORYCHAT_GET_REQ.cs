namespace PROTOCOL.GAME
{
	public class GS_STORYCHAT_GET_REQ
	{
		public long UID;
		public int Type;
		public int Page;
		public int PageSize;
		public int FirstChatID;
		public int LastChatID;
		public int NextRequest;
	}
}
