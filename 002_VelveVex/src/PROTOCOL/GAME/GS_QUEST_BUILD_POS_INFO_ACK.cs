namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUEST_BUILD_POS_INFO_ACK reads it.
	/// </summary>
	public class GS_QUEST_BUILD_POS_INFO_ACK
	{
		public int Result;
		public int MapUniq;
		public int QuestGroupKind;
		public int QuestKind;
		public int QuestPackageKind;
		public int BuildCnt;
	}
}
