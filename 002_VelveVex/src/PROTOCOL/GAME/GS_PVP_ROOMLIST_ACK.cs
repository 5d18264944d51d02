namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ROOMLIST_ACK reads it.
	/// </summary>
	public class GS_PVP_ROOMLIST_ACK
	{
		public byte byMapType;
		public int i32CurPage;
		public int i32MaxPage;
		public PROTOCOL.COMMON.PVP_ROOM_INFO[] sRoomInfos = new PROTOCOL.COMMON.PVP_ROOM_INFO[10];

		public GS_PVP_ROOMLIST_ACK()
		{
			for (int i = 0; i < sRoomInfos.Length; i++) sRoomInfos[i] = new PROTOCOL.COMMON.PVP_ROOM_INFO();
		}
	}
}
