namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SELECTBOX_LIST_DEL_REQ.
	/// </summary>
	public class GS_SELECTBOX_LIST_DEL_REQ
	{
	}
}
