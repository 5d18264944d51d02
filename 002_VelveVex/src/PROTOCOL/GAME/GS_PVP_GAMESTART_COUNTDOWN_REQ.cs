namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ.
	/// </summary>
	public class GS_PVP_GAMESTART_COUNTDOWN_REQ
	{
		public long i64ChiefUID;
		public int i32RoomID;
	}
}
