/*
 * Drives a build-and-shop dialog with seven tabbed sections: Resource, Defense, Army, Item,
 * Treasure, Castle and Protect. SetControl fixes the section list, then binds one toggle and one
 * grid per section. It walks the prefab-control table for each section and stores each row's
 * widgets in a per-section dictionary keyed by the row's Order. UpdateUI then reads territory,
 * user, item, billing and VIP state from singletons, rewrites labels, sprites and visibility, and
 * asks every grid to re-lay out. Treasure cash rows are cloned from a second prefab, one per
 * billing entry, and their clicks go to the billing manager.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using System.Text;
using static GameDef;
using BaseTable;

/// <summary>
/// Dialog form built on UIForm. SetControl must fill the section list and grid dictionary before
/// any per-section binding runs, and that binding must finish before UpdateUI reads the row
/// dictionaries.
/// </summary>
public class BuildSelectDlg : UIForm
{
    /// <summary>
    /// Key shared by PrefabControlSettings and TablePrefabControl. Combined with a row key
    /// "Button_&lt;section&gt;", it selects that section's rows, so "Resource" is looked up as
    /// "Button_Resource".
    /// </summary>
    private const string UI_NAME = "BuildSelect_New6";

    /// <summary>
    /// Billing ITEMTYPE that SetTreasureControl keeps. Entries of any other type get no treasure
    /// row.
    /// </summary>
    private const int ITEMTYPE_TREASURE = 1;
    /// <summary>
    /// Billing ITEMTYPE that needs EventPackageGoodsInfoManager.Check_BuyPackageGood to pass before
    /// OnClickBillingItem sends a purchase.
    /// </summary>
    private const int ITEMTYPE_PACKAGE = 3;

    private UIScrollView _scrollView;
    private UIButton _buttonCash;
    private UIButton _buttonResource;
    private UIButton _buttonExploit;
    private UIButton _buttonVipInfo;
    private UIButton _buttonClose;

    /// <summary>
    /// Loaded in SetControl without being instantiated. AddContentsTreasureCash clones it once for
    /// each billing index that has no treasure row yet.
    /// </summary>
    private Object _prefab2;

    /// <summary>
    /// Bound by SetGMCashMoneyControl. UpdateGMCashMoneyInfo hides all three labels on every
    /// refresh.
    /// </summary>
    private UILabel _labelBuyCash;
    private UILabel _labelBuyMoney;
    private UILabel _labelBuyMoney2;

    private UILabel _labelCash;
    private UISprite _spriteCash;

    private UILabel _labelResource;
    private UISprite _spriteResource;

    private UILabel _labelExploit;

    private UILabel _labelVipLevel;
    private UISlider _sliderVipExp;
    /// <summary>
    /// Filled by UpdateVipInfo. Only one of this label and _labelVipExpMax is active at a time,
    /// chosen by whether a next VIP step exists.
    /// </summary>
    public UILabel _labelVipExp;
    public UILabel _labelVipExpMax;

    private UIButtonEx _buttonCashInfo;
    private UILabel _labelCashInfo;

    /// <summary>
    /// Fixed section order, set by SetSectionList. Prefab loading, toggle binding, grid binding and
    /// the remain-count badges all follow this order.
    /// </summary>
    private List<string> _sectionList = new List<string>();
    /// <summary>
    /// Count badge under each section's checkbox, keyed by section name. UpdateRemainBuildingCount
    /// reads it.
    /// </summary>
    private Dictionary<string, AvailableUIInfo> _availableUIList = new Dictionary<string, AvailableUIInfo>();

    /// <summary>
    /// Holds only sections whose grid was found under the scroll view. The Set*Control and
    /// Update*Info methods index it directly, so each of those sections needs its grid, or the
    /// indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, UIGrid> _gridList = new Dictionary<string, UIGrid>();
    private Dictionary<string, UIToggle> _toggleList = new Dictionary<string, UIToggle>();

    /// <summary>
    /// Row widgets per section, keyed by NrPrefabControlInfo.Order. Dictionary.Add throws on a
    /// repeated key, so Order values must be unique within a section.
    /// </summary>
    private Dictionary<int, ResourceUIInfo> _resourceList = new Dictionary<int, ResourceUIInfo>();
    private Dictionary<int, DefenseUIInfo> _defenseList = new Dictionary<int, DefenseUIInfo>();
    private Dictionary<int, ArmyUIInfo> _armyList = new Dictionary<int, ArmyUIInfo>();
    private Dictionary<int, ItemUIInfo> _itemList = new Dictionary<int, ItemUIInfo>();
    private Dictionary<int, GeneralUIInfo> _generalList = new Dictionary<int, GeneralUIInfo>();
    private Dictionary<int, CastleUIInfo> _castleList = new Dictionary<int, CastleUIInfo>();
    private Dictionary<int, ProtectUIInfo> _protectList = new Dictionary<int, ProtectUIInfo>();
    /// <summary>
    /// Treasure rows keyed by TableBuyCash Order. The SortedDictionary enumerates them in ascending
    /// Order. Cloned cash rows and prefab-based rice rows share this key space, so their Orders
    /// must not collide.
    /// </summary>
    private SortedDictionary<int, TreasureCashUIInfo> _billingItemList = new SortedDictionary<int, TreasureCashUIInfo>();

    /// <summary>
    /// Each record holds a label, an icon and their scales as bound. Other code can fetch them
    /// through get_riceUIData and get_cashUIData.
    /// </summary>
    ResourceUIData riceUIData = new ResourceUIData();
    ResourceUIData cashUIData = new ResourceUIData();

    /// <summary>
    /// Set by SetChecbox after a tab is applied. While it is empty, a call with no section name
    /// falls back to "Resource".
    /// </summary>
    private string _selectedSectionName = string.Empty;

    /// <summary>
    /// Reused by UpdateVipInfo for both strings. It is cleared with Length = 0 before each use, so
    /// the two results never mix.
    /// </summary>
    private StringBuilder _sbTemp = new StringBuilder();

    /// <summary>
    /// The first checked tab in ToggleTab only clears this flag. Every later checked tab also hides
    /// the siege mission arrows.
    /// </summary>
    private bool _isFirstOpen = true;


    /// <summary>
    /// Count badge: the "Available" child of a section checkbox and its "Label_MakeNum" label.
    /// </summary>
    public class AvailableUIInfo
    {
        public GameObject _go;
        public UILabel _label;
    }

    /// <summary>
    /// Widgets of one building row: the row object, its buy button (whose data holds the building
    /// kind), the remaining-count badge, the build-time label, the requirement overlay, the help
    /// button, the cost label and icon, the name, and the face and shadow sprites.
    /// </summary>
    public class ResourceUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public GameObject _goAvailable;
        public UILabel _labelAvailable;
        public UILabel _labelMakeTime;
        public GameObject _goRequireLv;
        public UILabel _labelRequireLv;
        public UISprite _spriteRequired;
        public UIButtonEx _buttonInfo;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteShadow;
        public UILabel _labelCurrentMax;
    }

    /// <summary>
    /// Same widget set as ResourceUIInfo, bound by the same child paths in SetDefenseControl.
    /// </summary>
    public class DefenseUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public GameObject _goAvailable;
        public UILabel _labelAvailable;
        public UILabel _labelMakeTime;
        public GameObject _goRequireLv;
        public UILabel _labelRequireLv;
        public UISprite _spriteRequired;
        public UIButtonEx _buttonInfo;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteShadow;
        public UILabel _labelCurrentMax;
    }

    /// <summary>
    /// Same widget set as ResourceUIInfo, bound by the same child paths in SetArmyControl.
    /// </summary>
    public class ArmyUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public GameObject _goAvailable;
        public UILabel _labelAvailable;
        public UILabel _labelMakeTime;
        public GameObject _goRequireLv;
        public UILabel _labelRequireLv;
        public UISprite _spriteRequired;
        public UIButtonEx _buttonInfo;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteShadow;
        public UILabel _labelCurrentMax;
    }

    /// <summary>
    /// Item row: the buy button (whose data holds the TableItem kind), the sale-limit label, the
    /// help button, cost, name and face.
    /// </summary>
    public class ItemUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public UILabel _labelMakeLimit;
        
        public UIButton _buttonInfo;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
    }

    /// <summary>
    /// General row: the buy button (whose data holds the unit kind), the quest-condition label, the
    /// "Scouted" marker, the help button, cost, name and portrait.
    /// </summary>
    public class GeneralUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public UILabel _labelQuestCondition;
        public GameObject _goScouted;
        public UIButtonEx _buttonInfo;
        public UILabel _labelCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
    }

    /// <summary>
    /// Row used for both cash and rice treasure entries. Only rows cloned by
    /// AddContentsTreasureCash bind _labelMakeLimit2; rice rows bound in SetTreasureControl leave
    /// it null.
    /// </summary>
    public class TreasureCashUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public UILabel _labelMakeLimit;
        public UILabel _labelMakeLimit1;
        public UILabel _labelMakeLimit2;
        public UIButtonEx _buttonInfo;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteShadow;
    }

    public class TreasureResourceUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public UILabel _labelMakeLimit;
        public UIButton _buttonInfo;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteShadow;
    }

    /// <summary>
    /// Castle (ground) row: the button (whose data holds a TableGroundInfo id), the selected
    /// marker, the inside-space label, the required-level overlay, cost, name, face and shadow.
    /// </summary>
    public class CastleUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public GameObject _goSelected;
        public UILabel _labelInsideSpace;
        public GameObject _goRequireLv;
        public UILabel _labelRequireLv;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteShadow;
    }

    /// <summary>
    /// Protection row: the button (whose data holds the key for TableProtect), cost, name, icon and
    /// the day-count label.
    /// </summary>
    public class ProtectUIInfo
    {
        public GameObject _go;
        public UIButtonEx _button;
        public UILabel _labelCost;
        public UISprite _spriteCost;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UILabel _dayLimit;
    }

    /// <summary>
    /// Binds the cash-info button and its label. The label is made active here, but SetChecbox and
    /// ToggleTab hide the button's whole object.
    /// </summary>
    public override void BindUIControls()
    {
        BindControl(UIObject.transform, ref _buttonCashInfo, "CashInfoBtn");
        BindControl(_buttonCashInfo.transform, ref _labelCashInfo, "Label_CashInfo");
        _labelCashInfo.gameObject.SetActive(true);

    }

    /// <summary>
    /// Sends cash-info clicks to OnClickCashInfo, which opens a web notice.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(_buttonCashInfo, OnClickCashInfo);
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Builds all widget bindings. The section list comes first because prefab loading, checkbox
    /// binding and grid binding iterate it. SetGridControl must come before the per-section
    /// Set*Control methods, which index _gridList.
    /// </summary>
    public override void SetControl()
    {
        // Path "Interface/Tresure_Cash_New4". The loaded object is kept as a template for
        // AddContentsTreasureCash.
        string path = string.Format("Interface/{0}", "Tresure_Cash_New4");
        _prefab2 = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);

        SetSectionList();

        SetPrefabControl();

        SetCheckboxControl();
        SetGridControl();

        SetCashResourceControl();
        SetCloseControl();

        SetResourceControl();
        SetDefenseControl();
        SetArmyControl();
        SetItemControl();
        // SetTreasureControl may clone rows from _prefab2, so the load above must run first.
        SetTreasureControl();
        SetCastleControl();
        SetProtectControl();

        SetGMCashMoneyControl();
    }

    /// <summary>
    /// Clears the list before adding, so a repeated SetControl does not duplicate sections.
    /// </summary>
    private void SetSectionList()
    {
        _sectionList.Clear();
        _sectionList.Add("Resource");
        _sectionList.Add("Defense");
        _sectionList.Add("Army");
        _sectionList.Add("Item");
        _sectionList.Add("Treasure");
        _sectionList.Add("Castle");
        _sectionList.Add("Protect");
    }

    /// <summary>
    /// Two passes: every section key is unloaded first, then each key is loaded again with the name
    /// of its event object. The prefab controls of all sections are therefore reset before any is
    /// rebuilt.
    /// </summary>
    private void SetPrefabControl()
    {
        foreach (string eachSection in _sectionList)
        {
            string settingUIKey = string.Format("Button_{0}", eachSection);
            NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, settingUIKey);
        }

        foreach (string eachSection in _sectionList)
        {
            string settingUIKey = string.Format("Button_{0}", eachSection);

            // 시설 지어지면서
            if (eachSection.Equals("Resource") ||
                eachSection.Equals("Defense") ||
                eachSection.Equals("Army") ||
                eachSection.Equals("Item") ||
                eachSection.Equals("Castle"))
            {
                // Building sections are wired to the "UIEventBuildSelect" event object.
                NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, settingUIKey, "UIEventBuildSelect");
            }

            // 유료 구매 내역으로
            if (eachSection.Equals("Treasure") ||
                eachSection.Equals("Protect") ||
                eachSection.Equals("General"))
            {
                // Purchase sections are wired to the "UIEventCash" event object.
                NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, settingUIKey, "UIEventCash");
            }
        }
    }

    /// <summary>
    /// For each section, binds the toggle "Checkbox_&lt;section&gt;", stores it, hooks its onChange
    /// to "OnCheck_&lt;section&gt;" on the build-select event object, and records the toggle's
    /// "Available" badge.
    /// </summary>
    private void SetCheckboxControl()
    {
        int count = 0;

        foreach (string sectionName in _sectionList)
        {
            // Empty names are skipped, since no checkbox key or handler name could be built from
            // them.
            if (string.IsNullOrEmpty(sectionName) == true)
            {
                continue;
            }

            string checkboxKey = string.Format("Checkbox_{0}", sectionName);

            UIToggle checkbox = null;
            BindControl(UIObject.transform, ref checkbox, checkboxKey);

            // Removing an old entry lets a repeated call replace the toggle instead of
            // Dictionary.Add throwing on a duplicate key.
            if (_toggleList.ContainsKey(sectionName))
            {
                _toggleList.Remove(sectionName);
            }
            count++;

            _toggleList.Add(sectionName, checkbox);

            // Needs an active GameObject named "UIEventBuildSelect" in the scene. The delegate
            // targets the first MonoBehaviour on it by method name, so "Resource" calls
            // "OnCheck_Resource".
            GameObject eventObj = GameObject.Find("UIEventBuildSelect");
            MonoBehaviour eventMB = eventObj.GetComponent<MonoBehaviour>();
            string functionName = string.Format("OnCheck_{0}", sectionName);
            // Each call adds a further delegate to the toggle, so running this again on the same
            // toggle invokes the handler once more per change.
            checkbox.onChange.Add(new EventDelegate(eventMB, functionName));

            // update를 위해
            AvailableUIInfo availableUIInfo = new AvailableUIInfo();
            // The badge object is kept so UpdateRemainBuildingCount can switch it and its count
            // label.
            Transform childTransform = NkUtil.GetChildNoRecursive(checkbox.transform, "Available");
            availableUIInfo._go = childTransform.gameObject;
            BindControl(childTransform, ref availableUIInfo._label, "Label_MakeNum");

            if (_availableUIList.ContainsKey(sectionName))
            {
                _availableUIList.Remove(sectionName);
            }
            _availableUIList.Add(sectionName, availableUIInfo);
        }
    }

    /// <summary>
    /// Each section's grid is the scroll view child named "Button_&lt;section&gt;". ToggleTab
    /// switches these grids on and off as tabs change.
    /// </summary>
    private void SetGridControl()
    {
        BindControl(UIObject.transform, ref _scrollView, "BuildSelectDragPanel");

        foreach (string sectionName in _sectionList)
        {
            string settingUIKey = string.Format("Button_{0}", sectionName);

            UIGrid grid = null;
            BindControl(_scrollView.transform, ref grid, settingUIKey);

            // A stale entry is removed first, so a grid that no longer binds leaves no entry
            // behind.
            if (_gridList.ContainsKey(sectionName))
            {
                _gridList.Remove(sectionName);
            }

            if (null != grid)
            {
                _gridList.Add(sectionName, grid);
            }
        }
    }

    /// <summary>
    /// Binds the top bar. Cash and resource blocks each get a buy button, a label and an icon. The
    /// exploit score has a label, and the VIP block has a level label, experience bar, help button
    /// and experience labels.
    /// </summary>
    private void SetCashResourceControl()
    {
        Transform topTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Top");

        Transform cashTransform = NkUtil.GetChildNoRecursive(topTransform, "Cash");
        BindControl(cashTransform, ref _buttonCash, "BuyButton");
        BindControl(cashTransform, ref _labelCash, "Label_Cash");
        BindControl(cashTransform, ref _spriteCash, "Icon_Jade");

        // Records the cash icon and label with their bound local scales in cashUIData, which
        // get_cashUIData returns.
        cashUIData.icon = _spriteCash;
        cashUIData.defualticonscale = _spriteCash.gameObject.transform.localScale;

        cashUIData.label = _labelCash;
        cashUIData.defaultlabelscale = _labelCash.gameObject.transform.localScale;


        Transform resourceTransform = NkUtil.GetChildNoRecursive(topTransform, "Resource");
        BindControl(resourceTransform, ref _buttonResource, "BuyButton");
        BindControl(resourceTransform, ref _labelResource, "Label_Resource");
        BindControl(resourceTransform, ref _spriteResource, "Icon_Resource");

        // Same record for the resource (rice) block, returned by get_riceUIData.
        riceUIData.icon = _spriteResource;
        riceUIData.defualticonscale = _spriteResource.gameObject.transform.localScale;

        riceUIData.label = _labelResource;
        riceUIData.defaultlabelscale = _labelResource.gameObject.transform.localScale;


        Transform exploitScoreTransform = NkUtil.GetChildNoRecursive(topTransform, "Score");
        BindControl(exploitScoreTransform, ref _buttonExploit, "BuyButton");
        BindControl(exploitScoreTransform, ref _labelExploit, "Label_ExploitScore");

        // The buy buttons call OnClickBuyCash and OnClickBuyRice on the first MonoBehaviour of
        // "UIEventCash", which must exist when this runs.
        GameObject eventObj = GameObject.Find("UIEventCash");
        MonoBehaviour eventMB = eventObj.GetComponent<MonoBehaviour>();
        _buttonCash.onClick.Add(new EventDelegate(eventMB, "OnClickBuyCash"));
        _buttonResource.onClick.Add(new EventDelegate(eventMB, "OnClickBuyRice"));

        Transform vipTransform = NkUtil.GetChildNoRecursive(topTransform, "VIP");

        BindControl(vipTransform, ref _labelVipLevel, "Label_VipLv");
        BindControl(vipTransform, ref _sliderVipExp, "XpBar");

        BindControl(vipTransform, ref _buttonVipInfo, "HelpBtn");
        BindControl(vipTransform, ref _labelVipExp, "Label_VipExp");
        BindControl(vipTransform, ref _labelVipExpMax, "Label_VipExpMax");

        BindEvent(_buttonVipInfo, OnClickVipInfo);
    }

    /// <summary>
    /// The close button under "TopRight" calls this dialog's Close override.
    /// </summary>
    private void SetCloseControl()
    {
        Transform TopRight = NkUtil.GetChildNoRecursive(UIObject.transform, "TopRight");
        BindControl(TopRight, ref _buttonClose, "CloseButton");
        BindEvent(_buttonClose, Close);
    }

    /// <summary>
    /// Opens an external terms page through a new WebNotice.
    /// </summary>
    private void OnClickCashInfo()
    {
        WebNotice webNotice = new WebNotice();
        webNotice.OnOpenTerms6();
    }

    /// <summary>
    /// Reads the "Button_Resource" rows from the prefab-control table. For each row it finds the
    /// grid child named ObjectName, collects its widgets and stores them under the row's Order. A
    /// missing table returns at once, and a row whose child is missing is skipped.
    /// </summary>
    private void SetResourceControl()
    {
        string sectionName = "Resource";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];

        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            // The cast to UnityEngine.Object uses Unity's overloaded null check, so a destroyed
            // transform is skipped as well as a null one.
            if (null == (Object)childTransform)
            {
                continue;
            }

            ResourceUIInfo sectionInfo = new ResourceUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            Transform childTransformAvailable = NkUtil.GetChildNoRecursive(childTransform, "Available");
            sectionInfo._goAvailable = childTransformAvailable.gameObject;
            // The badge label and _labelCurrentMax both use the name "Label_Currentmax" but are
            // found under different parents: "Available" and the row itself.
            BindControl(childTransformAvailable, ref sectionInfo._labelAvailable, "Label_Currentmax");

            Transform childTransformMakeTime = NkUtil.GetChildNoRecursive(childTransform, "Time");
            BindControl(childTransformMakeTime, ref sectionInfo._labelMakeTime, "Label_MakeTime");

            Transform childTransformRequireLv = NkUtil.GetChildNoRecursive(childTransform, "RequiredLv");
            sectionInfo._goRequireLv = childTransformRequireLv.gameObject;
            BindControl(childTransformRequireLv, ref sectionInfo._labelRequireLv, "Label_RequirePalaceLevel");

            BindControl(childTransform, ref sectionInfo._buttonInfo, "Button_Help");
            BindControl(childTransformRequireLv, ref sectionInfo._spriteRequired, "Sprite_Requiredbody");

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
            BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");
            // The shadow sprite is a child of the face sprite, so the face must bind first.
            BindControl(sectionInfo._spriteFace.transform, ref sectionInfo._spriteShadow, "Sprite_body2");

            BindControl(childTransform, ref sectionInfo._labelCurrentMax, "Label_Currentmax");

            // Order is the key. A second table row with the same Order makes Add throw.
            _resourceList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Same binding path as SetResourceControl, applied to the "Button_Defense" rows and stored in
    /// _defenseList.
    /// </summary>
    private void SetDefenseControl()
    {
        string sectionName = "Defense";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            if (null == (Object)childTransform)
            {
                continue;
            }

            DefenseUIInfo sectionInfo = new DefenseUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            Transform childTransformAvailable = NkUtil.GetChildNoRecursive(childTransform, "Available");
            sectionInfo._goAvailable = childTransformAvailable.gameObject;
            BindControl(childTransformAvailable, ref sectionInfo._labelAvailable, "Label_Currentmax");

            Transform childTransformMakeTime = NkUtil.GetChildNoRecursive(childTransform, "Time");
            BindControl(childTransformMakeTime, ref sectionInfo._labelMakeTime, "Label_MakeTime");

            Transform childTransformRequireLv = NkUtil.GetChildNoRecursive(childTransform, "RequiredLv");
            sectionInfo._goRequireLv = childTransformRequireLv.gameObject;
            BindControl(childTransformRequireLv, ref sectionInfo._labelRequireLv, "Label_RequirePalaceLevel");

            BindControl(childTransform, ref sectionInfo._buttonInfo, "Button_Help");
            BindControl(childTransformRequireLv, ref sectionInfo._spriteRequired, "Sprite_Requiredbody");

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
            BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");
            BindControl(sectionInfo._spriteFace.transform, ref sectionInfo._spriteShadow, "Sprite_body2");

            BindControl(childTransform, ref sectionInfo._labelCurrentMax, "Label_Currentmax");

            _defenseList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Same binding path as SetResourceControl, applied to the "Button_Army" rows and stored in
    /// _armyList.
    /// </summary>
    private void SetArmyControl()
    {
        string sectionName = "Army";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            if (null == (Object)childTransform)
            {
                continue;
            }

            ArmyUIInfo sectionInfo = new ArmyUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            Transform childTransformAvailable = NkUtil.GetChildNoRecursive(childTransform, "Available");
            sectionInfo._goAvailable = childTransformAvailable.gameObject;
            BindControl(childTransformAvailable, ref sectionInfo._labelAvailable, "Label_Currentmax");

            Transform childTransformMakeTime = NkUtil.GetChildNoRecursive(childTransform, "Time");
            BindControl(childTransformMakeTime, ref sectionInfo._labelMakeTime, "Label_MakeTime");

            Transform childTransformRequireLv = NkUtil.GetChildNoRecursive(childTransform, "RequiredLv");
            sectionInfo._goRequireLv = childTransformRequireLv.gameObject;
            BindControl(childTransformRequireLv, ref sectionInfo._labelRequireLv, "Label_RequirePalaceLevel");

            BindControl(childTransform, ref sectionInfo._buttonInfo, "Button_Help");
            BindControl(childTransformRequireLv, ref sectionInfo._spriteRequired, "Sprite_Requiredbody");

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
            BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");
            BindControl(sectionInfo._spriteFace.transform, ref sectionInfo._spriteShadow, "Sprite_body2");

            BindControl(childTransform, ref sectionInfo._labelCurrentMax, "Label_Currentmax");

            _armyList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Item rows have no badge, build time or requirement overlay. Only the limit label, help
    /// button, cost, name and face are bound.
    /// </summary>
    private void SetItemControl()
    {
        string sectionName = "Item";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            if (null == (Object)childTransform)
            {
                continue;
            }

            ItemUIInfo sectionInfo = new ItemUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            BindControl(childTransform, ref sectionInfo._labelMakeLimit, "Label_MakeLimit");
            BindControl(childTransform, ref sectionInfo._buttonInfo, "Button_Help");

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
            BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");

            _itemList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Binds "Button_General" rows. It indexes _gridList["General"], so it needs a General grid in
    /// that dictionary. Each help button gets an extra click delegate to OnClickUnitInfo on
    /// "UIEventUnitInfo".
    /// </summary>
    private void SetGeneralControl()
    {
        string sectionName = "General";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            if (null == (Object)childTransform)
            {
                continue;
            }

            GeneralUIInfo sectionInfo = new GeneralUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            BindControl(childTransform, ref sectionInfo._labelQuestCondition, "Label_QuestConditon");

            Transform childTransformScouted = NkUtil.GetChildNoRecursive(childTransform, "Scouted");
            sectionInfo._goScouted = childTransformScouted.gameObject;
            BindControl(childTransform, ref sectionInfo._buttonInfo, "Button_Help");

            GameObject eventObj = GameObject.Find("UIEventUnitInfo");
            MonoBehaviour eventMB = eventObj.GetComponent<MonoBehaviour>();
            sectionInfo._buttonInfo.onClick.Add(new EventDelegate(eventMB, "OnClickUnitInfo"));

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");

            _generalList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Builds treasure rows from two sources. Cash entries come from the billing list and are
    /// cloned from the template. Rice entries come from prefab-control rows already in the grid.
    /// Both kinds are keyed by their TableBuyCash Order.
    /// </summary>
    private void SetTreasureControl()
    {
        string sectionName = "Treasure";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        // Alphabetic sorting follows the "Cash" + four-digit names given to the rows. Order 7
        // becomes "Cash0008" and Order 12 becomes "Cash0013". Zero padding keeps them in numeric
        // order; without it, "Cash13" would sort before "Cash8".
        if(null != grid)
            grid.sorting = UIGrid.Sorting.Alphabetic;

        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);

        // Each billing entry must pass these checks to get a row: it has ITEMTYPE 1, it is not an
        // event package with an account buy limit of at least one, it has a TableBuyCash record,
        // and that record's Type is "CASH".
        Dictionary<int, BILLING_INFO>.ValueCollection typeList = NrTSingleton<BillingInfoManager>.Instance.GetList();
        foreach (BILLING_INFO eachInfo in typeList)
        {
            if (eachInfo.ITEMTYPE != ITEMTYPE_TREASURE)
                continue;

            var stEventPackageGoodsInfo = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(eachInfo.CASHKIND);
            if (stEventPackageGoodsInfo != null && eachInfo.ACCOUNT_BUY_LIMIT >= 1)
                continue;

            NrBuyCashInfo buycash = NrTSingleton<TableBuyCash>.Instance.Get(eachInfo.CASHKIND);
            if (buycash == null)
                continue;

            if (buycash.Type.Equals("CASH") == false)
                continue;

            // Creates the row only when none exists yet for that Order. Entries marked IsShow 0
            // get no row.
            GetContentsTreasureCash(buycash.Order, eachInfo);
        }

        // 결제가 아닌 자원 구매
        if (null != infoList)
        {
            // Prefab rows map through TargetKind to TableBuyCash, and only "RICE" records are
            // used. These rows already exist in the grid, so they are renamed and bound instead of
            // cloned.
            foreach (NrPrefabControlInfo eachInfo in infoList.Values)
            {
                NrBuyCashInfo buycash_cash = NrTSingleton<TableBuyCash>.Instance.Get(eachInfo.TargetKind);
                if (buycash_cash == null)
                    continue;

                if (buycash_cash.Type.Equals("RICE") == false)
                    continue;

                Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
                if (null == (Object)childTransform)
                {
                    continue;
                }

                TreasureCashUIInfo sectionInfo = new TreasureCashUIInfo();
                sectionInfo._go = childTransform.gameObject;
                // Renamed in the same "Cash" + (Order + 1) form as cloned rows. UpdateTreasureInfo
                // later builds the handler name from this name.
                sectionInfo._go.name = string.Format("{0}{1:D4}", "Cash", buycash_cash.Order + 1);
                sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

                BindControl(childTransform, ref sectionInfo._labelMakeLimit, "Label_MakeLimit");
                BindControl(childTransform, ref sectionInfo._buttonInfo, "Button_Help");

                Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
                BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
                BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

                BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
                BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");
                BindControl(sectionInfo._spriteFace.transform, ref sectionInfo._spriteShadow, "Sprite_body2");

                // Add throws if a cash entry has already taken this Order.
                _billingItemList.Add(buycash_cash.Order, sectionInfo);
			}
        }
    }

    /// <summary>
    /// Castle rows bind the selected marker, inside-space label, required-level overlay, cost,
    /// name, face and shadow. Each row's button data holds the ground id.
    /// </summary>
    private void SetCastleControl()
    {
        string sectionName = "Castle";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            if (null == (Object)childTransform)
            {
                continue;
            }

            CastleUIInfo sectionInfo = new CastleUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            // Read without a null check, so every castle row needs a "Sprite_Selected" child.
            Transform childSelectedTransform = NkUtil.GetChildNoRecursive(childTransform, "Sprite_Selected");
            sectionInfo._goSelected = childSelectedTransform.gameObject;

            BindControl(childTransform, ref sectionInfo._labelInsideSpace, "Label_InsideSpace");

            Transform childTransformRequireLv = NkUtil.GetChildNoRecursive(childTransform, "RequiredLv");
            sectionInfo._goRequireLv = childTransformRequireLv.gameObject;
            BindControl(childTransformRequireLv, ref sectionInfo._labelRequireLv, "Label_RequirePalaceLevel");

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
            BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");
            BindControl(sectionInfo._spriteFace.transform, ref sectionInfo._spriteShadow, "Sprite_body2");

            _castleList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Protection rows bind cost, name, icon and the "Label_DayLimit" day count.
    /// </summary>
    private void SetProtectControl()
    {
        string sectionName = "Protect";
        string settingUIKey = string.Format("Button_{0}", sectionName);

        UIGrid grid = _gridList[sectionName];
        SortedDictionary<int, NrPrefabControlInfo> infoList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, settingUIKey);
        if (null == infoList)
        {
            return;
        }

        foreach (NrPrefabControlInfo eachInfo in infoList.Values)
        {
            Transform childTransform = NkUtil.GetChildNoRecursive(grid.transform, eachInfo.ObjectName);
            if (null == (Object)childTransform)
            {
                continue;
            }

            ProtectUIInfo sectionInfo = new ProtectUIInfo();
            sectionInfo._go = childTransform.gameObject;
            sectionInfo._button = childTransform.GetComponent<UIButtonEx>();

            Transform childTransformResource = NkUtil.GetChildNoRecursive(childTransform, "Resource");
            BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
            BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

            BindControl(childTransform, ref sectionInfo._labelName, "Label_Name");
            BindControl(childTransform, ref sectionInfo._spriteFace, "Sprite_body");
            BindControl(childTransform, ref sectionInfo._dayLimit, "Label_DayLimit");
            _protectList.Add(eachInfo.Order, sectionInfo);
        }
    }

    /// <summary>
    /// Binds the three labels used by UpdateGMCashMoneyInfo.
    /// </summary>
    private void SetGMCashMoneyControl()
    {
        BindControl(UIObject.transform, ref _labelBuyCash, "Label_BuyCash");
        BindControl(UIObject.transform, ref _labelBuyMoney, "Label_BuyMoney");
        BindControl(UIObject.transform, ref _labelBuyMoney2, "Label_BuyMoney2");
    }

    public override void Update()
    {
    }

    /// <summary>
    /// On open, removes any AudioSource on general rows, refreshes all sections and the VIP bar,
    /// turns on the foreground camera with blur, and reports the "EnterRealmShop" placement.
    /// </summary>
    public override void Open()
    {
        base.Open();

        //HIDE SCOUTING SOUND IN TERRITORY
        foreach (GeneralUIInfo eachSection in _generalList.Values)
        {
            if (eachSection == null)
            {
                continue;
            }

            // DestroyImmediate removes the component in the same frame, before any later code this
            // frame could play it.
            AudioSource ssoundEmit = eachSection._go.GetComponent<AudioSource>();

            if (null != ssoundEmit)
            {
                Object.DestroyImmediate(ssoundEmit);
            }
        }

        UpdateUI();
        UpdateVipInfo();

        // CamFG1 is switched on before blur is requested on the main camera. A missing camera
        // controller only skips the blur.
        MainCameraController.CamFG1.gameObject.SetActive(true);
        MainCameraController mainCameraController = GlobalFunc.GetCamera();
        if (null != mainCameraController)
        {
            mainCameraController.SetBlur(true);
        }

        MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("EnterRealmShop", false);
    }

    /// <summary>
    /// Clears the blur and reopens the main dialog before base.Close runs. After closing, it
    /// reports "ExitRealmShop" and hides both siege arrows.
    /// </summary>
    public override void Close()
    {
        MainCameraController mainCameraController = GlobalFunc.GetCamera();
        if (null != mainCameraController)
        {
            mainCameraController.SetBlur(false);
        }

        UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
        base.Close();

        MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("ExitRealmShop", false);
        NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
        NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
    }

    /// <summary>
    /// Same camera and main-dialog restore as Close, without the placement event or the arrow
    /// hiding.
    /// </summary>
    public override void CloseProcess()
    {
        MainCameraController mainCameraController = GlobalFunc.GetCamera();
        if (null != mainCameraController)
        {
            mainCameraController.SetBlur(false);
        }

        UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
        base.CloseProcess();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// Refreshes everything: the badges, every section's rows, the GM labels, the shared resource
    /// UI, the rice ratio, the exploit score and the VIP bar.
    /// </summary>
    public void UpdateUI()
    {
        UpdateRemainBuildingCount();
        UpdateSectionInfo();
        UpdateGMCashMoneyInfo();

        NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

        long MaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.GOLD);
        // Both values are cast to float so the ratio is not truncated by integer division. For
        // example, 3,000 rice against a maximum of 12,000 gives 0.25. A zero maximum gives
        // infinity or NaN instead of throwing.
        float riceprogress = (float)NrTSingleton<CTerritory>.Instance.GetRice() / (float)MaxResource;

        SetRiceProgress(riceprogress);

        // N0 adds group separators and no decimals, so 1234567 shows as "1,234,567" in a culture
        // that groups by thousands.
        _labelExploit.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Exploit);

        UpdateVipInfo();
    }

    /// <summary>
    /// Sets each section checkbox's count badge. The badge is hidden when the remaining count is
    /// zero or less, during the tutorial, or for Item, Treasure, Castle and Protect. Only Resource,
    /// Defense and Army can show one.
    /// </summary>
    private void UpdateRemainBuildingCount()
    {
        foreach (string eachSection in _sectionList)
        {
            if (string.IsNullOrEmpty(eachSection) == true)
                continue;

            if (_availableUIList.ContainsKey(eachSection) == false)
                continue;

            AvailableUIInfo availableInfo = _availableUIList[eachSection];
            int remainCount = NrTSingleton<CTerritory>.Instance.GetRemainSectionBuildingCount(eachSection);

            bool bIsTutorial = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();
            
            bool showThisLabel = true;
            if (0 >= remainCount)
                showThisLabel = false;
            else if (bIsTutorial)
                showThisLabel = false;

            if (eachSection.Equals("Item") || eachSection.Equals("Treasure") || eachSection.Equals("Castle") || eachSection.Equals("Protect"))
            {
                showThisLabel = false;
            }

            // The text is written even when the badge is hidden. "[-]" closes a color tag, so 3
            // becomes "3[-]".
            availableInfo._label.text = string.Format("{0:N0}[-]", remainCount);
            availableInfo._go.SetActive(showThisLabel);
        }
    }

    private void UpdateSectionInfo()
    {
        UpdateResourceInfo();
        UpdateDefenseInfo();
        UpdateArmyInfo();
        UpdateItemInfo();
        UpdateTreasureInfo();
        UpdateCastleInfo();
        UpdateProtectInfo();
    }

    /// <summary>
    /// Refreshes building rows. It first finds the lowest palace level above the current one at
    /// which any listed building has a positive max count. It then shows a row only if that level
    /// meets both the building's RequirePalaceLevel and its GetPalaceLevelForBuild level, and fills
    /// the row's build time, count, cost and requirement text.
    /// </summary>
    private void UpdateResourceInfo()
    {
        CTerritoryBuilding castle = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)eBuildingKind.CASTLE);
        if (castle == null)
        {
            return;
        }

        NrBuildingInfo citadelInfo = NrTSingleton<TableBuildingInfo>.Instance.Getmaxlevel((int)eBuildingKind.CASTLE, eNrTable.KIND);
        if (null == citadelInfo)
        {
            return;
        }

        int palaceLevel = 0;
        // Example: with a current palace level of 3 and a castle max level of 10, if all max
        // counts are zero at level 4 but one is positive at level 5, the loop stops with
        // palaceLevel 5. If no level qualifies, or the list is empty, the loop ends at max level +
        // 1.
        for (palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1; palaceLevel <= citadelInfo.Level; palaceLevel++)
        {
            int sumMaxResource = 0;

            foreach (ResourceUIInfo eachInfo in _resourceList.Values)
            {
                UIButtonEx button = eachInfo._button;
                // Unboxing requires the button's data to hold a boxed int. Null or another type
                // throws here.
                int resourceKind = (int)button.data;

                sumMaxResource += NrTSingleton<TablePalaceInfo>.Instance.MaxCount(resourceKind, palaceLevel);
            }

            if (0 < sumMaxResource)
                break;
        }

        foreach (ResourceUIInfo eachInfo in _resourceList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int resourceKind = (int)button.data;

            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(resourceKind, eNrTable.KIND);
            // A kind missing from TableBuildingInfo hides the row and skips the rest of its setup.
            if (buildingInfo == null)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            eachInfo._labelName.text = buildingInfo.Name;

            int maxPalaceLevelForBuild = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(resourceKind);
            // A row appears for requirements up to the level found above. With palaceLevel 5, a
            // building needing level 5 shows, and one needing level 6 stays hidden.
            bool orderableBuild = (palaceLevel >= buildingInfo.RequirePalaceLevel && palaceLevel >= maxPalaceLevelForBuild);

            eachInfo._go.SetActive(orderableBuild);

            string bodyCode = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
            eachInfo._spriteFace.spriteName = bodyCode;
            eachInfo._spriteShadow.spriteName = bodyCode;
            eachInfo._spriteRequired.spriteName = bodyCode;

            // The max count uses the castle building's own level, not the search level above.
            int maxCount = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingInfo.Kind, castle.level);
            int currentCount = NrTSingleton<CTerritory>.Instance.GetBuildingCount(buildingInfo.Kind);

            // The build time shrinks by the VIP rate, and the product is truncated to an int. A
            // BuildTime of 600 with a rate of 0.1 shows 600 - 60 = 540.
            eachInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString(buildingInfo.BuildTime - (int)((NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * buildingInfo.BuildTime)), false);
            eachInfo._labelCurrentMax.text = string.Format("{0:N0}/{1:N0}", currentCount, maxCount);

            string costSpriteName = string.Empty;
            long costMount = 0;
            bool isEnoughCost = true;
            // When a building has both costs, the cash block below overwrites the icon and amount.
            // A shortfall in either resource still marks the cost as not enough.
            if (0 != buildingInfo.CostRice)
            {
                costSpriteName = "Icon_Rice";
                costMount = buildingInfo.CostRice;

                if (NrTSingleton<CTerritory>.Instance.GetRice() < buildingInfo.CostRice)
                {
                    isEnoughCost = false;
                }
            }

            if (0 != buildingInfo.CostCash)
            {
                costSpriteName = "Icon_Jade";
                costMount = buildingInfo.CostCash;

                if (NrTSingleton<CUser>.Instance.Cash < buildingInfo.CostCash)
                {
                    isEnoughCost = false;
                }
            }

            eachInfo._spriteCost.spriteName = costSpriteName;

            // The amount is shown white when affordable and in the "B26F00" color tag when not.
            if (isEnoughCost == true)
            {
                eachInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", costMount);
            }
            else
            {
                eachInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", costMount);
            }

            bool buildable = false;
            bool isMaxCountOver = false;
            bool isPalaceLevelOver = false;
            bool isRequirePalaceLevel = false;
            int requirePalaceLevel = 0;
            int requireBuildingLevel = 0;
            int requiredTecnologyLevel = 0;

            // Of the out values, only the palace flag and the three required levels are read
            // below.
            buildable = NrTSingleton<CTerritory>.Instance.CanBuild(resourceKind, out isMaxCountOver, out isPalaceLevelOver,
                out isRequirePalaceLevel, out requirePalaceLevel, out requireBuildingLevel, out requiredTecnologyLevel);

            // Requirement text has a fixed precedence: palace level first, then building level,
            // then technology level. A row with none of these, or a buildable row, hides the
            // overlay and shows the face sprite.
            if (!buildable && true == isRequirePalaceLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", 65);
                string format2 = string.Empty;
                // ReplaceParam fills the template's "param" placeholder with the required level
                // and writes the result into format2.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requirePalaceLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else if (!buildable && 0 < requireBuildingLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_CASTERBUILDING_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requireBuildingLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else if (!buildable && 0 < requiredTecnologyLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_TECHNOLOGY_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requiredTecnologyLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else
            {
                eachInfo._goRequireLv.SetActive(false);
                eachInfo._spriteFace.gameObject.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(false);
            }

            // The help button's UIButtonMessage gets a target only when it has none, so a target
            // set in the prefab is kept. Storing the kind in data tells the handler which building
            // to describe.
            UIButtonMessage msg = eachInfo._buttonInfo.GetComponent<UIButtonMessage>();
            if (null != msg && null == msg.target)
            {
                msg.target = GameObject.Find("UIEventUnitInfo");
                msg.functionName = "OnClickUnitInfo";
            }
            eachInfo._buttonInfo.data = resourceKind;

            // Example: max 4 and current 1 give 3 remaining, and the badge shows "3[-]". When
            // current reaches or passes max, the value is zero or negative and the badge is
            // hidden.
            int remainingCount = maxCount - currentCount;
            // The conditional yields true exactly when remainingCount is above zero.
            bool showThisLabel = remainingCount > 0 ? showThisLabel = true : false;
            
            bool bIsTutorial = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();
            if (bIsTutorial)
            {
                showThisLabel = false;
            }

            eachInfo._labelAvailable.text = string.Format("{0:N0}[-]", remainingCount);
            eachInfo._goAvailable.SetActive(showThisLabel);
        }

        // repositionNow makes the grid lay out its children again, so rows hidden above leave no
        // gaps.
        _gridList["Resource"].repositionNow = true;
    }

    /// <summary>
    /// Same procedure as UpdateResourceInfo for defense rows. The palace-level text comes from
    /// eUISTRING_CASTLELEVEL_LV instead of System text 65.
    /// </summary>
    private void UpdateDefenseInfo()
    {
        CTerritoryBuilding castle = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)eBuildingKind.CASTLE);
        if (castle == null)
        {
            return;
        }

        NrBuildingInfo citadelInfo = NrTSingleton<TableBuildingInfo>.Instance.Getmaxlevel((int)eBuildingKind.CASTLE, eNrTable.KIND);
        if (null == citadelInfo)
        {
            return;
        }

        int palaceLevel = 0;
        for (palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1; palaceLevel <= citadelInfo.Level; palaceLevel++)
        {
            int sumMaxResource = 0;

            foreach (DefenseUIInfo eachInfo in _defenseList.Values)
            {
                UIButtonEx button = eachInfo._button;
                int resourceKind = (int)button.data;

                sumMaxResource += NrTSingleton<TablePalaceInfo>.Instance.MaxCount(resourceKind, palaceLevel);
            }

            if (0 < sumMaxResource)
                break;
        }

        foreach (DefenseUIInfo eachInfo in _defenseList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int resourceKind = (int)button.data;

            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(resourceKind, eNrTable.KIND);
            if (buildingInfo == null)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            eachInfo._labelName.text = buildingInfo.Name;

            int maxPalaceLevelForBuild = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(resourceKind);
            bool orderableBuild = (palaceLevel >= buildingInfo.RequirePalaceLevel && palaceLevel >= maxPalaceLevelForBuild);

            eachInfo._go.SetActive(orderableBuild);

            string bodyCode = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
            eachInfo._spriteFace.spriteName = bodyCode;
            eachInfo._spriteShadow.spriteName = bodyCode;
            eachInfo._spriteRequired.spriteName = bodyCode;

            int maxCount = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingInfo.Kind, castle.level);
            int currentCount = NrTSingleton<CTerritory>.Instance.GetBuildingCount(buildingInfo.Kind);

            eachInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString(buildingInfo.BuildTime - (int)((NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * buildingInfo.BuildTime)), false);
            eachInfo._labelCurrentMax.text = string.Format("{0:N0}/{1:N0}", currentCount, maxCount);

            string costSpriteName = string.Empty;
            long costMount = 0;
            bool isEnoughCost = true;
            if (0 != buildingInfo.CostRice)
            {
                costSpriteName = "Icon_Rice";
                costMount = buildingInfo.CostRice;

                if (NrTSingleton<CTerritory>.Instance.GetRice() < buildingInfo.CostRice)
                {
                    isEnoughCost = false;
                }
            }

            if (0 != buildingInfo.CostCash)
            {
                costSpriteName = "Icon_Jade";
                costMount = buildingInfo.CostCash;

                if (NrTSingleton<CUser>.Instance.Cash < buildingInfo.CostCash)
                {
                    isEnoughCost = false;
                }
            }

            eachInfo._spriteCost.spriteName = costSpriteName;

            if (isEnoughCost == true)
            {
                eachInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", costMount);
            }
            else
            {
                eachInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", costMount);
            }

            bool buildable = false;
            bool isMaxCountOver = false;
            bool isPalaceLevelOver = false;
            bool isRequirePalaceLevel = false;
            int requirePalaceLevel = 0;
            int requireBuildingLevel = 0;
            int requiredTecnologyLevel = 0;

            buildable = NrTSingleton<CTerritory>.Instance.CanBuild(resourceKind, out isMaxCountOver, out isPalaceLevelOver,
                out isRequirePalaceLevel, out requirePalaceLevel, out requireBuildingLevel, out requiredTecnologyLevel);

            if (!buildable && true == isRequirePalaceLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_CASTLELEVEL_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requirePalaceLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else if (!buildable && 0 < requireBuildingLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_CASTERBUILDING_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requireBuildingLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else if (!buildable && 0 < requiredTecnologyLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_TECHNOLOGY_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requiredTecnologyLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else
            {
                eachInfo._goRequireLv.SetActive(false);
                eachInfo._spriteFace.gameObject.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(false);
            }

            UIButtonMessage msg = eachInfo._buttonInfo.GetComponent<UIButtonMessage>();
            if (null != msg && null == msg.target)
            {
                msg.target = GameObject.Find("UIEventUnitInfo");
                msg.functionName = "OnClickUnitInfo";
            }
            eachInfo._buttonInfo.data = resourceKind;

            int remainingCount = maxCount - currentCount;
            bool showThisLabel = remainingCount > 0 ? showThisLabel = true : false;

            bool bIsTutorial = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();
            if (bIsTutorial)
            {
                showThisLabel = false;
            }

            eachInfo._labelAvailable.text = string.Format("{0:N0}[-]", remainingCount);
            eachInfo._goAvailable.SetActive(showThisLabel);
        }

        _gridList["Defense"].repositionNow = true;
    }

    /// <summary>
    /// Same procedure as UpdateDefenseInfo for army rows, including the eUISTRING_CASTLELEVEL_LV
    /// palace text.
    /// </summary>
    private void UpdateArmyInfo()
    {
        CTerritoryBuilding castle = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)eBuildingKind.CASTLE);
        if (castle == null)
        {
            return;
        }

        NrBuildingInfo citadelInfo = NrTSingleton<TableBuildingInfo>.Instance.Getmaxlevel((int)eBuildingKind.CASTLE, eNrTable.KIND);
        if (null == citadelInfo)
        {
            return;
        }

        int palaceLevel = 0;
        for (palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1; palaceLevel <= citadelInfo.Level; palaceLevel++)
        {
            int sumMaxResource = 0;

            foreach (ArmyUIInfo eachInfo in _armyList.Values)
            {
                UIButtonEx button = eachInfo._button;
                int resourceKind = (int)button.data;

                sumMaxResource += NrTSingleton<TablePalaceInfo>.Instance.MaxCount(resourceKind, palaceLevel);
            }

            if (0 < sumMaxResource)
                break;
        }

        foreach (ArmyUIInfo eachInfo in _armyList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int resourceKind = (int)button.data;

            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(resourceKind, eNrTable.KIND);
            if (buildingInfo == null)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            eachInfo._labelName.text = buildingInfo.Name;

            int maxPalaceLevelForBuild = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(resourceKind);
            bool orderableBuild = (palaceLevel >= buildingInfo.RequirePalaceLevel && palaceLevel >= maxPalaceLevelForBuild);

            eachInfo._go.SetActive(orderableBuild);

            string bodyCode = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
            eachInfo._spriteFace.spriteName = bodyCode;
            eachInfo._spriteShadow.spriteName = bodyCode;
            eachInfo._spriteRequired.spriteName = bodyCode;

            int maxCount = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingInfo.Kind, castle.level);
            int currentCount = NrTSingleton<CTerritory>.Instance.GetBuildingCount(buildingInfo.Kind);

            eachInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString(buildingInfo.BuildTime - (int)((NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * buildingInfo.BuildTime)), false);
            eachInfo._labelCurrentMax.text = string.Format("{0:N0}/{1:N0}", currentCount, maxCount);

            string costSpriteName = string.Empty;
            long costMount = 0;
            bool isEnoughCost = true;
            if (0 != buildingInfo.CostRice)
            {
                costSpriteName = "Icon_Rice";
                costMount = buildingInfo.CostRice;

                if (NrTSingleton<CTerritory>.Instance.GetRice() < buildingInfo.CostRice)
                {
                    isEnoughCost = false;
                }
            }

            if (0 != buildingInfo.CostCash)
            {
                costSpriteName = "Icon_Jade";
                costMount = buildingInfo.CostCash;

                if (NrTSingleton<CUser>.Instance.Cash < buildingInfo.CostCash)
                {
                    isEnoughCost = false;
                }
            }

            eachInfo._spriteCost.spriteName = costSpriteName;

            if (isEnoughCost == true)
            {
                eachInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", costMount);
            }
            else
            {
                eachInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", costMount);
            }

            bool buildable = false;
            bool isMaxCountOver = false;
            bool isPalaceLevelOver = false;
            bool isRequirePalaceLevel = false;
            int requirePalaceLevel = 0;
            int requireBuildingLevel = 0;
            int requiredTecnologyLevel = 0;

            buildable = NrTSingleton<CTerritory>.Instance.CanBuild(resourceKind, out isMaxCountOver, out isPalaceLevelOver,
                out isRequirePalaceLevel, out requirePalaceLevel, out requireBuildingLevel, out requiredTecnologyLevel);

            if (!buildable && true == isRequirePalaceLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_CASTLELEVEL_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requirePalaceLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else if (!buildable && 0 < requireBuildingLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_CASTERBUILDING_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requireBuildingLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else if (!buildable && 0 < requiredTecnologyLevel)
            {
                string format1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_TECHNOLOGY_LV);
                string format2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format2, format1, "param", requiredTecnologyLevel);

                eachInfo._labelRequireLv.text = format2;
                eachInfo._goRequireLv.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(true);
            }
            else
            {
                eachInfo._goRequireLv.SetActive(false);
                eachInfo._spriteFace.gameObject.SetActive(true);
                eachInfo._spriteRequired.gameObject.SetActive(false);
            }

            UIButtonMessage msg = eachInfo._buttonInfo.GetComponent<UIButtonMessage>();
            if (null != msg && null == msg.target)
            {
                msg.target = GameObject.Find("UIEventUnitInfo");
                msg.functionName = "OnClickUnitInfo";
            }
            eachInfo._buttonInfo.data = resourceKind;

            int remainingCount = maxCount - currentCount;
            bool showThisLabel = remainingCount > 0 ? showThisLabel = true : false;

            bool bIsTutorial = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();
            if (bIsTutorial)
            {
                showThisLabel = false;
            }

            eachInfo._labelAvailable.text = string.Format("{0:N0}[-]", remainingCount);
            eachInfo._goAvailable.SetActive(showThisLabel);
        }

        _gridList["Army"].repositionNow = true;
    }

    /// <summary>
    /// Fills item rows from TableItem by the kind in each button's data. A kind missing from the
    /// table hides the row.
    /// </summary>
    private void UpdateItemInfo()
    {
        foreach (ItemUIInfo eachInfo in _itemList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int resourceKind = (int)button.data;

            NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(resourceKind);
            if (itemInfo == null)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            int makeCountLimit = itemInfo.SELL_COUNT;
            int costCash = itemInfo.COST_CASH;
            string spriteName = itemInfo.ITEM_IMAGE;

            eachInfo._labelCost.text = string.Format("{0:N0}[-]", costCash);
            string formatMakeLimit1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_MAKELIMIT);
            string formatMakeLimit2 = string.Empty;
            string param = string.Format("{0:N0}", makeCountLimit);
            // SELL_COUNT is formatted with N0 before it replaces "param" in the make-limit
            // template, so 1000 appears as "1,000".
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatMakeLimit2, formatMakeLimit1, "param", param);
            eachInfo._labelMakeLimit.text = formatMakeLimit2;

            eachInfo._labelName.text = NTextManager.Instance.GetText(itemInfo.ITEM_NAME_Type, itemInfo.ITEM_NAME_Idx);

            // Clicks go to the button's UIButtonMessage target as "OnClickBuyUserItem". The help
            // button is hidden for items.
            string buttonName = "OnClickBuyUserItem";
            UIButtonMessage msg = eachInfo._button.GetComponent<UIButtonMessage>();
            if (null != msg)
            {
                msg.functionName = buttonName;
            }

            eachInfo._spriteFace.spriteName = spriteName;

            eachInfo._buttonInfo.gameObject.SetActive(false);
        }

        _gridList["Item"].repositionNow = true;
    }

    /// <summary>
    /// Fills general rows from TableUnitInfo at the basic celestial level. A unit kind missing from
    /// the table hides its row.
    /// </summary>
    private void UpdateGeneralInfo()
    {
        foreach (GeneralUIInfo eachInfo in _generalList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int unitKind = (int)button.data;

            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, (int)NrCelestialLvInfo.CELESTIAL_LEVEL.BASIC_LEVEL, (NrUnitInfoType)eNrTable.KIND);
            if (unitInfo == null)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            // A DISPOSABLE of zero or less shows the quest condition with its castle and town-hall
            // levels and sets the scouted marker from CanBuyGeneral. Any other value shows the
            // not-for-sale text.
            if (unitInfo.DISPOSABLE <= 0)
            {
                int requireCastleLv = 0;
                int requireTownHallLv = 0;
                NrTSingleton<CTerritory>.Instance.GetQuestRewardGeneralInfo(unitKind, ref requireCastleLv, ref requireTownHallLv);

                string formatQuest1 = NTextManager.Instance.GetText("Interface", eUIString.eUISTRING_UI_INTERFACE_FILE_BUILDSELECTDLG_316);
                string formatQuest2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatQuest2, formatQuest1, "param1", requireCastleLv, "parma2", requireTownHallLv);
                eachInfo._labelQuestCondition.text = formatQuest2;

                bool scouted = false;
                bool canBuy = false;
                NrTSingleton<CTerritory>.Instance.CanBuyGeneral(unitKind, out scouted, out canBuy);
                eachInfo._goScouted.SetActive(scouted);
            }
            else
            {
                eachInfo._labelQuestCondition.text = NTextManager.Instance.GetText("Interface", e_Interface_String_ID.eSTR_QUEST_NOSALE);
            }

            eachInfo._labelCost.text = string.Format("{0:N0}", unitInfo.BuyCash);

            eachInfo._labelName.text = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX);

            // Such units get a portrait from the quest-portrait atlas "body_<code>" with sprite
            // "Body_<code>". Others use a fixed NPC atlas. If the load or atlas lookup fails, the
            // sprite is left as it was.
            if (unitInfo.DISPOSABLE <= 0)
            {
                GameObject bodyBionResource = TsLoaderManager.Instance.Load_Object(string.Format("ArtResources/UI/QuestPortrait/body_{0}", unitInfo.Code.ToLower()), TsLoadRequest.LoadType.None);
                if (null != bodyBionResource)
                {
                    UIAtlas atlas = bodyBionResource.GetComponent<UIAtlas>();
                    if (null != atlas)
                    {
                        eachInfo._spriteFace.atlas = atlas;
                        eachInfo._spriteFace.spriteName = string.Format("Body_{0}", unitInfo.Code.ToLower());
                    }
                }
            }
            else
            {
                GameObject newbeeResource = TsLoaderManager.Instance.Load_Object("ArtResources/UI/QuestPortrait/npc_kangketo", TsLoadRequest.LoadType.None);
                if (null != newbeeResource)
                {
                    UIAtlas atlas = newbeeResource.GetComponent<UIAtlas>();
                    if (null != atlas)
                    {
                        eachInfo._spriteFace.atlas = atlas;
                        eachInfo._spriteFace.spriteName = "Npc_kangketo";
                    }
                }
            }

            UIButtonMessage msg = eachInfo._buttonInfo.GetComponent<UIButtonMessage>();
            if (null != msg && null == msg.target)
            {
                msg.target = GameObject.Find("UIEventUnitInfo");
                msg.functionName = "OnClickUnitInfo";
            }
            eachInfo._buttonInfo.data = unitKind;
        }
    }

    /// <summary>
    /// Refreshes treasure rows in ascending Order. Each button's data is the TableBuyCash key: the
    /// cash kind for cloned rows, the prefab value for rice rows. Cash and rice records take
    /// separate branches.
    /// </summary>
    private void UpdateTreasureInfo()
    {
        foreach (TreasureCashUIInfo eachInfo in _billingItemList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int indexKey = (int)button.data;

            NrBuyCashInfo buycash = NrTSingleton<TableBuyCash>.Instance.Get(indexKey);
            if (buycash == null)
                continue;

            if (buycash.Type.Equals("CASH"))
            {
                // A cash row with no billing entry is hidden and skipped.
                BILLING_INFO InDataInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(indexKey);
                if (null == InDataInfo)
                {
                    eachInfo._go.SetActive(false);
                    continue;
                }

                var stEventPackageGoodsInfo = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(InDataInfo.CASHKIND);
                // An event package with a buy limit is hidden. The rest of the branch still fills
                // its labels, but the row stays inactive.
                if (stEventPackageGoodsInfo != null && InDataInfo.ACCOUNT_BUY_LIMIT >= 1)
                    eachInfo._go.SetActive(false);

                string imgname = string.Empty;
                string makeLimit = string.Empty;
                string makeLimitValue = string.Empty;
                NrBuyCashInfo buycash_cash = NrTSingleton<TableBuyCash>.Instance.Get(indexKey);
                if (buycash_cash != null)
                {
                    // IsShow 0 hides the row even if it was built earlier.
                    if (buycash_cash.IsShow == 0)
                    {
                        eachInfo._go.SetActive(false);
                        continue;
                    }

                    imgname = buycash_cash.Img;
                    makeLimitValue = string.Format("{0:N0}", buycash_cash.Mount);
                }

                if (buycash_cash == null)
                {
                    eachInfo._go.SetActive(false);
                    continue;
                }

                string formatMakeLimit1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_MAKELIMIT);
                string formatMakeLimit2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatMakeLimit2, formatMakeLimit1, "param", makeLimitValue);
                // A positive Mount2 adds a second label. With Mount 1000 and Mount2 200, the first
                // label gets the template with "1,000", and the second gets "+" followed by the
                // template with "200".
                if (0 < buycash_cash.Mount2)
                {
                    string extraLimit = string.Empty;
                    string extraLimitValue = string.Format("{0:N0}", buycash_cash.Mount2);
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref extraLimit, formatMakeLimit1, "param", extraLimitValue);
                    eachInfo._labelMakeLimit.text = formatMakeLimit2;
                    eachInfo._labelMakeLimit2.text = string.Format("+{0}", extraLimit);
                    eachInfo._labelMakeLimit.gameObject.SetActive(true);
                    eachInfo._labelMakeLimit2.gameObject.SetActive(true);
                }
                else
                {
                    eachInfo._labelMakeLimit.text = formatMakeLimit2;
                    eachInfo._labelMakeLimit.gameObject.SetActive(true);
                    eachInfo._labelMakeLimit2.gameObject.SetActive(false);
                }

                // The billing price is shown with two decimals, so 4.99 shows "4.99", next to the
                // "Icon_Won" sprite.
                eachInfo._labelCost.text = string.Format("{0:N2}[-]", InDataInfo.AND_COST);
                eachInfo._spriteCost.spriteName = "Icon_Won";

                // TITLE_TYPE is turned into the text category string, and TITLE_IDX picks the
                // title within it.
                string namekind = TKString.NEWString(InDataInfo.TITLE_TYPE);
                string makeName = NTextManager.Instance.GetText(namekind, InDataInfo.TITLE_IDX);
                eachInfo._labelName.text = makeName;
                eachInfo._spriteFace.spriteName = imgname;
                eachInfo._spriteShadow.spriteName = imgname;

                NrHelpInfoCash info = NrTSingleton<TableHelpInfoCash>.Instance.Get(indexKey);
                // The help button is shown only when TableHelpInfoCash has an entry for this key.
                bool isActive = info != null ? true : false;
                eachInfo._buttonInfo.gameObject.SetActive(isActive);
            }
            
            if (buycash.Type.Equals("RICE"))
            {
                int maxRice = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.GOLD);
                int buyRice = 0;
                int buyCash = 0;
                string imgname = string.Empty;
                string makeName = string.Empty;

                // Rice to buy is the room left below the maximum, floored at zero.
                buyRice = maxRice - NrTSingleton<CTerritory>.Instance.GetRice();
                if (0 > buyRice)
                    buyRice = 0;

                // The amount is then capped at Mount percent of the maximum. With a maximum of
                // 10,000, 2,000 held and Mount 50, the room is 8,000, the cap is 5,000 and buyRice
                // becomes 5,000. The cost in cash comes from GetCostZemFromResource.
                if ((maxRice * buycash.Mount * 0.01f) < buyRice)
                    buyRice = (int)(maxRice * (buycash.Mount * 0.01));

                buyCash = GlobalFunc.GetCostZemFromResource(buyRice);
                
                NrBuyCashInfo buycash_rice = NrTSingleton<TableBuyCash>.Instance.Get(indexKey);
                if (buycash_rice != null)
                {
                    imgname = buycash_rice.Img;
                }

                makeName = buycash.Title;

                string formatMakeLimit1 = NTextManager.Instance.GetText("System", eUIString.eUISTRING_RICELIMITBUY);
                string formatMakeLimit2 = string.Empty;
                string param = string.Format("{0:N0}", buyRice);
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatMakeLimit2, formatMakeLimit1, "param", param);
                eachInfo._labelMakeLimit.text = formatMakeLimit2;

                eachInfo._labelCost.text = string.Format("{0:N0}[-]", buyCash);
                eachInfo._labelName.text = makeName;

                // The handler name joins "OnClickBuy" with the row's object name as renamed in
                // SetTreasureControl. Order 2 gives "OnClickBuyCash0003".
                string buttonName = string.Format("OnClickBuy{0}", eachInfo._button.name);
                UIButtonMessage msg = eachInfo._button.GetComponent<UIButtonMessage>();
                if (null != msg)
                {
                    msg.functionName = buttonName;
                }
                eachInfo._spriteFace.spriteName = imgname;
                eachInfo._spriteShadow.spriteName = imgname;

                eachInfo._buttonInfo.gameObject.SetActive(false);
            }
        }

        _gridList["Treasure"].repositionNow = true;
    }

    /// <summary>
    /// Refreshes castle rows against the ground record of the current map. If the current map has
    /// no record, nothing is updated.
    /// </summary>
    private void UpdateCastleInfo()
    {
        NrGroundInfo usedGround = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
        if (null == usedGround)
        {
            return;
        }

        foreach (CastleUIInfo eachInfo in _castleList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int uniqId = (int)button.data;

            NrGroundInfo ground = NrTSingleton<TableGroundInfo>.Instance.Get(uniqId);
            if (ground == null)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            // Marks the row that matches the current map id.
            bool isSelected = NrTSingleton<CTerritory>.Instance.GetMapUniq() == uniqId ? true : false;
            eachInfo._goSelected.SetActive(isSelected);

            // This chain leaves a row active only when its required level is between the current
            // ground's and four above it. The SetActive call after it sets the state again from
            // palaceLevel alone.
            if (usedGround.REQUIRE_PALACE_LV > ground.REQUIRE_PALACE_LV) // 현재 성보다 요구성 레벨이 낮으면
            {
                button.gameObject.SetActive(false);
            }
            else if (usedGround.REQUIRE_PALACE_LV + 4 < ground.REQUIRE_PALACE_LV)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);
            }
            int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1;

            bool orderableBuild = (palaceLevel >= ground.REQUIRE_PALACE_LV);

            // The final state: visible when current palace level + 1 is at least the ground's
            // requirement, then hidden if the ground's level is below the current one. At palace
            // level 5, a ground requiring 6 shows and one requiring 7 does not.
            button.gameObject.SetActive(orderableBuild);

            if (usedGround.GROUNDLEVEL > ground.GROUNDLEVEL)
            {
                button.gameObject.SetActive(false);
            }

            string formatMoveLevel = NTextManager.Instance.GetText("System", 65);
            string param = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param, formatMoveLevel, "param", ground.REQUIRE_PALACE_LV);
            // The requirement label is shown, in the "FF4545" color tag, only while the current
            // palace level is below the ground's requirement.
            if (NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < ground.REQUIRE_PALACE_LV)
            {
                eachInfo._labelRequireLv.text = string.Format("[FF4545]{0}[-]", param);
                eachInfo._goRequireLv.SetActive(true);
            }
            else
            {
                eachInfo._labelRequireLv.text = string.Format("[FFFFFF]{0}[-]", param);
                eachInfo._goRequireLv.SetActive(false);
            }

            // The cost is compared against current rice and colored like building costs.
            if (ground.REQUIRE_RESOURCE_TREE > NrTSingleton<CTerritory>.Instance.GetRice())
            {
                eachInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", ground.REQUIRE_RESOURCE_TREE);
            }
            else
            {
                eachInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", ground.REQUIRE_RESOURCE_TREE);
            }

            eachInfo._labelName.text = ground.NAME;
            eachInfo._labelInsideSpace.text = ground.INSIDESPACE;

            // The ground's scene name doubles as the face and shadow sprite name.
            string bodyCode = ground.SCENE_NAME;
            eachInfo._spriteFace.spriteName = bodyCode;
            eachInfo._spriteShadow.spriteName = bodyCode;
        }

        _gridList["Castle"].repositionNow = true;
    }

    /// <summary>
    /// Fills protection rows from TableProtect by the key in each button's data. Icons and handler
    /// names come from each row's place among the rows that pass the table lookup.
    /// </summary>
    private void UpdateProtectInfo()
    {
        int curIndex = 0;

        foreach (ProtectUIInfo eachInfo in _protectList.Values)
        {
            UIButtonEx button = eachInfo._button;
            int protectTime = (int)button.data;

            NrTableProtectInfo pProtectUnitInfo = NrTSingleton<TableProtect>.Instance.Get(protectTime);
            if (null == pProtectUnitInfo)
            {
                eachInfo._go.SetActive(false);
                continue;
            }

            eachInfo._labelName.text = NTextManager.Instance.GetText("Interface", eUIString.eUISTRING_PROTECTIONCAR);
            string formatMakeLimit1 = NTextManager.Instance.GetText("Interface", eUIString.eUISTRING_UI_INTERFACE_FILE_BUILDSELECTDLG_331);
            string formatMakeLimit2 = string.Empty;

            // protecttime_day fills the "param" placeholder of the day-limit template.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatMakeLimit2, formatMakeLimit1, "param", pProtectUnitInfo.protecttime_day.ToString());
            eachInfo._dayLimit.text = formatMakeLimit2;
            eachInfo._labelCost.text = string.Format("{0:N0}[-]", pProtectUnitInfo.cost_cash);
            // The first shown row uses "Icon_protect", the second "Icon_protect2", the third
            // "Icon_protect3". A row skipped for a missing record does not advance curIndex.
            string bodyCode = string.Format("Icon_protect{0}", curIndex == 0 ? string.Empty : (curIndex + 1).ToString());
            eachInfo._spriteFace.spriteName = bodyCode;

            UIButtonMessage msg = eachInfo._button.GetComponent<UIButtonMessage>();
            if (null != msg)
            {
                // The click handler name embeds the key, so data 3 becomes "OnClickProtect3Day".
                msg.functionName = string.Format("OnClickProtect{0}Day", protectTime);
            }
            curIndex++;
        }

        _gridList["Protect"].repositionNow = true;
    }

    /// <summary>
    /// Hides the three GM labels on every UpdateUI.
    /// </summary>
    public void UpdateGMCashMoneyInfo()
    {
        _labelBuyCash.gameObject.SetActive(false);
        _labelBuyMoney.gameObject.SetActive(false);
        _labelBuyMoney2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Selects a section tab. With no name and no earlier selection it picks "Resource". An empty
    /// name after a selection matches no toggle, so the call returns with nothing changed.
    /// </summary>
    public void SetChecbox(string sectionName = "")
    {
        if (true == string.IsNullOrEmpty(sectionName) && true == string.IsNullOrEmpty(_selectedSectionName))
        {
            sectionName = "Resource";
        }

        if (false == _toggleList.ContainsKey(sectionName))
        {
            return;
        }

        // Setting the toggle fires its onChange delegates, including "OnCheck_<section>" added in
        // SetCheckboxControl, before the refresh below.
        _toggleList[sectionName].value = true;

        UpdateUI();

        _selectedSectionName = sectionName;
        _buttonCashInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows or hides one section grid and resets the scroll view. A section with no grid in
    /// _gridList is ignored.
    /// </summary>
    public void ToggleTab(string sectionName, bool bchecked)
    {
        if (false == _gridList.ContainsKey(sectionName))
        {
            return;
        }

        _gridList[sectionName].gameObject.SetActive(bchecked);
        _scrollView.ResetPosition();

        _buttonCashInfo.gameObject.SetActive(false);

        // Checking a tab hides the siege arrows, except on the first checked tab after the dialog
        // is created.
        if (true == bchecked)
        {
            if (false == _isFirstOpen)
            {
                NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
                NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
            }

            _isFirstOpen = false;
        }
    }

    /// <summary>
    /// Accessors for the top-bar cash and resource widgets bound in SetCashResourceControl.
    /// </summary>
    public UILabel		GetCashLabel() { return _labelCash; }
	public UISprite		GetCashIcon() { return _spriteCash; }
	public UILabel		GetResourceLabel() { return _labelResource; }
	public UISprite		GetResourceIcon() { return _spriteResource; }


    public void SetRiceProgress(float progress)
    {

    }

    /// <summary>
    /// Returns the rice widget record filled in SetCashResourceControl.
    /// </summary>
    public ResourceUIData get_riceUIData()
    {
        return riceUIData;
    }

    /// <summary>
    /// Returns the cash widget record filled in SetCashResourceControl.
    /// </summary>
    public ResourceUIData get_cashUIData()
    {
        return cashUIData;
    }

    /// <summary>
    /// Clones the cash template into the Treasure grid for a billing entry and binds its widgets.
    /// It returns early if the index is taken, the clone is null, or there is no Treasure grid.
    /// </summary>
    private void AddContentsTreasureCash(int index, PROTOCOL.COMMON.BILLING_INFO billingInfo)
    {
        if (_billingItemList.ContainsKey(index))
        {
            return;
        }

        GameObject go = GameObject.Instantiate(_prefab2) as GameObject;
        if (null == go)
        {
            return;
        }

        if (false == _gridList.ContainsKey("Treasure"))
        {
            return;
        }

        // The clone takes the grid's local scale, not the template's own scale.
        go.transform.parent = _gridList["Treasure"].transform;
        go.transform.localScale = _gridList["Treasure"].transform.localScale;

        // The "Cash" + (index + 1) naming matches the rice rows, so the Alphabetic grid sort keeps
        // all treasure rows in Order.
        go.name = string.Format("{0}{1:D4}", "Cash", index + 1);

        go.SetActive(true);

        TreasureCashUIInfo sectionInfo = new TreasureCashUIInfo();
        sectionInfo._go = go;
        sectionInfo._button = go.GetComponent<UIButtonEx>();

        BindControl(go.transform, ref sectionInfo._labelMakeLimit, "Label_MakeLimit");
        BindControl(go.transform, ref sectionInfo._labelMakeLimit2, "Label_MakeLimit2");
        BindControl(go.transform, ref sectionInfo._buttonInfo, "Button_Help");

        Transform childTransformResource = NkUtil.GetChildNoRecursive(go.transform, "Resource");
        BindControl(childTransformResource, ref sectionInfo._labelCost, "Label_Cost");
        BindControl(childTransformResource, ref sectionInfo._spriteCost, "Sprite (Icon_Wood)");

        BindControl(go.transform, ref sectionInfo._labelName, "Label_Name");
        BindControl(go.transform, ref sectionInfo._spriteFace, "Sprite_body");
        BindControl(sectionInfo._spriteFace.transform, ref sectionInfo._spriteShadow, "Sprite_body2");

        // Both buttons carry the cash kind. UpdateTreasureInfo reads it, and the click handlers
        // read it through UIButton.current.
        sectionInfo._button.data = billingInfo.CASHKIND;
        sectionInfo._buttonInfo.data = billingInfo.CASHKIND;

        BindEvent(sectionInfo._button, OnClickBillingItem);
        BindEvent(sectionInfo._buttonInfo, OnClickBillingItemInfo);

        _billingItemList.Add(index, sectionInfo);
    }

    /// <summary>
    /// Returns the treasure row for an Order and creates it on first request. It returns null when
    /// the entry's TableBuyCash record has IsShow 0. An entry with no TableBuyCash record is still
    /// added.
    /// </summary>
    private TreasureCashUIInfo GetContentsTreasureCash( int index, PROTOCOL.COMMON.BILLING_INFO billingInfo )
    {
        NrBuyCashInfo buycash = NrTSingleton<TableBuyCash>.Instance.Get(billingInfo.CASHKIND);
        if (buycash != null)
        {
            if (buycash.IsShow == 0)
            {
                return null;
            }
        }

        if (false == _billingItemList.ContainsKey(index))
        {
            AddContentsTreasureCash(index, billingInfo);
        }

        return _billingItemList[index];
    }

    /// <summary>
    /// UIButton.current is the button whose click is being handled, so the cast reads the cash kind
    /// that AddContentsTreasureCash stored. Null data or an unknown billing entry ends the click.
    /// </summary>
    private void OnClickBillingItem()
    {
        if (null == ((UIButtonEx)UIButton.current).data)
        {
            return;
        }
		
        int cashKind = (int)((UIButtonEx)UIButton.current).data;

        BILLING_INFO InDataInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(cashKind);
        if (null == InDataInfo)
        {
            return;
        }

        // Package entries go through Check_BuyPackageGood first. A false result stops the
        // purchase.
        if(InDataInfo.ITEMTYPE == ITEMTYPE_PACKAGE)
        {
            if(!NrTSingleton<EventPackageGoodsInfoManager>.Instance.Check_BuyPackageGood(cashKind))
                return;
        }

        Send_BUY_PURCHASE(cashKind);
    }

    /// <summary>
    /// Starts a self purchase of the given cash kind through BillingManager.
    /// </summary>
    void Send_BUY_PURCHASE(int cashkind)
    {
        BillingManager.Instance.PurchaseItem(cashkind, BillingManager.eBillingType.BT_SELF);
    }

    /// <summary>
    /// Opens the cash help dialog for the clicked row's cash kind, read from its help button's
    /// data.
    /// </summary>
    private void OnClickBillingItemInfo()
    {
        if (null == ((UIButtonEx)UIButton.current).data)
        {
            return;
        }

        int itemId = (int)((UIButtonEx)UIButton.current).data;

        HelpInfoCashDlg dlg = UIFormManager.Instance.GetUIForm<HelpInfoCashDlg>("Help_Unit", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.Initialize(itemId);

        dlg.Open();
    }

    /// <summary>
    /// Shows the VIP level and progress inside the current step. Progress is experience above this
    /// level's threshold divided by the gap to the next threshold. When there is no next step, the
    /// bar is full and the max label shows.
    /// </summary>
    public void UpdateVipInfo()
    {
        int vipLevel = NrTSingleton<CUser>.Instance.GetVipLevel();

        _sbTemp.Length = 0;
        _sbTemp.AppendFormat("Lv.{0:N0}", vipLevel);
        _labelVipLevel.text = _sbTemp.ToString();

        int currentVipExp = NrTSingleton<CUser>.Instance.VipExp;
        int currentStepNeedVipExp = 0;
        int nextStepNeedVipExp = 0;

        NrVipExp currentStepVipExp = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(vipLevel);
        if (null != currentStepVipExp)
        {
            currentStepNeedVipExp = currentStepVipExp.NEED_EXP;
        }

        NrVipExp nextStepVipExp = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(vipLevel + 1);
        if (null != nextStepVipExp)
        {
            nextStepNeedVipExp = nextStepVipExp.NEED_EXP;
        }

        // Example: thresholds of 1,000 for this level and 2,500 for the next, with 1,600
        // experience, give a step of 1,500 and a gain of 600. The bar is at 0.4 and the label
        // reads "600/1,500".
        int stepDiffExp = nextStepNeedVipExp - currentStepNeedVipExp;
        int currentDiffExp = currentVipExp - currentStepNeedVipExp;

        float vipExpPercent = 0;
        // At the top level the next lookup fails, so the next threshold stays 0 and the step is
        // zero or negative. The bar is then set to 1 instead of dividing.
        if (0 < stepDiffExp)
        {
            vipExpPercent = ((float)currentDiffExp / (float)stepDiffExp);
        }
        else
        {
            vipExpPercent = 1.0f;
        }

        _sliderVipExp.value = vipExpPercent;

        _sbTemp.Length = 0;
        _sbTemp.AppendFormat("{0:N0}/{1:N0}", currentDiffExp, stepDiffExp);
        _labelVipExp.text = _sbTemp.ToString();
        if (0 < stepDiffExp)
        {
            _labelVipExp.gameObject.SetActive(true);
            _labelVipExpMax.gameObject.SetActive(false);
        }
        else
        {
            _labelVipExp.gameObject.SetActive(false);
            _labelVipExpMax.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the VIP info dialog and hides both siege arrows.
    /// </summary>
    private void OnClickVipInfo()
    {
        UIFormManager.Instance.OpenUIForm<VipInfoDlg>("VipInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
        NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
        NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
    }
}
