/*
 * Roulette state record: ticket counts, ticket and reset times, and a fixed table of 8 reward
 * slots.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ROULETTE_GET_NFY reads it.
	/// </summary>
	public class GS_ROULETTE_GET_NFY
	{
		public int type;
		public int ticketNum;
		public int ticketDailyNum;
		public int ticketVipNum;
		public long ticketDailyTime;
		public long ticketVipTime;
		public long rouletteResetTime;
		public PROTOCOL.COMMON.ROULETTE_REWARD[] reward = new PROTOCOL.COMMON.ROULETTE_REWARD[8];
		public int subType;
		public long uid;

		public GS_ROULETTE_GET_NFY()
		{
			// Creates a distinct ROULETTE_REWARD for each of the 8 slots, so every reward entry
			// can be filled by index.
			for (int i = 0; i < reward.Length; i++) reward[i] = new PROTOCOL.COMMON.ROULETTE_REWARD();
		}
	}
}
