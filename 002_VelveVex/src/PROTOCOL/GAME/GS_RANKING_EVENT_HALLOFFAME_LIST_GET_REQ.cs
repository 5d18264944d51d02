namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as
	/// ePACKET_ID.GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ: the hall of fame of the event that
	/// started at i64EventTime.
	/// </summary>
	public class GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ
	{
		public long i64EventTime;
	}
}
