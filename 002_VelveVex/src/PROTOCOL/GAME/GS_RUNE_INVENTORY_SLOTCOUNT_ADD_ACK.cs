namespace PROTOCOL.GAME
{
	public class GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK
	{
		public int cash;
		public int slotcount;
	}
}
