namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_AUTO_MAKE_UNIT_MODE_SET_ACK reads it.
	/// </summary>
	public class GS_AUTO_MAKE_UNIT_MODE_SET_ACK
	{
		public int result;
		public int mode;
	}
}
