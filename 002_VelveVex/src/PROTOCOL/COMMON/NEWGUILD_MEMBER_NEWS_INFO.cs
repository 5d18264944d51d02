namespace PROTOCOL.COMMON
{
	public class NEWGUILD_MEMBER_NEWS_INFO
	{
	}
}
