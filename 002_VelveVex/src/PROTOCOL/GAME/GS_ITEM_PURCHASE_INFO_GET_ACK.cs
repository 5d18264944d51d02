namespace PROTOCOL.GAME
{
	public class GS_ITEM_PURCHASE_INFO_GET_ACK
	{
		public char[] szServerKey = new char[64];
		public int i32ItemIdx;
	}
}
