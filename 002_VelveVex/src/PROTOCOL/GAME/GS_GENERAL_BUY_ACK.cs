namespace PROTOCOL.GAME
{
	public class GS_GENERAL_BUY_ACK
	{
		public int i32Result;
		public int i32GeneralKind;
		public int i32Cash_cur;
		public int i32Exploit_cur;
	}
}
