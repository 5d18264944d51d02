namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one: one piece of news
	/// of a guild member, with the gold and cash reward taking it gives.
	/// </summary>
	public class NEWGUILD_MEMBER_NEWS_INFO
	{
		public long newsID;
		public long newsTime;
		public char[] szNewsMsg = new char[100];
		public int reward_gold;
		public int reward_cash;
	}
}
