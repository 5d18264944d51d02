/*
 * Confirms an upgrade of a unit, general, item or siege entry from a territory building. A caller
 * fills in the portrait, the text and a comma-separated tag on the Yes button through one of the
 * SetMessage methods. OnClick_Upgrade reads that tag back and routes it to the unit, item or siege
 * path. Each path checks through CTerritory or the building whether the upgrade is possible, then
 * asks TerritoryWorker to upgrade to the current level plus one. The callbacks passed along close
 * the related upgrade dialog.
 */
using System;
using UnityEngine;

public class UpgradeNoticeDlg : UIForm
{
    public const string UI_NAME = "UpgradeNotice_New";

    UIButtonEx _buttonYes;
    UIButtonEx _buttonNo;
    UIButtonEx _buttonClose;
    UILabel _labelContents;
    UISprite _spriteFace;
    UILabel Label_UsePopulationNum;

    /// <summary>
    /// Building passed to the last SetMessage call. Only the unit path uses it; the item and siege
    /// paths look up their building again.
    /// </summary>
    CTerritoryBuilding selected_building;

    public override void BindUIControls()
    {
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes");
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonNo, "Button_No");
        BindControl<UILabel>(UIObject.transform, ref _labelContents, "LabelContents");
        BindControl<UISprite>(UIObject.transform, ref _spriteFace, "Sprite_PortUnit");
        BindControl<UILabel>(UIObject.transform, ref Label_UsePopulationNum, "Label_UsePopulationNum");
        Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl<UIButtonEx>(win, ref _buttonClose, "CloseButton");
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonYes, OnClick_Upgrade);
        BindEvent(_buttonNo, OnClick_No);
        BindEvent(_buttonClose, OnClick_Close);
    }

    public void SetMessageUnit(CTerritoryBuilding _selected_building, int kind, string data, string contents)
    {
        selected_building = _selected_building;

        BaseTable.NrUnitInfo info =
        NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
        kind, BaseTable.NrUnitInfoType.BASE);
        if (info != null)
        {
            // Portrait names are built from the unit code; for example, code 12 gives
            // Pot_12_attackMain.
            _spriteFace.spriteName = string.Format("Pot_{0}_attackMain", info.Code);
        }
        _labelContents.text = contents;
        // The data string must be a tag and a kind separated by a comma, such as unit,3, item,7 or
        // siege,2, because OnClick_Upgrade parses it in that form.
        _buttonYes.data = data;
        if (info != null)
        {
            Label_UsePopulationNum.text = info.Space.ToString();
        }
    }
    public void SetMessageGeneral(CTerritoryBuilding _selected_building, int kind, string data, string contents)
    {
        selected_building = _selected_building;

        BaseTable.NrUnitInfo info =
        NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
        kind, BaseTable.NrUnitInfoType.BASE);
        if (info != null)
        {
            _spriteFace.spriteName = string.Format("Pot_{0}_attackMain", info.Code);
        }
        _labelContents.text = contents;
        _buttonYes.data = data;
        // The general, item and siege messages hide the population label; only SetMessageUnit
        // writes to it.
        Label_UsePopulationNum.gameObject.SetActive(false);
    }

    public void SetMessageItem(CTerritoryBuilding _selected_building, int kind, string data, string contents)
    {

        selected_building = _selected_building;

        // The kind argument is not used for items, and the portrait is cleared.
        _spriteFace.spriteName = string.Empty;
        _labelContents.text = contents;
        _buttonYes.data = data;
        Label_UsePopulationNum.gameObject.SetActive(false);
    }

    public void SetMessageSiege(CTerritoryBuilding _selected_building, int kind, string data, string contents)
    {
        selected_building = _selected_building;

        // Sprite
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, 1);
        if (info != null)
        {
            _spriteFace.spriteName = string.Format("Pot_{0}", info.upgrade_img);
        }
        _labelContents.text = contents;
        _buttonYes.data = data;
        Label_UsePopulationNum.gameObject.SetActive(false);
    }

    void OnClick_Upgrade()
    {
        Close();

        // The tag is read back from the clicked button through UIButtonEx.current. For unit,3 the
        // split gives datas[0] unit and datas[1] 3, so onclickupgrade_unit(3) runs. An unknown tag
        // does nothing, and a tag with no second part throws when datas[1] is read.
        UIButtonEx button = (UIButtonEx)UIButtonEx.current;

        string[] datas = (button.data as string).Split(',');

        if (datas[0] == "unit")
        {
            int unitkind = int.Parse(datas[1]);
            onclickupgrade_unit(unitkind);
        }
        else if (datas[0] == "item")
        {
            int itemkind = int.Parse(datas[1]);
            onclickupgrade_item(itemkind);
        }
        else if (datas[0] == "siege")
        {
            int siegekind = int.Parse(datas[1]);
            onclickupgrade_siege(siegekind);
        }

    }
    void OnClick_No()
    {
        Close();
    }
    void OnClick_Close()
    {
        Close();
    }

    void onclickupgrade_unit(int unitkind)
    {

        if (selected_building == null)
        {
            return;
        }

        int lv;

        bool isNeedMoney;
        bool isNeedCoin;
        bool isNeedExp;
        bool isNeedPvpWin;

        // The check also fills a level and four need flags that are not used here; only the
        // returned bool decides.
        bool isack = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(
                        selected_building, unitkind, out lv,
                        out isNeedMoney, out isNeedCoin,
                        out isNeedExp, out isNeedPvpWin, true, true);

        //불가능한것을 알려주는 메시지는 CanUpgrade함수안에서 처리함.
        if (isack == false) return;

        // Requests one level above the player's current unit level; for example, level 4 requests
        // 5.
        int user_unitlv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitkind);
        NrTSingleton<TerritoryWorker>.Instance.tryToUnitUpgrade(
            selected_building, unitkind, user_unitlv + 1, dele_gotocashshop_unit);

    }
    void dele_gotocashshop_unit()
    {
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
    }
    void onclickupgrade_item(int itemkind)
    {
        // The item path upgrades on CTerritory's currently selected building, not on
        // selected_building.
        CTerritoryBuilding building =
            NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null)
        {
            return;
        }

        int lv;
        bool isNeedMoney;
        bool isNeedCoin;
        bool isNeedExp;
        bool isNeedPvpWin;
        bool isack = building.CanItemUpgrade(
            itemkind,
            out lv,
            out isNeedMoney,
            out isNeedCoin,
            out isNeedExp,
            out isNeedPvpWin, true, true);

        if (isack == false) return;

        // The target level is the inventory item level plus one.
        int user_itemlv = NrTSingleton<Inventory>.Instance.GetItemLevel(itemkind);

        NrTSingleton<TerritoryWorker>.Instance.tryToItemUpgrade(
            building, itemkind, user_itemlv + 1, dele_gotocashshop_item);

    }
    void dele_gotocashshop_item()
    {
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
    }
    void onclickupgrade_siege(int siegekind)
    {
        // Siege upgrades always use the building of kind 15, whatever building was passed to
        // SetMessageSiege.
        CTerritoryBuilding building =
        NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);

        if (building == null)
        {
            return;
        }

        // The button sound plays on the building's object before the check, so it plays even when
        // the upgrade is refused.
        AudioManager.Instance.PlaySFX(building.buildingObj.baseGO , "ETC/ui_sfx_tactic_study_button", true, AudioManager.ePlayType.OVERLAP);

        int lv;
        bool isNeedMoney;
        bool isNeedCoin;
        bool isNeedExp;
        bool isNeedPvpWin;
        // Unlike the unit and item checks, this call passes false as its last argument.
        bool isack = NrTSingleton<CTerritory>.Instance.CanSiegeUpgrade(
            building, siegekind, out lv,
            out isNeedMoney, out isNeedCoin,
            out isNeedExp, out isNeedPvpWin, true, false);

        if (isack == false) return;

        int user_the_lv = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(siegekind);
        NrTSingleton<TerritoryWorker>.Instance.tryToSiegeUpgrade(building, siegekind, user_the_lv + 1, dele_gotocashshop_siege);
    }

    void dele_gotocashshop_siege()
    {
        UIFormManager.Instance.CloseUIForm<SiegeUpgradeInfoDlg>(string.Empty);
    }
}
