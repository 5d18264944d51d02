namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_NEWS_LIST_GET_REQ
	{
	}
}
