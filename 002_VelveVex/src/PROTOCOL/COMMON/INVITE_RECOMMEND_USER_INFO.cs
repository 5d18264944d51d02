namespace PROTOCOL.COMMON
{
	public class INVITE_RECOMMEND_USER_INFO
	{
	}
}
