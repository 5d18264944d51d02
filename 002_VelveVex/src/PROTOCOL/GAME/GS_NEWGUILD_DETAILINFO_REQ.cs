namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_DETAILINFO_REQ.
	/// </summary>
	public class GS_NEWGUILD_DETAILINFO_REQ
	{
		public long i64GuildID;
	}
}
