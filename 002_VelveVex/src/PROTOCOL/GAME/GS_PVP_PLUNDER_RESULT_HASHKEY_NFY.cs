namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_PLUNDER_RESULT_HASHKEY_NFY.
	/// </summary>
	public class GS_PVP_PLUNDER_RESULT_HASHKEY_NFY
	{
		public int i32RoomID;
		public int i32ResultHaskKey;
	}
}
