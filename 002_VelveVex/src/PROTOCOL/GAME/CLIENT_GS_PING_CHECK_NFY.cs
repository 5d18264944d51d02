namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.CLIENT_GS_PING_CHECK_NFY.
	/// </summary>
	public class CLIENT_GS_PING_CHECK_NFY
	{
		public int i32RoomID;
		public long i64ChiefUID;
	}
}
