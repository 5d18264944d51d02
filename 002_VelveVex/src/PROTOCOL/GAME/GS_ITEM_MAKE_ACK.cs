namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_MAKE_ACK reads it.
	/// </summary>
	public class GS_ITEM_MAKE_ACK
	{
		public int Result;
		public int MakeItemKind;
		public int MakeItemLevel;
		public int MakeItemNum;
		public int Daily_Item_get_count;
		public int Cash;
		public int[] ItemKind = new int[3];
		public int[] ItemNum = new int[3];
	}
}
