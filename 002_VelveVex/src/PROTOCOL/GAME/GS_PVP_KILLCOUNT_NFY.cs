namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_KILLCOUNT_NFY.
	/// </summary>
	public class GS_PVP_KILLCOUNT_NFY
	{
		public int RoomID;
		public int KillCnt;
	}
}
