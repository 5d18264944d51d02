/// <summary>
/// The daily ranking kinds, as rank_type in the ranking reward rows.
/// </summary>
public static class NeDailyRank
{
	public enum RankingType
	{
		PVP = 0,
		Realm = 1,
	}
}
