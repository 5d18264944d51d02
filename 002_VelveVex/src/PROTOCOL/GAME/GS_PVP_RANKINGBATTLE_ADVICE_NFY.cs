namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_RANKINGBATTLE_ADVICE_NFY reads it.
	/// </summary>
	public class GS_PVP_RANKINGBATTLE_ADVICE_NFY
	{
		public long i64TargetCount;
	}
}
