namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USERITEM_NFY reads it.
	/// </summary>
	public class GS_USERITEM_NFY
	{
		public int num;
	}
}
