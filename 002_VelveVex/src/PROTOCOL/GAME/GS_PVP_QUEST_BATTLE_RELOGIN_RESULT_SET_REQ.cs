namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ.
	/// </summary>
	public class GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
		public byte Complete;
		public int TakeRice;
		public int TakeTree;
		public int BuildingDestroyRate;
	}
}
