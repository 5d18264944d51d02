/// <summary>
/// One player's row of a PvP ranking page: place, name, grade and win record.
/// </summary>
public class CPVP_RankingInfo
{
	public long uid = 0;
	public int rank = 0;
	public string name = string.Empty;
	public int grade = 0;
	public int win_count = 0;
	public int leaguepoint = 0;
	public int elevate_total_count = 0;
	public int elevate_win_count = 0;
}

/// <summary>
/// Receives a ranking page (1-based page number and its rows) once the server has sent it.
/// </summary>
public delegate void CallBack_Ranking_Info(int page, System.Collections.Generic.List<CPVP_RankingInfo> user_ranking_info);
