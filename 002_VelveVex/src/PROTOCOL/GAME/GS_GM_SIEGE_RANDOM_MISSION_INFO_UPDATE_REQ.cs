namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_REQ.
	/// </summary>
	public class GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_REQ
	{
		public int i32Kind;
	}
}
