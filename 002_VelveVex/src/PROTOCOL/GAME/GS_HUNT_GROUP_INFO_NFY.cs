namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_HUNT_GROUP_INFO_NFY reads it.
	/// </summary>
	public class GS_HUNT_GROUP_INFO_NFY
	{
		public int[] MONSTER_KIND = new int[3];
		public int[] MONSTER_LEVEL = new int[3];
		public int[] MONSTER_NUM = new int[3];
		public int GROUP_IDX;
		public int GROUP_KIND;
	}
}
