namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_INVITE_RECOMMEND_USERLIST_GET_REQ.
	/// </summary>
	public class GS_INVITE_RECOMMEND_USERLIST_GET_REQ
	{
	}
}
