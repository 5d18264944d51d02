namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BUILD_POS_EDIT_CANCEL_REQ when a
	/// territory edit is left unsaved (CTerritoryEdit.OnExit); the answer carries the old cells.
	/// </summary>
	public class GS_BUILD_POS_EDIT_CANCEL_REQ
	{
	}
}
