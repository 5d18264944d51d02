using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The NPC guide of the territory: a short walk through a task the player is ready for. CheckCondition
/// picks the first guide (TableNpcGuideCondition, by SortOrder) whose conditions all hold and whose
/// cool time is over, and lights the guide button; the button starts it (eEventType.Start). Each
/// step of the guide (TableNpcGuideAction) waits for its event (its EventName), then shows its text
/// in NpcGuideDlg and says whether buildings may be picked meanwhile; after the last step the guide
/// is over and waits its cool time (seconds) before it may come again.
/// A condition is "" (always), "QUEST=ppp.gg.kkk" (complete), "NOTQUEST=ppp.gg.kkk" (not
/// complete), "BUILDING=kind" (the territory has one) or "PALACE=level" (the palace level reached).
/// </summary>
public class NpcGuide : NrTSingleton<NpcGuide>
{
	public enum eEventType
	{
		Start,
		Click,
		ClickNpcGuideButton,
		ClickOrSelectBuilding,
		ClickUpgradeButton,
		ClickMakeUnitButton,
	}

	const string MAIN_DLG_NAME = "yMainUI_New9";
	const float CHECK_INTERVAL = 1f;

	/// <summary>
	/// Set while a building is selected by the game itself (not by the player), so the selection
	/// does not count as the player's.
	/// </summary>
	public bool IsCanBeNone = false;

	int m_iReadyKind = 0;
	int m_iKind = 0;
	int m_iStep = 0;
	bool m_bShowUI = false;
	float m_fNextCheck = 0f;
	Dictionary<int, float> m_kCoolTimeEnd = new Dictionary<int, float>();

	private NpcGuide()
	{
	}

	/// <summary>
	/// True while a guide is under way.
	/// </summary>
	public bool IsUse
	{
		get { return m_iKind > 0; }
	}

	NrNpcGuideAction CurrentAction
	{
		get { return m_iKind > 0 ? NrTSingleton<TableNpcGuideAction>.Instance.GetAction( m_iKind, m_iStep ) : null; }
	}

	/// <summary>
	/// Whether buildings may be picked now: always, but during a guide step that forbids it.
	/// </summary>
	public bool IsEnablePickBuilding
	{
		get
		{
			NrNpcGuideAction kAction = CurrentAction;
			return kAction == null || kAction.IsEnablePickBuilding != 0;
		}
	}

	static bool IsConditionMet( string strCondition )
	{
		if ( string.IsNullOrEmpty( strCondition ) )
			return true;

		string[] parts = strCondition.Split( '=' );
		string strValue = parts.Length > 1 ? parts[1] : string.Empty;
		int value;
		switch ( parts[0].ToUpper() )
		{
			case "QUEST":
				return NrTSingleton<QuestManager>.Instance.IsComplete( strValue );
			case "NOTQUEST":
				return !NrTSingleton<QuestManager>.Instance.IsComplete( strValue );
			case "BUILDING":
				return int.TryParse( strValue, out value ) && NrTSingleton<CTerritory>.Instance.GetBuildingFromKind( value ) != null;
			case "PALACE":
				return int.TryParse( strValue, out value ) && NrTSingleton<CTerritory>.Instance.GetPalaceLevel() >= value;
		}
		return false;
	}

	bool IsCoolTime( int kind )
	{
		float fEnd;
		return m_kCoolTimeEnd.TryGetValue( kind, out fEnd ) && Time.realtimeSinceStartup < fEnd;
	}

	/// <summary>
	/// Picks the guide the player is ready for (none while one is under way) and shows the button
	/// when there is one.
	/// </summary>
	public void CheckCondition()
	{
		if ( IsUse )
			return;

		TableNpcGuideCondition kTable = NrTSingleton<TableNpcGuideCondition>.Instance;
		List<NrNpcGuideCondition> kGuides = new List<NrNpcGuideCondition>();
		foreach ( int kind in kTable.GetKeys() )
			kGuides.Add( kTable.GetInfo( kind ) );
		kGuides.Sort( ( a, b ) => a.SortOrder.CompareTo( b.SortOrder ) );

		m_iReadyKind = 0;
		foreach ( NrNpcGuideCondition kGuide in kGuides )
		{
			if ( IsCoolTime( kGuide.Kind ) || NrTSingleton<TableNpcGuideAction>.Instance.GetAction( kGuide.Kind, 0 ) == null )
				continue;

			bool bMet = true;
			foreach ( string strCondition in kGuide.Conditions )
			{
				if ( !IsConditionMet( strCondition ) )
				{
					bMet = false;
					break;
				}
			}

			if ( bMet )
			{
				m_iReadyKind = kGuide.Kind;
				break;
			}
		}

		SetEnableGuideButton( m_iReadyKind > 0 );
	}

	/// <summary>
	/// Shows the guide button of the main screen (only while a guide is ready) or hides it.
	/// </summary>
	public void SetEnableGuideButton( bool bEnable = true )
	{
		MainDlg kDlg = UIFormManager.Instance.FindUIForm<MainDlg>( MAIN_DLG_NAME );
		if ( kDlg != null )
			kDlg.ShowGuideButton( bEnable && m_iReadyKind > 0 && !IsUse );
	}

	/// <summary>
	/// The player did something the guide may wait for.
	/// </summary>
	public void OnNpcGuide( eEventType eEvent )
	{
		if ( eEvent == eEventType.Start && !IsUse )
		{
			if ( m_iReadyKind <= 0 )
				return;
			m_iKind = m_iReadyKind;
			m_iReadyKind = 0;
			m_iStep = 0;
			ShowStep();
			return;
		}

		NrNpcGuideAction kAction = CurrentAction;
		if ( kAction == null || kAction.EventName != eEvent.ToString() )
			return;

		if ( eEvent == eEventType.ClickOrSelectBuilding && kAction.BuildingKind > 0 )
		{
			TSelectBuildingManager kSelect = NrTSingleton<TSelectBuildingManager>.Instance;
			if ( kSelect.SelectObj == null || kSelect.SelectObj.kind != kAction.BuildingKind )
				return;
		}

		++m_iStep;
		if ( CurrentAction == null )
			EndGuide();
		else
			ShowStep();
	}

	void ShowStep()
	{
		NrNpcGuideAction kAction = CurrentAction;
		if ( kAction == null )
		{
			EndGuide();
			return;
		}

		NpcGuideDlg kDlg = UIFormManager.Instance.OpenUIForm<NpcGuideDlg>( NpcGuideDlg.UI_NAME );
		if ( kDlg != null )
		{
			kDlg.SetMessageType1( ValtaNix.NTextManager.Instance.GetText( kAction.TextGroup, kAction.TextKey ) );
			m_bShowUI = true;
		}
	}

	void EndGuide()
	{
		if ( m_iKind > 0 )
			m_kCoolTimeEnd[m_iKind] = Time.realtimeSinceStartup + NrTSingleton<TableNpcGuideCondition>.Instance.GetCoolTime( m_iKind );

		m_iKind = 0;
		m_iStep = 0;
		if ( m_bShowUI )
		{
			m_bShowUI = false;
			UIFormManager.Instance.CloseUIForm<NpcGuideDlg>( NpcGuideDlg.UI_NAME );
		}
	}

	/// <summary>
	/// The guide's dialog was closed.
	/// </summary>
	public void CloseUI()
	{
		m_bShowUI = false;
	}

	/// <summary>
	/// Checks once a second whether a guide has become ready.
	/// </summary>
	public void Update()
	{
		if ( Time.realtimeSinceStartup < m_fNextCheck )
			return;

		m_fNextCheck = Time.realtimeSinceStartup + CHECK_INTERVAL;
		if ( !IsUse && m_iReadyKind <= 0 )
			CheckCondition();
	}

	/// <summary>
	/// Every guide may come again at once.
	/// </summary>
	public void ResetCoolTime()
	{
		m_kCoolTimeEnd.Clear();
	}

	/// <summary>
	/// Ends the guide under way and forgets the ready one (a new territory).
	/// </summary>
	public void Clear()
	{
		EndGuide();
		m_iReadyKind = 0;
		m_kCoolTimeEnd.Clear();
		IsCanBeNone = false;
	}
}
