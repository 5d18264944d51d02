/*
 * Holds the server's battle result: the winning team, a result code, and per-user reward,
 * league-point and rank-battle figures in five-entry arrays.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_PLUNDER_RESULT_SET_NFY reads it.
	/// </summary>
	public class GS_PVP_PLUNDER_RESULT_SET_NFY
	{
		public byte byWinnerTeam;
		public int i32Result;
		public int[] i32RewardExploit = new int[5];
		public int[] i32guildleaguepoint = new int[5];
		public int[] i32BuffExploit = new int[5];
		public int[] i32BoostExploit = new int[5];
		public int[] i32VipExploit = new int[5];
		public int[] i32TotalExploit = new int[5];
		/// <summary>
		/// Every per-user array here has five entries, so one index in the range 0 to 4 can walk
		/// all of them together.
		/// </summary>
		public long[] i64UIDs = new long[5];
		public int[] i32Total_LeaguePoint = new int[5];
		public int[] i32GetLeaguePoint = new int[5];
		/// <summary>
		/// The elevate counts are bytes, so each one holds a value from 0 to 255.
		/// </summary>
		public byte[] byElevateTotalCnt = new byte[5];
		public byte[] byElevateWinCnt = new byte[5];
		public byte[] byElevateStatus = new byte[5];
		public int[] i32TotalRankBattleCnt = new int[5];
		public int[] i32WinRankBattleCnt = new int[5];
		public int[] i32WinBoostCnt = new int[5];
		public int i32SelectBoxCnt;
		public int i32PVPGroundMapID;
	}
}
