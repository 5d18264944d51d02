using UnityEngine;
using ValtaNix;

/// <summary>
/// The unit upgrade window's buttons: a unit row selects it, the cost button asks to start its
/// upgrade, the cash button (shown while that unit's upgrade runs) finishes it for premium cash.
/// </summary>
public class UIEventUnitUpgrade : MonoBehaviour
{
	public void OnClickClose()
	{
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
	}

	/// <summary>
	/// The row's data holds its unit kind.
	/// </summary>
	public void OnClickSelectUnit()
	{
		int unitKind = (int)(UIButton.current as UIButtonEx).data;

		UnitUpgradeDlg dlg = UIFormManager.Instance.FindUIForm<UnitUpgradeDlg>(string.Empty);
		if (null != dlg)
		{
			dlg.UpdateSelectedInfo(unitKind);
		}
	}

	/// <summary>
	/// The cost and cash buttons carry the selected unit kind. While the selected building works on
	/// that kind the cash price of the remaining time is asked; otherwise the upgrade is checked and
	/// confirmed in the upgrade notice, or the reason it cannot start is shown.
	/// </summary>
	public void OnClickUpgradeCost()
	{
		int unitKind = (int)(UIButton.current as UIButtonEx).data;

		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (null == building)
		{
			return;
		}

		if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE && building.GetWorkUnitKind() == unitKind)
		{
			int zem = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);
			string userdata = string.Format("{0},{1}", building.IDX, zem);
			NrTSingleton<MessageBox>.Instance.SetCashMessage(on_unitupgrade_complete_yes, null, NTextManager.Instance.GetText("Interface", "1529"), NTextManager.Instance.GetText("System", "457"), zem, userdata);
			return;
		}

		int errorcode;
		bool IsMaxLevel;
		bool IsBuildingLevel;
		bool IsShortageResource;
		bool IsNotAvailable;
		bool IsEnableUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, unitKind, out errorcode, out IsMaxLevel, out IsBuildingLevel, out IsShortageResource, out IsNotAvailable, true);
		if (IsEnableUpgrade)
		{
			UpgradeNoticeDlg dlg = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>(UpgradeNoticeDlg.UI_NAME);
			if (null != dlg)
			{
				dlg.SetMessageUnit(building, unitKind, string.Format("unit,{0}", unitKind), NTextManager.Instance.GetText("System", "220"));
				dlg.Open();
			}
		}
		else if (errorcode >= 0)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "617"));
		}
		else if (IsMaxLevel)
		{
			string text = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, NTextManager.Instance.GetText("System", "221"), "param", building.buildinginfo.Name);
			GlobalFunc.SetSystemMessage(text);
		}
		else if (IsBuildingLevel || IsNotAvailable)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "618"));
		}
	}

	/// <summary>
	/// The userdata is "buildingIDX,zem", as OnClickUpgradeCost builds it.
	/// </summary>
	void on_unitupgrade_complete_yes(string userdata)
	{
		string[] split = userdata.Split(',');
		long building_unique = long.Parse(split[0]);
		int zem = int.Parse(split[1]);

		NrTSingleton<TerritoryWorker>.Instance.tryToFinshUnitUpgrade(NrTSingleton<CTerritory>.Instance.GetBuilding(building_unique), zem, dele_gotocashshop_unitupgrade);
	}

	void dele_gotocashshop_unitupgrade()
	{
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
	}
}
