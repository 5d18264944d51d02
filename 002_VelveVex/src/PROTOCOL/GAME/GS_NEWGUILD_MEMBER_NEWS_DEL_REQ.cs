namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_NEWS_DEL_REQ
	{
		public long newsID;
		public int reward_gold;
		public int reward_cash;
		public long old_reward_baseTime;
		public int old_reward_count;
	}
}
