namespace PROTOCOL.GAME
{
	public class GS_ATTENDANCE_GET_NFY
	{
		public int RewardCount;
		public long next_attendance_time;
	}
}
