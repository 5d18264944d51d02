namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_UNIT_CREATE_NFY reads it.
	/// </summary>
	public class GS_PVP_UNIT_CREATE_NFY
	{
		public int Type;
		public int i32SrvFrame;
		public long i64BuildID;
		public int i32UnitCnt;
		public int i32UnitKind;
		public long i64HostID;
	}
}
