namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USER_GENERAL_TABLE_SET_ACK reads it.
	/// </summary>
	public class GS_USER_GENERAL_TABLE_SET_ACK
	{
		public int[] i32Slot = new int[7];
		public int[] i32Type = new int[7];
	}
}
