/*
 * Carries the game server's answer to starting a conquest: the result, seven target entries,
 * finish time, state, step and cash.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CONQUEST_START_ACK reads it.
	/// </summary>
	public class GS_CONQUEST_START_ACK
	{
		public int result;
		public PROTOCOL.COMMON.CONQUEST_TARGET_INFO[] conquest_target_info = new PROTOCOL.COMMON.CONQUEST_TARGET_INFO[7];
		public long finishTime;
		public int state;
		public int step;
		public int cash;

		public GS_CONQUEST_START_ACK()
		{
			// Fills every slot with its own new instance, so none of the seven target entries is
			// null after construction.
			for (int i = 0; i < conquest_target_info.Length; i++) conquest_target_info[i] = new PROTOCOL.COMMON.CONQUEST_TARGET_INFO();
		}
	}
}
