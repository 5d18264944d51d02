namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ
	{
		public int Type;
		public long UID;
		public long TargetUID;
	}
}
