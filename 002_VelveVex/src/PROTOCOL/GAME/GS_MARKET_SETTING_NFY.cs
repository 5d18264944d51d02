namespace PROTOCOL.GAME
{
	public class GS_MARKET_SETTING_NFY
	{
		public int[] ItemList = new int[100];
	}
}
