namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_WITHDRAW_RESOURCE_REQ.
	/// </summary>
	public class GS_WITHDRAW_RESOURCE_REQ
	{
	}
}
