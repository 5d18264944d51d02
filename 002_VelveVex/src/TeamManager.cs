/*
 * Groups the current battle's players by team for observer mode and maps each player to one of
 * four colour slots. Initialize builds the team dictionary from SimBattleStage.battleRoom. Later
 * queries turn a team position (the 0-based order of distinct team IDs) into a team ID, a name, a
 * player list or a colour. Colours come from a static table filled when Instance first creates the
 * manager. The table is indexed by colour type and slot, where slot is team position times two
 * plus the player's place in the team.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulator;

public class TeamManager : MonoBehaviour {
	#region [ private definitions ]
	public const int TEAM_HAVE_MAX_PLAYER			= 2;	//팀이 최대 보유가능한 플레이어수
	public const int PLAYER_HAVE_MAX_GENERAL		= 3;	//플레이어가 최대 보유 가능한 장군 수
	public const int BUILDING_UPGRADE_MAX_CNT		= 5;	//건물 최대별 가능한 업그레이드 수(셀레프타니팅)
	public const int GENERAL_UNIT_MAX_CNT			= 5;	//분대 최대 보유가능 유닛수
	public const int TEAM_COLOR_CNT					= 4;	//팀 색깔 종류 구분(최대 4개팀)
	public const int MULTI_TEAM_PLAYER_CNT			= 2;	// 플레이어 수
	public const int MULTI_TEAM_TEAM_CNT			= 1;	// 팀 수
	#endregion

	#region [ private Variable ]
	/// <summary>
	/// Maps each team ID to that team's players in the order they were added. It stays empty until
	/// Initialize runs while a battle room exists.
	/// </summary>
	private Dictionary<long, List<BattlePlayer>> m_TeamPlayerList	= new Dictionary<long, List<BattlePlayer>>();
	#endregion

	#region [ Mono behaviour method ]
	private static string					RootGameObjectName = "@TeamManager";
	private static GameObject				RootGameObject = null;
	private static TeamManager				Inst				= null;
	#endregion

	#region [ instance method ]
	/// <summary>
	/// Creates the manager on first use and fills the colour table before returning. The object is
	/// kept across scene loads; Release destroys it.
	/// </summary>
	public static TeamManager Instance{
		get{
			if(null==Inst)
			{
				RootGameObject			= new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<TeamManager>();
				InitializeColor();

				DontDestroyOnLoad(RootGameObject);
			}

			return Inst;
		}
	}
	#endregion

	#region [ static variable ]
	//팀색상 체력바컬러
	private static Color[,] m_ObserveColor = new Color[TEAM_COLOR_CNT, TEAM_COLOR_CNT];
	#endregion

	public static void InitializeColor()
	{	
		// 관전모드 컬러 초기화할때만 쓰입니다.
		BaseTable.TableColorInfo.eColorName	eColorName = BaseTable.TableColorInfo.eColorName.TeamPlayer11;
		for(int i=0; i<TEAM_COLOR_CNT; ++i)
		{
			for(int j=0; j<TEAM_COLOR_CNT; ++j)
			{
				switch(j)
				{
				case 0:		//팀 1플레이어 1
					eColorName 		= BaseTable.TableColorInfo.eColorName.TeamPlayer11;
					break;
				case 1:		//팀 1플레이어 2
					eColorName 		= BaseTable.TableColorInfo.eColorName.TeamPlayer12;
					break;
				case 2:	//팀 2플레이어 1
					eColorName 		= BaseTable.TableColorInfo.eColorName.TeamPlayer21;
					break;
				case 3:	//팀 2플레이어 2
					eColorName 		= BaseTable.TableColorInfo.eColorName.TeamPlayer22;
					break;
				}

				// Row i is cast straight to eColorType, so the first four colour types fill the
				// four rows.
				BaseTable.NrColorInfo.tColorInfo tColorInfo	= NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor((BaseTable.TableColorInfo.eColorType)i, (int)eColorName);
				m_ObserveColor[i, j] = new Color(tColorInfo.R, tColorInfo.G, tColorInfo.B, tColorInfo.A);
			}
		}

		NDebug.Log("TeamManager :  InitializeColor");
	}

	public void Initialize()
	{
		// 관전모드에서만 플레이어 리스트 생성합니다.
		InitTeamPlayerList();
	}
	
	public void Release()
	{
		Destroy(RootGameObject);
	}

	#region [ GetMethod ]
	/// <summary>
	/// Converts a 0-based team position into a team ID. It walks players in dictionary order and
	/// counts each change of teamID as a new team. For example, with teams 1 and 3 registered,
	/// position 0 gives 1, position 1 gives 3 and position 2 gives -1. An empty dictionary also
	/// gives -1. Because iIndex starts at 0, a player with teamID 0 never counts as a new team.
	/// </summary>
	public int GetTeamID(int iTeamIdx)
	{
		int iIndex 								= 0;
		int iFindCount							= 0;
		Dictionary<long, List<BattlePlayer>> dicTeamPlayerList = GetTeamPlayerList();

		if( dicTeamPlayerList.Count == 0 )
		{
			return -1;
		}

		foreach(List<BattlePlayer> TeamPlayerList in dicTeamPlayerList.Values)
		{
			for(int i=0; i<TeamPlayerList.Count; ++i)
			{
				if(TeamPlayerList[i].teamID == 0 && TeamPlayerList[i].teamID >= 6 )
				{
					continue;
				}

				if(iIndex != TeamPlayerList[i].teamID)
				{
					iIndex 						= TeamPlayerList[i].teamID;

					if(iFindCount == iTeamIdx)
					{
						return iIndex;
					}

					iFindCount++;
				}
			}
		}
		
		return -1;
	}

	// 팀 이름 반환 유틸
	public string GetTeamName_ID(int iTeamID)
	{
		int iTextIndex							= 0;
		switch(iTeamID)
		{
		case 1:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_FIRST;
			break;
		case 2:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_SECOND;
			break;
		case 3:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_THIRD;
			break;
		case 4:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_FOURTH;
			break;
		}

		return ValtaNix.NTextManager.Instance.GetText("interface", iTextIndex);
	}

	// 팀 이름 반환 유틸
	public string GetTeamName_IDX(int iTeamIdx)
	{
		int iTextIndex							= 0;
		int iTeamID								= GetTeamID(iTeamIdx);

		switch(iTeamID)
		{
		case 1:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_FIRST;
			break;
		case 2:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_SECOND;
			break;
		case 3:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_THIRD;
			break;
		case 4:
			iTextIndex							= (int)eTEXTID.BATTLE_TEAM_FOURTH;
			break;
		}

		return ValtaNix.NTextManager.Instance.GetText("interface", iTextIndex);
	}

	/// <summary>
	/// Collects every registered player whose teamID equals the ID at that position. It always
	/// returns a new list, which is empty when nothing matches.
	/// </summary>
	public List<BattlePlayer> GetTeamPlayerList(int iTeamIdx)
	{
		List<BattlePlayer > tTeamPlayerList		= new List<BattlePlayer>();
		int iTeamID								= GetTeamID(iTeamIdx);
		
		Dictionary<long, List<BattlePlayer>> dicTeamPlayerList = GetTeamPlayerList();

		if( dicTeamPlayerList.Count == 0 )
		{
			return tTeamPlayerList;
		}

		foreach(List<BattlePlayer> TeamPlayerList in dicTeamPlayerList.Values)
		{
			for(int i=0; i<TeamPlayerList.Count; ++i)
			{
				if(iTeamID == TeamPlayerList[i].teamID)
				{
					tTeamPlayerList.Add(TeamPlayerList[i]);
				}
			}
		}
		
		return tTeamPlayerList;
	}
	#endregion

	#region [ SetMethod ]
	/// <summary>
	/// Groups players by player.teamID and creates a team's list when its first player arrives.
	/// </summary>
	private void SetTeamPlayerList(long i64TeamID, BattlePlayer player)
	{
		if(m_TeamPlayerList.ContainsKey(player.teamID))
		{
			// 팀이 같은 플레이어, 한팀에 2명까지 가능
			m_TeamPlayerList[player.teamID].Add(player);
		}
		else
		{
			List<BattlePlayer> tTeamPlayerList	= new List<BattlePlayer>();
			tTeamPlayerList.Add(player);
			m_TeamPlayerList.Add(player.teamID,  tTeamPlayerList);
		}
	}
	#endregion

	#region [ InitMethod ]
	private void InitTeamPlayerList()
	{
		if(null == SimBattleStage.battleRoom)
		{
			return;
		}
		
		Dictionary<long, BattlePlayer> dicPlayerList= SimBattleStage.battleRoom.GetPlayerDic();
		List<BattlePlayer> BattlePlayerList			= new List<BattlePlayer>();
		
		foreach(BattlePlayer tPlayer in dicPlayerList.Values)
		{
			BattlePlayerList.Add(tPlayer);
		}

		// The order that reaches registration comes from the userNum sort that follows. List.Sort
		// is unstable, so players with equal userNum may come out in any order.
		BattlePlayerList.Sort(TeamSort);
		BattlePlayerList.Sort(delegate(BattlePlayer Temp, BattlePlayer Dest) {
			return Temp.userNum.CompareTo(Dest.userNum);});

		// 유저벡터 사전에 넣습니다
		List<BattlePlayer> tUserList				= GetUserPlayerList(BattlePlayerList);
		// CPU벡터 사전에 넣습니다
		List<BattlePlayer> tCPUList					= GetCPUPlayerList(BattlePlayerList);
		for(int i=0; i<tCPUList.Count; ++i)
		{
			tUserList.Add(tCPUList[i]);
		}

		// Players on team 5 are skipped here, so the neutral team gets no dictionary entry and no
		// colour slot.
		for(int i=0; i < tUserList.Count; ++i)
		{
			// 중립(골드)는 등록하지 않음
			if(tUserList[i].teamID == 5)
			{
				continue;
			}

			// 비관전 유저는 등록하지 않는다
			if(tUserList[i].uid == -1)
			{
				continue;
			}

			SetTeamPlayerList(tUserList[i].teamID, tUserList[i]);
		}
	}

	private int TeamSort(BattlePlayer Temp, BattlePlayer Dest)
	{
		int iTemp									= (int)Temp.teamID;
		int iDest									= (int)Dest.teamID;
		
		if(iTemp < iDest)
		{
			return -1;
		}
		else if(iTemp == iDest)
		{
			return 0;
		}
		else
		{
			return 1;
		}
	}
	#endregion

	public Dictionary<long, List<BattlePlayer>> GetTeamPlayerList()
	{
		return m_TeamPlayerList;
	}
	#region [ UTIL ]
	private List<BattlePlayer> GetUserPlayerList(List<BattlePlayer> BattlePlayerList)
	{
		List<BattlePlayer > tUserPlayerList			= new List<BattlePlayer>();
		for(int i=0; i<BattlePlayerList.Count; ++i)
		{
			if(BattlePlayerList[i].uid > 0)
			{
				tUserPlayerList.Add(BattlePlayerList[i]);
			}
		}

		return tUserPlayerList;
	}

	private List<BattlePlayer> GetCPUPlayerList(List<BattlePlayer> BattlePlayerList)
	{
		List<BattlePlayer > tCPUPlayerList			= new List<BattlePlayer>();
		for(int i=0; i<BattlePlayerList.Count; ++i)
		{
			if(BattlePlayerList[i].uid != -1 && BattlePlayerList[i].uid < 0)
			{
				tCPUPlayerList.Add(BattlePlayerList[i]);
			}
		}
		
		return tCPUPlayerList;
	}
	#endregion

	/// <summary>
	/// Returns the player at place iPlayerIdx among players on the team at position iTeamIdx,
	/// counting in dictionary order. Returns null when either index runs past the players found.
	/// </summary>
	public BattlePlayer GetTeamPlayer(int iTeamIdx, int iPlayerIdx)
	{
		int iTeamID									= GetTeamID(iTeamIdx);
		int iPlayerCount							= 0;
		Dictionary<long, List<BattlePlayer>> dicTeamPlayerList = GetTeamPlayerList();

		foreach(List<BattlePlayer> TeamPlayerList in dicTeamPlayerList.Values)
		{
			for(int i=0; i<TeamPlayerList.Count; ++i)
			{
				if(iTeamID == TeamPlayerList[i].teamID)
				{
					if(iPlayerCount == iPlayerIdx)
					{
						return TeamPlayerList[i];
					}

					iPlayerCount++;
				}
			}
		}
		
		return null;
	}

	#region [ GetTeamColor ]
	/// <summary>
	/// Gives the position of the player's team entry in dictionary enumeration order, counting one
	/// per entry, or -1 when the player is not registered.
	/// </summary>
	private int GetTeamIdx(BattlePlayer OwnerPlayer)
	{
		Dictionary<long, List<BattlePlayer>> dicTeamPlayerList = GetTeamPlayerList();
		int iCount									= 0;
		foreach(KeyValuePair<long, List<BattlePlayer>> tData in dicTeamPlayerList)
		{
			for(int i=0; i<tData.Value.Count; ++i)
			{
				if(tData.Value[i] == OwnerPlayer)
				{
					return iCount;
				}
			}
			iCount++;
		}

		return -1;
	}
	
	/// <summary>
	/// Gives the player's index within its own team list, which is 0 or 1 with two players per
	/// team, or -1 when not found.
	/// </summary>
	private int GetTeamPlayerIdx(BattlePlayer OwnerPlayer)
	{
		Dictionary<long, List<BattlePlayer>> dicTeamPlayerList = GetTeamPlayerList();
		if(dicTeamPlayerList.ContainsKey(OwnerPlayer.teamID))
		{
			List<BattlePlayer> tBattlePlayerList	= dicTeamPlayerList[OwnerPlayer.teamID];
			for(int i=0; i<tBattlePlayerList.Count; ++i)
			{
				if(tBattlePlayerList[i] == OwnerPlayer)
				{
					return i;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// A null owner, team 5 or uid -1 gets black. Every other owner reads the table row for Type,
	/// including unregistered owners, which GetTeamColorIdx maps to slot 0. Type must cast to 0..3,
	/// or the array access throws.
	/// </summary>
	public Color GetTeamColor(BaseTable.TableColorInfo.eColorType Type, BattlePlayer OwnerPlayer)
	{
		Color tObserveColor							= new Color(0.0f, 0.0f, 0.0f);
		if(null == OwnerPlayer)
		{
			return tObserveColor;
		}

		// 골드는 중립 팀
		if(OwnerPlayer.teamID == 5)
		{
			return tObserveColor;
		}

		// CPU 국가는 중립 팀
		if(OwnerPlayer.uid == -1)
		{
			return tObserveColor;
		}

		int iTeamIdx								= GetTeamColorIdx(OwnerPlayer);
		tObserveColor								= m_ObserveColor[(int)Type, iTeamIdx];
		
		return tObserveColor;
	}

	/// <summary>
	/// UIUnitProfileLayer Morph 용 
	/// </summary>
	/// <param name="iTeamIdx"></param>
	/// <param name="iPlayerIdx"></param>
	/// <returns></returns>
	public Color GetTeamColor(BaseTable.TableColorInfo.eColorType Type, int iTeamIdx, int iPlayerIdx)
	{
		// Slot is iTeamIdx * TEAM_HAVE_MAX_PLAYER + iPlayerIdx; for example, team 1, player 1
		// gives slot 3. Values outside 0..3 throw IndexOutOfRangeException.
		return m_ObserveColor[(int)Type, (iTeamIdx * TEAM_HAVE_MAX_PLAYER) + iPlayerIdx];
	}

	public int GetTeamColorIdx(BattlePlayer OwnerPlayer)
	{
		if(null == OwnerPlayer)
		{
			return 0;
		}

		// 골드는 중립 팀
		if(OwnerPlayer.teamID == 5)
		{
			return 0;
		}

		// CPU 국가는 중립 팀
		if(OwnerPlayer.uid == -1)
		{
			return 0;
		}

		// Each failed lookup collapses to slot 0, which is the colour of team position 0's first
		// player.
		int iTeamIdx								= GetTeamIdx(OwnerPlayer);
		int iTeamPlayerIdx							= GetTeamPlayerIdx(OwnerPlayer);

		if(-1 == iTeamIdx || -1 == iTeamPlayerIdx)
		{
			return 0;
		}

		// For example team position 1, player 0 gives slot 2. Slots past the four-column colour
		// table fall back to slot 0.
		int iColorIdx								= (iTeamIdx * 2) + iTeamPlayerIdx;
		if(iColorIdx >= TEAM_COLOR_CNT)
		{
			return 0;
		}

		return iColorIdx;
	}
	#endregion

	/// <summary>
	/// True exactly when the user is in observe mode; no team data is read.
	/// </summary>
	public bool GetMultiTeam()
	{
		return NrTSingleton<CUser>.Instance.IsObserveMode;
	}
}
