namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class QUEST_INFO
	{
		public byte ui8IsComplete;
		public int QuestGroupKind;
		public int QuestKind;
		public int QuestPackageKind;
		public int i32Rice;
		public int i32Star;
		public int i32Tree;
	}
}
