namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUEST_BATTLE_ENTER_ACK reads it.
	/// </summary>
	public class GS_QUEST_BATTLE_ENTER_ACK
	{
		public int MapUniq;
		public int Rice;
		public byte QuestGroupKind;
		public short QuestKind;
		public byte QuestPackageKind;
		public int BuildCnt;
		public int[] generalTable = new int[7];
		public int UnitCnt;
		public int Maphashkey;
		public int Result;
	}
}
