namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NOTICE_NFY reads it.
	/// </summary>
	public class GS_NOTICE_NFY
	{
		public char[] Notice = new char[100];
		public int output_mode;
		public bool dontInsertChatWindow;
		public long i64Time;
		public bool closeLoadingSpin;
		public char[] closeUIName = new char[64];
	}
}
