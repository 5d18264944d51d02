/// <summary>
/// One player found by a ranking search by name: place, name, guild, ranking group and score.
/// </summary>
public class SearchUserRanking_RankingInfo
{
	public long uid = 0;
	public int rank = 0;
	public string name = string.Empty;
	public string guildName = string.Empty;
	public int ranking_group = 0;
	public int score = 0;
}
