namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ITEM_USE_REQ.
	/// </summary>
	public class GS_ITEM_USE_REQ
	{
		public long UID;
		public int ItemKind;
		public int ItemLevel;
		public bool use_suppported;
	}
}
