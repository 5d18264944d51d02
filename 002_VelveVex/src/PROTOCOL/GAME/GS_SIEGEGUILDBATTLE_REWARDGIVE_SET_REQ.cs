namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ
	{
	}
}
