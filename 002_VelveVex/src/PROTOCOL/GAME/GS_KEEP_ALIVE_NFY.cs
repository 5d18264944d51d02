namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_KEEP_ALIVE_NFY.
	/// </summary>
	public class GS_KEEP_ALIVE_NFY
	{
	}
}
