namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_WAITQUE_ACK reads it.
	/// </summary>
	public class GS_ITEM_WAITQUE_ACK
	{
		public int Result;
		public short WAITQUECNT;
		public long FirstRegTime;
		public int ITEMKIND;
		public int[] RecipeItemKind = new int[3];
		public int[] RecipeItemCnt = new int[3];
	}
}
