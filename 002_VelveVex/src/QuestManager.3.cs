using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using Quest;

/// <summary>
/// The quest book of QuestManager: the quests of the quest table arranged by package and group
/// (made on first use, dropped by ClearPackageList), the kind of each package, the team settings
/// of a quest battle and the goals of the quest battle under way.
/// Package kinds: PACKAGE_RTS_TUTORIAL is the tutorial (the first battle of the game), the kinds
/// from PACKAGE_SIEGE_BEGIN up to PACKAGE_RTS_CAMPAIGN_BEGIN are siege (training) packages, the
/// kinds from PACKAGE_RTS_CAMPAIGN_BEGIN on are the RTS campaign.
/// </summary>
public partial class QuestManager
{
	public const int PACKAGE_RTS_TUTORIAL = (int)nsQuest.ePackage.TUTORIAL;
	public const int PACKAGE_SIEGE_BEGIN = 2;
	public const int PACKAGE_RTS_CAMPAIGN_BEGIN = 100;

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

	// ---------------------------------------------------------------- kinds of packages
	public bool IsRTS_Tutorial( int packagekind )
	{
		return packagekind == PACKAGE_RTS_TUTORIAL;
	}

	public bool IsRTS_Tutorial()
	{
		return IsRTS_Tutorial( SelectQuestPackageKind );
	}

	public bool IsRTS_Campaign( int packagekind )
	{
		return packagekind >= PACKAGE_RTS_CAMPAIGN_BEGIN;
	}

	public bool IsRTS_Campaign()
	{
		return IsRTS_Campaign( SelectQuestPackageKind );
	}

	public bool IsSIEGE( int packagekind )
	{
		return packagekind >= PACKAGE_SIEGE_BEGIN && packagekind < PACKAGE_RTS_CAMPAIGN_BEGIN;
	}

	public bool IsSIEGE()
	{
		return IsSIEGE( SelectQuestPackageKind );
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
