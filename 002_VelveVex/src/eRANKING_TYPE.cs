/// <summary>
/// Ranking a reward belongs to (RANKING_REWARD_INFO.byRankType): the PvP grade ranking or the
/// nation battle (plunder) ranking, numbered as GameDef.E_RANKING_REWARD_TYPE numbers them.
/// </summary>
public enum eRANKING_TYPE : byte
{
	E_RT_NONE = 0,
	E_RT_PVP_GRADE = 1,
	E_RT_WORLD = 2,
}
