namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_INVITE_RECOMMEND_USERLIST_GET_ACK reads it.
	/// </summary>
	public class GS_INVITE_RECOMMEND_USERLIST_GET_ACK
	{
		public int i32Result;
		public int i32Count;
	}
}
