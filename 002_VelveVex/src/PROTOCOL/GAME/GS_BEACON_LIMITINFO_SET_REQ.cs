namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BEACON_LIMITINFO_SET_REQ.
	/// </summary>
	public class GS_BEACON_LIMITINFO_SET_REQ
	{
		public int UnitKind;
		public int Count;
	}
}
