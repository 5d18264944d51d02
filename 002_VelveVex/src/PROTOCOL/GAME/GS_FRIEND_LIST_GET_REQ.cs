namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_FRIEND_LIST_GET_REQ.
	/// </summary>
	public class GS_FRIEND_LIST_GET_REQ
	{
		public int i32Type;
	}
}
