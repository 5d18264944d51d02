namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_CPUBATTLE_REQ.
	/// </summary>
	public class GS_PVP_CPUBATTLE_REQ
	{
		public int i32Type;
		public int i32RoomID;
	}
}
