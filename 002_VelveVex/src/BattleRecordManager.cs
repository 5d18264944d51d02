/*
 * Caches battle record pages by page number and fetches missing pages from the server through a
 * small state machine. get_data answers at once from the cache, or stores the page and callback
 * and lets State_BattleRecord send the request and wait. set_data stores each reply; when it
 * matches the pending page, State_BattleRecord runs the callback and returns to idle. Only one
 * pending request is tracked at a time, and get_plunder_result searches every cached page.
 */
using UnityEngine;
using System.Collections.Generic;

using PROTOCOL.COMMON;
using PROTOCOL.GAME;


class BattleRecordManager : NrTSingleton<BattleRecordManager>
{
	/// <summary>
	/// The waiting state has no case in State_BattleRecord, so the recursive calls stop there until
	/// set_data moves the state on; NONE ends the recursion the same way.
	/// </summary>
	enum eState
	{
		NONE,
		REQUESTING_BATTLE_RECORD,
		WAITING_RECEIVE_BATTLE_RECORD,
		RECEIVED_BATTLE_RECORD,
	}

	//---------------------------------------------------------------------------------------------
	// member variable
	//---------------------------------------------------------------------------------------------
	Dictionary<int, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>> battle_records = new Dictionary<int, List<PLUNDER_RESULT_INFO2>>();

	eState								state			= eState.NONE;

	int									requested_page	= 0;
	/// <summary>
	/// Set only while a request is pending, and cleared once it has been called or cancelled.
	/// </summary>
	on_received_battlerecord_delegate	on_received_battlerecord;

	/// <summary>
	/// Overwritten by every set_data and passed to every callback, including answers served from
	/// the cache.
	/// </summary>
	int						    total_battle_records_num = 0;
	//---------------------------------------------------------------------------------------------
	// constructor & destructor
	//---------------------------------------------------------------------------------------------
	private BattleRecordManager()
	{
	}

	//---------------------------------------------------------------------------------------------
	// initialize
	//---------------------------------------------------------------------------------------------
	public bool Initialize()
	{
		return true;
	}

	/// <summary>
	/// Drops the cache and returns to idle, so a reply still in flight is cached without calling
	/// back; requested_page, the callback and the total are left as they are.
	/// </summary>
	public void clear()
	{
		state = eState.NONE;
		battle_records.Clear();
	}

	//---------------------------------------------------------------------------------------------
	// sequence
	//---------------------------------------------------------------------------------------------
	//---------------------------------------------------------------------------------------------

	// 전투기록
	public void State_BattleRecord()
	{
		switch(state)
		{
			case eState.REQUESTING_BATTLE_RECORD:
			{
				GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
				GS_PLUNDER_RESULT_GET_REQ req = new GS_PLUNDER_RESULT_GET_REQ();

				req.page 			= requested_page;
				req.page_size		= New_BattleRecordDlg.PAGE_BATTLERECORD_NUM;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_GET_REQ, req);
				// Set before the recursive call so that call lands in the waiting state, which has
				// no case, and returns.
				state = eState.WAITING_RECEIVE_BATTLE_RECORD;
				State_BattleRecord();
				break;
			}
			case eState.RECEIVED_BATTLE_RECORD:
			{
				if(on_received_battlerecord != null)
				{
					// The entry exists because set_data stored it just before switching to this
					// state.
					on_received_battlerecord(total_battle_records_num, requested_page, battle_records[requested_page]);
				}

				// Reset before going idle so a later reply for the same page no longer triggers
				// this callback.
				requested_page					= 0;
				on_received_battlerecord			= null;
				
				state							= eState.NONE;
				State_BattleRecord();
				break;
			}
		}
	}																					

	public void set_data(int _total_battle_records_num, int page, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> battle_record)
	{
        total_battle_records_num = _total_battle_records_num;

		// A page that is already cached is replaced, so a repeated reply keeps the newest list.
		if (battle_records.ContainsKey(page))
		{
			battle_records[page] = battle_record;
		}
		else
		{
			battle_records.Add(page, battle_record);
		}

		// The callback fires only while a request for this page is pending. A reply after
		// get_data_cancel is cached silently.
		if(state == eState.WAITING_RECEIVE_BATTLE_RECORD && page == requested_page)
		{
			state = eState.RECEIVED_BATTLE_RECORD;
			State_BattleRecord();
		}
		
		// The spinner is hidden on every reply, whether or not it matched the pending page.
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}
																																													
	/// <summary>
	/// Example: if page 2 is cached, the callback runs synchronously with the stored list; if page
	/// 3 is missing, it is requested and the callback runs when set_data receives page 3. A second
	/// call before that reply replaces the pending page and callback.
	/// </summary>
	public void get_data(int page, on_received_battlerecord_delegate _on_received_battlerecord)
	{
		if(battle_records.ContainsKey(page))
		{
            _on_received_battlerecord(total_battle_records_num, page, battle_records[page]);
		}
		else
		{
			requested_page					= page;
			on_received_battlerecord		= _on_received_battlerecord;
			state							= eState.REQUESTING_BATTLE_RECORD;
			State_BattleRecord();
		}
	}

    public void get_data_cancel()
    {
        // Nothing is pending when idle; otherwise the pending page and callback are forgotten, and
        // a later reply is only cached.
        if (state == eState.NONE)
            return;

        state = eState.NONE;
        
        requested_page = 0;
        on_received_battlerecord = null;
    }

	/// <summary>
	/// Scans each cached page in dictionary order and returns the first record with a matching
	/// PlunderID, or null when none is cached.
	/// </summary>
	public PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 get_plunder_result(System.Int64 plunderid)
	{
		if(battle_records == null)
			return null;

		foreach(KeyValuePair<int, List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>> e in battle_records)
		{
			List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> records = e.Value;

			foreach(PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 info in records)
			{
				if(info.PlunderID == plunderid)
					return info;
			}
		}

		return null;
	}	
};
