namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_COUPON_USE_ACK reads it.
	/// </summary>
	public class GS_COUPON_USE_ACK
	{
		public int i32Result;
	}
}
