namespace PROTOCOL.COMMON
{
	/// <summary>
	/// One player's row of a PvP ranking, read after GS_PVP_BATTLEFIELD_RANKING_ACK,
	/// GS_PVP_TOP_RANKING_ACK and GS_PVP_TOP_GRADE_ACK.
	/// </summary>
	public class PVP_RANKING_INFO
	{
		public long i64UID;
		public int i32Rank;
		public char[] szNickName = new char[21];
		public int i32Grade;
		public int i32WinCount;
		public int i32LeaguePoint;
		public int i32ElevateTotalCount;
		public int i32ElevateWinCount;
	}
}
