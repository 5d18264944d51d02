namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TUTORIAL_STATUS_GET_ACK reads it.
	/// </summary>
	public class GS_TUTORIAL_STATUS_GET_ACK
	{
		public int value;
	}
}
