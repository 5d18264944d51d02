namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_QUEST_BUILD_POS_EDIT_OK_REQ: a
	/// quest map's buildings as the quest map editor left them (CQuestTerritoryEdit.OnSaveOk), in
	/// the records GS_QUEST_BUILD_POS_INFO_ACK brings them in.
	/// </summary>
	public class GS_QUEST_BUILD_POS_EDIT_OK_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
		public int MapUniq;
		public int BuildCnt;
		public PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO[] BuildInfo = new PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO[250];
	}
}
