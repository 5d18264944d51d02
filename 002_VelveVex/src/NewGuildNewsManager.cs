/*
 * Caches guild member news from the server, grouped by target member ID, and tracks the daily
 * reward counter. Update polls the server with a list request at most once per 300 units of server
 * time. A full-list reply replaces the whole cache and refreshes the guild menu notice, while a
 * per-target reply replaces only that member's list. Removal acknowledgements delete one entry and
 * update the reward base time and count, from which GetRemainedRewardCount derives how many of 100
 * rewards remain today.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;

using PROTOCOL.GAME.ID;

public class NewGuildNewsManager : NrTSingleton<NewGuildNewsManager>
{
	/// <summary>
	/// Last poll time; Initialize resets it to 0, so the next Update sends a request as soon as
	/// server time reaches 300.
	/// </summary>
	private long m_updateTime;

	private Dictionary<long, List<NEWGUILD_MEMBER_NEWS_LIST_INFO>> m_newsList = new Dictionary<long, List<NEWGUILD_MEMBER_NEWS_LIST_INFO>>();
	private long m_reward_baseTime;
	private int m_reward_count;

	private NewGuildNewsManager() { }

	public bool Initialize()
	{
		m_updateTime = 0;
		return true;
	}

	public void OnReceived_NewsLists(NkDeserializePacket kDeserializePacket)
	{
		GS_NEWGUILD_NEWS_LIST_GET_ACK rsp = kDeserializePacket.GetPacket<GS_NEWGUILD_NEWS_LIST_GET_ACK>();
		// The cache is cleared first so members missing from this reply disappear.
		m_newsList.Clear();

		for (int i = 0; i < rsp.count; ++i)
		{
			var member = kDeserializePacket.GetPacket<NEWGUILD_MEMBER_NEWS_LIST_INFO>();

			// The entry is read before this check, so the packet is still advanced past the local
			// user's own news, which is never stored.
			if (member.targetID == NrTSingleton<CUser>.Instance.UID)
				continue;

			if (m_newsList.ContainsKey(member.targetID) == false)
				m_newsList.Add(member.targetID, new List<NEWGUILD_MEMBER_NEWS_LIST_INFO>());
			m_newsList[member.targetID].Add(member);
		}

		m_reward_baseTime = rsp.baseTime;
		m_reward_count = rsp.rewardCount;

		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, NrTSingleton<NewGuildManager>.Instance.showMenuNotice());
	}

	public void OnReceived_targetNews(long targetID, int count, NkDeserializePacket kDeserializePacket)
	{
		if (targetID == NrTSingleton<CUser>.Instance.UID)
			return;

		if (m_newsList.ContainsKey(targetID))
			m_newsList[targetID].Clear();
		else
			m_newsList.Add(targetID, new List<NEWGUILD_MEMBER_NEWS_LIST_INFO>());

		for (int i = 0; i < count; ++i)
		{
			var member = kDeserializePacket.GetPacket<NEWGUILD_MEMBER_NEWS_LIST_INFO>();
			m_newsList[member.targetID].Add(member);
		}
	}

	public void Update()
	{
		// Throttle: with a last poll at 1000, a call at 1200 returns because 1300 > 1200, and a
		// call at 1300 sends.
		if (this.m_updateTime + 300L > PublicMethod.GetServerCurTime())
			return;

		m_updateTime = PublicMethod.GetServerCurTime();

		GS_NEWGUILD_NEWS_LIST_GET_REQ req = new GS_NEWGUILD_NEWS_LIST_GET_REQ();
		SendPacket.GetInstance().SendObject((ePACKET_ID)GAME_REQUEST.GS_NEWGUILD_NEWS_LIST_GET_REQ, req);
	}

	public int GetNewsNum()
	{
		int num = 0;
		foreach (List<NEWGUILD_MEMBER_NEWS_LIST_INFO> list in m_newsList.Values)
		{
			num += list.Count;
		}
		return num;
	}
	public int GetNewsNum(long targetID)
	{
		if (m_newsList.ContainsKey(targetID) == false)
			return 0;

		return m_newsList[targetID].Count;
	}

	///////////////////////////////////////////////////////

	public bool OnNewsRemoved(GS_NEWGUILD_MEMBER_NEWS_DEL_ACK ACK)
	{
		// 뉴스삭제 후 소장품 받기
		if (m_newsList.ContainsKey(ACK.targetUID) == false)
			return false;

		m_reward_baseTime = ACK.reward_basetime;
		m_reward_count = ACK.reward_count;

		for (int i = 0; i < m_newsList[ACK.targetUID].Count; ++i)
		{
			if (m_newsList[ACK.targetUID][i].newsID == ACK.newsID)
			{
				m_newsList[ACK.targetUID].RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	long GetTodayRewardBaseTime()
	{
		DateTime bastTime = PublicMethod.localBaseTime();
		// Seconds from localBaseTime to today's 06:00 local time, the value a reward base time is
		// compared against.
		return (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0, DateTimeKind.Local).Ticks - bastTime.Ticks) / System.TimeSpan.TicksPerSecond;
	}

	public int GetRemainedRewardCount()
	{
		// A base time of 0 means no reward data has arrived yet, so the full 100 is reported.
		if (0 == m_reward_baseTime)
			return 100;

		long todayRewardBaseTime = GetTodayRewardBaseTime();

		// An older base time means a new day and the full 100. An equal one gives 100 minus the
		// count, so a count of 30 gives 70 and a count of 120 gives 0. A later one gives 0.
		if (m_reward_baseTime < todayRewardBaseTime)
			return 100;
		else if (m_reward_baseTime == todayRewardBaseTime)
			return System.Math.Max(0, 100 - m_reward_count);
		else
			return 0;
	}

	public long GetRewardBaseTime()
	{
		return m_reward_baseTime;
	}

	public int GetRewardCount()
	{
		return m_reward_count;
	}
}
