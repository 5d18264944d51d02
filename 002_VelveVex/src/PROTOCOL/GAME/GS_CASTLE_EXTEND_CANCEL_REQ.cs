namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CASTLE_EXTEND_CANCEL_REQ when the
	/// extension is given up (CTerritoryEdit.OnExtendExit); the answer carries the old castle.
	/// </summary>
	public class GS_CASTLE_EXTEND_CANCEL_REQ
	{
	}
}
