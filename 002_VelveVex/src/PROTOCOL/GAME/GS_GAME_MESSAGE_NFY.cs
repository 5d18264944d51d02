namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GAME_MESSAGE_NFY reads it.
	/// </summary>
	public class GS_GAME_MESSAGE_NFY
	{
		public int i32FrameSync;
		public int i32MsgDelay;
		public int i32MsgType;
		public long i64UID;
		public char[] msg = new char[100];
	}
}
