namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class NEWGUILD_MEMBER_NEWS_INFO
	{
	}
}
