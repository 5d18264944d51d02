namespace PROTOCOL.GAME
{
	public class GS_QUEST_BUILD_POS_INFO_REQ
	{
		public int QuestPackageKind;
		public int QuestGroupKind;
		public int QuestKind;
		public int MapUniq;
	}
}
