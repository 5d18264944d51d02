namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RANKING_EVENT_RANKNG_GET_REQ: the
	/// player's daily and weekly place in the ranking event.
	/// </summary>
	public class GS_RANKING_EVENT_RANKNG_GET_REQ
	{
	}
}
