namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_EVENT_STATE_SET_NFY reads it.
	/// </summary>
	public class GS_RANKING_EVENT_STATE_SET_NFY
	{
		public long i64StartTime;
		public int i32EventType;
		public int i32EventState;
		public long i64OneCycleStartTime;
		public long i64NextStartTime;
	}
}
