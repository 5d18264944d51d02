namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_STANDBY_REQ.
	/// </summary>
	public class GS_PVP_STANDBY_REQ
	{
		public int i32RoomID;
	}
}
