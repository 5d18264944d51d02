namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ.
	/// </summary>
	public class GS_PVP_PLUNDER_RESULT_EXIT_REQ
	{
		public long i64UID;
	}
}
