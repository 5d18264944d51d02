namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BATTLE_SYNC_NFY.
	/// </summary>
	public class GS_BATTLE_SYNC_NFY
	{
		public int AddRice;
		public int AddTree;
		public int AddStone;
		public int AddIron;
		public int UpdateScore;
		public int DestroyPercent;
		public byte IsWinner;
		public long[] CollectBIDX = new long[50];
		public int[] CollectLootCnt = new int[50];
		public int LastSec;
	}
}
