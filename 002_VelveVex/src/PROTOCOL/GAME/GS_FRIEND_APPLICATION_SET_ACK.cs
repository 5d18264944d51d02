namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FRIEND_APPLICATION_SET_ACK reads it.
	/// </summary>
	public class GS_FRIEND_APPLICATION_SET_ACK
	{
		public int i32Result;
	}
}
