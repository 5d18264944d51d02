namespace PROTOCOL.GAME
{
	/// <summary>
	/// Packet of the game server connection.
	/// </summary>
	public class GS_BEACON_FRIEND_LIST_GET_REQ
	{
		public int Type;
	}
}
