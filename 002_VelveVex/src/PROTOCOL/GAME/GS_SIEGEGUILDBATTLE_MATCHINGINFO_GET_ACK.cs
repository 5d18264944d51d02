namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK
	{
		public char[] strGuildName = new char[21];
		public int i32SiegeBattleSocre;
		public int i32TargetUserCnt;
		public long i64TargetGuildID;
	}
}
