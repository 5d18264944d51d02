namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USE_SMART_PING_REQ.
	/// </summary>
	public class GS_USE_SMART_PING_REQ
	{
		public int i32SoloClientFrame;
		public long i64UID;
		public int i32Type;
		public float fPingPosX;
		public float fPingPosY;
	}
}
