using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Grid row of the player's guild's league record: the day of the match, the enemy guild, the wins
/// of each side and whether the guild won, lost or drew.
/// </summary>
public class CGF_PVP_GuildBattleDlg_History : CGF_PVP_GuildBattleDlg_LeagueMatch
{
	private UILabel		m_lb_date;
	private UILabel		m_lb_enemyGuildName;
	private Transform	m_trans_win;
	private Transform	m_trans_lose;
	private Transform	m_trans_draw;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_date, "Label_Date");
		BindControl(base.transform, ref m_lb_enemyGuildName, "Label_EnemyGuildName");
		m_trans_win = NkUtil.GetChildNoRecursive(base.transform, "Sprite_Win");
		m_trans_lose = NkUtil.GetChildNoRecursive(base.transform, "Sprite_Lose");
		m_trans_draw = NkUtil.GetChildNoRecursive(base.transform, "Sprite_Draw");
	}

	protected override void SetRow(PVP_GUILDBATTLE_LEAGUETABLE_INFO info)
	{
		// The player's guild is either side of the match; the other side is the enemy.
		bool bGuildA = (info.i64GuildID_A == NrTSingleton<NewGuildManager>.Instance.GetGuildID());
		int myWins = bGuildA ? info.i32WinCount_A : info.i32WinCount_B;
		int enemyWins = bGuildA ? info.i32WinCount_B : info.i32WinCount_A;

		m_lb_date.text = PublicMethod.GetDueDate(info.i64BaseTime).ToString("yyyy-MM-dd");
		m_lb_enemyGuildName.text = TKString.NEWString(bGuildA ? info.szGuildName_B : info.szGuildName_A);
		m_lb_score.text = string.Format("{0} : {1}", myWins, enemyWins);

		m_trans_win.gameObject.SetActive(myWins > enemyWins);
		m_trans_lose.gameObject.SetActive(myWins < enemyWins);
		m_trans_draw.gameObject.SetActive(myWins == enemyWins);
	}
}
