namespace PROTOCOL.GAME
{
	public class GS_GM_QUEST_RESET_REQ
	{
		public int QuestPackageKind;
		public int QuestGroupKind;
		public int QuestKind;
	}
}
