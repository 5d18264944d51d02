using BaseTable;

/// <summary>
/// A platform's social service (sign-in, achievements, leaderboards); SocialServiceIOS uses Game
/// Center.
/// </summary>
public abstract class SocialServiceBase
{
	public abstract void Auth();

	public abstract void SignOut();

	public abstract void AchievementSetting( TableAchievement.eAchievementKind eKind, int i32Param );

	public abstract void LeaderboardSetting( TableLeaderboard.eLeaderboardKind eKind, int i32Score );

	public abstract void AchievementReportProgress( string achievementId, int progress );

	public abstract void ShowAchievments();

	public abstract void LeaderboardReportScore( string leaderboardid, int score );

	public abstract void ShowLeaderboards();
}
