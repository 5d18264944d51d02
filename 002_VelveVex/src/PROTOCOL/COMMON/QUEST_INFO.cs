namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class QUEST_INFO
	{
		public byte ui8IsComplete;
		public byte QuestGroupKind;
		public short QuestKind;
		public byte QuestPackageKind;
		public int i32Rice;
		public int i32Star;
		public int i32Tree;
	}
}
