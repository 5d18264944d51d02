namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_COUPON_USE_REQ.
	/// </summary>
	public class GS_COUPON_USE_REQ
	{
		public char[] strCouponCode = new char[21];
	}
}
