namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_DEPOSIT_RESOURCE_REQ.
	/// </summary>
	public class GS_DEPOSIT_RESOURCE_REQ
	{
		public long buildid;
	}
}
