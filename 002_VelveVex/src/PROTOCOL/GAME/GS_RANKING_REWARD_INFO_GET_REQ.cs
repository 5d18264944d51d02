namespace PROTOCOL.GAME
{
	public class GS_RANKING_REWARD_INFO_GET_REQ
	{
	}
}
