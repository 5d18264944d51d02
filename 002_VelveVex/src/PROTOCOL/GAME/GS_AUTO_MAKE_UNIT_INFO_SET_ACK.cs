namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_AUTO_MAKE_UNIT_INFO_SET_ACK reads it.
	/// </summary>
	public class GS_AUTO_MAKE_UNIT_INFO_SET_ACK
	{
		public int result;
		public int[] unitkind = new int[10];
		public int[] unitnum = new int[10];
	}
}
