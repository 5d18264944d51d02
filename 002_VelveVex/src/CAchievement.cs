using System.Collections.Generic;

/// <summary>
/// The player's achievements as the server sends them (GS_ACHIEVEMENT_INFO_NFY and the updates
/// after it), read against TableAchievementInfo.
/// </summary>
public class CAchievement : AchievementProgress<CAchievement, CAchievementInfo>
{
	private CAchievement()
	{
	}

	protected override bool HasRow(int kind, byte step)
	{
		return NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step) != null;
	}

	protected override int RowParam(int kind, byte step)
	{
		return NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step).Param;
	}

	protected override string RowTitle(int kind, byte step)
	{
		return NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step).TitleText;
	}

	protected override IEnumerable<int> TableKinds()
	{
		return NrTSingleton<TableAchievementInfo>.Instance.GetList().Keys;
	}
}
