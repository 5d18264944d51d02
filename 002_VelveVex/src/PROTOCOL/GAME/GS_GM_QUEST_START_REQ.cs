namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GM_QUEST_START_REQ.
	/// </summary>
	public class GS_GM_QUEST_START_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
	}
}
