namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class HUNT_GROUP_INFO
	{
		public int GroupKind;
		public int[] MonsterKind = new int[3];
		public int[] MonsterLevel = new int[3];
		public int[] MonsterNum = new int[3];
	}
}
