namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ.
	/// </summary>
	public class GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ
	{
	}
}
