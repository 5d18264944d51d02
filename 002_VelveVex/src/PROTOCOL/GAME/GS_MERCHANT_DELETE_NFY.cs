namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MERCHANT_DELETE_NFY reads it.
	/// </summary>
	public class GS_MERCHANT_DELETE_NFY
	{
		public long i64MerchantUID;
	}
}
