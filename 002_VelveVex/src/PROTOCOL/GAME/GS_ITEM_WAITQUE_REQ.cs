namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ITEM_WAITQUE_REQ.
	/// </summary>
	public class GS_ITEM_WAITQUE_REQ
	{
		public int Type;
		public int ITEMKIND;
		public int Cnt;
	}
}
