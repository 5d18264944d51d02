namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CONQUEST_REWARD_ACK reads it.
	/// </summary>
	public class GS_CONQUEST_REWARD_ACK
	{
		public int result;
		public long finishTime;
		public int rewardCnt;
		public long rewardDate;
		public int state;
		public int gold;
		public int disposableUnitCnt;
	}
}
