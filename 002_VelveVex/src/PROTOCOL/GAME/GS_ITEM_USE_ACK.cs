namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_USE_ACK reads it.
	/// </summary>
	public class GS_ITEM_USE_ACK
	{
		public int Result;
	}
}
