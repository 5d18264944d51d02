namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_FRIEND_RECOMMAND_LIST_GET_REQ.
	/// </summary>
	public class GS_FRIEND_RECOMMAND_LIST_GET_REQ
	{
	}
}
