namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MERCHANT_SET_NFY reads it.
	/// </summary>
	public class GS_MERCHANT_SET_NFY
	{
		public long i64MerchantUID;
		public long i64Elimination;
		public char[] NickName = new char[21];
	}
}
