using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// The three PvP rankings of PvP_RankingDlg: the player's bracket, the top ranking and the top
/// grade. The server sends each whole list; the first request of a list asks the server, and the
/// pages after it are answered from the list held until Clear.
/// </summary>
public class PVP_RankingManager : NrTSingleton<PVP_RankingManager>
{
	/// <summary>
	/// BLOCK: no request of the list is waiting for its reply (the tab may be switched);
	/// REQUEST: a request is waiting.
	/// </summary>
	public enum STATE_TYPE
	{
		BLOCK = 0,
		REQUEST,
	}

	private class RankingList
	{
		public STATE_TYPE state = STATE_TYPE.BLOCK;
		public List<CPVP_RankingInfo> infos = null;
		public int page = 1;
		public CallBack_Ranking_Info callback = null;

		public void Clear()
		{
			state = STATE_TYPE.BLOCK;
			infos = null;
			page = 1;
			callback = null;
		}
	}

	private RankingList m_kMyRanking = new RankingList();
	private RankingList m_kTopRanking = new RankingList();
	private RankingList m_kTopGrade = new RankingList();

	private PVP_RankingManager()
	{
	}

	public void Clear()
	{
		m_kMyRanking.Clear();
		m_kTopRanking.Clear();
		m_kTopGrade.Clear();
	}

	public STATE_TYPE Get_State_MyRanking()
	{
		return m_kMyRanking.state;
	}

	public STATE_TYPE Get_State_TopRanking()
	{
		return m_kTopRanking.state;
	}

	public STATE_TYPE Get_State_TopGrade()
	{
		return m_kTopGrade.state;
	}

	public void PVP_MyRanking_Get(int page, CallBack_Ranking_Info callback)
	{
		Get(m_kMyRanking, page, callback, ePACKET_ID.GS_PVP_BATTLEFIELD_RANKING_REQ, new GS_PVP_BATTLEFIELD_RANKING_REQ());
	}

	public void PVP_TopRanking_Get(int page, CallBack_Ranking_Info callback)
	{
		Get(m_kTopRanking, page, callback, ePACKET_ID.GS_PVP_TOP_RANKING_REQ, new GS_PVP_TOP_RANKING_REQ());
	}

	public void PVP_TopGrade_Get(int page, CallBack_Ranking_Info callback)
	{
		Get(m_kTopGrade, page, callback, ePACKET_ID.GS_PVP_TOP_GRADE_REQ, new GS_PVP_TOP_GRADE_REQ());
	}

	public void OnReceived_MyRanking_Ranking(int num, NkDeserializePacket kDeserializePacket)
	{
		OnReceived(m_kMyRanking, num, kDeserializePacket);
	}

	public void OnReceived_TopRanking_Ranking(int num, NkDeserializePacket kDeserializePacket)
	{
		OnReceived(m_kTopRanking, num, kDeserializePacket);
	}

	public void OnReceived_TopGrade_Ranking(int num, NkDeserializePacket kDeserializePacket)
	{
		OnReceived(m_kTopGrade, num, kDeserializePacket);
	}

	/// <summary>
	/// A list held is handed to the callback at once; otherwise the server is asked (once while a
	/// request waits) and the callback runs on the reply.
	/// </summary>
	private void Get(RankingList list, int page, CallBack_Ranking_Info callback, ePACKET_ID id, object req)
	{
		list.page = page;
		list.callback = callback;
		if (list.infos != null)
		{
			if (callback != null)
				callback(page, list.infos);
			return;
		}

		if (list.state == STATE_TYPE.REQUEST)
			return;

		list.state = STATE_TYPE.REQUEST;
		SendPacket.GetInstance().SendObject(id, req);
	}

	private void OnReceived(RankingList list, int num, NkDeserializePacket kDeserializePacket)
	{
		List<CPVP_RankingInfo> infos = new List<CPVP_RankingInfo>();
		for (int i = 0; i < num; i++)
		{
			PVP_RANKING_INFO row = kDeserializePacket.GetPacket<PVP_RANKING_INFO>();
			if (row == null)
				continue;

			CPVP_RankingInfo info = new CPVP_RankingInfo();
			info.uid = row.i64UID;
			info.rank = row.i32Rank;
			info.name = TKString.NEWString(row.szNickName);
			info.grade = row.i32Grade;
			info.win_count = row.i32WinCount;
			info.leaguepoint = row.i32LeaguePoint;
			info.elevate_total_count = row.i32ElevateTotalCount;
			info.elevate_win_count = row.i32ElevateWinCount;
			infos.Add(info);
		}

		list.infos = infos;
		list.state = STATE_TYPE.BLOCK;
		if (list.callback != null)
			list.callback(list.page, infos);
	}
}
