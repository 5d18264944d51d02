namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GM_PVP_SEASON_INIT_NFY reads it.
	/// </summary>
	public class GS_GM_PVP_SEASON_INIT_NFY
	{
		public int i32Result;
	}
}
