namespace PROTOCOL.GAME
{
	public class GS_RANKING_REWARD_INIT_NFY
	{
		public sbyte i8IsRewardInit;
	}
}
