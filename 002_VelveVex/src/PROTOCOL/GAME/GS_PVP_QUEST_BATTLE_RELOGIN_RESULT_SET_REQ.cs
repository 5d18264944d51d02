namespace PROTOCOL.GAME
{
	public class GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ
	{
		public int QuestPackageKind;
		public int QuestGroupKind;
		public int QuestKind;
		public int Complete;
		public int TakeRice;
		public int TakeTree;
		public int BuildingDestroyRate;
	}
}
