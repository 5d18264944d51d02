namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_SEND_ACK
	{
		public int Result;
		public char[] CharName_Recv = new char[21];
	}
}
