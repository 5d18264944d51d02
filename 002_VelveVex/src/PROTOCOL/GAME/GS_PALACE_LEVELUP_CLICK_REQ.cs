namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PALACE_LEVELUP_CLICK_REQ.
	/// </summary>
	public class GS_PALACE_LEVELUP_CLICK_REQ
	{
	}
}
