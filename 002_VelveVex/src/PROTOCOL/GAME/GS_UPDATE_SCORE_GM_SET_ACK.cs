namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UPDATE_SCORE_GM_SET_ACK reads it.
	/// </summary>
	public class GS_UPDATE_SCORE_GM_SET_ACK
	{
		public int Score;
	}
}
