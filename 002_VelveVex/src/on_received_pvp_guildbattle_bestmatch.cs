using System.Collections.Generic;

/// <summary>
/// Callback of the guild battle manager, given the data of the answer it waited for.
/// </summary>
public delegate void on_received_pvp_guildbattle_bestmatch(List<PROTOCOL.COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO> bestmatch_info);
