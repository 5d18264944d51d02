namespace PROTOCOL.COMMON
{
	public class PVP_RESULT_REWARD_INFO
	{
		public int BuffExploit;
		public int reward_Exploit;
		public int reward_GuildLeaguePoint;
		public int BoostExploit;
		public int VipExploit;
		public int reward_Cash;
		public int LP;
	}
}
