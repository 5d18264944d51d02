namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_TERRITORY_VISIT_REQ.
	/// </summary>
	public class GS_TERRITORY_VISIT_REQ
	{
		public long visitUserID;
	}
}
