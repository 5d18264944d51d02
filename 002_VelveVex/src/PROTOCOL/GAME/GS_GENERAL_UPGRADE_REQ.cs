namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GENERAL_UPGRADE_REQ.
	/// </summary>
	public class GS_GENERAL_UPGRADE_REQ
	{
		public int generalkind;
		public int exploit;
	}
}
