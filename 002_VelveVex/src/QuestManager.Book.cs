using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using Quest;

/// <summary>
/// The quest book of QuestManager: the quests of the quest table arranged by package and group
/// (made on first use, dropped by ClearPackageList), the quest list (ndt/newquest/questlist.txt,
/// loaded as a table: each group's kind of quest, SIEGE or RTS, and the open limit number of the
/// content its last quest opens), the team settings of a quest battle and the goals of the quest
/// battle under way. PACKAGE_RTS_TUTORIAL is the tutorial (the first battle of the game).
/// </summary>
public partial class QuestManager : ValtaNix.ITable
{
	public const int PACKAGE_RTS_TUTORIAL = (int)nsQuest.ePackage.TUTORIAL;
	public const string QUEST_TYPE_SIEGE = "SIEGE";
	public const string QUEST_TYPE_RTS = "RTS";

	private List<NrQuestManager> m_kQuestList = new List<NrQuestManager>();

	private List<byte> m_kPackageOrder = null;
	private Dictionary<byte, QuestPackage> m_kPackages = new Dictionary<byte, QuestPackage>();
	private List<QuestMission> m_kMissions = new List<QuestMission>();
	private string m_strMissionQuest = string.Empty;

	// ---------------------------------------------------------------- packages
	void BuildPackages()
	{
		if ( m_kPackageOrder != null )
			return;

		m_kPackageOrder = new List<byte>();
		m_kPackages.Clear();
		foreach ( Quest.Quest kQuest in NrTSingleton<TableQuest>.Instance.GetList() )
		{
			QuestPackage kPackage;
			if ( !m_kPackages.TryGetValue( kQuest.PackageKind, out kPackage ) )
			{
				kPackage = new QuestPackage( kQuest.PackageKind );
				m_kPackages.Add( kQuest.PackageKind, kPackage );
				m_kPackageOrder.Add( kQuest.PackageKind );
			}
			kPackage.AddQuest( kQuest );
		}
	}

	/// <summary>
	/// Drops the arrangement of the quests; the next use makes it again from the quest table.
	/// </summary>
	public void ClearPackageList()
	{
		m_kPackageOrder = null;
		m_kPackages.Clear();
	}

	public int GetPackageCount()
	{
		BuildPackages();
		return m_kPackageOrder.Count;
	}

	/// <summary>
	/// The kind of the index-th package; 0 out of range.
	/// </summary>
	public byte GetPackageKindByIndex( int index )
	{
		BuildPackages();
		return ( index >= 0 && index < m_kPackageOrder.Count ) ? m_kPackageOrder[index] : (byte)0;
	}

	public QuestPackage GetPackage( byte packagekind )
	{
		BuildPackages();
		QuestPackage kPackage;
		m_kPackages.TryGetValue( packagekind, out kPackage );
		return kPackage;
	}

	public QuestGroup GetGroup( byte packagekind, byte groupkind )
	{
		QuestPackage kPackage = GetPackage( packagekind );
		return kPackage != null ? kPackage.GetGroup( groupkind ) : null;
	}

	public Quest.Quest GetQuest( byte packagekind, byte groupkind, short questkind )
	{
		QuestGroup kGroup = GetGroup( packagekind, groupkind );
		return kGroup != null ? kGroup.GetQuest( questkind ) : null;
	}

	public Quest.Quest GetQuest( string code )
	{
		return GetQuest( ParseQuestPackageKind( code ), ParseQuestGroupKind( code ), ParseQuestKind( code ) );
	}

	/// <summary>
	/// The place of the quest in the quest table; -1 for an unknown quest.
	/// </summary>
	public int Order( byte packagekind, byte groupkind, short questkind )
	{
		Quest.Quest kQuest = GetQuest( packagekind, groupkind, questkind );
		return kQuest != null ? kQuest.Order : -1;
	}

	/// <summary>
	/// The place of the quest in the line of all quests (package by package, group by group, in
	/// table order); -1 for an unknown quest.
	/// </summary>
	public int GetQuestLineIndexByQuestKind( byte packagekind, byte groupkind, short questkind )
	{
		int index = 0;
		for ( int i = 0; i < GetPackageCount(); ++i )
		{
			QuestPackage kPackage = GetPackage( GetPackageKindByIndex( i ) );
			for ( int j = 0; j < kPackage.GetQuestGroupCount(); ++j )
			{
				QuestGroup kGroup = kPackage.GetGroup( kPackage.GetQuestGroupKindByIndex( j ) );
				for ( int k = 0; k < kGroup.GetQuestCount(); ++k )
				{
					if ( kPackage.PackageKind == packagekind && kGroup.GroupKind == groupkind && kGroup.GetQuestKindByIndex( k ) == questkind )
						return index;
					++index;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// The resources the player has already taken from the quest's battle, as the server reports.
	/// </summary>
	public void SetTakenResources( byte packagekind, byte groupkind, short questkind, int rice, int tree, int star )
	{
		Quest.Quest kQuest = GetQuest( packagekind, groupkind, questkind );
		if ( kQuest == null )
			return;

		kQuest.TakeRice = rice;
		kQuest.TakeTree = tree;
		kQuest.TakeStar = star;
	}

	// ---------------------------------------------------------------- the team settings of a quest battle
	static int TeamValue( int[] values, int index, int defaultValue )
	{
		return ( values != null && index >= 0 && index < values.Length ) ? values[index] : defaultValue;
	}

	/// <summary>
	/// The team of the index-th player of the quest's battle; -1 for a slot the quest does not use.
	/// </summary>
	public int GetQuest_TeamNum( string code, int index )
	{
		Quest.Quest kQuest = GetQuest( code );
		if ( kQuest == null || index < 0 || index >= kQuest.Team.Length )
			return -1;
		return kQuest.Team[index];
	}

	public string GetQuest_TeamNickName( string code, int index )
	{
		Quest.Quest kQuest = GetQuest( code );
		if ( kQuest == null || index < 0 || index >= kQuest.NickName_Team.Length )
			return string.Empty;
		return kQuest.NickName_Team[index] ?? string.Empty;
	}

	public int GetQuest_TeamRice( string code, int index )
	{
		Quest.Quest kQuest = GetQuest( code );
		return kQuest != null ? TeamValue( kQuest.Rice_Team, index, 0 ) : 0;
	}

	public int GetQuest_TeamNation( string code, int index )
	{
		Quest.Quest kQuest = GetQuest( code );
		return kQuest != null ? TeamValue( kQuest.Nation, index, 0 ) : 0;
	}

	/// <summary>
	/// The first quest (in line order) that rewards the general of targetKind: its line index and
	/// the amount its first goal asks for. -1 and 0 when no quest rewards it.
	/// </summary>
	public void GetQuestRewardGeneralInfo( int targetKind, out int missionIndex, out int missionTargetCnt, BaseTable.NrUnitInfoType unitType )
	{
		missionIndex = -1;
		missionTargetCnt = 0;

		BaseTable.NrUnitInfo kUnit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( targetKind, 1, unitType );
		string strCode = kUnit != null ? kUnit.Code : string.Empty;

		foreach ( Quest.Quest kQuest in NrTSingleton<TableQuest>.Instance.GetList() )
		{
			foreach ( QuestReward kReward in kQuest.FindReward( QuestReward.QUESTREWARD.UNIT ) )
			{
				if ( kReward.Param1 != targetKind.ToString() && ( string.IsNullOrEmpty( strCode ) || kReward.Param1 != strCode ) )
					continue;

				missionIndex = GetQuestLineIndexByQuestKind( kQuest.PackageKind, kQuest.GroupKind, kQuest.Kind );
				if ( kQuest.GetMissionCount() > 0 )
					missionTargetCnt = new QuestMission( kQuest.GetMission( 0 ) ).Target;
				return;
			}
		}
	}

	// ---------------------------------------------------------------- the quest list
	void ValtaNix.ITable.Clear()
	{
		m_kQuestList.Clear();
	}

	void ValtaNix.ITable.Add( ValtaNix.ISetRow isr )
	{
		NrQuestManager kRow = isr as NrQuestManager;
		if ( kRow != null )
			m_kQuestList.Add( kRow );
	}

	/// <summary>
	/// The quest list row of the group (the first of its package when groupkind is 0); null when
	/// the list names none.
	/// </summary>
	NrQuestManager GetQuestListRow( int packagekind, int groupkind )
	{
		foreach ( NrQuestManager kRow in m_kQuestList )
		{
			if ( kRow.PackageKind == packagekind && ( groupkind == 0 || kRow.GroupKind == groupkind ) )
				return kRow;
		}
		return null;
	}

	bool IsQuestType( int packagekind, string strType )
	{
		NrQuestManager kRow = GetQuestListRow( packagekind, 0 );
		return kRow != null && string.Equals( kRow.QuestType, strType, System.StringComparison.OrdinalIgnoreCase );
	}

	// ---------------------------------------------------------------- kinds of packages
	public bool IsRTS_Tutorial( int packagekind )
	{
		return packagekind == PACKAGE_RTS_TUTORIAL;
	}

	public bool IsRTS_Tutorial()
	{
		return IsRTS_Tutorial( SelectQuestPackageKind );
	}

	/// <summary>
	/// An RTS package of the quest list, the tutorial aside.
	/// </summary>
	public bool IsRTS_Campaign( int packagekind )
	{
		return !IsRTS_Tutorial( packagekind ) && IsQuestType( packagekind, QUEST_TYPE_RTS );
	}

	public bool IsRTS_Campaign()
	{
		return IsRTS_Campaign( SelectQuestPackageKind );
	}

	public bool IsSIEGE( int packagekind )
	{
		return IsQuestType( packagekind, QUEST_TYPE_SIEGE );
	}

	public bool IsSIEGE()
	{
		return IsSIEGE( SelectQuestPackageKind );
	}

	// ---------------------------------------------------------------- open limits of the contents
	/// <summary>
	/// The code of the quest that opens the content of limitNum: the last quest of the group the
	/// quest list gives that open limit number; empty when no group has it.
	/// </summary>
	public string Get_OpenLimitNum( int limitNum )
	{
		foreach ( NrQuestManager kRow in m_kQuestList )
		{
			if ( kRow.OpenLimitNum != limitNum )
				continue;

			QuestGroup kGroup = GetGroup( kRow.PackageKind, kRow.GroupKind );
			if ( kGroup == null || kGroup.GetQuestCount() == 0 )
				return string.Empty;
			return MakeCode( kRow.PackageKind, kRow.GroupKind, kGroup.GetQuestKindByIndex( kGroup.GetQuestCount() - 1 ) );
		}
		return string.Empty;
	}

	/// <summary>
	/// Whether the quest that opens the content of limitNum is complete (false when no quest opens
	/// it).
	/// </summary>
	public bool IsComplete( int limitNum )
	{
		string code = Get_OpenLimitNum( limitNum );
		return !string.IsNullOrEmpty( code ) && IsComplete( code );
	}

	/// <summary>
	/// Whether the content of limitNum is open: no quest opens it, or that quest is complete. When
	/// closed, the quest to clear is named unless bShowMessage is false.
	/// </summary>
	public bool Check_Limit_Open( int limitNum, bool bShowMessage = true )
	{
		string code = Get_OpenLimitNum( limitNum );
		if ( string.IsNullOrEmpty( code ) || IsComplete( code ) )
			return true;

		if ( bShowMessage )
		{
			Quest.Quest kQuest = GetQuest( code );
			GlobalFunc.SetSystemMessage( kQuest != null ? kQuest.GetTitle() : code, GameDef.eSYSTEM_MESSAGE_TYPE.SMT_CENTER_MESSAGE, 0 );
		}
		return false;
	}

	// ---------------------------------------------------------------- the quest battle under way
	/// <summary>
	/// The goals of the selected quest, made again when another quest is selected.
	/// </summary>
	List<QuestMission> GetMissions()
	{
		if ( m_strMissionQuest == SelectedQuest )
			return m_kMissions;

		m_strMissionQuest = SelectedQuest;
		m_kMissions.Clear();
		Quest.Quest kQuest = GetQuest( SelectedQuest );
		if ( kQuest != null )
		{
			for ( int i = 0; i < kQuest.GetMissionCount(); ++i )
				m_kMissions.Add( new QuestMission( kQuest.GetMission( i ) ) );
		}
		return m_kMissions;
	}

	public void OnMissionEvent( QuestMission.MISSION mission, int[] values )
	{
		foreach ( QuestMission kMission in GetMissions() )
			kMission.OnEvent( mission, values );
	}

	public void OnMissionEvent( QuestMission.MISSION mission, int value )
	{
		OnMissionEvent( mission, new int[] { value } );
	}

	/// <summary>
	/// True when every goal of the selected quest is reached (a quest without goals has none to
	/// miss).
	/// </summary>
	public bool IsMissionComplete()
	{
		foreach ( QuestMission kMission in GetMissions() )
		{
			if ( !kMission.IsComplete() )
				return false;
		}
		return true;
	}

	/// <summary>
	/// Forgets the quest state of the player (a new territory, a new login): completions,
	/// selection, the quest under way, its tutorial and goals.
	/// </summary>
	public void Clear()
	{
		m_kCompleted.Clear();
		m_strSelectedQuest = string.Empty;
		PrevSelectedQuest = string.Empty;
		m_eIngQuestType = eQuestType.QT_NONE;
		TutorialInfo.End();
		m_kMissions.Clear();
		m_strMissionQuest = string.Empty;
		Remove_All_Obj();
		m_kSelectLimitList.Clear();
		m_kStartBuildingCount.Clear();
	}
}
