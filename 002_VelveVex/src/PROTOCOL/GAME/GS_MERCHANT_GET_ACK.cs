namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MERCHANT_GET_ACK reads it; each merchant follows as a CMerchant.tMerchantInfo record.
	/// </summary>
	public class GS_MERCHANT_GET_ACK
	{
		public int i32MerchantCnt;
	}
}
