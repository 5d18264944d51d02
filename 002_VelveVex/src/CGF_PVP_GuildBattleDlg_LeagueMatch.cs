using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Grid row of one league match (PVP_GUILDBATTLE_LEAGUETABLE_INFO) in PVP_GuildBattleDlg, with its
/// score label: the league table's rows and the player's guild's history rows.
/// </summary>
public abstract class CGF_PVP_GuildBattleDlg_LeagueMatch : CustomGridRow<PVP_GUILDBATTLE_LEAGUETABLE_INFO>
{
	protected UILabel	m_lb_score;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_score, "Label_Score");
	}
}
