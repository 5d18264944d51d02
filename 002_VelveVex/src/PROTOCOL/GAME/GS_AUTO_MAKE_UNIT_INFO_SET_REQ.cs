namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_SET_REQ.
	/// </summary>
	public class GS_AUTO_MAKE_UNIT_INFO_SET_REQ
	{
		public int[] unitkind = new int[10];
		public int[] unitnum = new int[10];
	}
}
