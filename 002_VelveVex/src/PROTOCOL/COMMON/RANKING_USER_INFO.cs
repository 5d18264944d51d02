namespace PROTOCOL.COMMON
{
	/// <summary>
	/// One player's row of the whole, siege-group or search ranking, read after GS_RANKING_ACK,
	/// GS_BATTLEFIELD_RANKING_ACK and GS_RANKING_SEARCH_USER_ACK.
	/// </summary>
	public class RANKING_USER_INFO
	{
		public long i64UID;
		public int i32Rank;
		public char[] szNickName = new char[21];
		public char[] szGuildName = new char[21];
		public int i32RankingGroup;
		public int i32Score;
	}
}
