namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_CAMPUNITPLAN_NFY reads it.
	/// </summary>
	public class GS_PVP_CAMPUNITPLAN_NFY
	{
		public int[] i32UnitKind = new int[20];
		public short[] i16Rate = new short[20];
		public int i32GeneralKind;
		public int i32SrvFrame;
		public long i64UserID;
	}
}
