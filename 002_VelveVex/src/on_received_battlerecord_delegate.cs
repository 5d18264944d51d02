using System.Collections.Generic;

/// <summary>
/// Callback of a battle record manager: the total number of records, the page and its records.
/// </summary>
public delegate void on_received_battlerecord_delegate(int total_battle_records_num, int page, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> battle_records);
