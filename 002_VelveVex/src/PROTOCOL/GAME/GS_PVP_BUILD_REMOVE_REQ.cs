namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_BUILD_REMOVE_REQ.
	/// </summary>
	public class GS_PVP_BUILD_REMOVE_REQ
	{
		public int i32RoomID;
		public int i32BuildID;
		public byte Type;
		public int i32SoloClientFrame;
	}
}
