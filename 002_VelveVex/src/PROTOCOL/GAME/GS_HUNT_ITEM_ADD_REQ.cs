namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_HUNT_ITEM_ADD_REQ.
	/// </summary>
	public class GS_HUNT_ITEM_ADD_REQ
	{
		public int monsterkind;
		public int itemkind;
		public int itemcount;
	}
}
