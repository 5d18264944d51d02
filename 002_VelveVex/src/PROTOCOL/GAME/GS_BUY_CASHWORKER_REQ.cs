namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BUY_CASHWORKER_REQ.
	/// </summary>
	public class GS_BUY_CASHWORKER_REQ
	{
	}
}
