using System.Collections.Generic;

/// <summary>
/// The player's PvP achievements as the server sends them (GS_PVP_ACHIEVEMENT_INFO_NFY and the
/// updates after it), read against TablePvPAchievementInfo.
/// </summary>
public class CPvPAchievement : AchievementProgress<CPvPAchievement, CPvPAchievementInfo>
{
	private CPvPAchievement()
	{
	}

	protected override bool HasRow(int kind, byte step)
	{
		return NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, step) != null;
	}

	protected override int RowParam(int kind, byte step)
	{
		return NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, step).Param;
	}

	/// <summary>
	/// A PvP row names no title: the goal row's status text stands for it.
	/// </summary>
	protected override string RowTitle(int kind, byte step)
	{
		return NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, step).StatusText;
	}

	protected override IEnumerable<int> TableKinds()
	{
		return NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Keys;
	}
}
