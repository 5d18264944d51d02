namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BARRICADE_LINE_MOVE_ACK reads it.
	/// </summary>
	public class GS_BARRICADE_LINE_MOVE_ACK
	{
		public int Result;
		public long[] bidx = new long[50];
		public int[] cell_x = new int[50];
		public int[] cell_y = new int[50];
	}
}
