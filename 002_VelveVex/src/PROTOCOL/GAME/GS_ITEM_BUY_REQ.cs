namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ITEM_BUY_REQ.
	/// </summary>
	public class GS_ITEM_BUY_REQ
	{
		public int ItemKind;
		public int ItemGroupNum;
		public int MarketLevel;
		public int UseCash;
		public int UseGold;
	}
}
