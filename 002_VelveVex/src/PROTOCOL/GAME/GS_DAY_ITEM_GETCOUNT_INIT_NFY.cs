namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_DAY_ITEM_GETCOUNT_INIT_NFY reads it.
	/// </summary>
	public class GS_DAY_ITEM_GETCOUNT_INIT_NFY
	{
		public int type;
	}
}
