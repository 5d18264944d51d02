namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as
	/// ePACKET_ID.GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ: the top ranking of the running event.
	/// </summary>
	public class GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ
	{
	}
}
