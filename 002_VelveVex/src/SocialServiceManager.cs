using BaseTable;

/// <summary>
/// The player's social account (sign-in, achievements, leaderboards) through the platform's social
/// service. Nobody is signed in until the service reports a successful sign-in (CustomSignedIn).
/// </summary>
public class SocialServiceManager : NrTSingleton<SocialServiceManager>
{
	private SocialServiceBase m_kService = null;
	private bool m_bSignedIn = false;

	private SocialServiceManager()
	{
		m_kService = new SocialServiceIOS();
	}

	/// <summary>
	/// Asks the platform to sign the player in; the service answers through CustomSignedIn or
	/// SignOut and the login step waiting for it.
	/// </summary>
	public void Auth()
	{
		m_kService.Auth();
	}

	/// <summary>
	/// The service signed the player in.
	/// </summary>
	public void CustomSignedIn()
	{
		m_bSignedIn = true;
	}

	public bool CustomIsSingedIn()
	{
		return m_bSignedIn;
	}

	/// <summary>
	/// Nobody is signed in any more: the login ID and password the sign-in gave are dropped.
	/// </summary>
	public void SignOut()
	{
		m_bSignedIn = false;
		m_kService.SignOut();

		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(string.Empty);
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
	}

	public void AchievementSetting(TableAchievement.eAchievementKind eKind, int i32Param = 1)
	{
		m_kService.AchievementSetting(eKind, i32Param);
	}

	/// <summary>
	/// Posts the player's score of the leaderboard kind: the ranking battle wins for RANK_SCORE.
	/// </summary>
	public void LeaderboardSetting(TableLeaderboard.eLeaderboardKind eKind)
	{
		int i32Score = 0;
		switch (eKind)
		{
			case TableLeaderboard.eLeaderboardKind.LK_BATTLE_RTS_RANKING_WIN:
				i32Score = NrTSingleton<CUser>.Instance.WinRankBattleCnt;
				break;
		}

		m_kService.LeaderboardSetting(eKind, i32Score);
	}

	public void ShowAchievments()
	{
		m_kService.ShowAchievments();
	}

	public void ShowLeaderboards()
	{
		m_kService.ShowLeaderboards();
	}
}
