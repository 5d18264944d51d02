namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ATTENDANCE_SET_ACK reads it.
	/// </summary>
	public class GS_ATTENDANCE_SET_ACK
	{
		public int reward_count;
		public bool isRewardComplete;
		public long next_attendance_time;
	}
}
