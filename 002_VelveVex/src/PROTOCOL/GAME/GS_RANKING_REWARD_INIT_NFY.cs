namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_REWARD_INIT_NFY reads it.
	/// </summary>
	public class GS_RANKING_REWARD_INIT_NFY
	{
		public sbyte i8IsRewardInit;
	}
}
