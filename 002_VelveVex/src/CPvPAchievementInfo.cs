/// <summary>
/// The player's state in one PvP achievement: the steps rewarded so far and the progress count.
/// </summary>
public class CPvPAchievementInfo : CAchievementInfo
{
}
