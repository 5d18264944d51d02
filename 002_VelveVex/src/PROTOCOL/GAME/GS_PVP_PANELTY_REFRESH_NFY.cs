namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_PANELTY_REFRESH_NFY reads it.
	/// </summary>
	public class GS_PVP_PANELTY_REFRESH_NFY
	{
		public int leaguepoint;
		public int matchmakingpoint;
		public int exploit;
		public int elevatetotalcount;
		public int elevatewincount;
		public int grade;
		public int gradegroup;
		public int totalpvpcount;
		public int i32BoostExploit;
		public int i32BuffExploit;
		public int i32RewardExploit;
		public int i32VipExploit;
		public int i32Update_GuildLP;
	}
}
