namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY.
	/// </summary>
	public class GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY
	{
		public long i64ChiefUID;
		public int i32RoomID;
	}
}
