namespace PROTOCOL.GAME
{
	public class GS_COUPON_USE_REQ
	{
		public char[] strCouponCode = new char[21];
	}
}
