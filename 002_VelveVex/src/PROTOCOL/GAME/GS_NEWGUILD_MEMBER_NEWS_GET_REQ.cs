namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_GET_REQ.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_NEWS_GET_REQ
	{
		public long targetID;
		public int page;
		public int pageSize;
	}
}
