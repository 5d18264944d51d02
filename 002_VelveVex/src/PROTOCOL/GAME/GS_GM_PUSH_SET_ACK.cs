namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GM_PUSH_SET_ACK reads it.
	/// </summary>
	public class GS_GM_PUSH_SET_ACK
	{
		public int result;
	}
}
