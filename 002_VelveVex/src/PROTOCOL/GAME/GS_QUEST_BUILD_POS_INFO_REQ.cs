namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_QUEST_BUILD_POS_INFO_REQ.
	/// </summary>
	public class GS_QUEST_BUILD_POS_INFO_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
		public short MapUniq;
	}
}
