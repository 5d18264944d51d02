namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_EVENT_PROGRESSION_SET_NFY reads it.
	/// </summary>
	public class GS_RANKING_EVENT_PROGRESSION_SET_NFY
	{
		public byte byProgression;
	}
}
