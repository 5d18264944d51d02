namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_START_MILL_REQ.
	/// </summary>
	public class GS_START_MILL_REQ
	{
		public long buildid;
	}
}
