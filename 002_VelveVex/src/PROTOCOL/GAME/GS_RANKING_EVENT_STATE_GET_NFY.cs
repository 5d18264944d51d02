namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_EVENT_STATE_GET_NFY reads it.
	/// </summary>
	public class GS_RANKING_EVENT_STATE_GET_NFY
	{
		public int i32Cnt;
	}
}
