namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MARKET_SETTING_NFY reads it.
	/// </summary>
	public class GS_MARKET_SETTING_NFY
	{
		public int[] ItemList = new int[100];
	}
}
