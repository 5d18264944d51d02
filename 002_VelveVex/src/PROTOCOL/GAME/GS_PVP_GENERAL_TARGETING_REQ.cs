namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ.
	/// </summary>
	public class GS_PVP_GENERAL_TARGETING_REQ
	{
		public int i32RoomID;
		public int i32UnitID;
		public int i32SelUnitID;
		public float x;
		public float y;
		public int i32SoloClientFrame;
	}
}
