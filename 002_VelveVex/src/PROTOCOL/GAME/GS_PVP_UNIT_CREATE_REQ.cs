namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_UNIT_CREATE_REQ.
	/// </summary>
	public class GS_PVP_UNIT_CREATE_REQ
	{
		public byte Type;
		public long i64BuildID;
		public int i32Value;
		public int i32UnitCnt;
		public int i32SoloClientFrame;
		public long i64HostID;
	}
}
