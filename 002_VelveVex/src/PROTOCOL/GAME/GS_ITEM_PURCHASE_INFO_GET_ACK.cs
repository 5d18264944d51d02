namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_PURCHASE_INFO_GET_ACK reads it.
	/// </summary>
	public class GS_ITEM_PURCHASE_INFO_GET_ACK
	{
		public char[] szServerKey = new char[64];
		public int i32ItemIdx;
	}
}
