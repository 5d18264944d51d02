using System.Collections.Generic;

using PROTOCOL.COMMON;
using PROTOCOL.GAME;


/// <summary>
/// Pages of the player's PvP battle records. A page asked for that is not cached is requested from
/// the game server; the reply (set_data) caches it and hands it to the waiting callback.
/// </summary>
class PVP_BattleRecordManager : NrTSingleton<PVP_BattleRecordManager>
{
	enum eState
	{
		NONE,
		WAITING_RECEIVE_BATTLE_RECORD,
	}

	Dictionary<int, List<PVP_BATTLE_RECORD_INFO>> battle_records = new Dictionary<int, List<PVP_BATTLE_RECORD_INFO>>();

	eState										state						= eState.NONE;
	int											requested_page				= 0;
	on_received_pvp_battlerecord_delegate		on_received_battlerecord;
	int											total_battle_records_num	= 0;

	private PVP_BattleRecordManager()
	{
	}

	/// <summary>
	/// Drops the cached pages and any pending request, so the next get_data asks the server again.
	/// </summary>
	public void clear()
	{
		state						= eState.NONE;
		requested_page				= 0;
		on_received_battlerecord	= null;
		battle_records.Clear();
	}

	/// <summary>
	/// Caches the page, replacing an earlier copy, and answers the pending request when it is for
	/// this page.
	/// </summary>
	public void set_data(int _total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_record)
	{
		total_battle_records_num = _total_battle_records_num;
		battle_records[page] = battle_record;

		if (state == eState.WAITING_RECEIVE_BATTLE_RECORD && requested_page == page)
		{
			on_received_pvp_battlerecord_delegate callback = on_received_battlerecord;

			state						= eState.NONE;
			requested_page				= 0;
			on_received_battlerecord	= null;

			if (callback != null)
				callback(total_battle_records_num, page, battle_record);
		}

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}

	/// <summary>
	/// On a cache hit the callback runs before get_data returns; otherwise the page is requested and
	/// the callback waits for set_data. A later call replaces an earlier pending callback.
	/// </summary>
	public void get_data(int page, on_received_pvp_battlerecord_delegate _on_received_battlerecord)
	{
		List<PVP_BATTLE_RECORD_INFO> records;
		if (battle_records.TryGetValue(page, out records))
		{
			_on_received_battlerecord(total_battle_records_num, page, records);
			return;
		}

		requested_page				= page;
		on_received_battlerecord	= _on_received_battlerecord;
		state						= eState.WAITING_RECEIVE_BATTLE_RECORD;

		GS_PVP_PLUNDER_RESULT2_GET_REQ req = new GS_PVP_PLUNDER_RESULT2_GET_REQ();
		req.page		= page;
		req.page_size	= New_BattleRecordDlg.PVP_PAGE_BATTLERECORD_NUM;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_RESULT2_GET_REQ, req);
	}
}
