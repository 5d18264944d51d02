namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_ORDER_SHEET_GET_NFY reads it.
	/// </summary>
	public class GS_ITEM_ORDER_SHEET_GET_NFY
	{
		public int cash;
		public long ProductionStartTime;
		public ItemRecipe[] order_sheet = new ItemRecipe[10];
	}
}
