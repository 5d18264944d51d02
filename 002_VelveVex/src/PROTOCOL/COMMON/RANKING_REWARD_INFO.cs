namespace PROTOCOL.COMMON
{
	public class RANKING_REWARD_INFO
	{
		public int i32Grade;
		public int i32Rank;
		public byte byRankType;
		public byte byIsRewardGet;
	}
}
