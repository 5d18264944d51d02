namespace PROTOCOL.COMMON
{
	public class NEWGUILD_MEMBER_NEWS_LIST_INFO
	{
		public long targetID;
		public long newsID;
	}
}
