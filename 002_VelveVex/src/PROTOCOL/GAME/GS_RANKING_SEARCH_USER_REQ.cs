namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RANKING_SEARCH_USER_REQ: the ranking
	/// rows of the players whose name holds the text.
	/// </summary>
	public class GS_RANKING_SEARCH_USER_REQ
	{
		public char[] szSearchUserName = new char[21];
	}
}
