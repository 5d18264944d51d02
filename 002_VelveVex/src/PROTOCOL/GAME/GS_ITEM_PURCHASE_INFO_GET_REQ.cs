namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ.
	/// </summary>
	public class GS_ITEM_PURCHASE_INFO_GET_REQ
	{
		public int i32ItemIdx;
	}
}
