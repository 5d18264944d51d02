namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_NEWS_DEL_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_NEWS_DEL_ACK
	{
		public int result;
		public int cur_gold;
		public int cur_cash;
		public PROTOCOL.COMMON.ITEM_INFO rewardItem = new PROTOCOL.COMMON.ITEM_INFO();
		public long newsID;
		public long reward_basetime;
		public int reward_count;
		public long targetUID;
	}
}
