namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_TYPE_CHANGE_NFY reads it.
	/// </summary>
	public class GS_PVP_TYPE_CHANGE_NFY
	{
		public byte bySlotPos;
		public PROTOCOL.COMMON.PVP_USER_INFO userslot = new PROTOCOL.COMMON.PVP_USER_INFO();
		public int i32RoomChangeType;
		public int i32SelectIndex;
	}
}
