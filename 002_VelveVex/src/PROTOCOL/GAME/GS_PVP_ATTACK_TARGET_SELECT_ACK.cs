namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ATTACK_TARGET_SELECT_ACK reads it.
	/// </summary>
	public class GS_PVP_ATTACK_TARGET_SELECT_ACK
	{
		public short i16BuildID;
		public int i32AggroCnt;
		public int i32SrvFrame;
		public long i64OwnerUID;
	}
}
