using System.Collections.Generic;

/// <summary>
/// Callback of the guild battle manager, given the data of the answer it waited for.
/// </summary>
public delegate void on_received_pvp_guildbattle_history(List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> history_info);
