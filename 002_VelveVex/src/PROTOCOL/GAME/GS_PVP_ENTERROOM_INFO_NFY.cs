namespace PROTOCOL.GAME
{
	public class GS_PVP_ENTERROOM_INFO_NFY
	{
		public PROTOCOL.COMMON.PVP_ROOM_INFO sRoomInfo;
	}
}
