namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_BUILD_CANCEL_REQ.
	/// </summary>
	public class GS_PVP_BUILD_CANCEL_REQ
	{
		public int Type;
		public int i32RoomID;
		public long i64BuildID;
		public int i32TechKind;
		public int i32SoloClientFrame;
	}
}
