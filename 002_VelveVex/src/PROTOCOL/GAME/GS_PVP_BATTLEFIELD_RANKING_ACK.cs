namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_BATTLEFIELD_RANKING_ACK reads it.
	/// </summary>
	public class GS_PVP_BATTLEFIELD_RANKING_ACK
	{
		public int num;
	}
}
