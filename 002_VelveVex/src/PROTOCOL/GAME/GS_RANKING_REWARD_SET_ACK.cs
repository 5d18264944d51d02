namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_REWARD_SET_ACK reads it.
	/// </summary>
	public class GS_RANKING_REWARD_SET_ACK
	{
		public int i32Result;
		public int i32Count;
	}
}
