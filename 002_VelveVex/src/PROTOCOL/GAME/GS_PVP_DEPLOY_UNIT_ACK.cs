namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_DEPLOY_UNIT_ACK reads it.
	/// </summary>
	public class GS_PVP_DEPLOY_UNIT_ACK
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
		public float fX;
		public float fY;
		public int i32UnitKind;
	}
}
