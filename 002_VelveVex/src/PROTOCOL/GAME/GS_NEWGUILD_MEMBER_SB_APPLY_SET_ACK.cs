namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK
	{
		public byte byIsSiegeBattleApply;
		public long i64UID;
		public char[] NickName = new char[21];
	}
}
