/// <summary>
/// Decides whether the server's ranking battle advice (GS_PVP_RANKINGBATTLE_ADVICE_NFY) is shown.
/// The stages say whether the player may be advised now (the lobby and the territory want it, a
/// battle or a replay does not); while the player is starting a ranking battle no advice is
/// wanted; and an advice is shown at most once every ADVICE_INTERVAL seconds. IsGoRankingBattle
/// carries an accepted invitation across the move to the lobby, where the ranking dialog opens.
/// </summary>
public class RankingBattleAdviceManager : NrTSingleton<RankingBattleAdviceManager>
{
	public const float ADVICE_INTERVAL = 180f;

	public bool IsGoRankingBattle = false;
	public bool IsStartRankingBattle = false;

	private bool m_bWantAdvice = false;
	private float m_fLastAdviceTime = -ADVICE_INTERVAL;

	private RankingBattleAdviceManager()
	{
	}

	public void SetWantAdvice( bool bWant )
	{
		m_bWantAdvice = bWant;
	}

	public bool GetWantAdvice()
	{
		return m_bWantAdvice && !IsStartRankingBattle;
	}

	/// <summary>
	/// True when the last advice is at least ADVICE_INTERVAL seconds old; the time is then taken
	/// as the time of this advice.
	/// </summary>
	public bool CheckAdviceTime( float fNow )
	{
		if ( fNow - m_fLastAdviceTime < ADVICE_INTERVAL )
			return false;

		m_fLastAdviceTime = fNow;
		return true;
	}
}
