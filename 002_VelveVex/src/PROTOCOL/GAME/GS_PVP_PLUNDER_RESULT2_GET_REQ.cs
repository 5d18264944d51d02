namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_PLUNDER_RESULT2_GET_REQ.
	/// </summary>
	public class GS_PVP_PLUNDER_RESULT2_GET_REQ
	{
		public int page;
		public int page_size;
	}
}
