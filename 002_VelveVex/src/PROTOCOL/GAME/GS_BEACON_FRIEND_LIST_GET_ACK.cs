namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BEACON_FRIEND_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_BEACON_FRIEND_LIST_GET_ACK
	{
		public int FriendCnt;
	}
}
