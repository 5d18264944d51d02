namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RANKING_REQ: asks for a page of the
	/// whole ranking (0: the page that holds the player).
	/// </summary>
	public class GS_RANKING_REQ
	{
		public int i32Page;
	}
}
