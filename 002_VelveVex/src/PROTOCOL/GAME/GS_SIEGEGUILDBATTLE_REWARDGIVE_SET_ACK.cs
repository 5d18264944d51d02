namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK
	{
		public int i32Result;
		public int i32Gold_Change;
		public int i32Gold_Reward;
	}
}
