namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ:
	/// signs a guild member up for the siege guild battle (1) or withdraws them (0).
	/// </summary>
	public class GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ
	{
		public long i64UID;
		public byte byIsSiegeBattleApply;
	}
}
