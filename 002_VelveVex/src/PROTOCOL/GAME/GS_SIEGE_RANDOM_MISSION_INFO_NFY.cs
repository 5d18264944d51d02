namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGE_RANDOM_MISSION_INFO_NFY reads it.
	/// </summary>
	public class GS_SIEGE_RANDOM_MISSION_INFO_NFY
	{
		public int Cnt;
	}
}
