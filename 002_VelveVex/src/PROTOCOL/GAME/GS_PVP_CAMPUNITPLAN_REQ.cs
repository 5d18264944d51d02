namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_CAMPUNITPLAN_REQ.
	/// </summary>
	public class GS_PVP_CAMPUNITPLAN_REQ
	{
		public long i64UserID;
		public int i32RoomID;
		public int i32GeneralKind;
		public int[] i32UnitKind = new int[20];
		public short[] i16Rate = new short[20];
	}
}
