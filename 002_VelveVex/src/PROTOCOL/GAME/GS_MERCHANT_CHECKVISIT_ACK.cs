namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MERCHANT_CHECKVISIT_ACK reads it.
	/// </summary>
	public class GS_MERCHANT_CHECKVISIT_ACK
	{
		public int i32Result;
		public long i64MerchantUID;
	}
}
