using System.Collections.Generic;

/// <summary>
/// Callback of a battle record manager: the total number of records, the page and its records.
/// </summary>
public delegate void on_received_pvp_battlerecord_delegate(int total_battle_records_num, int page, List<PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO> battle_records);
