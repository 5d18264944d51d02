namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NATURAL_OBJECT_RESETPOSITION_NFY reads it.
	/// </summary>
	public class GS_NATURAL_OBJECT_RESETPOSITION_NFY
	{
		public int i32Result;
		public long[] i64NaturalID = new long[20];
		public int[] i32Delete = new int[20];
		public int[] i32Cell_X = new int[20];
		public int[] i32Cell_Y = new int[20];
	}
}
