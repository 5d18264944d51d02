namespace PROTOCOL.GAME
{
	/// <summary>
	/// Packet of the game server connection.
	/// </summary>
	public class GS_NEWGUILD_BOARD_GET_REQ
	{
		public int i32Cnt;
	}
}
