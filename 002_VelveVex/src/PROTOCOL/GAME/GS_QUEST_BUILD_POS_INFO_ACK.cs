namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUEST_BUILD_POS_INFO_ACK reads it.
	/// </summary>
	public class GS_QUEST_BUILD_POS_INFO_ACK
	{
		public int Result;
		public int MapUniq;
		public byte QuestGroupKind;
		public short QuestKind;
		public byte QuestPackageKind;
		public int BuildCnt;
	}
}
