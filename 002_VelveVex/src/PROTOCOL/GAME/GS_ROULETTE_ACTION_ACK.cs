/*
 * Record of a roulette action's outcome: ticket counts, ticket and reset times, a target item, and
 * a fixed table of 8 reward slots.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ROULETTE_ACTION_ACK reads it.
	/// </summary>
	public class GS_ROULETTE_ACTION_ACK
	{
		public int type;
		public int result;
		public int ticketNum;
		public int ticketDailyNum;
		public int ticketVipNum;
		public long ticketDailyTime;
		public long ticketVipTime;
		public long rouletteResetTime;
		public int targetItemKind;
		public int targetItemLevel;
		public int targetItemNum;
		public PROTOCOL.COMMON.ROULETTE_REWARD[] reward = new PROTOCOL.COMMON.ROULETTE_REWARD[8];
		public long uid;

		public GS_ROULETTE_ACTION_ACK()
		{
			// Fills all 8 reward slots with separate new ROULETTE_REWARD objects at construction,
			// so each entry exists before a reader writes into it.
			for (int i = 0; i < reward.Length; i++) reward[i] = new PROTOCOL.COMMON.ROULETTE_REWARD();
		}
	}
}
