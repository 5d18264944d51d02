namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USEMAP_COMMON_20_REQ.
	/// </summary>
	public class GS_USEMAP_COMMON_20_REQ
	{
		public int i32Type;
		public int[] data20 = new int[20];
	}
}
