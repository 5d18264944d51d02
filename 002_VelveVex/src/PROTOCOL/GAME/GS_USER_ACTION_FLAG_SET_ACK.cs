namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USER_ACTION_FLAG_SET_ACK reads it.
	/// </summary>
	public class GS_USER_ACTION_FLAG_SET_ACK
	{
		public int result;
		public int actionFlag;
	}
}
