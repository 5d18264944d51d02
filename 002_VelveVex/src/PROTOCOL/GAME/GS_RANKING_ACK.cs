namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_ACK reads it.
	/// </summary>
	public class GS_RANKING_ACK
	{
		public int page;
		public int num;
	}
}
