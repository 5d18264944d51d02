namespace PROTOCOL.GAME
{
	public class GS_GM_QUEST_PASS_REQ
	{
		public int QuestPackageKind;
		public int QuestGroupKind;
		public int QuestKind;
	}
}
