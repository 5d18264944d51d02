namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_LEAVEROOM_NFY reads it.
	/// </summary>
	public class GS_PVP_LEAVEROOM_NFY
	{
		public long LeaveUID;
	}
}
