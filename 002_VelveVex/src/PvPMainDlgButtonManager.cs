using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks which PvP main menu features are unlocked at the player's PvP grade and action flags,
/// and rings the buttons of newly unlocked ones on the PvP main screen.
/// </summary>
public class PvPMainDlgButtonManager : NrTSingleton<PvPMainDlgButtonManager>
{
	private const string MENU_DIVISION = "MAIN";
	private const string PVP_MAIN_FORM = "PVP_MainUI6";

	System.DateTime lastUpdated = System.DateTime.Now;

	List<string> _oldEncounters = new List<string>();
	List<string> _newArrivals = new List<string>();

	PvPMainDlgButtonManager()
	{
	}

	/// <summary>
	/// The features unlocked so far, read from the PvP menu table for the player's grade; only a
	/// feature unlocked later counts as new.
	/// </summary>
	List<string> GetUnlockedTypes()
	{
		List<string> types = new List<string>();
		SortedDictionary<int, NrPvPUILevel> list = NrTSingleton<TablePvPUILevel>.Instance.GetList(NrTSingleton<CUser>.Instance.Grade, MENU_DIVISION);
		if (null == list)
			return types;

		foreach (NrPvPUILevel pData in list.Values)
		{
			if (null == pData)
				continue;
			if (false == NrTSingleton<CUser>.Instance.GetActionFlag(pData.ConditionFlag))
				continue;
			if (!types.Contains(pData.Type))
				types.Add(pData.Type);
		}
		return types;
	}

	public void InitOldEncounters()
	{
		_oldEncounters.Clear();
		_newArrivals.Clear();
		_oldEncounters.AddRange(GetUnlockedTypes());
	}

	public void UpdateNewArrivals()
	{
		foreach (string type in GetUnlockedTypes())
		{
			if (_oldEncounters.Contains(type))
				continue;

			_oldEncounters.Add(type);
			if (!_newArrivals.Contains(type))
				_newArrivals.Add(type);
		}
	}

	/// <summary>
	/// Every two seconds on the PvP screen, once no loading screen or guide is up, rings the
	/// buttons of the new features once.
	/// </summary>
	public void UpdatePromotion()
	{
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PVP)
			return;

		if (System.DateTime.Now < lastUpdated.AddMilliseconds(2000))
			return;
		lastUpdated = System.DateTime.Now;

		if (0 == _newArrivals.Count)
			return;

		LoadingDlg uiLoading = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		if (null != uiLoading && uiLoading.IsShow())
			return;

		if (NrTSingleton<NpcGuide>.Instance.IsUse)
			return;

		PVP_MainUIDlg mainUI = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>(PVP_MAIN_FORM);
		if (null == mainUI || null == mainUI.UIObject)
			return;

		foreach (string type in _newArrivals)
		{
			GameObject go = NkUtil.GetChild(mainUI.UIObject, mainUI.GetButtonNameByType(type));
			if (null == go)
				continue;

			InstantObjectManager.Make("Prefabs/Effects/eff_ui_buttoncircle", go.transform.position, 5.0f, 0.0f, go, 1f, true);
		}
		_newArrivals.Clear();
	}
}
