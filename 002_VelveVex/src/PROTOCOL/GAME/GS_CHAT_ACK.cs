namespace PROTOCOL.GAME
{
	public class GS_CHAT_ACK
	{
		public long SenderUID;
		public char[] SenderName = new char[21];
		public char[] Msg = new char[100];
		public long iTime;
		public int ChatType;
	}
}
