namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_NEWS_GET_REQ
	{
		public int targetID;
		public int page;
		public int pageSize;
	}
}
