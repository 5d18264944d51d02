using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "coming soon" notices that lead the player into a mode once it opens (the rows of
/// TablePvpComingSoon, by guide index = eDlgType). CheckPossibleMode opens the notice of the first
/// mode whose condition is now met and which the player has not seen; the notice's dialog saves
/// that it was seen (SavePlayerPrefs). Seen flags are kept in PlayerPrefs ("Bridgemode_{index}").
/// A condition is "QUEST" with a quest code that must be complete, or "LEVEL" with the level the
/// player must have reached.
/// </summary>
public class BridgemodeManager
{
	public enum eDlgType
	{
		DT_NONE = 0,
		DT_TERRITROY_OPNE = 1,
	}

	const string PREFS_KEY = "Bridgemode_{0}";
	const string FORM_NAME = "Bridgemode";

	static BridgemodeManager s_kInstance = null;

	eDlgType m_eDlgType = eDlgType.DT_NONE;

	public static BridgemodeManager Instance
	{
		get
		{
			if ( s_kInstance == null )
				s_kInstance = new BridgemodeManager();
			return s_kInstance;
		}
	}

	BridgemodeManager()
	{
	}

	public eDlgType GetDlgType()
	{
		return m_eDlgType;
	}

	static string PrefsKey( int guideIdx )
	{
		return string.Format( PREFS_KEY, guideIdx );
	}

	public bool IsShown( int guideIdx )
	{
		return PlayerPrefs.GetInt( PrefsKey( guideIdx ), 0 ) != 0;
	}

	/// <summary>
	/// Marks the notice now shown as seen.
	/// </summary>
	public void SavePlayerPrefs()
	{
		if ( m_eDlgType == eDlgType.DT_NONE )
			return;

		PlayerPrefs.SetInt( PrefsKey( (int)m_eDlgType ), 1 );
		PlayerPrefs.Save();
		m_eDlgType = eDlgType.DT_NONE;
	}

	/// <summary>
	/// Sets the seen flag of every notice to value (0: all unseen, as after a restart of the game).
	/// </summary>
	public void SaveAllPlayerPrefs( int value )
	{
		foreach ( int guideIdx in NrTSingleton<TablePvpComingSoon>.Instance.GetList().Keys )
		{
			PlayerPrefs.SetInt( PrefsKey( guideIdx ), value );
		}
		PlayerPrefs.Save();
		m_eDlgType = eDlgType.DT_NONE;
	}

	static bool IsConditionMet( NrPvpComingSoon kInfo )
	{
		string strType = kInfo.m_tCondition_Flag.strType ?? string.Empty;
		string strValue = kInfo.m_tCondition_Flag.strValue ?? string.Empty;
		switch ( strType.ToUpper() )
		{
			case "QUEST":
				return NrTSingleton<QuestManager>.Instance.IsComplete( strValue );
			case "LEVEL":
				int level;
				return int.TryParse( strValue, out level ) && NrTSingleton<CUser>.Instance.Level >= level;
		}
		return false;
	}

	/// <summary>
	/// Opens the notice of the first mode (lowest guide index) now open and not yet seen. True when
	/// one opened.
	/// </summary>
	public bool CheckPossibleMode()
	{
		List<int> kIndexes = new List<int>( NrTSingleton<TablePvpComingSoon>.Instance.GetList().Keys );
		kIndexes.Sort();
		foreach ( int guideIdx in kIndexes )
		{
			if ( IsShown( guideIdx ) )
				continue;
			if ( !IsConditionMet( NrTSingleton<TablePvpComingSoon>.Instance.Get( guideIdx ) ) )
				continue;

			m_eDlgType = (eDlgType)guideIdx;
			UIFormManager.Instance.OpenUIForm<BridgemodeDlg>( FORM_NAME );
			return true;
		}
		return false;
	}
}
