/*
 * Highlights newly unlocked main-menu features. InitOldEncounters records the types already
 * available at the current palace level and user action flags. UpdateNewArrivals marks any type
 * not yet seen as new. At most once per 2 seconds in the main scene, and only when no loading,
 * guide or battle-record dialog blocks it, UpdatePromotion resets alpha on the buttons highlighted
 * last time, rings each new feature's button on the main dialog, and empties the new list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainDlgButtonManager : NrTSingleton<MainDlgButtonManager>
{
	// member function
	MainDlgButtonManager()
	{

	}

	/// <summary>
	/// Time of the last UpdatePromotion pass that got past the scene check.
	/// </summary>
	System.DateTime lastUpdated;

	// member function
	public bool Initialize()
	{
		lastUpdated = System.DateTime.Now;
		return true;
	}

	/// <summary>
	/// Feature types already known; a type enters _newArrivals only on the first pass that finds it
	/// missing here.
	/// </summary>
	List<string> _oldEncounters = new List<string>();
	List<string> _newArrivals = new List<string>();// 신규 컨텐츠
	/// <summary>
	/// Buttons ringed on the previous pass; the next pass sets their default alpha back to 1.
	/// </summary>
	List<GameObject> _goNewArrivals = new List<GameObject>();

	public void InitOldEncounters()
	{
		_oldEncounters.Clear();
		_newArrivals.Clear();

		int nPalaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		string strType = "MAIN";
		System.Collections.Generic.SortedDictionary<int, NrUILevel> pTargetListTable = NrTSingleton<TableUILevel>.Instance.GetList(nPalaceLevel, strType);
		if (null != pTargetListTable)
		{
			foreach (NrUILevel pData in pTargetListTable.Values)
			{
				if (null == pData)
					continue;
				// A row counts as available only when the user's action flag for its ConditionFlag
				// is set.
				if (false == NrTSingleton<CUser>.Instance.GetActionFlag(pData.ConditionFlag))
					continue;

				if (!_oldEncounters.Contains(pData.Type))
					_oldEncounters.Add(pData.Type);
			}
		}
	}

	public void UpdateNewArrivals()
	{
		int nPalaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		string strType = "MAIN";
		System.Collections.Generic.SortedDictionary<int, NrUILevel> pTargetListTable = NrTSingleton<TableUILevel>.Instance.GetList(nPalaceLevel, strType);
		// InitOldEncounters must run first, otherwise every available type is reported as new.
		foreach (NrUILevel pData in pTargetListTable.Values)
		{
			if (null == pData)
				continue;
			if (false == NrTSingleton<CUser>.Instance.GetActionFlag(pData.ConditionFlag))
				continue;

			if (!_oldEncounters.Contains(pData.Type))
			{
				_oldEncounters.Add(pData.Type);

				// 신규 컨텐츠 리스트에 추가
				if (!_newArrivals.Contains(pData.Type))
					_newArrivals.Add(pData.Type);		
			}

		}
	}
	public void UpdatePromotion()
	{
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.MAIN)
			return;

		// 2초에 한번 메인버튼 하이라이트 최신화
		if (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond < lastUpdated.Ticks / System.TimeSpan.TicksPerMillisecond + 2000)
			return;
		// The timestamp moves before the blocking checks, so a blocked pass still waits 2 s before
		// the next try.
		lastUpdated = System.DateTime.Now;

		LoadingDlg uiLoading = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");

		if (null != uiLoading && uiLoading.IsShow())
			return;

		// 신규컨텐츠 안내 도우미
		if (NrTSingleton<NpcGuide>.Instance.IsUse)
			return;

		FirstBattleRecordDlg uiAbilitlyMaking = UIFormManager.Instance.FindUIForm<FirstBattleRecordDlg>("First_BattleRecord_New2");
		if ( null != uiAbilitlyMaking && uiAbilitlyMaking.Visible)
			return;

		// FX가 완전히 사라진 타겟 클리어		
		if (0 < _goNewArrivals.Count)
		{
			foreach (GameObject go in _goNewArrivals)
			{
				// 버튼 알파값 초기화
				UIButton uiMenu = go.GetComponent<UIButton>();
				if(null != uiMenu)
				{
					Color defaultColor = uiMenu.defaultColor;
					defaultColor.a = 1f;
					uiMenu.defaultColor = defaultColor;
				}
				UIButtonEx uiMenuEx = go.GetComponent<UIButtonEx>();
				if (null != uiMenuEx)
				{
					Color defaultColor = uiMenuEx.defaultColor;
					defaultColor.a = 1f;
					uiMenuEx.defaultColor = defaultColor;
				}
			}
			_goNewArrivals.Clear();
		}

		// 신규 컨텐츠 진입
		if (0 < _newArrivals.Count)
		{
			// The new features' buttons on the main dialog; the arrivals wait until it is there.
			MainDlg mainUI = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			// If the main dialog is missing, the method returns with _newArrivals kept, and they
			// are tried again on a later pass.
			if (null == mainUI || null == mainUI.UIObject)
				return;
			foreach (string type in _newArrivals)
			{
				// Types whose button is not found are dropped when the list is cleared below.
				GameObject goButton = NkUtil.GetChild(mainUI.UIObject, mainUI.GetButtonNameByType(type));
				if (null != goButton)
					_goNewArrivals.Add(goButton);
			}

			// 메뉴를 링으로 한바퀴 감싸는 효과
			foreach (GameObject go in _goNewArrivals)
			{
				if (null == go)
					continue;

				Vector3 v3Position = go.transform.position;

				InstantObjectManager.Make("Prefabs/Effects/eff_ui_buttoncircle", v3Position, 5.0f, 0.0f, go, 1f, true);
			}
			_newArrivals.Clear();

		}
	}
}
