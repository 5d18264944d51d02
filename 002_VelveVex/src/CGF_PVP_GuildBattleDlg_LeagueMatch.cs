using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Grid row of one league match (PVP_GUILDBATTLE_LEAGUETABLE_INFO) in PVP_GuildBattleDlg, with its
/// score label: the league table's rows and the player's guild's history rows.
/// </summary>
public abstract class CGF_PVP_GuildBattleDlg_LeagueMatch : CustomGridFunction
{
	protected UILabel	m_lb_score;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_score, "Label_Score");
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		PVP_GUILDBATTLE_LEAGUETABLE_INFO info = obj[1] as PVP_GUILDBATTLE_LEAGUETABLE_INFO;
		if (info == null)
		{
			NDebug.LogError("PVP_GUILDBATTLE_LEAGUETABLE_INFO data is null");
			return;
		}

		SetMatch(info);
	}

	protected abstract void SetMatch(PVP_GUILDBATTLE_LEAGUETABLE_INFO info);
}
