namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RANKING_REWARD_INFO_GET_REQ.
	/// </summary>
	public class GS_RANKING_REWARD_INFO_GET_REQ
	{
	}
}
