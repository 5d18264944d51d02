namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_DAY_ATTENDANCE_GET_NFY reads it.
	/// </summary>
	public class GS_DAY_ATTENDANCE_GET_NFY
	{
		public bool IsRewardComplete;
	}
}
