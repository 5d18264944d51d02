namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_BUILD_NFY reads it.
	/// </summary>
	public class GS_PVP_BUILD_NFY
	{
		public int i32BuildKind;
		public long i64OwnerUID;
		public int i32SrvFrame;
		public short i16PosX;
		public short i16PosY;
	}
}
