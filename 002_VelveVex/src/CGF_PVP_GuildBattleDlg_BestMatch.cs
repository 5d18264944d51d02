using PROTOCOL.COMMON;

/// <summary>
/// Grid row of the guild battle league's best matches: the winner and the loser with their guilds,
/// and the score of the match.
/// </summary>
public class CGF_PVP_GuildBattleDlg_BestMatch : CustomGridRow<PVP_GUILDBATTLE_BESTMATCH_INFO>
{
	private UILabel m_lb_winnerName;
	private UILabel m_lb_winnerGuildName;
	private UILabel m_lb_loserName;
	private UILabel m_lb_loserGuildName;
	private UILabel m_lb_score;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_winnerName, "Label_WinnerName");
		BindControl(base.transform, ref m_lb_winnerGuildName, "Label_WinnerGuildName");
		BindControl(base.transform, ref m_lb_loserName, "Label_LoserName");
		BindControl(base.transform, ref m_lb_loserGuildName, "Label_LoserGuildName");
		BindControl(base.transform, ref m_lb_score, "Label_Score");
	}

	protected override void SetRow(PVP_GUILDBATTLE_BESTMATCH_INFO info)
	{
		m_lb_winnerName.text = TKString.NEWString(info.szWinnerName);
		m_lb_winnerGuildName.text = TKString.NEWString(info.szWinnerGuildName);
		m_lb_loserName.text = TKString.NEWString(info.szLoserName);
		m_lb_loserGuildName.text = TKString.NEWString(info.szLoserGuildName);
		m_lb_score.text = string.Format("{0:N0}", info.i32Score);
	}
}
