namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ATTENDANCE_GET_NFY reads it.
	/// </summary>
	public class GS_ATTENDANCE_GET_NFY
	{
		public int RewardCount;
		public long next_attendance_time;
	}
}
