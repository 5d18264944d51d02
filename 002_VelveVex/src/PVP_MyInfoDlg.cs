/*
 * Shows the player's PvP growth screen: an exploit total and three tabbed grids of generals, units
 * and buildings, each row with a level, an experience bar and level-up costs. BindUIControls must
 * run first, because it finds the widgets, fills GridList and creates both m_ShowInfoList
 * dictionaries that the refresh code reads. Init and Open call UpdateInfo, which rebuilds every
 * row from territory, MyInfoManager and table data and records each row's cash cost and level. The
 * stored level lets a later refresh notice a rank-up and open PVP_SelectedMyinfo. The row buttons
 * carry the unit kind, which the click handlers read back to send a level-up request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVP_MyInfoDlg : UIForm
{
    /// <summary>
    /// Holds the same name that AddInfo passes as the first argument when loading the grid prefabs.
    /// </summary>
    public static string UI_NAME = "PVP_MyInfo";
    #region UIObjects
        UILabel Label_ExploitNumber;
        /// <summary>
        /// These three "Available" markers sit under the tab checkboxes; this class only ever
        /// switches them off, at bind time.
        /// </summary>
        GameObject Gameobj_GeneralAvailable;
        GameObject Gameobj_SoldierAvailable;
        GameObject Gameobj_BuildingAvailable;
        
        UIButtonEx Checkbox_General;
        UIButtonEx Checkbox_Unit;
        UIButtonEx Checkbox_Building;

        UIScrollView Scroll_View;
        
        private UIButtonEx m_Btn_Help;
    #endregion

    #region UIEvents

    #endregion

    #region UIForm
        /// <summary>
        /// Call this only once per instance: GridList.Add throws ArgumentException if a grid type
        /// is added a second time.
        /// </summary>
        public override void BindUIControls()
        {
            Transform tform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
            UIButton Button_Close = null;
            BindControl<UIButton>(tform, ref Button_Close, "Button_Close");
            BindEvent(Button_Close,Close);

            Transform MyInfoPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "MyInfo");
            Transform MyExploit = NkUtil.GetChildNoRecursive(MyInfoPanel, "MyExploit");
            BindControl<UILabel>(MyExploit, ref Label_ExploitNumber, "Label_ExploitNumber");

            tform = NkUtil.GetChildNoRecursive(UIObject.transform, "Tab");
            BindControl<UIButtonEx>(tform, ref Checkbox_General, "Checkbox_General");
            BindEvent(Checkbox_General, OnClick_GeneralTab);
            Gameobj_GeneralAvailable = NkUtil.GetChildNoRecursive(Checkbox_General.transform, "Available").gameObject;
            Gameobj_GeneralAvailable.SetActive(false);
            BindControl<UIButtonEx>(tform, ref Checkbox_Unit, "Checkbox_Unit");
            BindEvent(Checkbox_Unit, OnClick_UnitTab);
            Gameobj_SoldierAvailable = NkUtil.GetChildNoRecursive(Checkbox_Unit.transform, "Available").gameObject;
            Gameobj_SoldierAvailable.SetActive(false);
            BindControl<UIButtonEx>(tform, ref Checkbox_Building, "Checkbox_Building");
            BindEvent(Checkbox_Building, OnClick_BuildingTab);
            Gameobj_BuildingAvailable = NkUtil.GetChildNoRecursive(Checkbox_Building.transform, "Available").gameObject;
            Gameobj_BuildingAvailable.SetActive(false);
            
            Transform tGridType = NkUtil.GetChildNoRecursive(UIObject.transform, "LvUpDragPanel");
            Scroll_View = tGridType.gameObject.GetComponent<UIScrollView>();
            Transform t = NkUtil.GetChildNoRecursive(tGridType, "GeneralGrid");
            GridList.Add(MyInfoManager.eLevelUpGrid.General, t.gameObject);
            t = NkUtil.GetChildNoRecursive(tGridType, "UnitGrid");
            GridList.Add(MyInfoManager.eLevelUpGrid.Soldier, t.gameObject);
            t = NkUtil.GetChildNoRecursive(tGridType, "BuildingGrid");
            GridList.Add(MyInfoManager.eLevelUpGrid.Building, t.gameObject);

            // Creates one dictionary for each eInfoType below IT_MAX, that is IT_CASH and
            // IT_LEVEL, which matches the array length of 2 set on the field.
            for (int i = 0; i < (int)eInfoType.IT_MAX; ++i)
            {
                m_ShowInfoList[i] = new Dictionary<int, int>();
            }

            // Find takes a slash path here, so unlike the GetChildNoRecursive calls above it
            // reaches the button's grandchild directly.
            m_Btn_Help = UIObject.transform.Find("Btn_Help/Sprite_Btn").GetComponent<UIButtonEx>();
        }

        public override void BindUIEvents()
        {
            BindEvent(m_Btn_Help, OnClickHelp);
        }

        /// <summary>
        /// AddInfo fills every grid first, then the Soldier tab is selected, so the dialog opens on
        /// units with the other two grids hidden.
        /// </summary>
        public override void Init()
        {
            AddInfo();
            OnClick_Tab(MyInfoManager.eLevelUpGrid.Soldier);
        }

        public override void SetControl()
        {
        }

        public override void Update()
        {
            if (false == UIObject.activeInHierarchy) return;
        }

        /// <summary>
        /// Every grid and the exploit label are refreshed on each open, so changes made while the
        /// dialog was closed show up.
        /// </summary>
        public override void Open()
        {
            base.Open();
            UpdateInfo(true);
        }

        public override void Close()
        {
            base.Close();
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void Show()
        {
            base.Show();
        }
        #endregion

    #region Members

    /// <summary>
    /// Indexed by eInfoType, each dictionary maps a unit kind to the last computed cash cost or
    /// level, and the values persist between refreshes.
    /// </summary>
    Dictionary<int, int>[] m_ShowInfoList = new Dictionary<int, int>[2];
    /// <summary>
    /// Filled in BindUIControls; indexing a grid type that was never added throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<MyInfoManager.eLevelUpGrid, GameObject> GridList = new Dictionary<MyInfoManager.eLevelUpGrid, GameObject>();
    #endregion

    #region my functions
    /// <summary>
    /// Loads the three grid prefabs by name and then refreshes every grid with repositioning.
    /// </summary>
    public void AddInfo()
    {
        NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_MyInfo", "GeneralGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_MyInfo", "UnitGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_MyInfo", "BuildingGrid", string.Empty, true);

        UpdateInfo(true);
    }

    /// <summary>
    /// Because reposition is passed to each per-grid call, each grid is repositioned and the scroll
    /// view is reset once per grid.
    /// </summary>
    public void UpdateInfo(bool reposition)
    {
        // The loop starts at General and ends at Building, so every grid is refreshed by this
        // overload.
        for (int i = (int)MyInfoManager.eLevelUpGrid.General; i <= (int)MyInfoManager.eLevelUpGrid.Building; ++i)
			UpdateInfo((MyInfoManager.eLevelUpGrid)i, reposition);
    }

    /// <summary>
    /// Walks each child row of the chosen grid, fills its labels, sprites, buttons and bar, and
    /// records its cash cost and level. After the rows it updates the exploit label and, if asked,
    /// lays the grid out again.
    /// </summary>
    public void UpdateInfo(MyInfoManager.eLevelUpGrid _type, bool reposition)
    {
        Transform tranGrid = GridList[_type].transform;
        for (int i = 0; i < tranGrid.childCount; ++i)
        {
            Transform tran = tranGrid.GetChild(i);
            UIButtonEx CurrentButton = tran.GetComponent<UIButtonEx>();
            // A row with no data is hidden; otherwise data must be a boxed int, because the cast
            // below needs one.
            if (null == CurrentButton.data) { tran.gameObject.SetActive(false); continue; }
            int iUnitKind = (int)CurrentButton.data;
            // 장수가 없다면
            if ((int)_type == 0 && false == NrTSingleton<CTerritory>.Instance.existGeneral(iUnitKind))
            { tran.gameObject.SetActive(false); continue; }
            
            // The row is switched on before the lookups below, so a later continue for a missing
            // unit group or unit info leaves it visible with its earlier contents.
            tran.gameObject.SetActive(true);

            int iUnitLev = 0;
            long iUnitCurExp = 0;
            long iUnitStartExp = 0;
            long iUnitMaxExp = 0;
            // TerritoryTable
            if ((int)_type == 0)
            {
                // For type 0 the range comes from TableGeneralExp at level-1 and level. For
                // example, at level 3 start is GetExp(2) and max is GetExp(3).
                CTerritoryUnitGroup tUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(iUnitKind);
                if (null == tUnitGroup) continue;

                iUnitLev = tUnitGroup.level;
                iUnitCurExp = tUnitGroup.exp;
                iUnitStartExp = NrTSingleton<TableGeneralExp>.Instance.GetExp(iUnitLev - 1);
                iUnitMaxExp = NrTSingleton<TableGeneralExp>.Instance.GetExp(iUnitLev);
            }
            // TerritoryUnit(머슴들) or TerritoryBuilding
            else
            {
                // For the other types the range comes from TablePvPLevelUp Total_Exp at this level
                // and the next. For example, at level 3 start is Total_Exp(3) and max is
                // Total_Exp(4).
                iUnitLev = NrTSingleton<MyInfoManager>.Instance.GetLevel(iUnitKind);
                iUnitCurExp = NrTSingleton<MyInfoManager>.Instance.GetExp(iUnitKind);

                NrPvPLevelUp cInfo = NrTSingleton<TablePvPLevelUp>.Instance.Get(iUnitLev);
                NrPvPLevelUp cInfo_Next = NrTSingleton<TablePvPLevelUp>.Instance.Get(iUnitLev + 1);

                iUnitStartExp = cInfo.Total_Exp;
                iUnitMaxExp = cInfo_Next.Total_Exp;
            }
            
            // name level expBar
            BaseTable.NrUnitInfo tUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iUnitKind, (int)iUnitLev, BaseTable.NrUnitInfoType.PVP_UNIT);
            // The PVP_UNIT entry for this kind and level supplies the Code for the portrait sprite
            // and the name text.
            if (null == tUnitInfo) continue;
            int iUnitLevMax = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(iUnitKind, BaseTable.NrUnitInfoType.PVP_UNIT);
            bool bUnitLevelMax = (iUnitLev >= iUnitLevMax) ? true : false;

            // 경험치
            long lUnitNextExp = iUnitMaxExp - iUnitCurExp;
            // The exploit spend shown is the smaller of the remaining exp and the user's exploit.
            // For example, 300 remaining with 120 exploit gives 120, and with 500 exploit it gives
            // 300.
            int iPay = (int)((lUnitNextExp > NrTSingleton<CUser>.Instance.Exploit) ? NrTSingleton<CUser>.Instance.Exploit : lUnitNextExp);

            // 계급 올리기 비용
            BaseTable.NrBattleConstant rateInfo = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_MYINFO_EXPLOIT_RATE");
            // The cost is rounded up whenever there is a fraction: with 5 remaining and a rate of
            // 0.5, 2.5 truncates to 2 and becomes 3. A result below 1, such as 0 remaining, is
            // raised to 1. The result is then capped at the user's cash, so a user with 0 cash
            // gets a cost of 0, which OnClick_Cash treats as not enough.
            float fRequestCashNumF = lUnitNextExp * rateInfo.Value;
            int fRequestCashNumI = (int)(lUnitNextExp * rateInfo.Value);
            float fPointAfter = fRequestCashNumF - fRequestCashNumI;
            fRequestCashNumI = (fPointAfter == 0f) ? fRequestCashNumI : fRequestCashNumI + 1;
            if (fRequestCashNumI < 1) fRequestCashNumI = 1;
            int iPayCash = (fRequestCashNumI > NrTSingleton<CUser>.Instance.Cash) ? NrTSingleton<CUser>.Instance.Cash : fRequestCashNumI;

            // 캐시 인포 리스트 추가
            AddInfoList(eInfoType.IT_CASH, iUnitKind, iPayCash);

            // button
            Transform tranHold = NkUtil.GetChildNoRecursive(tran, "Btn_ExploitLvUp");
            // The button is rebound on every refresh, and its data is set to the unit kind so
            // OnClick_Exploit can tell which row was pressed.
            UIButtonEx btn_Exploit = null;
            BindControl<UIButtonEx>(tranHold, ref btn_Exploit, "Btn_ExploitLvUp");
            btn_Exploit.data = iUnitKind;
            BindEvent(btn_Exploit, OnClick_Exploit);

            UILabel label_LvupXpNumber = null;
            BindControl<UILabel>(tranHold, ref label_LvupXpNumber, "Label_LvupXpNumber");
            label_LvupXpNumber.text = string.Format("{0}", iPay);
            // 초상화
            UISprite sprite_face = null;
            BindControl<UISprite>(tran, ref sprite_face, "Sprite_face");
            // Type 2 rows use the Body_{Code}_01 sprite, and all other types use
            // Pot_{Code}_attackMain.
            if ((int)_type == 2)
                sprite_face.spriteName = string.Format("Body_{0}_01", tUnitInfo.Code); // 건물
            else
                sprite_face.spriteName = string.Format("Pot_{0}_attackMain", tUnitInfo.Code);

            // The portrait's inner button also carries the unit kind, for OnClickInfo.
            UIButtonEx spriteClick = null;
            BindControl<UIButtonEx>(sprite_face.transform, ref spriteClick, "Sprite_Btn");
            spriteClick.data = iUnitKind;
            BindEvent(spriteClick, OnClickInfo);

            Transform tranExpBar = NkUtil.GetChildNoRecursive(tran, "BarUnder");
            UILabel label_MoreXpText2 = null;
            BindControl<UILabel>(tranExpBar, ref label_MoreXpText2, "Label_MoreXpText2");
            label_MoreXpText2.text = string.Format("{0}", lUnitNextExp);

            Transform tranBarUp = NkUtil.GetChildNoRecursive(tran, "BarUp");
            UILabel label_Name = null;
            BindControl<UILabel>(tranBarUp, ref label_Name, "Label_Name");
            label_Name.text = ValtaNix.NTextManager.Instance.GetText(tUnitInfo.NameLangType, tUnitInfo.NameLangIDX, string.Empty);
            UILabel label_Lv = null;
            BindControl<UILabel>(tranBarUp, ref label_Lv, "Label_Lv");
            label_Lv.text = string.Format("Lv.{0}", iUnitLev);

            // level - chek
            LevelUpCheck(iUnitKind, iUnitLev);
            // The level is stored only after LevelUpCheck has compared against the previous stored
            // value. If the two steps were swapped, the check would always see the same level and
            // never fire.
            AddInfoList(eInfoType.IT_LEVEL, iUnitKind, iUnitLev);

            Transform tranXpBar = NkUtil.GetChildNoRecursive(tran, "XpBar");
            UISprite sprite_Bar = null;
            // The bar fills in proportion to progress through the level. For example, with start
            // 100, max 300 and current 150, it fills to 50/200 = 0.25.
            BindControl<UISprite>(tranXpBar, ref sprite_Bar, "Sprite_Bar");
            //curexp, nextexp


            sprite_Bar.fillAmount = (float)(iUnitCurExp-iUnitStartExp) / (float)(iUnitMaxExp-iUnitStartExp);
            // bar with exp
            if (bUnitLevelMax == true)
            {
                // 경험치 안보이게
                label_MoreXpText2.gameObject.SetActive(false);
                // At max level the remaining-exp and surplus labels are hidden and system text 224
                // is shown. The exploit spend reads 0, the FullLv marker appears if it exists, the
                // exploit button is disabled and the bar is forced full.
                UILabel label_MoreXpText1 = null;
                BindControl<UILabel>(tranExpBar, ref label_MoreXpText1, "Label_MoreXpText1");
                label_MoreXpText1.text = ValtaNix.NTextManager.Instance.GetText("System", 224);
                // 초과경험치
                UILabel label_MoreXpNum = null;
                BindControl<UILabel>(tranExpBar, ref label_MoreXpNum, "Label_MoreXpNum");
                label_MoreXpNum.gameObject.SetActive(false);

                label_LvupXpNumber.text = "0";

                Transform tranFullLv = NkUtil.GetChildNoRecursive(tran, "FullLv");
                // The Unity object truth test lets rows that have no FullLv child skip this step.
                if (tranFullLv)
                    tranFullLv.gameObject.SetActive(true);
                // disenable button
                btn_Exploit.isEnabled = false;
                // exp bar full
                sprite_Bar.fillAmount = 1.0f;
            }
        }
        // This runs once per grid call, after all of that grid's rows.
        UpdateResource();
        // update
        if (reposition)
        {
            // Only the grid passed in is repositioned; the scroll view is re-enabled and reset,
            // and the panel is refreshed so the new layout shows.
            Scroll_View.enabled = true;
            Scroll_View.ResetPosition();
            UIGrid grid = GridList[_type].GetComponent<UIGrid>();
            grid.Reposition();
            UIPanel panel = UIObject.GetComponent<UIPanel>();
            panel.Refresh();
        }
    }

    public void UpdateResource()
    {
        Label_ExploitNumber.text = string.Format("{0}", NrTSingleton<CUser>.Instance.Exploit);
    }

    /// <summary>
    /// Acts only while the dialog is visible. A stored value of -1 means no earlier refresh, so
    /// nothing happens. For example, stored 4 and now 5 opens PVP_SelectedMyinfo with the flag
    /// true, while stored 5 and now 5 does nothing.
    /// </summary>
    void LevelUpCheck(int iKind, int iLevel)
    {
        if (Visible == false) return;   // 열려있는상태에서만 레벨체크
        int iLastLevel = GetInfoList(eInfoType.IT_LEVEL, iKind);
        if (iLastLevel != -1 && iLastLevel < iLevel)
        {
            PVP_SelectedMyinfo myinfodlg = UIFormManager.Instance.GetUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo");
            if (myinfodlg)
            {
                myinfodlg.Initailize(iKind, iLevel, true);
                myinfodlg.Open();
            }
        }
    }

    void OnClickInfo()
    {
        // Reads the kind from the clicked button's data and takes the level fresh from
        // MyInfoManager. The popup gets false as its flag, whereas LevelUpCheck passes true.
        int iUnitKind = (int)(UIButton.current as UIButtonEx).data;
        PVP_SelectedMyinfo myinfodlg = UIFormManager.Instance.GetUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo");
        if(myinfodlg)
        {
            int iLevel = NrTSingleton<MyInfoManager>.Instance.GetLevel(iUnitKind);
            myinfodlg.Initailize(iUnitKind, iLevel, false);
            myinfodlg.Open();
        }
    }

    void OnClick_Exploit()
    {
        // Sends request type 0; the max-level guard runs inside the send method.
        int iUnitKind = (int)(UIButton.current as UIButtonEx).data;
        Send_GS_PVP_REINFORCEMENT_SET_REQ(iUnitKind, 0);
    }
    void OnClick_Cash()
    {
        int iUnitKind = (int)(UIButton.current as UIButtonEx).data;
        // The 0.2-second button delay is started before any check, so repeated taps are held back
        // even when no request follows.
        ButtonDelayManager.Instance.StartDelay(.2f, UIButton.current);
        // A kind with no cached cost returns -1, which is not 0, so the request is still sent. A
        // cost of 0 is answered with the shop prompt only when MasterLevel is at least 100;
        // otherwise nothing happens.
        int iCash = GetInfoList(eInfoType.IT_CASH, iUnitKind);

        string strMessage = string.Empty;
        string strEventMessage = string.Empty;

        if (iCash == 0)
        {
            // 캐쉬부족.. 1레벨당 1원 (불가능한 항목)
            if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
            {
                strMessage = ValtaNix.NTextManager.Instance.GetText("System", "357");
                strEventMessage = ValtaNix.NTextManager.Instance.GetText("System", "18");
                NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1, OnClickMoveCashShap, null, strMessage, strEventMessage );
            }
        }
        else
        {
            Send_GS_PVP_REINFORCEMENT_SET_REQ(iUnitKind, 1);
        }
    }

    void OnClick_Cash_OK(string strKind)
    {
        // int.Parse throws FormatException if the string is not a whole number.
        Send_GS_PVP_REINFORCEMENT_SET_REQ(int.Parse(strKind), 1);
    }

    void OnClickMoveCashShap(string strData)
    {
        // This dialog closes first, and then the build-select dialog opens on its treasure tab if
        // it can be found.
        Close();

        PVP_BuildSelectDlg PVPShop = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>();
        if (PVPShop != null)
        {
            PVPShop.SetCurrTab(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
            PVPShop.Open();
        }

    }

    /// <summary>
    /// 계급이랑 경험치 검사해서 올릴까 말까? 그니까 검거 돟록 해라 하는 패킷이야잉
    /// </summary>
    void Send_GS_PVP_REINFORCEMENT_SET_REQ(int _kind, byte _type)
    {
        // At or above the table's max level, a PvP text 609 system message is shown instead of
        // sending anything.
        int iLevelmax = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(_kind, BaseTable.NrUnitInfoType.PVP_UNIT);
        int iLevel = NrTSingleton<MyInfoManager>.Instance.GetLevel(_kind);
        if (iLevel >= iLevelmax)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", 609), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL_TYPE);
            return;
        }

        PROTOCOL.GAME.GS_PVP_REINFORCEMENT_SET_REQ req = new PROTOCOL.GAME.GS_PVP_REINFORCEMENT_SET_REQ();
        req.Kind = _kind;
        req.Type = _type; // 0: 경험치 / 1: 캐시
        // master order는 보내는 타이밍에 체크해준다.
        req.MasterOrder = false;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ, req);
    }

    enum eInfoType
    {
        IT_CASH,
        IT_LEVEL,
        IT_MAX,
    }
    /// <summary>
    /// Overwrites the value when the key already exists, so each kind keeps only its latest cost
    /// and level.
    /// </summary>
    void AddInfoList(eInfoType eType, int iKey, int iData)
    {
        if (m_ShowInfoList[(int)eType].ContainsKey(iKey)) m_ShowInfoList[(int)eType][iKey] = iData;
        else m_ShowInfoList[(int)eType].Add(iKey, iData);
    }
    /// <summary>
    /// Returns -1 for an unknown kind; callers treat -1 as "nothing recorded".
    /// </summary>
    int GetInfoList(eInfoType eType, int iKey)
    {
        if (m_ShowInfoList[(int)eType].ContainsKey(iKey))
            return m_ShowInfoList[(int)eType][iKey];
        return -1;
    }

    #region TAB
    /// <summary>
    /// Only the chosen grid stays active. It is laid out again, then the scroll view is re-enabled
    /// and reset to its start.
    /// </summary>
    void OnClick_Tab(MyInfoManager.eLevelUpGrid _type)
    {
        foreach (KeyValuePair<MyInfoManager.eLevelUpGrid, GameObject> kvp in GridList)
        {
            MyInfoManager.eLevelUpGrid eType = kvp.Key;
            GameObject ob = kvp.Value;
            bool bActive = (eType == _type) ? true : false;
            ob.SetActive(bActive);
        }
        GridList[_type].GetComponent<UIGrid>().Reposition();
        Scroll_View.enabled = true;
        Scroll_View.ResetPosition();
    }
    void OnClick_GeneralTab()
    {
        OnClick_Tab(MyInfoManager.eLevelUpGrid.General);
    }
    void OnClick_UnitTab()
    {
        OnClick_Tab(MyInfoManager.eLevelUpGrid.Soldier);
    }
    void OnClick_BuildingTab()
    {
        OnClick_Tab(MyInfoManager.eLevelUpGrid.Building);
    }
    #endregion

    void OnClickHelp()
    {
        // Passes the growth help kind to the help dialog when the dialog is found.
        ContentsHelpDlg helpDlg = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME);
        if(helpDlg != null)
        {
            helpDlg.SetInfo(ContentsHelpDlg.eContentsKind.CK_GROW);
        }
    }
    #endregion
}
