namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY
	{
		public long i64LeaveUID;
	}
}
