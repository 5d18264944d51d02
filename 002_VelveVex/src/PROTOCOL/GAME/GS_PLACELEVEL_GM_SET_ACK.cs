namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLACELEVEL_GM_SET_ACK reads it.
	/// </summary>
	public class GS_PLACELEVEL_GM_SET_ACK
	{
		public long[] BIdx = new long[250];
		public int[] Level = new int[250];
	}
}
