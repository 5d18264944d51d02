using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// The ranking event as the server reports it: the events and their state, the days of the
/// running event, its progression, the player's score and places, the top ranking and the hall
/// of fame of each past event (by its start time). The daily event is the latest one started.
/// </summary>
public class RankingEventManager : MonoBehaviourSingleTon<RankingEventManager>
{
	public enum eEventProgression
	{
		NONE = 0,
		ING,
		END,
	}

	private List<RANKING_EVENT_STATE_INFO> m_kStateList = new List<RANKING_EVENT_STATE_INFO>();
	private List<RANKING_EVENT_DATA_INFO> m_kDataList = new List<RANKING_EVENT_DATA_INFO>();
	private List<RANKING_EVENT_INFO> m_kTopRankingList = new List<RANKING_EVENT_INFO>();
	private Dictionary<long, List<RANKING_EVENT_INFO>> m_kHalloffameList = new Dictionary<long, List<RANKING_EVENT_INFO>>();
	// The event whose hall of fame pages are arriving.
	private long m_i64HalloffameTime = 0L;

	private eEventProgression m_eProgression = eEventProgression.NONE;
	private int m_i32DailyScore = 0;
	private int m_i32DailyRanking = 0;
	private int m_i32WeekRanking = 0;
	private int m_i32StartPalaceLevel = 0;
	private int m_i32StartPVPLevel = 0;
	private int m_i32BasicReward = 0;

	//---------------------------------------------------------------------------------------------
	// Events and their state

	public void ClearStateInfo()
	{
		m_kStateList.Clear();
	}

	/// <summary>
	/// A state of an event type already held replaces it.
	/// </summary>
	public void AddStateInfo(RANKING_EVENT_STATE_INFO info)
	{
		for (int i = 0; i < m_kStateList.Count; i++)
		{
			if (m_kStateList[i].i32EventType == info.i32EventType)
			{
				m_kStateList[i] = info;
				return;
			}
		}
		m_kStateList.Add(info);
	}

	public int GetStateCnt()
	{
		return m_kStateList.Count;
	}

	/// <summary>
	/// Null outside the list.
	/// </summary>
	public RANKING_EVENT_STATE_INFO GetStateInfo(int index)
	{
		if (index < 0 || index >= m_kStateList.Count)
			return null;

		return m_kStateList[index];
	}

	/// <summary>
	/// The latest event started by the server clock; null before any has started.
	/// </summary>
	private RANKING_EVENT_STATE_INFO GetDailyStateInfo()
	{
		long now = PublicMethod.GetServerCurTime();
		RANKING_EVENT_STATE_INFO daily = null;
		foreach (RANKING_EVENT_STATE_INFO info in m_kStateList)
		{
			if (info.i64StartTime <= now && (daily == null || daily.i64StartTime < info.i64StartTime))
				daily = info;
		}
		return daily;
	}

	/// <summary>
	/// The event type (EVENT_KIND) of the daily event; 0 when none.
	/// </summary>
	public int GetDailyType()
	{
		RANKING_EVENT_STATE_INFO daily = GetDailyStateInfo();
		return daily == null ? 0 : daily.i32EventType;
	}

	public long GetDailyStartTime()
	{
		RANKING_EVENT_STATE_INFO daily = GetDailyStateInfo();
		return daily == null ? 0L : daily.i64StartTime;
	}

	//---------------------------------------------------------------------------------------------
	// Progression

	public void SetProgression(eEventProgression progression)
	{
		m_eProgression = progression;
	}

	/// <summary>
	/// The event is running.
	/// </summary>
	public bool IsIng()
	{
		return m_eProgression == eEventProgression.ING;
	}

	/// <summary>
	/// The event of this type is running (its state is ING).
	/// </summary>
	public bool IsIng(int eventKind)
	{
		foreach (RANKING_EVENT_STATE_INFO info in m_kStateList)
		{
			if (info.i32EventType == eventKind)
				return info.i32EventState == (int)eEventProgression.ING;
		}
		return false;
	}

	/// <summary>
	/// The time left until the next event starts, as days, hours and minutes ("0s" when none is
	/// announced or it has come).
	/// </summary>
	public string GetRemainTime()
	{
		long now = PublicMethod.GetServerCurTime();
		long next = 0L;
		foreach (RANKING_EVENT_STATE_INFO info in m_kStateList)
		{
			if (now < info.i64NextStartTime && (next == 0L || info.i64NextStartTime < next))
				next = info.i64NextStartTime;
		}

		return PublicMethod.ConvertTimeShortString(next == 0L ? 0L : next - now, true);
	}

	//---------------------------------------------------------------------------------------------
	// Days of the running event

	public void AddData(RANKING_EVENT_DATA_INFO info)
	{
		m_kDataList.Add(info);
	}

	/// <summary>
	/// The day that holds the server time now, else the next day to come; null when none.
	/// </summary>
	public RANKING_EVENT_DATA_INFO GetDailyDataInfo()
	{
		long now = PublicMethod.GetServerCurTime();
		RANKING_EVENT_DATA_INFO next = null;
		foreach (RANKING_EVENT_DATA_INFO info in m_kDataList)
		{
			if (info.i64StartTime <= now && now < info.i64EndTime)
				return info;

			if (now < info.i64StartTime && (next == null || info.i64StartTime < next.i64StartTime))
				next = info;
		}
		return next;
	}

	//---------------------------------------------------------------------------------------------
	// The player's score and places

	public void SetDailyScore(int score)
	{
		m_i32DailyScore = score;
	}

	public int GetDailyScore()
	{
		return m_i32DailyScore;
	}

	public void SetDailyRanking(int ranking)
	{
		m_i32DailyRanking = ranking;
	}

	public int GetDailyRanking()
	{
		return m_i32DailyRanking;
	}

	public void SetWeekRanking(int ranking)
	{
		m_i32WeekRanking = ranking;
	}

	public int GetWeekRanking()
	{
		return m_i32WeekRanking;
	}

	public void SetStartPalaceLevel(int level)
	{
		m_i32StartPalaceLevel = level;
	}

	public int GetStartPalaceLevel()
	{
		return m_i32StartPalaceLevel;
	}

	public void SetStartPVPLevel(int level)
	{
		m_i32StartPVPLevel = level;
	}

	public int GetStartPVPLevel()
	{
		return m_i32StartPVPLevel;
	}

	public void SetBasicReward(int reward)
	{
		m_i32BasicReward = reward;
	}

	public void Send_GS_RANKING_EVENT_RANKNG_GET_REQ()
	{
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_RANKING_EVENT_RANKNG_GET_REQ, new GS_RANKING_EVENT_RANKNG_GET_REQ());
	}

	//---------------------------------------------------------------------------------------------
	// Top ranking of the running event

	public void ClearTopRanking()
	{
		m_kTopRankingList.Clear();
	}

	public void AddTopRanking(RANKING_EVENT_INFO info)
	{
		m_kTopRankingList.Add(info);
	}

	public List<RANKING_EVENT_INFO> GetTotalRankList()
	{
		return m_kTopRankingList;
	}

	public void Send_GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ()
	{
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ, new GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ());
	}

	//---------------------------------------------------------------------------------------------
	// Hall of fame, by the event's start time

	/// <summary>
	/// The first page of an event's hall of fame: its earlier list is dropped and the pages that
	/// follow fill a new one.
	/// </summary>
	public void DeleteHalloffameList(long i64EventTime)
	{
		m_i64HalloffameTime = i64EventTime;
		m_kHalloffameList.Remove(i64EventTime);
	}

	/// <summary>
	/// Adds to the list of the event whose pages are arriving.
	/// </summary>
	public void AddHalloffame(RANKING_EVENT_INFO info)
	{
		List<RANKING_EVENT_INFO> list;
		if (!m_kHalloffameList.TryGetValue(m_i64HalloffameTime, out list))
		{
			list = new List<RANKING_EVENT_INFO>();
			m_kHalloffameList.Add(m_i64HalloffameTime, list);
		}
		list.Add(info);
	}

	/// <summary>
	/// Null for an event whose hall of fame has not come.
	/// </summary>
	public List<RANKING_EVENT_INFO> GetHalloffameList(long i64EventTime)
	{
		List<RANKING_EVENT_INFO> list;
		if (!m_kHalloffameList.TryGetValue(i64EventTime, out list))
			return null;

		return list;
	}

	public void Send_GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ(long i64EventTime)
	{
		m_i64HalloffameTime = i64EventTime;
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
		GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ req = new GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ();
		req.i64EventTime = i64EventTime;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ, req);
	}
}
