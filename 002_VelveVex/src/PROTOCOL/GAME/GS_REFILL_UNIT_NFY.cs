namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_REFILL_UNIT_NFY reads it.
	/// </summary>
	public class GS_REFILL_UNIT_NFY
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
	}
}
