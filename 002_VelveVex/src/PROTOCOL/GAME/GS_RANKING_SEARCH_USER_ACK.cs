namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_SEARCH_USER_ACK reads it.
	/// </summary>
	public class GS_RANKING_SEARCH_USER_ACK
	{
		public int num;
		public char[] searchusername = new char[21];
	}
}
