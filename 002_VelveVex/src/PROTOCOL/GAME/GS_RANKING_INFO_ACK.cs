namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_INFO_ACK reads it.
	/// </summary>
	public class GS_RANKING_INFO_ACK
	{
		public int myrank;
		public int num;
	}
}
