namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_MERCHANT_CHECKVISIT_REQ: may the
	/// territory the merchant is in be visited (answer GS_MERCHANT_CHECKVISIT_ACK).
	/// </summary>
	public class GS_MERCHANT_CHECKVISIT_REQ
	{
		public long i64MerchantUID;
	}
}
