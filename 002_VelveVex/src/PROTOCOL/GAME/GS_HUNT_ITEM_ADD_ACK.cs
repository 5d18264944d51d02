namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_HUNT_ITEM_ADD_ACK reads it.
	/// </summary>
	public class GS_HUNT_ITEM_ADD_ACK
	{
		public int result;
		public int itemcount;
		public int itemkind;
	}
}
