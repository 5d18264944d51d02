namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FRIEND_USER_SEARCH_ACK reads it.
	/// </summary>
	public class GS_FRIEND_USER_SEARCH_ACK
	{
		public int i32Result;
	}
}
