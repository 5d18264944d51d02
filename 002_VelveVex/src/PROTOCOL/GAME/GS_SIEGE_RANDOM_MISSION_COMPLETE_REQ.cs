namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ.
	/// </summary>
	public class GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ
	{
		public int Kind;
	}
}
