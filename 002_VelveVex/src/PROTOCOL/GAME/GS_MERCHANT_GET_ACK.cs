namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MERCHANT_GET_ACK reads it.
	/// </summary>
	public class GS_MERCHANT_GET_ACK
	{
		public int i32MerchantCnt;
		public long i64MerchantUID;
		public long i64Elimination;
	}
}
