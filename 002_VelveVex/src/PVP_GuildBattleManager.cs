using System.Collections.Generic;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

/// <summary>
/// The PvP guild battle league as its packets bring it: the schedule step and its remaining time,
/// whether the player's guild and the player joined, and the league table, history, best matches
/// and today's result. A Get_*_Data call asks the server (today's result its caller asks for) and
/// hands the reply to the callback given (while one request of a kind is out, Is_Ready_* is false);
/// league table pages are kept until clear().
/// </summary>
public class PVP_GuildBattleManager : NrTSingleton<PVP_GuildBattleManager>
{
	private GameDef.E_PVP_GUILDBATTLE_STATE m_eState = GameDef.E_PVP_GUILDBATTLE_STATE.E_NONE;
	private long m_i64GuildBattleTime = 0;
	private long m_i64ReceiveTime = 0;

	public bool IsMyGuildJoin = false;
	public bool IsUserJoin = false;
	public bool IsGuildMatched = false;
	public bool IsExit = false;
	public bool IsFreeWin = false;

	/// <summary>
	/// Set while the guild battle dialog is open: requests show the loading spinner.
	/// </summary>
	public bool IsShowLoadingSpin = false;

	/// <summary>
	/// Open the guild battle dialog when the PvP stage is next entered.
	/// </summary>
	public bool IsGoGuildBattle = false;

	/// <summary>
	/// Open the guild battle dialog once the PvP stage has loaded.
	/// </summary>
	public bool IsOpenUI = false;

	private on_received_pvp_guildbattle_leagueinfo_deleagate m_LeagueInfoCallback = null;
	private bool m_bWaitLeagueInfo = false;

	private on_received_pvp_leaguetable_delegate m_LeagueTableCallback = null;
	private bool m_bWaitLeagueTable = false;
	private int m_i32TotalLeagueTableNum = 0;
	private Dictionary<int, List<PVP_GUILDBATTLE_LEAGUETABLE_INFO>> m_LeagueTablePages = new Dictionary<int, List<PVP_GUILDBATTLE_LEAGUETABLE_INFO>>();

	private on_received_pvp_guildbattle_history m_HistoryCallback = null;
	private bool m_bWaitHistory = false;

	private on_received_pvp_guildbattle_bestmatch m_BestMatchCallback = null;

	private on_received_pvp_guildbattle_today_result m_TodayResultCallback = null;

	private PVP_GuildBattleManager()
	{
	}

	/// <summary>
	/// The season is over: everything of it is forgotten.
	/// </summary>
	public void ClearAll()
	{
		IsMyGuildJoin = false;
		IsUserJoin = false;
		IsGuildMatched = false;
		IsExit = false;
		IsFreeWin = false;

		clear();
	}

	//--------------------------------------------------
	// Schedule
	/// <summary>
	/// Stores the schedule step; i64GuildBattleTime is the time (seconds) left of the step when
	/// the server sent it, 0 when there is no battle scheduled.
	/// </summary>
	public void Set_State(long i64BaseTime, byte byType, long i64GuildBattleTime)
	{
		GameDef.E_PVP_GUILDBATTLE_STATE eState = (GameDef.E_PVP_GUILDBATTLE_STATE)byType;

		// A new step starts over the exits of the last one; the same step sent again keeps them.
		if (eState != m_eState)
		{
			IsExit = false;
			IsFreeWin = false;
		}

		m_eState = eState;
		m_i64GuildBattleTime = i64GuildBattleTime;
		m_i64ReceiveTime = PublicMethod.GetServerCurTime();
	}

	public GameDef.E_PVP_GUILDBATTLE_STATE Get_State()
	{
		return m_eState;
	}

	public long Get_GuildBattleTime()
	{
		return m_i64GuildBattleTime;
	}

	private long Get_RemainSeconds()
	{
		long remain = m_i64GuildBattleTime - (PublicMethod.GetServerCurTime() - m_i64ReceiveTime);
		return (remain > 0) ? remain : 0;
	}

	/// <summary>
	/// Time left of the step: as a clock "hh:mm:ss", or as its two largest units ("1d 2h").
	/// </summary>
	public string Get_RemainTime(bool bDigit)
	{
		if (bDigit)
			return PublicMethod.ConvertTimeDigitString(Get_RemainSeconds());

		return PublicMethod.ConvertTimeShortString(Get_RemainSeconds(), true);
	}

	/// <summary>
	/// The server clock's time of day ("HH:mm") at which the step ends.
	/// </summary>
	public string Get_GuildBattle_Time_ToString()
	{
		System.DateTime endTime = PublicMethod.GetDueDateServerTime(m_i64ReceiveTime + m_i64GuildBattleTime);
		return endTime.ToString("HH:mm");
	}

	//--------------------------------------------------
	// League info
	public bool Is_Ready_LeagueInfo()
	{
		return !m_bWaitLeagueInfo;
	}

	public void Get_LeagueInfo_Data(on_received_pvp_guildbattle_leagueinfo_deleagate callback)
	{
		m_LeagueInfoCallback = callback;
		m_bWaitLeagueInfo = true;
		ShowLoadingSpin(true);

		GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ req = new GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ, req);
	}

	/// <summary>
	/// The league info came (Set_State holds it): the waiting caller gets the step.
	/// </summary>
	public void Set_LeagueInfo_Data()
	{
		m_bWaitLeagueInfo = false;
		ShowLoadingSpin(false);

		on_received_pvp_guildbattle_leagueinfo_deleagate callback = m_LeagueInfoCallback;
		m_LeagueInfoCallback = null;
		if (callback != null)
			callback((byte)m_eState);
	}

	public void Send_GuildBattle_IsJoin_MyGuild()
	{
		GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ req = new GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ, req);
	}

	public void Send_GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ()
	{
		GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ req = new GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		req.i64UID = NrTSingleton<CUser>.Instance.UID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ, req);
	}

	//--------------------------------------------------
	// League table
	public bool Is_Ready_LeagueTable()
	{
		return !m_bWaitLeagueTable;
	}

	/// <summary>
	/// Forgets the league table pages.
	/// </summary>
	public void clear()
	{
		m_LeagueTablePages.Clear();
		m_i32TotalLeagueTableNum = 0;
		m_LeagueTableCallback = null;
		m_bWaitLeagueTable = false;
	}

	/// <summary>
	/// Hands a page of the table to the callback: at once when it came already, else once the
	/// server sends it.
	/// </summary>
	public void get_LeagueTable_data(int page, on_received_pvp_leaguetable_delegate callback)
	{
		List<PVP_GUILDBATTLE_LEAGUETABLE_INFO> list = null;
		if (m_LeagueTablePages.TryGetValue(page, out list))
		{
			if (callback != null)
				callback(m_i32TotalLeagueTableNum, page, list);
			return;
		}

		m_LeagueTableCallback = callback;
		m_bWaitLeagueTable = true;
		ShowLoadingSpin(true);

		GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ req = new GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ();
		req.byType = (byte)GameDef.E_PVP_GUILDBATTLE_LEAGUETABLE_TYPE.TODAY;
		req.page = page;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ, req);
	}

	public void set_LeagueTable_data(int total_leaguetable_num, int page, List<PVP_GUILDBATTLE_LEAGUETABLE_INFO> list)
	{
		m_i32TotalLeagueTableNum = total_leaguetable_num;
		m_LeagueTablePages[page] = list;
		m_bWaitLeagueTable = false;
		ShowLoadingSpin(false);

		on_received_pvp_leaguetable_delegate callback = m_LeagueTableCallback;
		m_LeagueTableCallback = null;
		if (callback != null)
			callback(total_leaguetable_num, page, list);
	}

	/// <summary>
	/// The table request failed: the waiting caller gets nothing, and a new request may go out.
	/// </summary>
	public void Failed_LeagueTable_data()
	{
		m_LeagueTableCallback = null;
		m_bWaitLeagueTable = false;
		ShowLoadingSpin(false);
	}

	//--------------------------------------------------
	// History
	public bool Is_Ready_History()
	{
		return !m_bWaitHistory;
	}

	public void Get_History_Data(on_received_pvp_guildbattle_history callback)
	{
		m_HistoryCallback = callback;
		m_bWaitHistory = true;
		ShowLoadingSpin(true);

		GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ req = new GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ, req);
	}

	public void Set_History_Data(int i32TotalCount, List<PVP_GUILDBATTLE_LEAGUETABLE_INFO> list)
	{
		m_bWaitHistory = false;
		ShowLoadingSpin(false);

		on_received_pvp_guildbattle_history callback = m_HistoryCallback;
		m_HistoryCallback = null;
		if (callback != null)
			callback(list);
	}

	//--------------------------------------------------
	// Best match
	public void Get_BestMatch_Data(on_received_pvp_guildbattle_bestmatch callback)
	{
		m_BestMatchCallback = callback;
		ShowLoadingSpin(true);

		GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ req = new GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ, req);
	}

	public void Set_BestMatch_Data(List<PVP_GUILDBATTLE_BESTMATCH_INFO> list)
	{
		ShowLoadingSpin(false);

		on_received_pvp_guildbattle_bestmatch callback = m_BestMatchCallback;
		m_BestMatchCallback = null;
		if (callback != null)
			callback(list);
	}

	//--------------------------------------------------
	// Today's result
	/// <summary>
	/// The caller has asked for today's result: the reply goes to the callback.
	/// </summary>
	public void Get_Today_Result_Data(on_received_pvp_guildbattle_today_result callback)
	{
		m_TodayResultCallback = callback;
		ShowLoadingSpin(true);
	}

	public void Set_Today_Result_Data(PVP_GUILDBATTLE_RESULT_INFO[] resultInfo, List<PVP_GUILDBATTLE_RESULT_USER_INFO> list)
	{
		ShowLoadingSpin(false);

		on_received_pvp_guildbattle_today_result callback = m_TodayResultCallback;
		m_TodayResultCallback = null;
		if (callback != null)
			callback(resultInfo, list);
	}

	//--------------------------------------------------
	/// <summary>
	/// The help box that tells the player the guild battle against the enemy guild is on; its
	/// Yes button takes the player to the guild battle.
	/// </summary>
	public SpecialMsgBoxDlg OpenHelpMsgBox(string strEnemyGuildName)
	{
		SpecialMsgBoxDlg dlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (dlg == null)
			return null;

		dlg.Set_StrData(strEnemyGuildName);
		dlg.Open((int)GameDef.E_SPECIAL_MSG_TYPE.E_PVPGUILDBATTLE_JOIN);
		dlg.Set_Delegate(new ButtnEventDelegate(OnClickHelpMsgBoxYes), null);
		return dlg;
	}

	private void OnClickHelpMsgBoxYes(string userData)
	{
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP)
		{
			UIFormManager.Instance.OpenUIForm<PVP_GuildBattleDlg>("pvp_guildwar", TsLoadRequest.LoadType.None, "UI Root (2D)");
			return;
		}

		IsGoGuildBattle = true;

		PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY GSMOVE = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
		GSMOVE.ScenePos = 2;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, GSMOVE);
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
	}

	private void ShowLoadingSpin(bool bShow)
	{
		if (IsShowLoadingSpin)
			GlobalFunc.ShowLoadingSpin(bShow, LoadingAniDlg.eMode.CENTER);
	}
}
