namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_MAKE_HORSE_REQ.
	/// </summary>
	public class GS_MAKE_HORSE_REQ
	{
		public long buildid;
	}
}
