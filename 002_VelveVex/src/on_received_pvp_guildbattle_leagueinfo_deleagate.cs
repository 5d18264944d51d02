/// <summary>
/// Callback of the guild battle manager, given the data of the answer it waited for.
/// </summary>
public delegate void on_received_pvp_guildbattle_leagueinfo_deleagate(byte e_GuildBattleState);
