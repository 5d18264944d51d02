namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ROULETTE_RESET_ACK reads it.
	/// </summary>
	public class GS_ROULETTE_RESET_ACK
	{
		public int result;
		public long uid;
		public int type;
		public int nowCash;
		public long rouletteResetTime;
		public PROTOCOL.COMMON.ROULETTE_REWARD[] reward = new PROTOCOL.COMMON.ROULETTE_REWARD[8];

		public GS_ROULETTE_RESET_ACK()
		{
			for (int i = 0; i < reward.Length; i++) reward[i] = new PROTOCOL.COMMON.ROULETTE_REWARD();
		}
	}
}
