namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class RANKING_REWARD_INFO
	{
		public int i32Grade;
		public int i32Rank;
		public byte byRankType;
		public byte byIsRewardGet;
	}
}
