namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_GUILDBATTLE_JOIN_REQ.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_JOIN_REQ
	{
		public long i64UID;
		public long i64GuildID;
		public byte byCancel;
	}
}
