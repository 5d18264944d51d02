namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ.
	/// </summary>
	public class GS_PVP_TYPE_CHANGE_REQ
	{
		public int i32RoomChangeType;
		public byte bySlotPos;
		public int i32SelectIndex;
	}
}
