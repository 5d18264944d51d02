namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ATTACK_TARGET_SELECT_REQ.
	/// </summary>
	public class GS_ATTACK_TARGET_SELECT_REQ
	{
		public long i64UID;
		public short i16BuildID;
		public int i32AggroCnt;
		public int i32FrameSync;
	}
}
