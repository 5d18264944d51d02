using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quests: the quest selected for the next battle (its code "ppp.gg.kkk" = package, group,
/// kind), the quests completed, the kind of quest battle under way (siege or RTS), the running
/// tutorial (TutorialInfo), the effects and minimap marks the quest triggers place, the units a quest
/// limits the choice to, and the buildings placed at its start. Update runs the quest's event
/// triggers.
/// </summary>
public partial class QuestManager : NrTSingleton<QuestManager>
{
	public enum eQuestType
	{
		QT_NONE,
		QT_SIEGE,
		QT_RTS,
	}

	private eQuestType m_eIngQuestType = eQuestType.QT_NONE;

	private string m_strSelectedQuest = string.Empty;

	/// <summary>
	/// The quest selected before the current one.
	/// </summary>
	public string PrevSelectedQuest = string.Empty;

	/// <summary>
	/// Set while the skip button of the quest talk may be pressed.
	/// </summary>
	public bool QuestTalkSkipButtonCheck = false;

	public QuestTutorialInfo TutorialInfo = new QuestTutorialInfo();

	private List<GameObject> m_kEffectObjs = new List<GameObject>();
	private List<GameObject> m_kMiniMapEffectObjs = new List<GameObject>();
	private List<int> m_kSelectLimitList = new List<int>();
	private Dictionary<int, int> m_kStartBuildingCount = new Dictionary<int, int>();
	private HashSet<string> m_kCompleted = new HashSet<string>();

	private QuestManager()
	{
	}

	// ---------------------------------------------------------------- quest codes
	/// <summary>
	/// "ppp.gg.kkk", e.g. package 1, group 1, quest 12 gives "001.01.012".
	/// </summary>
	public static string MakeCode( byte packagekind, byte groupkind, short questkind )
	{
		return string.Format( "{0:000}.{1:00}.{2:000}", packagekind, groupkind, questkind );
	}

	static string CodePart( string code, int index )
	{
		if ( string.IsNullOrEmpty( code ) )
			return string.Empty;

		string[] parts = code.Trim().Split( '.' );
		return index < parts.Length ? parts[index] : string.Empty;
	}

	/// <summary>
	/// The package of a quest code; 0 when the code has none.
	/// </summary>
	public static byte ParseQuestPackageKind( string code )
	{
		byte value = 0;
		byte.TryParse( CodePart( code, 0 ), out value );
		return value;
	}

	public static byte ParseQuestGroupKind( string code )
	{
		byte value = 0;
		byte.TryParse( CodePart( code, 1 ), out value );
		return value;
	}

	public static short ParseQuestKind( string code )
	{
		short value = 0;
		short.TryParse( CodePart( code, 2 ), out value );
		return value;
	}

	// ---------------------------------------------------------------- selected quest
	/// <summary>
	/// The code of the quest selected for the next battle; empty when none.
	/// </summary>
	public string SelectedQuest
	{
		get { return m_strSelectedQuest; }
		set { m_strSelectedQuest = value ?? string.Empty; }
	}

	public byte SelectQuestPackageKind
	{
		get { return ParseQuestPackageKind( m_strSelectedQuest ); }
	}

	public byte SelectQuestGroupKind
	{
		get { return ParseQuestGroupKind( m_strSelectedQuest ); }
	}

	public short SelectQuestKind
	{
		get { return ParseQuestKind( m_strSelectedQuest ); }
	}

	public void SetIngQuestType( eQuestType eType )
	{
		m_eIngQuestType = eType;
	}

	public eQuestType GetIngQuestType()
	{
		return m_eIngQuestType;
	}

	// ---------------------------------------------------------------- quest effects
	/// <summary>
	/// An effect a quest trigger placed (an arrow, a mark); removed with the quest's effects.
	/// </summary>
	public void AddEffectObj( GameObject kEffect )
	{
		if ( kEffect != null && !m_kEffectObjs.Contains( kEffect ) )
			m_kEffectObjs.Add( kEffect );
	}

	/// <summary>
	/// Removes the effects of that name placed on the map cell (x, y).
	/// </summary>
	public void RemoveEffectObj( string strName, int x, int y )
	{
		for ( int i = m_kEffectObjs.Count - 1; i >= 0; --i )
		{
			GameObject kEffect = m_kEffectObjs[i];
			if ( kEffect == null )
			{
				m_kEffectObjs.RemoveAt( i );
				continue;
			}

			Vector3 kPos = kEffect.transform.position;
			if ( kEffect.name.StartsWith( strName ) && Mathf.RoundToInt( kPos.x ) == x && Mathf.RoundToInt( kPos.z ) == y )
			{
				Object.Destroy( kEffect );
				m_kEffectObjs.RemoveAt( i );
			}
		}
	}

	public void RemoveAllEffectObj()
	{
		foreach ( GameObject kEffect in m_kEffectObjs )
		{
			if ( kEffect != null )
				Object.Destroy( kEffect );
		}
		m_kEffectObjs.Clear();
	}

	public void Add_MiniMap_EffectObj( GameObject kEffect )
	{
		if ( kEffect != null && !m_kMiniMapEffectObjs.Contains( kEffect ) )
			m_kMiniMapEffectObjs.Add( kEffect );
	}

	public void Remove_MiniMap_EffectObj()
	{
		foreach ( GameObject kEffect in m_kMiniMapEffectObjs )
		{
			if ( kEffect != null )
				Object.Destroy( kEffect );
		}
		m_kMiniMapEffectObjs.Clear();
	}

	/// <summary>
	/// Removes every effect and minimap mark of the quest.
	/// </summary>
	public void Remove_All_Obj()
	{
		RemoveAllEffectObj();
		Remove_MiniMap_EffectObj();
	}

	// ---------------------------------------------------------------- unit limits, start buildings
	/// <summary>
	/// The unit kinds the quest lets the player choose from.
	/// </summary>
	public List<int> GetSelectLimitList()
	{
		return m_kSelectLimitList;
	}

	public void AddSelectLimitUnit( int kind )
	{
		if ( !m_kSelectLimitList.Contains( kind ) )
			m_kSelectLimitList.Add( kind );
	}

	public void RemoveSelectLimitUnit( int kind )
	{
		m_kSelectLimitList.Remove( kind );
	}

	/// <summary>
	/// Counts a building of this kind placed at the quest's start.
	/// </summary>
	public void AddStartBuildingCount( int kind )
	{
		int count = 0;
		m_kStartBuildingCount.TryGetValue( kind, out count );
		m_kStartBuildingCount[kind] = count + 1;
	}

	public int GetStartBuidingCount( int kind )
	{
		int count = 0;
		m_kStartBuildingCount.TryGetValue( kind, out count );
		return count;
	}

	// ---------------------------------------------------------------- completion
	/// <summary>
	/// Records whether the quest is complete, as the server reports it.
	/// </summary>
	public void SetComplete( byte packagekind, byte groupkind, short questkind, bool bComplete )
	{
		string code = MakeCode( packagekind, groupkind, questkind );
		if ( bComplete )
			m_kCompleted.Add( code );
		else
			m_kCompleted.Remove( code );
	}

	public bool IsComplete( byte packagekind, byte groupkind, short questkind )
	{
		return m_kCompleted.Contains( MakeCode( packagekind, groupkind, questkind ) );
	}

	/// <summary>
	/// Whether the quest of the code ("ppp.gg.kkk") is complete.
	/// </summary>
	public bool IsComplete( string code )
	{
		return IsComplete( ParseQuestPackageKind( code ), ParseQuestGroupKind( code ), ParseQuestKind( code ) );
	}

	// ---------------------------------------------------------------- frame
	/// <summary>
	/// Runs the quest's event triggers for this frame.
	/// </summary>
	public void Update()
	{
		EventTriggerSystem.EventTriggerManager.Instance.Update();
	}
}
