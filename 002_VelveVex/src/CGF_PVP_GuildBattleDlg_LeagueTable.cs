using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Grid row of the guild battle league table: one match, guild A against guild B with the wins of
/// each; the row of the player's guild is highlighted.
/// </summary>
public class CGF_PVP_GuildBattleDlg_LeagueTable : CGF_PVP_GuildBattleDlg_LeagueMatch
{
	private UILabel		m_lb_guildName_A;
	private UILabel		m_lb_guildName_B;
	private Transform	m_trans_mine;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_guildName_A, "Label_GuildName1");
		BindControl(base.transform, ref m_lb_guildName_B, "Label_GuildName2");
		m_trans_mine = NkUtil.GetChildNoRecursive(base.transform, "Sprite_CellBg_My");
	}

	protected override void SetRow(PVP_GUILDBATTLE_LEAGUETABLE_INFO info)
	{
		m_lb_guildName_A.text = TKString.NEWString(info.szGuildName_A);
		m_lb_guildName_B.text = TKString.NEWString(info.szGuildName_B);
		m_lb_score.text = string.Format("{0} : {1}", info.i32WinCount_A, info.i32WinCount_B);

		long myGuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		m_trans_mine.gameObject.SetActive(myGuildID > 0 && (info.i64GuildID_A == myGuildID || info.i64GuildID_B == myGuildID));
	}
}
