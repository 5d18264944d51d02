using System.Collections.Generic;

/// <summary>
/// Callback of the guild battle manager, given the data of the answer it waited for.
/// </summary>
public delegate void on_received_pvp_guildbattle_today_result(PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO[] result_info, List<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> user_info);
