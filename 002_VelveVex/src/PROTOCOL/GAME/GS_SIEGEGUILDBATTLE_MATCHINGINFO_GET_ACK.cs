namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK
	{
		public char[] strGuildName = new char[21];
		public int i32SiegeBattleSocre;
		public int i32TargetUserCnt;
		public long i64TargetGuildID;
	}
}
