namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ.
	/// </summary>
	public class GS_QUEST_BATTLE_RESULT_SET_REQ
	{
		public int TakeRice;
		public int TakeTree;
		public byte Complete;
		public long i64EndTimeElapsed;
		public int BuildingDestroyRate;
		public int[] UsedGeneralKind = new int[10];
		public int[] UsedGeneralHP = new int[10];
	}
}
