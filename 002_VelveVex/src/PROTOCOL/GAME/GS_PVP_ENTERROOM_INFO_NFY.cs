namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ENTERROOM_INFO_NFY reads it.
	/// </summary>
	public class GS_PVP_ENTERROOM_INFO_NFY
	{
		public PROTOCOL.COMMON.PVP_ROOM_INFO sRoomInfo = new PROTOCOL.COMMON.PVP_ROOM_INFO();
	}
}
