namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_REWARD_SET_ACK reads it.
	/// </summary>
	public class GS_PLUNDER_REWARD_SET_ACK
	{
		public int TotalRice;
		public int TotalTree;
	}
}
