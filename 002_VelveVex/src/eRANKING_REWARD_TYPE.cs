/// <summary>
/// The ranking a reward is for (RANKING_REWARD_INFO.byRankType): the PvP grade ranking, numbered
/// as GameDef.E_RANKING_REWARD_TYPE numbers it, and the guild fierce attack ranking after the
/// siege.
/// </summary>
public enum eRANKING_REWARD_TYPE : byte
{
	PVP = (byte)GameDef.E_RANKING_REWARD_TYPE.E_RR_PVP,
	GUILD_FIERCE_ATTACK = 3,
}
