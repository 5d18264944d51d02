namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_HUNT_START_REQ.
	/// </summary>
	public class GS_HUNT_START_REQ
	{
		public long groupidx;
		public int[] MONSTER_KIND = new int[3];
		public int[] MONSTER_LEVEL = new int[3];
		public int[] MONSTER_NUM = new int[3];
		public int[] HUNTER_KIND = new int[3];
		public int[] HUNTER_LEVEL = new int[3];
		public int[] HUNTER_NUM = new int[3];
	}
}
