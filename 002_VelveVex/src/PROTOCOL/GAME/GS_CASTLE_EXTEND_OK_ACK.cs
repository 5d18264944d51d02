/*
 * Answer to a confirmed castle extension, with its result, the buildings added and deleted, and
 * totals.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CASTLE_EXTEND_OK_ACK reads it.
	/// </summary>
	public class GS_CASTLE_EXTEND_OK_ACK
	{
		public int Result;
		/// <summary>
		/// The five Add arrays and the Delete array each have fifteen slots.
		/// </summary>
		public long[] i64AddBuildingIDX = new long[15];
		public int[] i32AddBuildingKind = new int[15];
		public short[] i16AddBuildingCell_X = new short[15];
		public short[] i16AddBuildingCell_Y = new short[15];
		public short[] i16AddBuildingLevel = new short[15];
		public long[] i64DeleteBuildingIDX = new long[15];
		public int TotalRiceCnt;
		public int ActionFlag;
	}
}
