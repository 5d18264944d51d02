namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK
	{
		public int i32Reward;
	}
}
