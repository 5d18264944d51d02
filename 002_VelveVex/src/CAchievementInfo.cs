/// <summary>
/// The player's state in one achievement: the steps rewarded so far and the progress count.
/// </summary>
public class CAchievementInfo
{
	public int Kind;
	public byte Step;
	public int Param;
}
