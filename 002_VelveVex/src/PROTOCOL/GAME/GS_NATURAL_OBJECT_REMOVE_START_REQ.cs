namespace PROTOCOL.GAME
{
	/// <summary>
	/// Packet of the game server connection.
	/// </summary>
	public class GS_NATURAL_OBJECT_REMOVE_START_REQ
	{
		public long i64Idx;
		public int i32Kind;
		public int i32Level;
	}
}
