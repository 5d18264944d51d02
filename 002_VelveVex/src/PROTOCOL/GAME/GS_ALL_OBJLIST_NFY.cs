/*
 * Holds the full object-list notice: counts of buildings, units, works and item queues, and the
 * conquest state with its targets.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ALL_OBJLIST_NFY reads it.
	/// </summary>
	public class GS_ALL_OBJLIST_NFY
	{
		public int BuildCnt;
		public int UnitCnt;
		public int WorkCnt;
		public int ItemWorkCnt;
		public int ItemWaitQueCnt;
		public PROTOCOL.COMMON.CONQUEST_TARGET_INFO[] conquest_target_info = new PROTOCOL.COMMON.CONQUEST_TARGET_INFO[7];
		public int conquest_state;
		public long conquest_finishtime;
		public int conquest_step;
		public int conquest_rewardCnt;
		public long conquest_rewardDate;
		public int conquest_rewardMax;
		public long conquest_coolTime;
		public long conquest_next_resetTime;
		public int disposableUnitCnt;

		public GS_ALL_OBJLIST_NFY()
		{
			// A new array of a class type holds nulls, so each of the seven slots gets an object
			// before its fields are set.
			for (int i = 0; i < conquest_target_info.Length; i++) conquest_target_info[i] = new PROTOCOL.COMMON.CONQUEST_TARGET_INFO();
		}
	}
}
