namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GM_COMMAND_NFY.
	/// </summary>
	public class GS_GM_COMMAND_NFY
	{
		public int type;
		public int value1;
	}
}
