namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY reads it.
	/// </summary>
	public class GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY
	{
		public int cash;
		public ItemRecipe[] order_sheet = new ItemRecipe[10];
	}
}
