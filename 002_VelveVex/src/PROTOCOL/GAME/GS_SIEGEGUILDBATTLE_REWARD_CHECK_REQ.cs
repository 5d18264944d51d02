namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ
	{
	}
}
