namespace PROTOCOL.GAME
{
	public class GS_RANKING_REWARD_SET_REQ
	{
	}
}
