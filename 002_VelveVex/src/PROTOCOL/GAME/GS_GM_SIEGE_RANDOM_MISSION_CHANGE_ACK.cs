namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK reads it.
	/// </summary>
	public class GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK
	{
		public int i32Result;
		public int i32Kind;
		public int i32Value;
	}
}
