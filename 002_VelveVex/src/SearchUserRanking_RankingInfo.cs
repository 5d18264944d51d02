/// <summary>
/// One player found by a ranking search by name: a ranking row (place, name, guild, ranking group
/// and score).
/// </summary>
public class SearchUserRanking_RankingInfo : AllRanking_UserRankingInfo
{
}
