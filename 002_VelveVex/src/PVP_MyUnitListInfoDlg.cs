/*
 * Builds a PVP unit and building list dialog: BindUIControls clones one slot per prefab-control
 * table row into each category grid and stores the slot wrappers in dictionaries keyed by
 * category. Each Open path closes tooltips, shows one tab, refreshes every slot's name, level and
 * sprite, then repositions all grids at the end of the frame. A slot click reads the tBtnInfo
 * stored in its button and opens PVP_MyUnitSelectDlg with the full kind list for that tab. A
 * unit's tech icon shows a tooltip that closes after two seconds. The grids, dictionaries and kind
 * lists filled during binding must exist before the events or any Open path use them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValtaNix;
using BaseTable;

public class PVP_MyUnitListInfoDlg : UIForm
{
    /// <summary>
    /// The values of this enum index m_Grid_Unit and are the keys of Dic_UnitInfoUI. E_UT_NONE (0)
    /// never gets a grid, and E_UT_MAX (5) is only the array length.
    /// </summary>
    public enum E_UnitType
    {
        E_UT_NONE,
        E_UT_BASIC,
        E_UT_SPECIAL,
        E_UT_MAGIC,
        E_UT_MECHANIC,

        E_UT_MAX,
    }

    /// <summary>
    /// The values of this enum index m_Grid_Building and are the keys of Dic_BuildingInfoUI.
    /// E_BT_MAX (6) sizes the array, and slot 0 stays null.
    /// </summary>
    public enum E_BuildingType
    {
        E_BT_NONE,
        E_BT_RESOURCES,
        E_BT_SPECIAL,
        E_BT_PRODUCTION,
        E_BT_PRODUCTION2,
        E_BT_DEFENSE,

        E_BT_MAX,
    }

    /// <summary>
    /// The values 1 (soldier) and 2 (building) are passed as plain ints to Active_Category, and
    /// they are also stored in tBtnInfo.TapType.
    /// </summary>
    private enum eTabType
    {
        E_TT_NONE,
        E_TT_SOLDIER,
        E_TT_BUILDING,

        E_TT_MAX,
    }
    
    /// <summary>
    /// Controls for one tab, indexed by eTabType. The E_TT_NONE entry is left at its default and is
    /// skipped by Active_Category.
    /// </summary>
    struct tTabInfo
    {
        public Transform  Trans_Root;
        public UIButtonEx Button_Tab;
        public UIToggle   Toggle_Tab;
        public Transform  Trans_Available;
        public UILabel    Label_Tab;
    }

    /// <summary>
    /// Boxed into each slot button's data so that click handlers can recover the slot's tab, its
    /// table TargetKind, and its category enum value. TargetTechKind is the parsed EventReceiver
    /// column, and it is 0 when that column is empty.
    /// </summary>
    struct tBtnInfo
    {
        public int TapType;
        public int TargetKind;
        public int TargetType;
        public int TargetTechKind;
    }

    /// <summary>
    /// Wraps one cloned unit slot. UnitKind and TechKind are copied from its table row, and
    /// Update_UnitUI reads them to refill the labels and to decide whether the tech icon appears.
    /// </summary>
    public class cUnitInfoUI
    {
        int UnitKind = 0;
        int TechKind = 0;

        public UIButtonEx Btn_Main;
        public UIButtonEx Btn_ToolTip;
        public UISprite   Sprite_Main;

        public Transform  Trans_Tech;
        public UISprite   Sprite_Tech;

        public Transform  Trans_TechTip_Left;
        public Transform  Trans_TechTip_Right;
        public UILabel    Label_Tip_Left;
        public UILabel    Label_Tip_Right;
        public UILabel    Label_Level;
        public UILabel    Label_Name;

        /// <summary>
        /// Looks up fixed child names under the cloned slot. The tooltip button is the "Tech" child
        /// itself, and both tooltip panels sit under it with a "Label" child each.
        /// </summary>
        public cUnitInfoUI(Transform TransRoot)
        {
            Btn_Main = TransRoot.GetComponent<UIButtonEx>();
            BindControl(TransRoot, ref Label_Level, "Label_Lv");
            BindControl(TransRoot, ref Label_Name,  "Label_Name");
            BindControl(TransRoot, ref Sprite_Main, "Sprite_pot");

            Trans_Tech = NkUtil.GetChildNoRecursive(TransRoot, "Tech");
            BindControl(TransRoot, ref Btn_ToolTip, "Tech");
            BindControl(Trans_Tech, ref Sprite_Tech, "Sprite_Tech");

            Trans_TechTip_Left  = NkUtil.GetChildNoRecursive(Trans_Tech, "Tip_Left");
            BindControl(Trans_TechTip_Left,  ref Label_Tip_Left,  "Label");
            Trans_TechTip_Right = NkUtil.GetChildNoRecursive(Trans_Tech, "Tip_Right");
            BindControl(Trans_TechTip_Right, ref Label_Tip_Right, "Label");
        }

        public void SetUnitKind(int a_nUnitKind)
        { UnitKind = a_nUnitKind; }

        public int GetUnitKind()
        { return UnitKind;}

        public void SetTechKind(int a_nTechKind)
        { TechKind = a_nTechKind; }

        public int GetTechKind()
        { return TechKind; }

        /// <summary>
        /// The same boxed tBtnInfo is given to both buttons, so OnClick_Unit and
        /// OnClick_Unit_ToolTip see identical data for one slot.
        /// </summary>
        public void SetData(System.Object data)
        {
            if (Btn_Main != null)   { Btn_Main.data = data; }
            if (Btn_ToolTip != null){ Btn_ToolTip.data = data; }
        }

        /// <summary>
        /// Both sides get the same text, so whichever side Show_ToolTip activates already reads
        /// correctly.
        /// </summary>
        public void Set_Label_ToolTip(string a_strText)
        {
            Label_Tip_Left.text  = a_strText;
            Label_Tip_Right.text = a_strText;
        }

        /// <summary>
        /// Exactly one side is activated: with true, only the right panel shows, and with false,
        /// only the left one.
        /// </summary>
        public void Show_ToolTip(bool IsRightShow)
        { 
            Trans_TechTip_Left.gameObject.SetActive(!IsRightShow);
            Trans_TechTip_Right.gameObject.SetActive(IsRightShow);
        }

        public void Close_ToolTip()
        {
            Trans_TechTip_Left.gameObject.SetActive(false);
            Trans_TechTip_Right.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Building counterpart of cUnitInfoUI without tech or tooltip parts. BuildingKind is its table
    /// TargetKind.
    /// </summary>
    public class cBuildingInfoUI
    {
        int BuildingKind = 0;

        public UIButtonEx Btn_Main;
        public UISprite   Sprite_Main;
        public UILabel    Label_Level;
        public UILabel    Label_Name;
    
        public cBuildingInfoUI(Transform TransRoot)
        {
            Btn_Main       = TransRoot.GetComponent<UIButtonEx>();
            BindControl(TransRoot, ref Label_Level, "Label_Lv");
            BindControl(TransRoot, ref Label_Name,  "Label_Name");
            BindControl(TransRoot, ref Sprite_Main, "Sprite_pot");
        }

        public void SetBuildingKind(int a_nBuildingKind)
        { BuildingKind = a_nBuildingKind; }

        public int GetBuildingKind()
        { return BuildingKind; }

        public void SetData(System.Object data)
        {
            if (Btn_Main != null)  { Btn_Main.data = data; }
        }
    }

    UIButtonEx Btn_Close;

    /// <summary>
    /// Length 3, indexed by eTabType.
    /// </summary>
    tTabInfo[] m_tTabInfo = new tTabInfo[(int)eTabType.E_TT_MAX];

    /// <summary>
    /// Index 0 (E_UT_NONE) is never assigned, so Reposition_Grid skips null entries.
    /// </summary>
    UIGrid[] m_Grid_Unit = new UIGrid[(int)E_UnitType.E_UT_MAX];
    UIGrid[] m_Grid_Building = new UIGrid[(int)E_BuildingType.E_BT_MAX];

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each category's SetCtrl method may run only once
    /// per dialog instance.
    /// </summary>
    Dictionary<int, List<cUnitInfoUI>> Dic_UnitInfoUI = new Dictionary<int, List<cUnitInfoUI>>();
    Dictionary<int, List<cBuildingInfoUI>> Dic_BuildingInfoUI = new Dictionary<int, List<cBuildingInfoUI>>();

    /// <summary>
    /// Collects every unit TargetKind in build order across all unit grids. The whole list is
    /// handed to the select dialog on any unit click, and a kind listed twice in the table appears
    /// twice here.
    /// </summary>
    List<int> m_ListUnitKind = new List<int>();
    List<int> m_ListBuildingKind = new List<int>();

    /// <summary>
    /// Also the first key passed to TablePrefabControl.GetList, so the table rows for this dialog
    /// must be filed under this name.
    /// </summary>
    public static string UI_NAME = "PVP_UnitList";
    /// <summary>
    /// Finds the close button, the two tab checkboxes and the per-category grids by child name,
    /// then builds every grid's slots through the SetCtrl methods.
    /// </summary>
    public override void BindUIControls()
    {
        base.BindUIControls();

        Transform TopRight = NkUtil.GetChildNoRecursive(UIObject.transform, "TopRight");

        BindControl(TopRight, ref Btn_Close, "Button_Close");

        Transform Center = NkUtil.GetChildNoRecursive(UIObject.transform, "Center");

        #region Tab_Button
        Transform Trans_TabRoot      = NkUtil.GetChildNoRecursive(Center, "Tab");

        Transform Trans_Button_Unit = NkUtil.GetChildNoRecursive(Trans_TabRoot, "Checkbox_Unit");
        BindControl(Trans_TabRoot, ref m_tTabInfo[(int)eTabType.E_TT_SOLDIER].Button_Tab, "Checkbox_Unit");
        BindControl(Trans_TabRoot, ref m_tTabInfo[(int)eTabType.E_TT_SOLDIER].Toggle_Tab, "Checkbox_Unit");
        Transform Trans_Available_Unt = NkUtil.GetChildNoRecursive(Trans_Button_Unit, "Available");
        // The "Available" marker under each tab is hidden at bind time, and nothing else in this
        // dialog shows it again.
        Trans_Available_Unt.gameObject.SetActive(false);
        m_tTabInfo[(int)eTabType.E_TT_SOLDIER].Trans_Available = Trans_Available_Unt;
        BindControl(Trans_Available_Unt, ref m_tTabInfo[(int)eTabType.E_TT_SOLDIER].Label_Tab, "Label_Complete");

        Transform Trans_Button_Build = NkUtil.GetChildNoRecursive(Trans_TabRoot, "Checkbox_Building");
        BindControl(Trans_TabRoot, ref m_tTabInfo[(int)eTabType.E_TT_BUILDING].Button_Tab, "Checkbox_Building");
        BindControl(Trans_TabRoot, ref m_tTabInfo[(int)eTabType.E_TT_BUILDING].Toggle_Tab, "Checkbox_Building");
        Transform Trans_Available_Build = NkUtil.GetChildNoRecursive(Trans_Button_Build, "Available");
        Trans_Available_Build.gameObject.SetActive(false);
        m_tTabInfo[(int)eTabType.E_TT_BUILDING].Trans_Available = Trans_Available_Build;
        BindControl(Trans_Available_Build, ref m_tTabInfo[(int)eTabType.E_TT_BUILDING].Label_Tab, "Label_Complete");

        #endregion

        #region Unit_Button
        Transform Trans_SoldierRoot = NkUtil.GetChildNoRecursive(Center, "Soldier");
        m_tTabInfo[(int)eTabType.E_TT_SOLDIER].Trans_Root = Trans_SoldierRoot;

        Transform Grid_Basic_Unit   = NkUtil.GetChildNoRecursive(Trans_SoldierRoot, "Basic_Unit");         //Grid_Basic_Unit
        Transform Grid_Special_Unit = NkUtil.GetChildNoRecursive(Trans_SoldierRoot, "Special_Unit");        //Grid_Special_Unit
        Transform Grid_Magic_Unit   = NkUtil.GetChildNoRecursive(Trans_SoldierRoot, "Magic_Unit");          //Grid_Magic_Unit
        Transform Grid_Mechanic_Unit= NkUtil.GetChildNoRecursive(Trans_SoldierRoot, "Mechanic_Unit");       //Grid_Mechanic_Unit

        SetCtrl_GridUnit(Grid_Basic_Unit,   E_UnitType.E_UT_BASIC);
        SetCtrl_GridUnit(Grid_Special_Unit, E_UnitType.E_UT_SPECIAL);
        SetCtrl_GridUnit(Grid_Magic_Unit,   E_UnitType.E_UT_MAGIC);
        SetCtrl_GridUnit(Grid_Mechanic_Unit,E_UnitType.E_UT_MECHANIC);
        #endregion   

        #region Building_Button
        Transform Trans_BuildingRoot = NkUtil.GetChildNoRecursive(Center, "Building");
        m_tTabInfo[(int)eTabType.E_TT_BUILDING].Trans_Root = Trans_BuildingRoot;

        Transform Grid_Resources_Building   = NkUtil.GetChildNoRecursive(Trans_BuildingRoot, "Resources_Building");         //Grid_Resources_Building
        Transform Grid_Special_Building     = NkUtil.GetChildNoRecursive(Trans_BuildingRoot, "Special_Building");           //Grid_Special_Building
        Transform Grid_Production_Building  = NkUtil.GetChildNoRecursive(Trans_BuildingRoot, "Production_Building");        //Grid_Production_Building
        Transform Grid_Production_Building2 = NkUtil.GetChildNoRecursive(Trans_BuildingRoot, "Production_Building2");       //Grid_Production_Building2
        Transform Grid_Defense_Building     = NkUtil.GetChildNoRecursive(Trans_BuildingRoot, "Defense_Building");           //Grid_Defense_Building

        SetCtrl_GridBuilding(Grid_Resources_Building,   E_BuildingType.E_BT_RESOURCES);
        SetCtrl_GridBuilding(Grid_Special_Building,     E_BuildingType.E_BT_SPECIAL);
        SetCtrl_GridBuilding(Grid_Production_Building,  E_BuildingType.E_BT_PRODUCTION);
        SetCtrl_GridBuilding(Grid_Production_Building2, E_BuildingType.E_BT_PRODUCTION2);
        SetCtrl_GridBuilding(Grid_Defense_Building,     E_BuildingType.E_BT_DEFENSE);
        #endregion
    }

    /// <summary>
    /// The grid name from GetUnitGridName serves both as the child name to find and as the table
    /// key. Rows are iterated in SortedDictionary key order, and each row becomes one cloned slot.
    /// </summary>
    public void SetCtrl_GridUnit(Transform Trans_Root, E_UnitType a_eUnitType)
    {
        string UnitTypeGrid = GetUnitGridName(a_eUnitType);
        Transform Trans_Grid = NkUtil.GetChildNoRecursive(Trans_Root, UnitTypeGrid);
        m_Grid_Unit[(int)a_eUnitType] = Trans_Grid.GetComponent<UIGrid>();

        Transform TransBtnOrigin = NkUtil.GetChildNoRecursive(Trans_Grid, "DefaultUnit");

        SortedDictionary<int, NrPrefabControlInfo> ControlList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, UnitTypeGrid);
        List<cUnitInfoUI> ListUnitInfo = new List<cUnitInfoUI>();
        foreach (NrPrefabControlInfo TableData in ControlList.Values)
        {
            // Clone names join Order and ObjectName: a row with Order 3 and ObjectName "Knight"
            // becomes "3_Knight".
            string strCopyPrefabName = string.Format("{0}_{1}", TableData.Order, TableData.ObjectName);
            Transform NewBtn = CopyObject(Trans_Grid, strCopyPrefabName);

            tBtnInfo Data;
            Data.TapType        = (int)eTabType.E_TT_SOLDIER;
            Data.TargetKind     = TableData.TargetKind;
            Data.TargetType     = (int)a_eUnitType;
            int nEventReceiver = 0;
            if (string.IsNullOrEmpty(TableData.EventReceiver) == false)
            { nEventReceiver =  int.Parse(TableData.EventReceiver); }
            Data.TargetTechKind = nEventReceiver;

            cUnitInfoUI unitdata = new cUnitInfoUI(NewBtn);
            unitdata.SetUnitKind(TableData.TargetKind);
            unitdata.SetTechKind(nEventReceiver);
            unitdata.SetData(Data);

            BindEvent(unitdata.Btn_Main, OnClick_Unit);
            BindEvent(unitdata.Btn_ToolTip, OnClick_Unit_ToolTip);

            m_ListUnitKind.Add(TableData.TargetKind);

            ListUnitInfo.Add(unitdata);
        }
        // The "DefaultUnit" template still sits in the grid here, because Unity's Destroy removes
        // it only after the current frame. Open repositions again at the end of the frame.
        m_Grid_Unit[(int)a_eUnitType].Reposition();

        Dic_UnitInfoUI.Add((int)a_eUnitType, ListUnitInfo);

        // The template child is only a layout placeholder, because the slots are instantiated from
        // the loaded prefab in CopyObject, not from this child.
        Destroy(TransBtnOrigin.gameObject);
    }

    /// <summary>
    /// Same flow as SetCtrl_GridUnit for buildings. There is no EventReceiver parsing, so
    /// TargetTechKind stays 0 from new tBtnInfo().
    /// </summary>
    public void SetCtrl_GridBuilding(Transform Trans_Root, E_BuildingType a_eBuildingType)
    {
        string UnitTypeGrid = GetBuildingGridName(a_eBuildingType);
        Transform Trans_Grid = NkUtil.GetChildNoRecursive(Trans_Root, UnitTypeGrid);
        m_Grid_Building[(int)a_eBuildingType] = Trans_Grid.GetComponent<UIGrid>();

        Transform TransBtnOrigin = NkUtil.GetChildNoRecursive(Trans_Grid, "DefaultUnit");

        SortedDictionary<int, NrPrefabControlInfo> ControlList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, UnitTypeGrid);
        List<cBuildingInfoUI> ListBuildingInfo = new List<cBuildingInfoUI>();
        foreach (NrPrefabControlInfo TableData in ControlList.Values)
        {
            string strCopyPrefabName = string.Format("{0}_{1}", TableData.Order, TableData.ObjectName);
            Transform NewBtn = CopyObject(Trans_Grid, strCopyPrefabName);

            tBtnInfo Data = new tBtnInfo();
            Data.TapType        = (int)eTabType.E_TT_BUILDING;
            Data.TargetKind     = TableData.TargetKind;
            Data.TargetType     = (int)a_eBuildingType;
           
            cBuildingInfoUI buildingdata = new cBuildingInfoUI(NewBtn);
            buildingdata.SetBuildingKind(TableData.TargetKind);
            buildingdata.SetData(Data);

            BindEvent(buildingdata.Btn_Main, OnClick_Building);

            m_ListBuildingKind.Add(TableData.TargetKind);

            ListBuildingInfo.Add(buildingdata);
        }
        m_Grid_Building[(int)a_eBuildingType].Reposition();

        Dic_BuildingInfoUI.Add((int)a_eBuildingType, ListBuildingInfo);

        Destroy(TransBtnOrigin.gameObject);
    }

    /// <summary>
    /// Relies on the button references set in BindUIControls, so those controls must already be
    /// bound.
    /// </summary>
    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(Btn_Close, Close);

        BindEvent(m_tTabInfo[(int)eTabType.E_TT_SOLDIER].Button_Tab, OnClick_TabUnit);
        BindEvent(m_tTabInfo[(int)eTabType.E_TT_BUILDING].Button_Tab, OnClick_TabBuilding);
    }

    /// <summary>
    /// Defaults to the soldier tab (1). The slot text is refreshed on every open, so level changes
    /// show up without rebuilding the slots.
    /// </summary>
    public override void Open()
    {
        base.Open();

        All_Close_ToolTip();

        Active_Category(1);

        Update_UI();

        StartCoroutine(Co_Reposition_Grid());
    }

    /// <summary>
    /// Does the same steps as Open, again selecting tab 1.
    /// </summary>
    public void OpenSoldierTab()
    {
        base.Open();

        All_Close_ToolTip();

        Active_Category(1);

        Update_UI();

        StartCoroutine(Co_Reposition_Grid());
    }

    /// <summary>
    /// Identical to OpenSoldierTab except that it selects the building tab (2).
    /// </summary>
    public void OpenBuildingTab()
    {
        base.Open();

        All_Close_ToolTip();

        Active_Category(2);

        Update_UI();

        StartCoroutine(Co_Reposition_Grid());
    }

    /// <summary>
    /// Waits for the end of the frame so the grids lay out after the tab activation and label
    /// changes made in this frame.
    /// </summary>
    IEnumerator Co_Reposition_Grid()
    {
        yield return new WaitForEndOfFrame();

        Reposition_Grid();
    }

    public void Reposition_Grid()
    {
        for (int i = 0; i < (int)E_UnitType.E_UT_MAX; ++i)
        {
            if (m_Grid_Unit[i] == null) { continue; }
            m_Grid_Unit[i].Reposition();
        }

        for (int i = 0; i < (int)E_BuildingType.E_BT_MAX; ++i)
        {
            if (m_Grid_Building[i] == null) { continue; }
            m_Grid_Building[i].Reposition();
        }
    }

    /// <summary>
    /// Refills both tabs whether or not they are visible, so switching tabs later needs no refresh.
    /// </summary>
    public void Update_UI()
    {
        Update_UnitUI();
        Update_BuildingUI();
    }

    /// <summary>
    /// For each unit slot, the level comes from MyInfoManager and the name, sprite and tech data
    /// come from TablePvpUnitBasicInfo keyed by the slot's kind.
    /// </summary>
    void Update_UnitUI()
    {
        foreach (List<cUnitInfoUI> ListCtrl in Dic_UnitInfoUI.Values)
        {
            for (int i = 0; i < ListCtrl.Count; ++i)
            {
                cUnitInfoUI UnitInfoUI = ListCtrl[i];

                int Unitkind = UnitInfoUI.GetUnitKind();

                int nLevel = NrTSingleton<MyInfoManager>.Instance.GetLevel(Unitkind);

                NrPvpUnitBasicInfo UnitInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(Unitkind);
                if (UnitInfo == null)
                {
                    NDebug.LogError("unitinfo is null : {0}", UnitInfoUI.GetUnitKind());
                    // A missing table row is logged, and that slot keeps whatever text and sprite
                    // it had before.
                    continue;
                }

                string strName = NTextManager.Instance.GetText(UnitInfo.m_strNameType, UnitInfo.m_i32NameIdx);
                UnitInfoUI.Label_Name.text = strName;

                // The level is formatted through interface text 2812, with the number substituted
                // for "param". For example, level 7 is inserted as "7".
                string strLevelFormat    = GlobalFunc.Get_TextMsg("interface", 2812, "param", string.Format("{0}", nLevel));
                UnitInfoUI.Label_Level.text = strLevelFormat;

                UnitInfoUI.Sprite_Main.spriteName = UnitInfo.m_strSpriteName;

                int nTechKind = UnitInfoUI.GetTechKind();
                // The tech icon is hidden for slots whose EventReceiver was empty or 0, and their
                // tooltip text is left unset.
                bool IsTech = nTechKind > 0 ? true : false;
                UnitInfoUI.Trans_Tech.gameObject.SetActive(IsTech);
                if (IsTech == true)
                {
                    UnitInfoUI.Sprite_Tech.spriteName = UnitInfo.m_strTechtreeSpriteName;

                    string strTechDesc = NTextManager.Instance.GetText("pvp", (int)UnitInfo.m_i32TechTipTextKey);
                    UnitInfoUI.Set_Label_ToolTip(strTechDesc);
                }
            }
        }
    }

    /// <summary>
    /// Buildings are looked up in the same TablePvpUnitBasicInfo as units, so a building's
    /// TargetKind must exist there as well.
    /// </summary>
    void Update_BuildingUI()
    {
        foreach (List<cBuildingInfoUI> ListCtrl in Dic_BuildingInfoUI.Values)
        {
            for (int i = 0; i < ListCtrl.Count; ++i)
            {
                cBuildingInfoUI buildingInfoUI = ListCtrl[i];

                int BuildingKind = buildingInfoUI.GetBuildingKind();

                int nLevel = NrTSingleton<MyInfoManager>.Instance.GetLevel(BuildingKind);

                NrPvpUnitBasicInfo UnitInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(BuildingKind);
                if (UnitInfo == null)
                {
                    NDebug.LogError("unitinfo is null : {0}", BuildingKind);
                    continue;
                }

                string strName = NTextManager.Instance.GetText(UnitInfo.m_strNameType, UnitInfo.m_i32NameIdx);
                buildingInfoUI.Label_Name.text = strName;

                string strLevelFormat    = GlobalFunc.Get_TextMsg("interface", 2812, "param", string.Format("{0}", nLevel));
                buildingInfoUI.Label_Level.text = strLevelFormat;

                buildingInfoUI.Sprite_Main.spriteName = UnitInfo.m_strSpriteName;
            }
        }
    }

    /// <summary>
    /// Shows only the selected tab's root and hides the other, then checks its toggle. Callers pass
    /// 1 or 2, and the E_TT_NONE entry is never touched by the loop.
    /// </summary>
    void Active_Category(int a_nTabType)
    {
        for (int i = 0; i < (int)eTabType.E_TT_MAX; ++i)
        {
            if (i == (int)eTabType.E_TT_NONE) { continue; }

            bool IsActive = (a_nTabType == i) ? true : false;

            m_tTabInfo[i].Trans_Root.gameObject.SetActive(IsActive);
        }
        m_tTabInfo[a_nTabType].Toggle_Tab.value = true;
    }

    /// <summary>
    /// Returns string.Empty for E_UT_NONE and E_UT_MAX. Each returned name must match both a child
    /// object under the category root and a table key.
    /// </summary>
    public string GetUnitGridName(E_UnitType UnitType)
    {
        string GridObjName = string.Empty;

        switch (UnitType)
        {
            case E_UnitType.E_UT_BASIC:         GridObjName = "Grid_Basic_Unit"; break;
            case E_UnitType.E_UT_SPECIAL:       GridObjName = "Grid_Special_Unit"; break;
            case E_UnitType.E_UT_MAGIC:         GridObjName = "Grid_Magic_Unit"; break;
            case E_UnitType.E_UT_MECHANIC:      GridObjName = "Grid_Mechanic_Unit"; break;
        }

        return GridObjName;
    }

    /// <summary>
    /// Same mapping for building categories, with string.Empty for E_BT_NONE and E_BT_MAX.
    /// </summary>
    public string GetBuildingGridName(E_BuildingType UnitType)
    {
        string GridObjName = string.Empty;

        switch (UnitType)
        {
            case E_BuildingType.E_BT_RESOURCES:     GridObjName = "Grid_Resources_Building"; break;
            case E_BuildingType.E_BT_SPECIAL:       GridObjName = "Grid_Special_Building"; break;
            case E_BuildingType.E_BT_PRODUCTION:    GridObjName = "Grid_Production_Building"; break;
            case E_BuildingType.E_BT_PRODUCTION2:   GridObjName = "Grid_Production_Building2"; break;
            case E_BuildingType.E_BT_DEFENSE:       GridObjName = "Grid_Defense_Building"; break;
        }

        return GridObjName;
    }

    /// <summary>
    /// Loads the slot prefab by resource path on each call and instantiates it under the grid. The
    /// clone is scaled to 0.8 on every axis and renamed so slots differ by row.
    /// </summary>
    Transform CopyObject(Transform Trans_Root, string a_strName)
    {
        string strCopyObj = "Prefabs/UI/Interface/DefaultUnit";

        Object LoadCharaterObj = TsLoaderManager.Instance.Load_Object(strCopyObj, TsLoadRequest.LoadType.None);
        GameObject copyobj = Instantiate(LoadCharaterObj) as GameObject;
        copyobj.transform.parent = Trans_Root;
        copyobj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        copyobj.name = a_strName;

        return copyobj.transform;
    }

    /// <summary>
    /// Linear search within one category's list, returning the first slot with a matching kind. It
    /// returns null when the category key is absent or no slot matches.
    /// </summary>
    cUnitInfoUI FindUnitInfo(int UnitType, int UnitKind)
    {
        if (Dic_UnitInfoUI.ContainsKey(UnitType) == false)
        { return null; }

        List<cUnitInfoUI> ListCtrl = Dic_UnitInfoUI[UnitType];

        for (int i = 0; i < ListCtrl.Count; ++i)
        {
            if (ListCtrl[i].GetUnitKind() == UnitKind)
            { return ListCtrl[i]; }
        }

        return null;
    }

    /// <summary>
    /// Only unit slots carry tooltips, so building slots are not visited.
    /// </summary>
    void All_Close_ToolTip()
    {
        foreach (List<cUnitInfoUI> ListCtrl in Dic_UnitInfoUI.Values)
        {
            for (int i = 0; i < ListCtrl.Count; ++i)
            {
                ListCtrl[i].Close_ToolTip();
            }
        }
    }

    void OnClick_TabUnit()
    {
        Active_Category(1);
    }

    void OnClick_TabBuilding()
    {
        Active_Category(2);
    }

    /// <summary>
    /// Closes the given slot's tooltip two seconds after it is shown. A coroutine started by an
    /// earlier tap keeps running on its own.
    /// </summary>
    IEnumerator Co_CloseToolTip(cUnitInfoUI unitdata)
    {
        yield return new WaitForSeconds(2f);

        unitdata.Close_ToolTip();
    }

    /// <summary>
    /// UIButton.current is the button currently firing the NGUI click, and unboxing its data yields
    /// the slot's tBtnInfo. The select dialog receives the tab, the clicked kind and every unit
    /// kind.
    /// </summary>
    void OnClick_Unit()
    {
        UIButtonEx BtnObj = (UIButtonEx)UIButton.current;
        tBtnInfo data = (tBtnInfo)BtnObj.data; 

        PVP_MyUnitSelectDlg dialog = UIFormManager.Instance.OpenUIForm<PVP_MyUnitSelectDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
        if(dialog != null)
        {
            dialog.Set_InitData(data.TapType, data.TargetKind, m_ListUnitKind);
        }
    }

    void OnClick_Unit_ToolTip()
    {
        UIButtonEx BtnObj = (UIButtonEx)UIButton.current;
        tBtnInfo data = (tBtnInfo)BtnObj.data; 

        // Closes all unit tooltips first, so at most one tooltip is open after each tap.
        All_Close_ToolTip();

        cUnitInfoUI unitdata = FindUnitInfo(data.TargetType, data.TargetKind);
        if (unitdata == null)
        { return; }

        // Mechanic slots show their tip on the left and every other category shows it on the
        // right. For example, TargetType 4 (E_UT_MECHANIC) gives false, which activates Tip_Left.
        bool IsRightShow = data.TargetType != (int)E_UnitType.E_UT_MECHANIC ? true : false;
        unitdata.Show_ToolTip(IsRightShow);

        StartCoroutine(Co_CloseToolTip(unitdata));
    }

    /// <summary>
    /// Mirrors OnClick_Unit but passes m_ListBuildingKind, so the select dialog gets the building
    /// kinds in build order.
    /// </summary>
    void OnClick_Building()
    {
        UIButtonEx BtnObj = (UIButtonEx)UIButton.current;
        tBtnInfo data = (tBtnInfo)BtnObj.data; 

        PVP_MyUnitSelectDlg dialog = UIFormManager.Instance.OpenUIForm<PVP_MyUnitSelectDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
        if(dialog != null)
        {
            dialog.Set_InitData(data.TapType, data.TargetKind, m_ListBuildingKind);
        }
    }
}
