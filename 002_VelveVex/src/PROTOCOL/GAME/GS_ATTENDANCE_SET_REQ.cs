namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ATTENDANCE_SET_REQ.
	/// </summary>
	public class GS_ATTENDANCE_SET_REQ
	{
		public int type;
	}
}
