namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BATTLEFIELD_RANKING_ACK reads it.
	/// </summary>
	public class GS_BATTLEFIELD_RANKING_ACK
	{
		public int battlefield_closed;
		public int groupkind;
		public int num;
	}
}
