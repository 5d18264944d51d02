namespace PROTOCOL.GAME
{
	public class GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ
	{
	}
}
