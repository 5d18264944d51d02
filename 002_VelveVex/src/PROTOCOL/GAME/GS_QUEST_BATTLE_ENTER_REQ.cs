namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_QUEST_BATTLE_ENTER_REQ to enter the
	/// battle of a quest (QuestManager.StratQuest); the server answers GS_QUEST_BATTLE_ENTER_ACK.
	/// </summary>
	public class GS_QUEST_BATTLE_ENTER_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
	}
}
