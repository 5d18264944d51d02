namespace PROTOCOL.GAME
{
	public class GS_PLACELEVEL_GM_SET_ACK
	{
		public long[] BIdx = new long[250];
		public int[] Level = new int[250];
	}
}
