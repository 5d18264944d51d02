namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CHAT_ACK reads it.
	/// </summary>
	public class GS_CHAT_ACK
	{
		public long SenderUID;
		public char[] SenderName = new char[21];
		public char[] Msg = new char[100];
		public long iTime;
		public int ChatType;
	}
}
