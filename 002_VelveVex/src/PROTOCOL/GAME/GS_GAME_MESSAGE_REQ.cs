namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GAME_MESSAGE_REQ.
	/// </summary>
	public class GS_GAME_MESSAGE_REQ
	{
		public long i64UID;
		public int isSoloPlay;
		public int i32FrameSync;
		public int i32RoomID;
		public char[] msg = new char[100];
	}
}
