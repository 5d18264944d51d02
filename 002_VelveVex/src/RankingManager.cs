using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// The rankings the server sends: the whole ranking by pages, the search by name, the siege
/// group ranking and the siege (plunder) ranking, whose rank change since the last list is shown
/// by RankingChangeDlg on the next frame update.
/// </summary>
public class RankingManager : NrTSingleton<RankingManager>
{
	public delegate void AllRankingCallback(int total_userranking_num, int page, AllRanking_UserRankingInfo[] user_ranking_info);

	public delegate void SearchUserRankingCallback(int page, List<SearchUserRanking_RankingInfo> searchuserranking_rankinginfo);

	/// <summary>
	/// The siege ranking list, in rank order (the first row is rank 1).
	/// </summary>
	public class PlunderRankingData
	{
		private List<PLUNDER_RANGKING_INFO> m_kList = new List<PLUNDER_RANGKING_INFO>();

		public void DataClear()
		{
			m_kList.Clear();
		}

		public void SetPlunderRankingInfo(PLUNDER_RANGKING_INFO info)
		{
			m_kList.Add(info);
		}

		public int Count()
		{
			return m_kList.Count;
		}

		public List<PLUNDER_RANGKING_INFO> GetPlunderRankingInfoList()
		{
			return m_kList;
		}
	}

	private const string PLAYERPREFS_PLUNDER_RANK = "PlunderRanking_";

	// Whole ranking: the pages received since the last update notice, the player's place and
	// the number of ranked players.
	private Dictionary<int, AllRanking_UserRankingInfo[]> m_kAllRankingPages = new Dictionary<int, AllRanking_UserRankingInfo[]>();
	private AllRankingCallback m_kAllRankingCallback = null;
	private int m_i32AllRankingTotal = 0;
	private int m_i32AllRankingMyRank = 0;

	private List<SearchUserRanking_RankingInfo> m_kSearchUserList = new List<SearchUserRanking_RankingInfo>();
	private SearchUserRankingCallback m_kSearchUserCallback = null;

	private bool m_bBattleFieldClosed = false;
	private int m_i32BattleFieldGroupKind = 0;
	private List<AllRanking_UserRankingInfo> m_kBattleFieldList = new List<AllRanking_UserRankingInfo>();

	private PlunderRankingData m_kPlunderRankingData = new PlunderRankingData();

	// A rank change waiting to be shown: the rank saved before the list came, and the new one.
	private bool m_bRankChanged = false;
	private int m_i32PreRank = 0;
	private int m_i32CurRank = 0;

	private RankingManager()
	{
	}

	public void Clear()
	{
		m_kAllRankingPages.Clear();
		m_kAllRankingCallback = null;
		m_i32AllRankingTotal = 0;
		m_i32AllRankingMyRank = 0;
		m_kSearchUserList.Clear();
		m_kSearchUserCallback = null;
		m_bBattleFieldClosed = false;
		m_i32BattleFieldGroupKind = 0;
		m_kBattleFieldList.Clear();
		m_kPlunderRankingData.DataClear();
		m_bRankChanged = false;
	}

	/// <summary>
	/// The name of a siege ranking group (grade); empty for a group the table lacks.
	/// </summary>
	public string GetRankingName(int grade)
	{
		NrRankingGroupInfo info = NrTSingleton<TableRankingGroupInfo>.Instance.Get(grade);
		if (info == null)
			return string.Empty;

		return ValtaNix.NTextManager.Instance.GetText(info.text_type, info.text_key);
	}

	//---------------------------------------------------------------------------------------------
	// Whole ranking

	/// <summary>
	/// A page received since the last update notice is answered at once; any other page (and page
	/// 0, the player's own) is asked of the server, and the callback runs on the reply.
	/// </summary>
	public void AllRanking_UserRanking_Get(int page, AllRankingCallback callback)
	{
		m_kAllRankingCallback = callback;

		AllRanking_UserRankingInfo[] infos;
		if (0 < page && m_kAllRankingPages.TryGetValue(page, out infos))
		{
			if (callback != null)
				callback(m_i32AllRankingTotal, page, infos);
			return;
		}

		GS_RANKING_REQ req = new GS_RANKING_REQ();
		req.i32Page = page;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_RANKING_REQ, req);
	}

	public void OnReceived_AllRanking_UserRanking(int page, int num, NkDeserializePacket kDeserializePacket)
	{
		AllRanking_UserRankingInfo[] infos = new AllRanking_UserRankingInfo[num];
		for (int i = 0; i < num; i++)
		{
			RANKING_USER_INFO row = kDeserializePacket.GetPacket<RANKING_USER_INFO>();
			infos[i] = row == null ? new AllRanking_UserRankingInfo() : ToRankingInfo<AllRanking_UserRankingInfo>(row);
		}

		m_kAllRankingPages[page] = infos;
		if (m_kAllRankingCallback != null)
			m_kAllRankingCallback(m_i32AllRankingTotal, page, infos);
	}

	public void OnReceived_AllRanking_RankingInfo(int myrank, int num)
	{
		m_i32AllRankingMyRank = myrank;
		m_i32AllRankingTotal = num;
	}

	/// <summary>
	/// The ranking has changed on the server: the pages held are dropped and asked again.
	/// </summary>
	public void AllRanking_Updated()
	{
		m_kAllRankingPages.Clear();
	}

	//---------------------------------------------------------------------------------------------
	// Search by name

	/// <summary>
	/// A name starts a new search (the callback runs on the reply); a null name shows the last
	/// results again at another page.
	/// </summary>
	public void SearchUserRanking_Get(string name, int page, SearchUserRankingCallback callback)
	{
		m_kSearchUserCallback = callback;
		if (name == null)
		{
			if (callback != null)
				callback(page, m_kSearchUserList);
			return;
		}

		GS_RANKING_SEARCH_USER_REQ req = new GS_RANKING_SEARCH_USER_REQ();
		TKString.StringChar(name, ref req.szSearchUserName);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_RANKING_SEARCH_USER_REQ, req);
	}

	public void OnReceived_SearchUserRanking(string searchusername, int num, NkDeserializePacket kDeserializePacket)
	{
		m_kSearchUserList = new List<SearchUserRanking_RankingInfo>();
		for (int i = 0; i < num; i++)
		{
			RANKING_USER_INFO row = kDeserializePacket.GetPacket<RANKING_USER_INFO>();
			if (row == null)
				continue;

			m_kSearchUserList.Add(ToRankingInfo<SearchUserRanking_RankingInfo>(row));
		}

		if (m_kSearchUserCallback != null)
			m_kSearchUserCallback(1, m_kSearchUserList);
	}

	//---------------------------------------------------------------------------------------------
	// Siege group ranking

	public void OnReceived_BattleFieldRanking_Ranking(bool battlefield_closed, int groupkind, int num, NkDeserializePacket kDeserializePacket)
	{
		m_bBattleFieldClosed = battlefield_closed;
		m_i32BattleFieldGroupKind = groupkind;
		m_kBattleFieldList.Clear();
		for (int i = 0; i < num; i++)
		{
			RANKING_USER_INFO row = kDeserializePacket.GetPacket<RANKING_USER_INFO>();
			if (row != null)
				m_kBattleFieldList.Add(ToRankingInfo<AllRanking_UserRankingInfo>(row));
		}
	}

	//---------------------------------------------------------------------------------------------
	// Siege (plunder) ranking

	/// <summary>
	/// changeCheck 1 asks the server to say whether the player's rank change is to be shown.
	/// </summary>
	public void Send_GS_PLUNDER_RANKING_GET_REQ(int changeCheck)
	{
		GS_PLUNDER_RANKING_GET_REQ req = new GS_PLUNDER_RANKING_GET_REQ();
		req.byChangeCheck = (byte)changeCheck;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PLUNDER_RANKING_GET_REQ, req);
	}

	public PlunderRankingData GetPlunderRankingData()
	{
		return m_kPlunderRankingData;
	}

	/// <summary>
	/// The row of a rank (1 is the first); null outside the list.
	/// </summary>
	public PLUNDER_RANGKING_INFO GetPlunderRankingInfo(int rank)
	{
		List<PLUNDER_RANGKING_INFO> list = m_kPlunderRankingData.GetPlunderRankingInfoList();
		if (rank < 1 || rank > list.Count)
			return null;

		return list[rank - 1];
	}

	/// <summary>
	/// The rank of a player in the siege ranking (1 is the first); 0 when not listed.
	/// </summary>
	public int GetRanking(long uid)
	{
		List<PLUNDER_RANGKING_INFO> list = m_kPlunderRankingData.GetPlunderRankingInfoList();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].i64UserID == uid)
				return i + 1;
		}
		return 0;
	}

	/// <summary>
	/// Keeps the player's rank, to compare the next list with.
	/// </summary>
	public void SetRankingPlayerPrefs(int rank)
	{
		PlayerPrefs.SetInt(PLAYERPREFS_PLUNDER_RANK + NrTSingleton<CUser>.Instance.UID, rank);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Compares the rank kept from the last list with the rank in the new one; a change of a
	/// ranked player is shown on the next Update.
	/// </summary>
	public void ChangeRankingCheck()
	{
		int preRank = PlayerPrefs.GetInt(PLAYERPREFS_PLUNDER_RANK + NrTSingleton<CUser>.Instance.UID, 0);
		int curRank = GetRanking(NrTSingleton<CUser>.Instance.UID);
		if (preRank <= 0 || curRank <= 0 || preRank == curRank)
			return;

		m_i32PreRank = preRank;
		m_i32CurRank = curRank;
		m_bRankChanged = true;
	}

	/// <summary>
	/// Run each frame by the territory and lobby stages: opens RankingChangeDlg for a rank change
	/// waiting to be shown, rising (a smaller number) or falling.
	/// </summary>
	public void Update()
	{
		if (!m_bRankChanged)
			return;

		m_bRankChanged = false;
		bool up = m_i32CurRank < m_i32PreRank;
		string formName = up ? RankingChangeDlg.FORM_NAME_UP : RankingChangeDlg.FORM_NAME_DOWN;
		RankingChangeDlg dlg = UIFormManager.Instance.GetUIForm<RankingChangeDlg>(formName);
		if (dlg == null)
			return;

		dlg.SetFormType(up ? RankingChangeDlg.eFormType.FT_UP : RankingChangeDlg.eFormType.FT_DOWN);
		dlg.SetPreRank(m_i32PreRank);
		dlg.SetCurRank(m_i32CurRank);
		dlg.Open();
	}

	private static T ToRankingInfo<T>(RANKING_USER_INFO row) where T : AllRanking_UserRankingInfo, new()
	{
		T info = new T();
		info.uid = row.i64UID;
		info.rank = row.i32Rank;
		info.name = TKString.NEWString(row.szNickName);
		info.guildName = TKString.NEWString(row.szGuildName);
		info.ranking_group = row.i32RankingGroup;
		info.score = row.i32Score;
		return info;
	}
}
