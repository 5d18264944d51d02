namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK reads it.
	/// </summary>
	public class GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK
	{
		public int cash;
		public int slotcount;
	}
}
