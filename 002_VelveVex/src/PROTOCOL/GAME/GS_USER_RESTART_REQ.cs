namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USER_RESTART_REQ.
	/// </summary>
	public class GS_USER_RESTART_REQ
	{
	}
}
