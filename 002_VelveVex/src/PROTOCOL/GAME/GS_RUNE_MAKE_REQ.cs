namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RUNE_MAKE_REQ.
	/// </summary>
	public class GS_RUNE_MAKE_REQ
	{
		public int[] rune_kind = new int[10];
		public int[] rune_level = new int[10];
	}
}
