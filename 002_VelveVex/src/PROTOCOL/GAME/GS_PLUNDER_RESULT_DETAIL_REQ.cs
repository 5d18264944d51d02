namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PLUNDER_RESULT_DETAIL_REQ.
	/// </summary>
	public class GS_PLUNDER_RESULT_DETAIL_REQ
	{
		public long plunderid;
	}
}
