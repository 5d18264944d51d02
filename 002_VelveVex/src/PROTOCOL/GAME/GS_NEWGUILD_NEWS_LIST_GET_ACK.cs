namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_NEWS_LIST_GET_ACK
	{
		public int count;
		public long baseTime;
		public int rewardCount;
	}
}
