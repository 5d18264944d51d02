namespace PROTOCOL.GAME
{
	public class GS_HUNT_GROUP_INFO_NFY
	{
		public int[] MONSTER_KIND = new int[10];
		public int[] MONSTER_LEVEL = new int[10];
		public int[] MONSTER_NUM = new int[10];
		public long GROUP_IDX;
		public int GROUP_KIND;
	}
}
