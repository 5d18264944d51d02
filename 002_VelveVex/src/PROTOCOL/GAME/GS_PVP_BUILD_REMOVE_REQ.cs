namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_REMOVE_REQ
	{
		public int i32RoomID;
		public int i32BuildID;
		public int Type;
		public int i32SoloClientFrame;
	}
}
