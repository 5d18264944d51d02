namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MESSAGE_NFY reads it.
	/// </summary>
	public class GS_MESSAGE_NFY
	{
		public int uiSize;
	}
}
