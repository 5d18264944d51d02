namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_GET_COUNT_GET_NFY reads it.
	/// </summary>
	public class GS_ITEM_GET_COUNT_GET_NFY
	{
		public int ItemKindCount;
	}
}
