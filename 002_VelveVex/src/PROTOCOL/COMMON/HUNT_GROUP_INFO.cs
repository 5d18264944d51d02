namespace PROTOCOL.COMMON
{
	public class HUNT_GROUP_INFO
	{
		public int GroupKind;
		public int[] MonsterKind = new int[3];
		public int[] MonsterLevel = new int[3];
		public int[] MonsterNum = new int[3];
	}
}
