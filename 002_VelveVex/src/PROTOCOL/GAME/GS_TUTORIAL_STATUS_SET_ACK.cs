namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TUTORIAL_STATUS_SET_ACK reads it.
	/// </summary>
	public class GS_TUTORIAL_STATUS_SET_ACK
	{
		public int value;
	}
}
