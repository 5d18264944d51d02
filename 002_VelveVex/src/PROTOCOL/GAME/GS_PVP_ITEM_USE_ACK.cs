namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ITEM_USE_ACK reads it.
	/// </summary>
	public class GS_PVP_ITEM_USE_ACK
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
		public int ItemKind;
		public int ItemLevel;
		public short i16PosX;
		public short i16PosY;
	}
}
