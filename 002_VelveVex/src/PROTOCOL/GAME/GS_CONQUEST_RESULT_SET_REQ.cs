/*
 * Conquest result as the client reports it: rice, break point, destroy percent, win flag, timing,
 * and collect, general, destroy and loot lists.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CONQUEST_RESULT_SET_REQ.
	/// </summary>
	public class GS_CONQUEST_RESULT_SET_REQ
	{
		public int AddRice;
		public int BreakPoint;
		public int DestroyPercent;
		public byte IsWinner;
		public float EndTimeElapsed;
		public long i64FrameSync;
		/// <summary>
		/// CollectBIDX and CollectLootCnt have fifty slots each; the Result arrays have five.
		/// </summary>
		public long[] CollectBIDX = new long[50];
		public int[] CollectLootCnt = new int[50];
		public int[] UsedGeneralKind = new int[10];
		public int[] UsedGeneralHP = new int[10];
		public int[] ResultDestroyTID = new int[5];
		public int[] ResultDestroyCnt = new int[5];
		public long[] ResultLootUserID = new long[5];
		public int[] ResultLootAmount = new int[5];
	}
}
