namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GM_ITEM_MAKE_REQ.
	/// </summary>
	public class GS_GM_ITEM_MAKE_REQ
	{
		public int Make_ItemKind;
		public int Make_ItemLevel;
		public int Make_ItemGroupNum;
		public bool isSecret;
		public bool isFree;
	}
}
