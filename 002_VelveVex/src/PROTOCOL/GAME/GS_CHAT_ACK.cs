namespace PROTOCOL.GAME
{
	public class GS_CHAT_ACK
	{
		public long SenderUID;
		public int SenderName;
		public int Msg;
		public long iTime;
		public int ChatType;
	}
}
