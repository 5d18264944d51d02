namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_REQ.
	/// </summary>
	public class GS_PVP_CAMP_ATTACK_ORDER_REQ
	{
		public int i32RoomID;
		public int i32SoloClientFrame;
		public int i32UnitID;
	}
}
