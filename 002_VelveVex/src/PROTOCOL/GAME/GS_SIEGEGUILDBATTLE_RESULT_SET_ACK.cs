/*
 * Siege guild battle result record, built only from numbers and fixed-size numeric arrays, so it
 * needs no constructor.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_RESULT_SET_ACK reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_RESULT_SET_ACK
	{
		public int DestroyPercent;
		public int Result;
		/// <summary>
		/// The four Used* arrays each hold 30 entries, the item arrays hold 10, and every unwritten
		/// slot stays 0.
		/// </summary>
		public int[] UsedUnitKind = new int[30];
		public int[] UsedUnitCnt = new int[30];
		public int[] UsedUnitLevel = new int[30];
		public byte[] UsedUnitType = new byte[30];
		public int[] offense_used_item_kind = new int[10];
		public int[] offense_used_item_level = new int[10];
		public int[] offense_used_item_num = new int[10];
		public int AddRice;
		public long PlunderID;
		public int ItemNum;
	}
}
