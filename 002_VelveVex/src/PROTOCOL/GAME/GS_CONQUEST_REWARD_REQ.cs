namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CONQUEST_REWARD_REQ.
	/// </summary>
	public class GS_CONQUEST_REWARD_REQ
	{
	}
}
