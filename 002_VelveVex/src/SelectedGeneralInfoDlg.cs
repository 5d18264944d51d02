/*
 * Shows one general's detail panel: portrait and effect, level and experience, stats for a battle
 * type, and skill. It lets the player step through owned generals, enter or swap them, spend
 * exploit on a level up, and equip or remove runes. The outer form's handlers keep the chosen
 * kind, level and battle type, and each change goes through CenterCtrl.SetData. SetData stores the
 * values, builds a rune attribute mask and redraws the info, the six rune slots and the rune
 * inventory. Rune changes are sent as packets and are not applied locally. Dropping a dragged rune
 * depends on Set_DragPos being fed positions between CenterCtrl's press and release handlers.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using ValtaNix;
using PROTOCOL.GAME;
using Simulator;
using UnityEngine;

//==========================================================================================
//    Selected General Info Dialog
//------------------------------------------------------------------------------------------
//   - 함수명: OnClickClose
//   - 내용: Dialog 다이얼로그 닫기
//==========================================================================================
public class SelectedGeneralInfoDlg : UIForm
{
    /// <summary>
    /// Built in BindUIControls. Every handler below dereferences it, so BindUIControls must run
    /// before BindUIEvents, Init or any SetSelectUnitKind call.
    /// </summary>
    private CenterCtrl centerCtrl;
    private TopRightCtrl topRightCtrl;
    public static string UI_NAME = "Selected_GeneralInfo";

    #region 프로퍼티
    // 등용 가능한지 여부  
    bool isEntry = false;
    /// <summary>
    /// -1 means no general is chosen yet. CenterCtrl.SetData ignores kinds of zero or less, so a
    /// stat tab click before a unit is set redraws nothing.
    /// </summary>
    int selectUnitKind = -1;
    int selectUnitLevel = -1;
    /// <summary>
    /// Starts on the SEIGE tab. The tab handlers flip it and pass it to CenterCtrl.SetData, which
    /// maps SEIGE to the siege unit table and any other value to the castle table.
    /// </summary>
    GameDef.eBattleType selectUnitType = GameDef.eBattleType.SEIGE;

    /// <summary>
    /// Invoked by CloseProcess and then cleared, so it must be assigned again before each close
    /// that should report back.
    /// </summary>
    public CallBackClose callBackCloseEvent;
    #endregion

    #region Override Event Functions
    public override void OpenInitialize()
    {
    }

    public override void BindUIControls()
    {
        // Both controls look up their child widgets by name once, here, under UIObject.
        centerCtrl = new CenterCtrl(UIObject);
        topRightCtrl = new TopRightCtrl(UIObject);
    }

    public override void BindUIEvents()
    {
        // Only the dialog-level buttons are bound here. The rune slot, rune inventory and rune
        // info buttons are wired inside the CenterCtrl constructor.
        BindEvent(topRightCtrl.BtnClose, OnClickClose);

        BindEvent(centerCtrl.BtnCastle, OnClickStatCastle);
        BindEvent(centerCtrl.BtnStrategy, OnClickStatStrategy);

        BindEvent(centerCtrl.BtnBefore, OnClickBefore);
        BindEvent(centerCtrl.BtnNext, OnClickNext);

        BindEvent(centerCtrl.BtnLvUpExploit, OnClickLvUp);

        BindEvent(centerCtrl.BtnEnter, OnClickEntry);
    }

    public override void Init()
    {
        centerCtrl.Initialize();
        topRightCtrl.Initialize();
    }

    public override void Open()
    {
        base.Open();
        base.gameObject.transform.localScale = Vector3.one;
    }

    public override void Close()
    {
        base.Close();

        // A dragged rune is drawn by a separate RuneDrag form, so closing this dialog closes that
        // form too and the dragged icon does not stay on screen.
        var rune_drag = UIFormManager.Instance.FindUIForm<RuneDrag>(string.Empty);
        if (rune_drag != null)
        {
            rune_drag.Close();
        }
    }

    public override void CloseProcess()
    {
        if (callBackCloseEvent != null)
        {
            // Cleared right after the call, so each assignment fires at most once.
            callBackCloseEvent();
            callBackCloseEvent = null;
        }
    }
    #endregion

    #region UIEvent Functions
    //---------------------------------------------------------------------
    // Click Event - TopRight
    //---------------------------------------------------------------------
    public void OnClickClose()
    {
        Close();
    }

    //---------------------------------------------------------------------
    // Click Event - Center 스텟탭
    //---------------------------------------------------------------------
    public void OnClickStatCastle()
    {
        // Returning when the tab is already active skips a full redraw, which would also rebuild
        // the rune slots and the inventory for a no-op click.
        if (selectUnitType == GameDef.eBattleType.CASTLE)
            return;

        selectUnitType = GameDef.eBattleType.CASTLE;
        centerCtrl.SetData(selectUnitKind, selectUnitLevel, selectUnitType);
    }

    public void OnClickStatStrategy()
    {
        if (selectUnitType == GameDef.eBattleType.SEIGE)
            return;

        selectUnitType = GameDef.eBattleType.SEIGE;
        centerCtrl.SetData(selectUnitKind, selectUnitLevel, selectUnitType);
    }

    //---------------------------------------------------------------------
    // Click Event - Center 장수변경
    //---------------------------------------------------------------------
    public void OnClickBefore()
    {
        //보유하고 있는 장수 리스트 가져오기
        List<CUser.USER_GENERAL> list = NrTSingleton<CUser>.Instance.GetUserGeneralList();

        // With zero or one owned general there is nothing to step to.
        if (list.Count <= 1)
            return;

        //리스트 목록에서 현재 선택된 장수 찾기
        int i = 0;
        // Linear search by kind. If the current kind is not in the list, i ends equal to
        // list.Count.
        for (; i < list.Count; ++i)
        {
            if (list[i].kind == selectUnitKind)
                break;
        }

        //리스트 목록에서 한단계 앞으로 이동하기
        if (i == 0)
            i = list.Count - 1;
        else
            --i;

        // Worked example with three generals at indices 0 to 2: current at 0 wraps to 2, and
        // current at 1 goes to 0. If the kind was not found, i is Count, so decrementing selects
        // the last entry.
        InitSelectUnit(list[i].kind, list[i].level, true);
    }

    public void OnClickNext()
    {
        List<CUser.USER_GENERAL> list = NrTSingleton<CUser>.Instance.GetUserGeneralList();

        if (list.Count <= 1)
            return;

        int i = 0;
        for (; i < list.Count; ++i)
        {
            if (list[i].kind == selectUnitKind)
                break;
        }

        // The last index, or a kind not found (i == Count), wraps to 0; otherwise the index moves
        // forward. With three generals, index 2 gives 0 and index 0 gives 1.
        if (i >= list.Count - 1)
            i = 0;
        else
            ++i;

        InitSelectUnit(list[i].kind, list[i].level, true);
    }

    public void OnClickEntry()
    {
        // The entry is applied through the general list form. If that form is not available,
        // nothing happens and this dialog stays open.
        GeneralListDlg dlg = UIFormManager.Instance.GetUIForm<GeneralListDlg>(string.Empty);
        if (dlg == null)
            return;

        // A negative IsGeneralInTable result means the kind is not yet placed, so it is entered.
        // Zero or more means it is already there, so it is changed instead. Either way the dialog
        // then closes.
        if (NrTSingleton<CUser>.Instance.IsGeneralInTable(selectUnitKind) < 0)
        {
            dlg.EntryUnit(selectUnitKind);
        }
        else
        {
            dlg.ChangeUnit(selectUnitKind);
        }

        Close();
    }

    public void OnClickLvUp()
    {
        // GeneralInfoUtil handles the whole level up. This handler redraws nothing itself;
        // UpdateSelectUnit re-reads the level and redraws.
        NrTSingleton<GeneralInfoUtil>.Instance.LvUpExploit(selectUnitKind);
    }
    #endregion

    #region Util Functions
    /// <summary>
    /// Used by the previous and next handlers to switch the shown general.
    /// </summary>
    public void InitSelectUnit(int unitKind, int unitLevel, bool entry)
    {
        SetSelectUnitKind(unitKind, unitLevel);
    }

    /// <summary>
    /// The current battle tab is kept, so the new general is drawn on the same castle or siege
    /// view.
    /// </summary>
    public void SetSelectUnitKind(int unitKind, int unitLevel)
    {
        this.selectUnitKind = unitKind;
        this.selectUnitLevel = unitLevel;

        centerCtrl.SetData(selectUnitKind, selectUnitLevel, selectUnitType);
    }

    /// <summary>
    /// Reads selectUnitKind to pick the entry or the change label with the same test OnClickEntry
    /// uses, so call it after the unit is set. Called earlier, it tests kind -1.
    /// </summary>
    public void SetEntry(bool value)
    {
        isEntry = value;

        if (isEntry)
        {
            centerCtrl.BtnEnter.gameObject.SetActive(true);
            if (NrTSingleton<CUser>.Instance.IsGeneralInTable(selectUnitKind) >= 0)
            {
                centerCtrl.LbEnter_Entry.gameObject.SetActive(false);
                centerCtrl.LbEnter_Change.gameObject.SetActive(true);
            }
            else
            {
                centerCtrl.LbEnter_Entry.gameObject.SetActive(true);
                centerCtrl.LbEnter_Change.gameObject.SetActive(false);
            }
        }
        else
        {
            centerCtrl.BtnEnter.gameObject.SetActive(false);
        }
    }

    public void UpdateSelectUnit()
    {
        // The level is re-read from CTerritory, not from the owned general list, and the panel is
        // redrawn on the current tab.
        selectUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(selectUnitKind);
        centerCtrl.SetData(selectUnitKind, selectUnitLevel, selectUnitType);
    }

    public GameDef.eBattleType GetSelectedType()
    {
        return selectUnitType;
    }
    #endregion

    /// <summary>
    /// Fed with the held rune's position while it is dragged. A missing or out-of-band position
    /// gives slot -1 and clears every highlight. Otherwise the nearest slot's line is lit, and the
    /// clear-then-show runs only when that slot was not already lit, so at most one line shows.
    /// </summary>
    public void Set_DragPos(Vector3 a_Pos)
    {
        centerCtrl.DragPos = a_Pos;
        int slot = centerCtrl.Get_DragRuneSlotNum();
        if (slot < 0)
        {
            centerCtrl.Clear_RuneSlot_Line();
            return;
        }

        if (centerCtrl.Is_ShowRuneSlot_Line(slot) == false)
        {
            centerCtrl.Clear_RuneSlot_Line();
            centerCtrl.Show_RuneSlot_Line(slot, true);
        }
    }

    #region 이하 클래스
    /// <summary>
    /// Owns the center panel. It caches widget references, keeps its own copy of the selected unit
    /// and the rune selection state, and drives the rune slot, rune info and rune inventory views.
    /// Until SetData succeeds once, selectUnitKind is -1 and select_rune_atb is SIEGE alone.
    /// </summary>
    public class CenterCtrl
    {
        /// <summary>
        /// Zero is the no-position value: OnPressRune resets it to zero, and Get_DragRuneSlotNum
        /// returns -1 for it, so a release with no reported position targets no slot.
        /// </summary>
        public Vector3 DragPos = Vector3.zero;

        /// <summary>
        /// Only positions whose x lies within [-0.4, 0.2] count as over the slot area.
        /// </summary>
        private const float MAX_DRAG_FOS = 0.2f;
        private const float MIN_DRAG_FOS = -0.4f;
        /// <summary>
        /// World positions of the six slots, captured once in the constructor. They are the targets
        /// for nearest-slot matching while a rune is dragged.
        /// </summary>
        private Vector3[] Vec_RuneSlotCenterPos = new Vector3[6];
        private GameObject[] gameobj_rune_slot_ui = new GameObject[6];
        /// <summary>
        /// One highlight line per slot. An alpha above zero is what Is_ShowRuneSlot_Line reads as
        /// shown.
        /// </summary>
        public UISprite[] Sprite_line = new UISprite[6];
       

        

        public GameObject Obj;

        //버튼
        public UIButtonEx BtnNext = null;
        public UIButtonEx BtnBefore = null;

        //선택 무장의 정보
        public UISprite SprPort = null;
        public UILabel LbNation = null;
        public UILabel LbExplain = null;
        public GameObject ObjGeneralEffRoot = null;
        public GameObject ObjGeneralEffGo = null;
        public UILabel LbName = null;
        public UILabel LbLevel = null;
        public GameObject ObjMaxLevel = null;
        public UILabel LbExp = null;
        public UISlider SldExp = null;
        public UISlider SldSubExp = null;

        //스텟
        public UIButtonEx BtnCastle = null;
        public UIButtonEx BtnStrategy = null;
        public UIToggle TogCastle = null;
        public UIToggle TogStrategy = null;

        public UIScrollView ScrDragPanel = null;
        public UIGrid DragGrid = null;
        /// <summary>
        /// Element 0 wraps the UnitStats object already in the prefab and is the template that
        /// SetStatOption clones for every further row.
        /// </summary>
        public List<GeneralStat> DragGeneralStatList = null;

        //스킬
        public UISprite SprSkillIcon = null;
        public UILabel LbSkillName = null;
        public UILabel LbSkillInfo = null;

        //경험치 강화
        public UIButtonEx BtnLvUpExploit = null;
        public UILabel LbLvUpExploit = null;
        public UILabel LbLvUp = null;
        public UILabel LbXpUp = null;

        //장수 선택
        public UIButtonEx BtnRuneEquip;

        //장수 등용
        public UIButtonEx BtnEnter;
        public UILabel LbEnter_Entry;
        public UILabel LbEnter_Change;

        //만렙주럭
        public GameObject ObjBtnMaxLevel = null;

        // runes
        private int selectUnitKind = -1;
        private int selectUnitLevel = -1;
        /// <summary>
        /// Table type of the unit being drawn. SetData updates it only after the kind and level
        /// pass the table check.
        /// </summary>
        private BaseTable.NrUnitInfoType selectUnitType;

        /// <summary>
        /// Bit mask passed to every rune lookup and rune packet. SetData sets it to BATTLE or SIEGE
        /// by unit type and always ORs in MAGIC. get_slot_num reads the SIEGE and BATTLE bits to
        /// choose the slot numbering.
        /// </summary>
        private GameDef.eRUNEATB select_rune_atb = GameDef.eRUNEATB.SIEGE;  // runes 확장을 위한 필드.
        /// <summary>
        /// Rune currently in the chosen unit slot. It is what the unequip button removes and the
        /// outgoing side of a swap request.
        /// </summary>
        private RUNE_INFO select_slot_rune = null;
        /// <summary>
        /// Rune picked from the inventory by a click or by a press to drag. It is the incoming side
        /// of send_gs_rune_set_req.
        /// </summary>
        private RUNE_INFO select_inventory_rune = null;
        /// <summary>
        /// Holds a slot number from get_slot_num, not the 0 to 5 UI index; -1 means none.
        /// </summary>
        private int select_slot_num = -1;
        private GameObject gameobj_selected_rune_info;
        private GameObject gameobj_runes_inventory;
        private GameObject gameobj_recommend_rune;
        /// <summary>
        /// While this arrow is active, the next slot click sends an equip request instead of
        /// showing rune info. onclick_change_rune turns it on and OnClickRuneSlot always turns it
        /// off.
        /// </summary>
        private GameObject gameobj_select_arrow;

        private GameObject gameobj_norune;

        private UISprite sprite_select_rune;
        private UISprite sprite_select_rune_atb;
        private UILabel label_select_rune_name;
        private UILabel label_select_rune_atb;
        private UILabel label_select_rune_grade;
        private UILabel label_select_rune_roma_grade;
        private UIGrid grid_runes_stats;
        private UIScrollView Scroll_runes_inventory;
        private UIGrid grid_runes_inventory;

        private UIButtonEx btn_change_rune;
        private UIButtonEx btn_unequip_rune;
        public string strGeneralEffName = string.Empty;

        /// <summary>
        /// Resolves every widget by name under the Center child and wires the rune handlers. The
        /// slot loop needs EquipRunes_Grid to have at least six children, each with a UIButtonEx.
        /// The slot centers are recorded at this moment, so they reflect the layout at
        /// construction.
        /// </summary>
        public CenterCtrl(GameObject uiObject)
        {
            //전체
            Transform TransCenter = uiObject.transform.GetChildNoRecursive("Center");
            Obj = TransCenter.gameObject;

            BindControl(TransCenter, ref BtnNext, "Btn_Next");
            BindControl(TransCenter, ref BtnBefore, "Btn_Before");

            //선택 무장의 정보
            Transform TransSelectedGeneral = TransCenter.GetChildNoRecursive("SelectedGeneral");
            BindControl(TransSelectedGeneral, ref SprPort, "Sprite_Port");
            BindControl(TransSelectedGeneral, ref LbNation, "Label_NationName");
            BindControl(TransSelectedGeneral, ref LbExplain, "Label_Explain");
            ObjGeneralEffRoot = TransSelectedGeneral.GetChild("Sprite_Port_eff").gameObject;

            //무장 정보 = 상세정보
            Transform TransSelectedGeneralDetail = TransCenter.GetChildNoRecursive("SelectedGeneralDetail");
            BindControl(TransSelectedGeneralDetail, ref LbName, "Label_Name");
            BindControl(TransSelectedGeneralDetail, ref LbLevel, "Label_Lv");
            BindControl(TransSelectedGeneralDetail, ref ScrDragPanel, "Dragpanel");
            ObjMaxLevel = TransSelectedGeneralDetail.GetChild("MaxLevel").gameObject;
            BindControl(TransSelectedGeneralDetail, ref LbExp, "Label_Exp");
            BindControl(TransSelectedGeneralDetail, ref SldExp, "Sprite_Bar");
            BindControl(TransSelectedGeneralDetail, ref SldSubExp, "Sprite_Bar2");

            //스텟
            Transform TransStatCastle = TransSelectedGeneralDetail.GetChild("Label_CastleTitle");
            BindControl(TransStatCastle, ref BtnCastle, "Sprite_bg");
            BindControl(TransStatCastle, ref TogCastle, "Sprite_bg");
            Transform TransStatStrategy = TransSelectedGeneralDetail.GetChild("Label_StrategyTitle");
            BindControl(TransStatStrategy, ref BtnStrategy, "Sprite_bg");
            BindControl(TransStatStrategy, ref TogStrategy, "Sprite_bg");

            BindControl(TransSelectedGeneralDetail, ref DragGrid, "StatGrid");
            DragGeneralStatList = new List<GeneralStat>();
            Transform TransUnitStat = TransSelectedGeneralDetail.GetChild("UnitStats");
            // The first stat row wraps the prefab's UnitStats object and is given initial text.
            // UpdateData overwrites it and clones it for further rows.
            GeneralStat GeneralUnitStat = new GeneralStat(TransUnitStat.gameObject);
            GeneralUnitStat.SetData("HP", "1000");
            DragGeneralStatList.Add(GeneralUnitStat);

            //스킬
            Transform TransSelectedGeneralSkill = TransSelectedGeneralDetail.GetChildNoRecursive("Skill");
            BindControl(TransSelectedGeneralSkill, ref SprSkillIcon, "Sprite_Icon");
            BindControl(TransSelectedGeneralSkill, ref LbSkillName, "Label_SkillName");
            BindControl(TransSelectedGeneralSkill, ref LbSkillInfo, "Label_SkillInfo");

            //장착된 룬, 장수와 룬 정보
            Transform TransEquipRunes_Grid = TransSelectedGeneralDetail.GetChildNoRecursive("EquipRunes_Grid");
            TransEquipRunes_Grid.gameObject.SetActive(true);
            for (int i = 0; i < 6; ++i)
            {
                // GetChild(i) follows hierarchy order, so UI index i is the i-th child of the
                // grid.
                gameobj_rune_slot_ui[i] = TransEquipRunes_Grid.GetChild(i).gameObject;
                Vec_RuneSlotCenterPos[i] = gameobj_rune_slot_ui[i].transform.position;
                BindControl(gameobj_rune_slot_ui[i].transform, ref Sprite_line[i], "SlicedSprite (NormalButton_WhiteLineBold)");
                UIButtonEx btn_slot = gameobj_rune_slot_ui[i].gameObject.GetComponent<UIButtonEx>();

                // All six slots share one handler. It tells them apart by the button data, which
                // update_rune_slot fills with each slot number.
                BindEvent(btn_slot, OnClickRuneSlot);
            }

            gameobj_select_arrow = TransSelectedGeneralDetail.GetChildNoRecursive("Grid_SelectArrow").gameObject;

            //선택된 룬 정보
            gameobj_selected_rune_info = TransCenter.GetChildNoRecursive("SelectedRunes").gameObject;
            UIButtonEx close_selected_runes_info = null;
            BindControl(gameobj_selected_rune_info.transform, ref close_selected_runes_info, "Button_RunesInfoClose");
            BindEvent(close_selected_runes_info, OnClickSelectRuneInfo);

            //룬 인벤토리
            gameobj_runes_inventory = TransCenter.GetChildNoRecursive("Runes").gameObject;
            Transform trans_runes = gameobj_runes_inventory.transform.GetChildNoRecursive("RunesList");
            BindControl(trans_runes, ref Scroll_runes_inventory, "DragPanel");
            BindControl(gameobj_runes_inventory.transform, ref grid_runes_inventory, "Grid_GeneralList");

            Transform trans_recommend = gameobj_runes_inventory.transform.GetChild("Recommend");
            gameobj_recommend_rune = trans_recommend.GetChildNoRecursive("RunesSelect_Drag").gameObject;
            gameobj_norune = gameobj_runes_inventory.transform.GetChild("ifNoRune").gameObject;
            UIButtonEx btn_runes_close = null;
            BindControl(gameobj_runes_inventory.transform, ref btn_runes_close, "Button_runesClose");
            BindEvent(btn_runes_close, runes_close);
            btn_change_rune = null;
            BindControl(gameobj_runes_inventory.transform, ref btn_change_rune, "Btn_RunesChange");
            BindEvent(btn_change_rune, onclick_change_rune);
            btn_unequip_rune = null;
            BindControl(gameobj_runes_inventory.transform, ref btn_unequip_rune, "Btn_RunesUnequip");
            BindEvent(btn_unequip_rune, onclick_unequip_rune);
            // The inventory panel starts hidden and is opened by the rune equip button.
            gameobj_runes_inventory.SetActive(false);

            UIButtonEx btn_all_unequip = null;
            BindControl(gameobj_runes_inventory.transform, ref btn_all_unequip, "Btn_RunesUnequipAll");
            BindEvent(btn_all_unequip, onclick_all_unequip);

            UIButtonEx btn_all_equip = null;
            BindControl(gameobj_runes_inventory.transform, ref btn_all_equip, "Btn_RunesChangeAll");
            BindEvent(btn_all_equip, onclick_all_equip);

            Transform trans_runeinfo = gameobj_selected_rune_info.transform.GetChild("RunseInfo");
            BindControl(trans_runeinfo, ref sprite_select_rune, "Sprite_Runes");
            BindControl(trans_runeinfo, ref sprite_select_rune_atb, "Sprite_ATB");
            BindControl(trans_runeinfo, ref label_select_rune_name, "Label_RunesName");
            BindControl(trans_runeinfo, ref label_select_rune_atb, "Label_ATB");
            BindControl(trans_runeinfo, ref label_select_rune_roma_grade, "Label_Text");
            BindControl(trans_runeinfo, ref label_select_rune_grade, "Label_Grade");
            BindControl(gameobj_selected_rune_info.transform, ref grid_runes_stats, "Grid_RunesStats");
            //스킬 경험치
            Transform transExploit = TransCenter.GetChildNoRecursive("Button_LvupXpNumber");
            
            BindControl(transExploit, ref BtnLvUpExploit, "Button_LvupXpNumber");
            BindControl(transExploit, ref LbLvUpExploit, "Label_LvupXpNumber");
            BindControl(transExploit, ref LbLvUp, "Label_Lvup");
            BindControl(transExploit, ref LbXpUp, "Label_Xpup");
            ObjBtnMaxLevel = transExploit.GetChildNoRecursive("MaxLevel").gameObject;

            //장군초기화
            Transform transBtnReset = TransCenter.GetChildNoRecursive("BtnGrid");
            

          
            //장수 선택
            BindControl(transBtnReset, ref BtnRuneEquip, "Btn_RunesEquip");
            BtnRuneEquip.gameObject.SetActive(true);
            BindEvent(BtnRuneEquip, OnClickEquipRune);
            
            //장수등용, 출진, 진영변경화면을 보여준는 버튼
            Transform transBtnEnter = transBtnReset.GetChildNoRecursive("Btn_Enter");
            BindControl(transBtnEnter, ref BtnEnter, "Btn_Enter");
            BindControl(transBtnEnter, ref LbEnter_Entry, "Label");
            BindControl(transBtnEnter, ref LbEnter_Change, "Label2");
        }
        public void Initialize()
        {
            
        }

        public void Release()
        {
        }

        //------------------------------------------------------------------
        // 장수정보
        //------------------------------------------------------------------
        public void SetData(int kind, int level, GameDef.eBattleType type)
        {
            // Any battle type other than SEIGE maps to the castle table. Worked: SEIGE gives
            // eNUIT_SIEGE and the mask SIEGE|MAGIC; CASTLE gives eNUIT_CASTLE and BATTLE|MAGIC.
            BaseTable.NrUnitInfoType unitType = NrUnitInfoType.eNUIT_CASTLE;

            if (type == GameDef.eBattleType.SEIGE)
                unitType = NrUnitInfoType.eNUIT_SIEGE;

            // Kinds of zero or less are rejected before anything is stored, so the panel keeps
            // showing the previous unit. This also covers the outer form's -1 default.
            if (kind <= 0)
                return;

            // A failed table check logs and leaves kind, level, type and mask unchanged.
            if (GlobalFunc.CheckUnitInfo(kind, level, unitType) == false)
            {
                NDebug.LogError("[SelectedGeneralInfoDlg] SetData 유닛 데이터가 비정상입니다.");
                return;
            }

            this.selectUnitKind = kind;
            this.selectUnitLevel = level;
            this.selectUnitType = unitType;

            if (this.selectUnitType == NrUnitInfoType.eNUIT_CASTLE)
                select_rune_atb = GameDef.eRUNEATB.BATTLE;
            else if (this.selectUnitType == NrUnitInfoType.eNUIT_SIEGE)
                select_rune_atb = GameDef.eRUNEATB.SIEGE;

            // 별도의 매직이 존재해서 추가하고 나니.... 덕지덕지지만 할수 없다.
            this.select_rune_atb |= GameDef.eRUNEATB.MAGIC;

            // All three redraws read the fields just stored. The two rune redraws also reset the
            // slot selection and the inventory selection.
            UpdateData();
            update_rune_slot();
            update_runes_inventory();
        }

        public void UpdateData()
        {
            ScrDragPanel.ResetPosition();

            // Kind 1030 is always drawn with the castle table, whichever tab is chosen. The type
            // fixed here also decides the toggle, skill and stat set below, but not the rune mask,
            // which SetData has already set.
            if (selectUnitKind == 1030)
                selectUnitType = NrUnitInfoType.eNUIT_CASTLE;

            GameDef.eBattleType type = GameDef.eBattleType.CASTLE;
            if (selectUnitType == NrUnitInfoType.eNUIT_SIEGE)
                type = GameDef.eBattleType.SEIGE;

            //공성 , 야정 토글 버튼 설정
            if (selectUnitType == NrUnitInfoType.eNUIT_SIEGE)
            {
                // Setting optionCanBeNone first lets the toggle go off even if it is the active
                // one in its group. Turning it back on then registers as a fresh selection, so the
                // tab highlight matches the type even when this toggle was already on.
                TogStrategy.optionCanBeNone = true;
                TogStrategy.value = false;
                TogStrategy.optionCanBeNone = false;
                TogStrategy.value = true;
            }
            else
            {
                TogCastle.optionCanBeNone = true;
                TogCastle.value = false;
                TogCastle.optionCanBeNone = false;
                TogCastle.value = true;
            }

            //DB에서 정보 가져오기
            BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(selectUnitKind, selectUnitLevel, selectUnitType);
            // This record always comes from the castle table, whatever the current type. It
            // supplies the explanation text and must exist even when the siege view is drawn.
            BaseTable.NrUnitInfo unitSiegeInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(selectUnitKind, selectUnitLevel, BaseTable.NrUnitInfoType.eNUIT_CASTLE);
            BaseTable.NrPvpUnitBasicInfo pvpUnitBasicInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(selectUnitKind);

            // Any missing record aborts the redraw after logging, which leaves the previous
            // general's widgets on screen.
            if (unitInfo == null || unitSiegeInfo == null || pvpUnitBasicInfo == null)
            {
                NDebug.LogError(string.Format("해당 데이터를 지닌 유닛이 없습니다. unitinfo:{0} unitInfoSiege:{1} pvpUnitBasicInfo:{2} kind:{3} level:{4} type:{5}",
                    unitInfo, unitSiegeInfo, pvpUnitBasicInfo, selectUnitKind, selectUnitLevel, selectUnitType));
                return;
            }

            //스킬 DB불러오기
            int skillKind = unitInfo.GeneralSkill2;
            // The castle view shows GeneralSkill2 and the siege view shows GeneralSkill1.
            if (selectUnitType == BaseTable.NrUnitInfoType.eNUIT_SIEGE)
                skillKind = unitInfo.GeneralSkill1;

            BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(skillKind, type);

            //DB에서 가져온 정보를 변수에 세팅
            string name = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX, string.Empty);
            string explain = NTextManager.Instance.GetText(unitSiegeInfo.ExplainLangType, unitSiegeInfo.ExplainLangIDX, string.Empty);
            string skillName = NTextManager.Instance.GetText(magicInfo.NAME_LANG_TYPE, magicInfo.NAME_LANG_IDX, string.Empty);
            string skillInfo = NTextManager.Instance.GetText(magicInfo.EXPLAIN_LANG_TYPE, magicInfo.EXPLAIN_LANG_IDX, string.Empty);
            string skillSprite = magicInfo.MAGIC_IMAGE;
            // Example: an m_strFullImage of Portrait/General_A loads
            // ArtResources/UI/Portrait/General_A as the atlas. Below, the sprite name becomes the
            // last path part, General_A.
            string atlas_name = string.Format("ArtResources/UI/{0}", pvpUnitBasicInfo.m_strFullImage);
            //============================================================
            // sprite set
            //============================================================
            // Portrait Atlas
            GameObject atlasObject = TsLoaderManager.Instance.Load_Object(atlas_name.ToString());
            // Without the atlas object the redraw stops here, so name, level, skill, experience
            // and stats are not updated either.
            if (null == atlasObject)
            {
                NDebug.LogError(string.Format("해당 유닛의 아틀라스가 없습니다. kind:{0} atlas:{1}", selectUnitKind, atlas_name));
                return;
            }

            UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();

            if (atlas != null)
            {
                SprPort.atlas = atlas;
                atlas_name = string.Format("{0}", System.IO.Path.GetFileName(pvpUnitBasicInfo.m_strFullImage));
                SprPort.spriteName = atlas_name.ToString();
            }

            // The effect left from the previously drawn general goes back to InstantObjectManager
            // first, so only one portrait effect exists at a time.
            if (ObjGeneralEffGo != null)
            {
                InstantObjectManager.Remove(strGeneralEffName, ObjGeneralEffGo);

                ObjGeneralEffGo = null;
            }

            // An empty string and "0" are both treated as no effect for this unit.
            if (pvpUnitBasicInfo.m_strQuestTalkEffect != string.Empty && pvpUnitBasicInfo.m_strQuestTalkEffect != "0")
            {
                strGeneralEffName = string.Format("Prefabs/Effects/{0}", pvpUnitBasicInfo.m_strQuestTalkEffect);
                // The effect is parented to the effect root, then placed at its local origin with
                // a fixed scale of 265 on each axis.
                ObjGeneralEffGo = InstantObjectManager.Make(strGeneralEffName, ObjGeneralEffRoot.transform.position, -1, ObjGeneralEffRoot);

                if (null != ObjGeneralEffGo)
                {
                    ObjGeneralEffGo.transform.localPosition = Vector3.zero;
                    ObjGeneralEffGo.transform.localScale = new Vector3(265, 265, 265);
                }
            }
            //============================================================
            // lable set
            //============================================================
            LbName.text = name;
            LbNation.text = NTextManager.Instance.GetText("pvp", pvpUnitBasicInfo.m_i32Text_Nation);
            LbExplain.text = explain;
            LbLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(selectUnitLevel); // 방어로직 내장되어 있다.
            SprSkillIcon.spriteName = skillSprite;
            LbSkillName.text = skillName;
            LbSkillInfo.text = skillInfo;

            //경험치 가져오는건 레벨 기준이 아닌 어드벤쳐 레벨 기준으로 바꿧습니다.
            long exp = 0;
            long tableMaxExp = 0;
            long tableMinExp = 0;
            // Filled by reference with the total experience and the lower and upper table
            // thresholds.
            NrTSingleton<GeneralInfoUtil>.Instance.GetExpInfo(selectUnitKind, ref exp, ref tableMaxExp, ref tableMinExp);
            // Both values become relative to the level start. Example: exp 1500, min 1000 and max
            // 3000 become 500 of 2000, so SldExp later shows 0.25.
            exp -= tableMinExp;
            tableMaxExp -= tableMinExp;

            //경험치일때는 리셋하도록 합니다.
            SldExp.value = 1;
            SldSubExp.value = 0;
            // Max level is judged against the castle table's limit for this kind, whichever tab is
            // shown.
            bool isMaxLevel = (selectUnitLevel >= NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(selectUnitKind, NrUnitInfoType.eNUIT_CASTLE));
            if (isMaxLevel)
            {
                LbExp.text = string.Format("{0}", 0);
                LbLvUpExploit.text = string.Format("{0}", 0);
                LbLvUp.gameObject.SetActive(false);
                LbXpUp.gameObject.SetActive(false);
                ObjMaxLevel.SetActive(true);
                ObjBtnMaxLevel.SetActive(true);
            }
            else
            {
                LbExp.text = string.Format("{0:N0} / {1:N0}", exp, tableMaxExp);
                int needExploit = NrTSingleton<GeneralInfoUtil>.Instance.GetNeedExploit(selectUnitKind);
                LbLvUpExploit.text = string.Format("{0:N0}", needExploit);
                // The sub bar previews experience after the needed exploit is spent. Continuing
                // the example with needExploit 1600: (500 + 1600) / 2000 = 1.05, and since 2100 >=
                // 2000 the level up label is shown instead of the experience up label.
                SldSubExp.value = (float)(exp + needExploit) / tableMaxExp;
                if (exp + needExploit >= tableMaxExp)
                {
                    LbLvUp.gameObject.SetActive(true);
                    LbXpUp.gameObject.SetActive(false);
                }
                else
                {
                    LbLvUp.gameObject.SetActive(false);
                    LbXpUp.gameObject.SetActive(true);
                }

                ObjMaxLevel.SetActive(false);
                ObjBtnMaxLevel.SetActive(false);
            }
            
            // At max level, or with a zero span, SldExp keeps the 1 set above; otherwise it shows
            // the relative progress.
            if (tableMaxExp > 0)
                SldExp.value = (float)exp / tableMaxExp;

            //============================================================
            // Stat Info
            //============================================================
            int showStatCnt = 0;
            string title; string explain2;

            if (type == GameDef.eBattleType.CASTLE)
            {
                // The castle view has four fixed rows in this order: attack power, HP, magic level
                // and magic. showStatCnt ends at 4.
                NrTSingleton<GeneralInfoUtil>.Instance.GetStatAttackPower(type, selectUnitKind, out title, out explain2);
                SetStatOption(showStatCnt++, title, explain2);

                NrTSingleton<GeneralInfoUtil>.Instance.GetStatHp(type, selectUnitKind, out title, out explain2);
                SetStatOption(showStatCnt++, title, explain2);

                NrTSingleton<GeneralInfoUtil>.Instance.GetStatMagicLevel(type, selectUnitKind, out title, out explain2);
                SetStatOption(showStatCnt++, title, explain2);

                NrTSingleton<GeneralInfoUtil>.Instance.GetStatMagic(type, selectUnitKind, out title, out explain2);
                SetStatOption(showStatCnt++, title, explain2);
            }
            else if (type == GameDef.eBattleType.SEIGE)
            {
                BaseTable.NrPvpUnitBasicInfo unitInfo2 = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(selectUnitKind);
                // The siege view lists one row per non-zero entry among the ten stat type slots of
                // the unit's detail record, so the row count varies. A missing detail record
                // leaves zero rows.
                BaseTable.NrPvpUnitDetailInfo statEvalInfo = NrTSingleton<BaseTable.TablePvpUnitDetail>.Instance.Get(unitInfo2.m_i32StatTypeKind);

                if (statEvalInfo != null)
                {
                    for (int i = 0; i < 10; i++) // PvpUnitDetailInfo.cs에 있는 MAX_DETAIL_STAT_TYPE 
                    {
                        if (statEvalInfo.m_anStatType[i] != 0)
                        {
                            title = NrTSingleton<MyInfoManager>.Instance.Get_Stat_Title(statEvalInfo.m_anStatType[i]);

                            explain2 = NrTSingleton<MyInfoManager>.Instance.Get_Stat_Value(
                                statEvalInfo.m_anStatType[i], 
                                unitInfo2.m_i32Type, 
                                selectUnitKind, 
                                selectUnitLevel, 
                                NrUnitInfoType.eNUIT_SIEGE);

                            SetStatOption(showStatCnt++, title, explain2);                            
                        }
                    }
                }
            }

            // Hides rows left over from a general that had more stats.
            RepositionDragGrid(showStatCnt);
        }

        /// <summary>
        /// Fills row slot, first growing the list by cloning row 0 until that index exists.
        /// Example: with one row and slot 3, clones are made for indices 1, 2 and 3, giving four
        /// rows, each cleared before slot 3 is filled. Negative slots are ignored.
        /// </summary>
        public void SetStatOption(int slot, string title, string explain)
        {
            if (slot < 0)
                return;

            if (slot >= DragGeneralStatList.Count)
            {
                int Count = DragGeneralStatList.Count;
                for (int i = Count; i <= slot; ++i)
                {
                    GeneralStat generalStat = DragGeneralStatList[0].Copy();
                    generalStat.SetData(string.Empty, string.Empty);
                    DragGeneralStatList.Add(generalStat);
                }
            }

            DragGeneralStatList[slot].SetData(title, explain);
            DragGeneralStatList[slot].SetActive(true);
        }

        /// <summary>
        /// Rows at or past showCnt are hidden, not destroyed, so later redraws reuse them; the grid
        /// is then laid out again.
        /// </summary>
        public void RepositionDragGrid(int showCnt)
        {
            for (int i = showCnt; i < DragGeneralStatList.Count; i++)
            {
                DragGeneralStatList[i].SetActive(false);
            }
            DragGrid.Reposition();
            DragGrid.Reposition();
        }

        /// <summary>
        /// Maps a UI slot index 0 to 5 to the slot number used by the rune data and packets. SIEGE
        /// is tested first: with SIEGE|MAGIC index 2 gives 3, and with BATTLE|MAGIC index 2 gives
        /// 102. A mask with neither bit gives -1.
        /// </summary>
        private int get_slot_num(int index)
        {
            int slot_num = -1;

            // 공성무기용
            if ((this.select_rune_atb & GameDef.eRUNEATB.SIEGE) == GameDef.eRUNEATB.SIEGE)
            {
                slot_num = 1 + index;
            }
       
            // 전투/야전무기용
            else if ((this.select_rune_atb & GameDef.eRUNEATB.BATTLE) == GameDef.eRUNEATB.BATTLE)
            {
                slot_num = 100 + index;
            }

            return slot_num;
        }

        /// <summary>
        /// Redraws all six slots from the unit's rune map for the current mask, and clears the slot
        /// selection and the rune info view. Each slot button's data is set to its slot number for
        /// OnClickRuneSlot.
        /// </summary>
        public void update_rune_slot()
        {
            this.select_slot_num = -1;
            this.select_slot_rune = null;
            gameobj_selected_rune_info.SetActive(false);

            // 유닛이 보유한 룬 리스트. 보유 ATB에 따라 리스트 업 달라진다.
            Dictionary<int, RUNE_INFO> unit_runes_atb = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(this.selectUnitKind, this.select_rune_atb);

            for (int i = 0; i < 6; ++i)
            {
                Transform rune_slot = this.gameobj_rune_slot_ui[i].transform;

                UIButtonEx btn_slot = this.gameobj_rune_slot_ui[i].gameObject.GetComponent<UIButtonEx>();
                btn_slot.data = this.get_slot_num(i);

                UILabel label_grade = null; BindControl(rune_slot, ref label_grade, "Label_Text");
                UIToggle cur_toggle = this.gameobj_rune_slot_ui[i].gameObject.GetComponent<UIToggle>();

                UISprite rune_sprite = null; BindControl(rune_slot, ref rune_sprite, "SlicedSprite (NormalButton_WhiteLineBold)");
                // The highlight line starts hidden on every redraw.
                rune_sprite.alpha = 0.0f;

                int current_rune_slot = this.get_slot_num(i);

                UISprite sprite_frame = null; BindControl(rune_slot, ref sprite_frame, "Sprite_port");
                UISprite sprite_atb = null; BindControl(rune_slot, ref sprite_atb, "Sprite_ATB");

                // A filled slot shows its icon, attribute sprite and grade text and enables its
                // toggle. An empty slot hides the frame, blanks the grade and disables the toggle.
                if (unit_runes_atb.ContainsKey(current_rune_slot))
                {
                    sprite_frame.gameObject.SetActive(true);

                    // 룬 기본 정보.
                    RUNE_INFO rune_info = unit_runes_atb[current_rune_slot];
                    BaseTable.NrItemBasicInfo rune_basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(rune_info.kind, rune_info.level);

                    sprite_frame.spriteName = rune_basic_info.icon_sprite;
                    sprite_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(rune_info.kind, rune_info.level);
                    
                    // 룬 상세 정보.
                    BaseTable.NrRuneDetailInfo rune_detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_info.kind, rune_info.level);
                    BaseTable.NrRuneComposeInfo rune_compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune_detail_info.grade);

                    label_grade.text = NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key);

                    cur_toggle.enabled = true;
                }
                else
                {
                    label_grade.text = string.Empty;
                    sprite_frame.gameObject.SetActive(false);
                    cur_toggle.enabled = false;
                }
            }

            // No slot is selected after a redraw, so unequip stays hidden and disabled until a
            // filled slot is clicked.
            this.SetButtonDisable(this.btn_unequip_rune, false);
        }

        /// <summary>
        /// Null hides the info panel. A missing table record logs and returns after the panel has
        /// already been shown.
        /// </summary>
        private void UpdateSelectRuneInfo(RUNE_INFO sel_rune)
        {
            if (sel_rune == null)
            {
                gameobj_selected_rune_info.SetActive(false);
                return;
            }

            gameobj_selected_rune_info.SetActive(true);

            BaseTable.NrItemBasicInfo rune_basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(sel_rune.kind, sel_rune.level);
            if (rune_basic_info == null) {
                UnityEngine.Debug.LogError("rune_basic_info is null! kind : " + sel_rune.kind + " level : " + sel_rune.level);
                return;
            }

            BaseTable.NrRuneDetailInfo rune_detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(sel_rune.kind, sel_rune.level);
            if (rune_detail_info == null) {
                UnityEngine.Debug.LogError("rune_detail_info is null! kind : " + sel_rune.kind + " level : " + sel_rune.level);
                return;
            }

            sprite_select_rune.spriteName = rune_basic_info.icon_sprite;
            sprite_select_rune_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(sel_rune.kind, sel_rune.level);
            label_select_rune_name.text = NTextManager.Instance.GetText(
                rune_basic_info.text_type_name,
                rune_basic_info.text_key_name,
                string.Empty
            );
            // The grade line is a localized format whose param token is replaced by the numeric
            // grade. The roman grade below comes from the compose table.
            string grade_format = NTextManager.Instance.GetText("Interface", 2872);
            string grade_param = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref grade_param, grade_format, "param", rune_detail_info.grade);

            label_select_rune_grade.text = grade_param;

            BaseTable.NrRuneComposeInfo rune_compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune_detail_info.grade);
            label_select_rune_roma_grade.text = NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key);

            string rune_atb_text = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetTextATB(sel_rune.kind, sel_rune.level);
            label_select_rune_atb.text = rune_atb_text;

            // The row prefab is loaded without being instantiated; NGUITools.AddChild clones it
            // for each missing row.
            object obj_ui = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/RunesStats");
            GameObject RunesStats_UI = obj_ui as GameObject;

                // 최대 스탯 개수
            int valid_value = 0;
            // Counts stats with a positive value among the five parameter entries; empty strings
            // and values of zero or less are skipped. Example: "", "10", "0", "2.5", "" gives two
            // rows. Values parse with the invariant culture, so a dot is the decimal separator.
            for (int i = 0; i < 5; ++i)
            {
                if (rune_detail_info.param_value[i] == string.Empty || float.Parse(rune_detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture) <= 0f) continue;
                valid_value++;
            }

                // 최대 스탯 개수만큼의 child check
            int RunesStats_child_num = grid_runes_stats.gameObject.transform.childCount;

                // 스탯 오브젝트 child addchild 조정
            for (int i = RunesStats_child_num; i < valid_value; i++)
            {
                // Rows are added only when the grid has fewer children than needed; existing rows
                // are reused.
                NGUITools.AddChild(grid_runes_stats.gameObject, RunesStats_UI);
            }

                // child UISetting
            int child_index = 0;
            for (int i = 0; i < 5; i++)
            {
                if (rune_detail_info.param_value[i] == string.Empty || float.Parse(rune_detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture) <= 0f) continue;
                // child_index advances only for counted entries, so the rows stay packed even when
                // the valid entries are not next to each other.
                Transform run_stat = grid_runes_stats.gameObject.transform.GetChild(child_index++);
                run_stat.gameObject.SetActive(true);

                string str_grade = rune_detail_info.param_type_str[i];
                float num_grade = float.Parse(rune_detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture);

                UILabel label_type = null; BindControl(run_stat, ref label_type, "Label_Type");
                label_type.text = NrTSingleton<BaseTable.TableRuneOptionInfo>.Instance.Text_Option(str_grade);
                UILabel label_value = null; BindControl(run_stat, ref label_value, "Label_Value");
                label_value.text = num_grade.ToString();
            }

                // 값 반환 이후 남은 오브젝트 조정
            for (int i = valid_value; i < grid_runes_stats.gameObject.transform.childCount; i++)
            {
                // Rows beyond the count stay in the grid but are hidden.
                grid_runes_stats.gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
            grid_runes_stats.Reposition();
        }

        /// <summary>
        /// Builds one packet with up to two entries. Entry 0 equips the picked inventory rune into
        /// the slot (state 1) when a rune is picked and the slot number is positive. Entry 1
        /// removes the rune now in that slot (state 0, slot 0). Both together make a swap.
        /// </summary>
        private void send_gs_rune_set_req(int _slot_num)
        {
            GS_RUNE_SET_REQ req = new GS_RUNE_SET_REQ();

            if (this.select_inventory_rune != null && _slot_num > 0)
            {
                req.rune_id[0] = this.select_inventory_rune.idx;
                req.rune_state[0] = 1;
                req.unit_kind[0] = this.selectUnitKind;
                req.unit_slot_num[0] = _slot_num;
            }
          
            if (this.select_slot_rune != null)
            {
                req.rune_id[1] = this.select_slot_rune.idx;
                req.rune_state[1] = 0;
                req.unit_kind[1] = this.selectUnitKind;
                req.unit_slot_num[1] = 0;
            }

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_REQ, req);
        }

        /// <summary>
        /// Returns the rune in the given slot number for the current mask, or null when the slot is
        /// empty. In the empty case it also hides the rune info panel.
        /// </summary>
        private RUNE_INFO get_unit_slot_rune(int _slot_num)
        {

            Dictionary<int, RUNE_INFO> unit_runes = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(this.selectUnitKind, this.select_rune_atb);
            if (!unit_runes.ContainsKey(_slot_num)) {
                gameobj_selected_rune_info.SetActive(false);
                return null;
            }

            return unit_runes[_slot_num];
        }

        private void OnClickRuneSlot()
        {
            // The slot number comes from the button data set in update_rune_slot.
            this.select_slot_num = (int)(UIButton.current as UIButtonEx).data;
            this.select_slot_rune = this.get_unit_slot_rune(this.select_slot_num);

            // Any slot click hides the change button; it returns only after an inventory rune is
            // picked.
            this.SetButtonDisable(this.btn_change_rune, false);

            // 장수가 장착가능한 ATB를 나타내는 딕셔너리.
            Dictionary<int, RUNE_INFO> unit_runes = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(this.selectUnitKind, this.select_rune_atb);


            bool btn_interactable = false;
            // Unequip is offered only for a filled slot and only outside change mode.
            if (unit_runes.ContainsKey(this.select_slot_num) == true && this.gameobj_select_arrow.activeInHierarchy == false)
            {
                btn_interactable = true;
            }

            this.SetButtonDisable(this.btn_unequip_rune, btn_interactable);

            // In change mode the click chooses the target slot and sends the equip request with
            // the inventory rune picked earlier. Otherwise it only shows the details of the rune
            // in the slot.
            if (this.gameobj_select_arrow.activeInHierarchy)
            {
                this.send_gs_rune_set_req(this.select_slot_num);

            }
            else
            {
                this.UpdateSelectRuneInfo(this.select_slot_rune);

            }
          
            this.gameobj_select_arrow.SetActive(false);
        }

        private void OnClickEquipRune()
        {
            // Opens the inventory panel, then rebuilds it and the slots; both rebuilds reset the
            // slot and inventory selections.
            gameobj_runes_inventory.SetActive(true);
            update_runes_inventory();
            update_rune_slot();
        }

        private void OnClickSelectRuneInfo()
        {
            this.gameobj_selected_rune_info.SetActive(false);
            // Closing the info panel also drops the inventory pick and rebuilds the list.
            this.select_inventory_rune = null;
            update_runes_inventory();
        }

        /// <summary>
        /// Rebuilds the inventory list for the current mask. Matching runes are sorted by grade,
        /// the first one goes to the recommended row, and the rest fill the grid rows in order.
        /// </summary>
        public void update_runes_inventory()
        {
            this.select_slot_num = -1;
            this.select_inventory_rune = null;
         
            object obj_ui = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/RunesSelect_Drag");
            GameObject RunsSelect_UI = obj_ui as GameObject;

            int RunesSelect_child_num = grid_runes_inventory.gameObject.transform.childCount;
            // Rows are added up to the total rune count reported by Inventory; existing rows are
            // reused.
            int inven_rune_count = NrTSingleton<Inventory>.Instance.GetRuneCount();

            // 스탯 오브젝트 child addchild 조정
            for (int i = RunesSelect_child_num; i < inven_rune_count; i++)
            {
                NGUITools.AddChild(grid_runes_inventory.gameObject, RunsSelect_UI);
            }

            List<RUNE_INFO> runes_atb = new List<RUNE_INFO>();

            foreach (RUNE_INFO rune_info in NrTSingleton<Inventory>.Instance.Runes.Values)
            {
                // 특정 타입 rune만 아껴둔다.
                if (NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.CompareATB(rune_info.kind, rune_info.level, this.select_rune_atb) == false)
                {
                    continue;
                }

                runes_atb.Add(rune_info);
            }

            // The no-rune notice shows when no rune matches the mask.
            gameobj_norune.SetActive(runes_atb.Count == 0);

            // 등급이 높은 순으로 정렬.
            runes_atb.Sort(sort_rune_grade);

            RUNE_INFO recommend_rune = null;


            // Every rune in the list has already passed this same CompareATB test, so the first
            // one, the highest grade after sorting, becomes the recommended rune.
            for (int i = 0; i < runes_atb.Count; ++i)
            {
                RUNE_INFO rune_info = runes_atb[i];

                // 추천하는 룬 체크.
                bool isRecommend = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.CompareATB(rune_info.kind, rune_info.level, this.select_rune_atb);

                if (isRecommend == true && recommend_rune == null)
                {
                    recommend_rune = rune_info;
                }
            }

            // The recommended rune is shown on its own row, so it is taken out of the grid list.
            // On an empty list recommend_rune is null and Remove changes nothing.
            runes_atb.Remove(recommend_rune);

            for (int i = 0; i < runes_atb.Count; ++i)
            {
                Transform child = grid_runes_inventory.gameObject.transform.GetChild(i);

                RUNE_INFO rune_info = runes_atb[i];

                this.update_rune_info_inventory(child, rune_info);

                bool isRecommend = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.CompareATB(rune_info.kind, rune_info.level, this.select_rune_atb);
                
                if (isRecommend == true && recommend_rune == null)
                {
                    recommend_rune = rune_info;
                }
            }

            // 값 반환 이후 남은 오브젝트 조정
            for (int i = runes_atb.Count; i < grid_runes_inventory.gameObject.transform.childCount; i++)
            {
                grid_runes_inventory.gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }

            Scroll_runes_inventory.ResetPosition();
            grid_runes_inventory.Reposition();


            // A null recommended rune hides the recommended row.
            this.update_rune_info_inventory(gameobj_recommend_rune.transform, recommend_rune);

            // Nothing is picked after a rebuild, so the change button is hidden.
            this.SetButtonDisable(this.btn_change_rune, false);
        }

        /// <summary>
        /// Draws one rune row and hooks both its click and its drag trigger to this rune. Null
        /// hides the row; a missing table record logs and returns with the row left as it was.
        /// </summary>
        private void update_rune_info_inventory(Transform transchild, RUNE_INFO rune)
        {
            if (rune == null)
            {
                transchild.gameObject.SetActive(false);
                return;
            }

            int runeKind = rune.kind;
            int runeLevel = rune.level;

            BaseTable.NrItemBasicInfo rune_basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(runeKind, runeLevel);
            if (rune_basic_info == null)
            {
                UnityEngine.Debug.LogError("rune_basic_info is null! kind : " + runeKind + " level : " + runeLevel);
                return;
            }

            BaseTable.NrRuneDetailInfo rune_detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(runeKind, runeLevel);
            if (rune_detail_info == null)
            {
                UnityEngine.Debug.LogError("rune_detail_info is null! kind : " + runeKind + " level : " + runeLevel);
                return;
            }


            transchild.gameObject.SetActive(true);

            UISprite rune_sprite = null; BindControl(transchild, ref rune_sprite, "Sprite_Runes");
            rune_sprite.spriteName = rune_basic_info.icon_sprite;

            UISprite label_atb = null; BindControl(transchild, ref label_atb, "Sprite_ATB");
            label_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(runeKind, runeLevel);

            UILabel label_grade = null; BindControl(transchild, ref label_grade, "Label_Text");
            BaseTable.NrRuneComposeInfo rune_compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune_detail_info.grade);
            label_grade.text = NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key);

            UILabel label_name = null; BindControl(transchild, ref label_name, "Label_RunesName");
            label_name.text = NTextManager.Instance.GetText(
                rune_basic_info.text_type_name,
                rune_basic_info.text_key_name,
                string.Empty
            );

            string grade_format = NTextManager.Instance.GetText("Interface", 2872);
            string grade_param = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref grade_param, grade_format, "param", rune_detail_info.grade);

            UILabel label_grade_runes_inventory = null; BindControl(transchild, ref label_grade_runes_inventory, "Label_Grade");
            label_grade_runes_inventory.text = grade_param;

            string rune_atb_text = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetTextATB(runeKind, runeLevel);

            UILabel label_atb_text = null; BindControl(transchild, ref label_atb_text, "Label_ATB");
            label_atb_text.text = rune_atb_text;

            UIButtonEx btn = transchild.gameObject.GetComponent<UIButtonEx>();
            // Bound to onPress rather than a click, so the rune is picked as soon as the row is
            // pressed. The button data carries the rune for that handler.
            EventDelegate.Add(btn.onPress, onclick_select_inventory_rune, false);
            btn.data = rune;

            UISprite rune_sprite_border = null; BindControl(transchild, ref rune_sprite_border, "Sprite_SelectedLine");
            rune_sprite_border.alpha = 0.0f;

            Transform trans_rune_sprite = transchild.GetChildNoRecursive("Sprite_frame");
            // The drag data records the frame's world position, so the dragged icon starts over
            // this row.
            tDragObject new_drag_comp = new tDragObject();
            new_drag_comp.InitPos = trans_rune_sprite.position;
            new_drag_comp.RuneData = rune;

            AddEventTrigger(trans_rune_sprite, new_drag_comp);
        }

        /// <summary>
        /// Reuses an existing UIEventTrigger on the object or adds one, replaces its data, and
        /// binds press and release with oneShot off so they fire on every drag.
        /// </summary>
        public void AddEventTrigger(Transform Trans_Root, object data)
        {
            UIEventTrigger trigger = Trans_Root.gameObject.GetComponent<UIEventTrigger>();

            if (trigger == null)
                trigger = Trans_Root.gameObject.AddComponent<UIEventTrigger>();

            trigger.Set_Data(data);

            EventDelegate.Add(trigger.onPress, OnPressRune, false);
            EventDelegate.Add(trigger.onRelease, OnReleaseRune, false);
        }

        public void OnPressRune()
        {
            // Picks the pressed rune for equipping and disables inventory scrolling while it is
            // dragged. It resets DragPos so a stale position is not used, then opens the RuneDrag
            // form at the row's position with the rune's icon, attribute sprite and grade text.
            tDragObject getData = (tDragObject)UIEventTrigger.current.Get_Data();

            this.select_inventory_rune = getData.RuneData;
            int runeKind = this.select_inventory_rune.kind;
            int runeLevel = this.select_inventory_rune.level;

            var rune_basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(runeKind, runeLevel);
            if (rune_basic_info == null)
            {
                UnityEngine.Debug.LogError("rune_basic_info is null! kind : " + runeKind + " level : " + runeLevel);
                return;
            }

            RuneDrag rune_drag = UIFormManager.Instance.GetUIForm<RuneDrag>(string.Empty);
            if (rune_drag != null)
            {
                Scroll_runes_inventory.enabled = false;
                DragPos = Vector3.zero;
                rune_drag.Set_Position(getData.InitPos);

                BaseTable.NrRuneDetailInfo rune_detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(runeKind, runeLevel);
                BaseTable.NrRuneComposeInfo rune_compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune_detail_info.grade);
                rune_drag.Set_SpriteName(rune_basic_info.icon_sprite,
                    NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(runeKind, runeLevel),
                    NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key)
                    );

                rune_drag.Open();
            }
        }

        public void OnReleaseRune()
        {
            // Scrolling is re-enabled first, so the list works again even when the drop misses
            // every slot.
            Scroll_runes_inventory.enabled = true;

            // 디스플레이룬 비활성화
            var obj = UIFormManager.Instance.FindUIForm<RuneDrag>(RuneDrag.UI_NAME);
            if (obj != null && obj.Visible)
            {
                obj.Close();
            }

           Clear_RuneSlot_Line();
            // The drop target is the slot nearest the last DragPos, and a miss returns after the
            // highlights are cleared. Otherwise the UI index becomes a slot number, the rune now
            // in that slot is looked up as the outgoing rune, and an equip request is sent.
            int slot = Get_DragRuneSlotNum();
             if (slot < 0)
             {
                 return;
             }

             this.select_slot_num = get_slot_num(slot);
             if (this.select_slot_num < 0)
             {
                 return;
             }
             this.select_slot_rune = this.get_unit_slot_rune(this.select_slot_num);
            this.send_gs_rune_set_req(this.select_slot_num);
              
        }

        /// <summary>
        /// Valid indices are 0 to 5; a negative index reads as not shown.
        /// </summary>
        public bool Is_ShowRuneSlot_Line(int index)
        {
            if (index < 0) return false;

            return (Sprite_line[index].alpha > 0 ? true : false);
        }

        public void Show_RuneSlot_Line(int index, bool isshow)
        {
            if (index < 0) return;

            // The highlight is all or nothing: alpha 1 when shown and 0 when hidden.
            Sprite_line[index].alpha = (isshow == true ? 1 : 0);
        }

        public void Clear_RuneSlot_Line()
        {
            for (int i = 0; i < Sprite_line.Length; i++)
            {
                Show_RuneSlot_Line(i, false);
            }
        }

        /// <summary>
        /// Returns the index of the slot nearest DragPos, or -1 when DragPos is zero or its x is
        /// outside the allowed band. Example: with x = 0.1 and distances 0.5, 0.3 and 0.4 to the
        /// first three slots and larger ones to the rest, index 1 is returned. Only a strictly
        /// smaller distance replaces the best so far, so ties keep the lower index.
        /// </summary>
        public int Get_DragRuneSlotNum()
        {
            int nIndex = -1;
            if (DragPos == Vector3.zero)
                return nIndex;

            if (DragPos.x > MAX_DRAG_FOS || DragPos.x < MIN_DRAG_FOS)
            {
                return nIndex;
            }

            float fDamg = -1.0f;
            for (int i = 0; i < Vec_RuneSlotCenterPos.Length; i++)
            {
                float fDistance = Vector3.Distance(Vec_RuneSlotCenterPos[i], DragPos);
                if (i == 0)
                {
                    nIndex = i;
                    fDamg = fDistance;
                }

                if (fDamg > fDistance)
                {
                    nIndex = i;
                    fDamg = fDistance;
                }
            }

            return nIndex;
        }

        private void onclick_select_inventory_rune()
        {
            // Clicking a rune row picks it, shows change, hides unequip and shows the rune's
            // details.
            this.select_inventory_rune = (RUNE_INFO)(UIButton.current as UIButtonEx).data;

            this.SetButtonDisable(this.btn_change_rune, true);
            this.SetButtonDisable(this.btn_unequip_rune, false);

            this.UpdateSelectRuneInfo(this.select_inventory_rune);
        }

        /// <summary>
        /// Comparison for List.Sort that gives descending grade. Example: grades 3 and 5 return 2,
        /// so the grade 5 rune comes first.
        /// </summary>
        private int sort_rune_grade(RUNE_INFO rune_1, RUNE_INFO rune_2)
        {
            BaseTable.NrRuneDetailInfo detail_info_1 = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_1.kind, rune_1.level);
            BaseTable.NrRuneDetailInfo detail_info_2 = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_2.kind, rune_2.level);

            return detail_info_2.grade-detail_info_1.grade;
        }

        private void runes_close()
        {
            this.gameobj_runes_inventory.SetActive(false);
        }

        private void onclick_change_rune()
        {
            // Only turns on change mode; the next slot click in OnClickRuneSlot sends the request.
            this.gameobj_select_arrow.SetActive(true);
        }

        private void onclick_all_unequip()
        {
            // Before asking the server to remove all runes, the inventory is checked for room for
            // every rune the unit has under this mask. System message 75 is shown when
            // isFullRuneInventory reports the inventory full.
            if (NrTSingleton<Inventory>.Instance.isFullRuneInventory(NrTSingleton<MyInfoManager>.Instance.GetRuneCount(this.selectUnitKind, this.select_rune_atb)))
            {
                GlobalFunc.SetSystemMessage(75, string.Empty, string.Empty);
                return;
            }

            // With nothing equipped under this mask, no request is sent.
            if (NrTSingleton<MyInfoManager>.Instance.GetRuneCount(this.selectUnitKind, this.select_rune_atb) <= 0)
            {
                return;
            }

            GS_RUNE_SET_ALL_REQ req = new GS_RUNE_SET_ALL_REQ();
            req.unit_kind = this.selectUnitKind;
            // State 0 with the unit and mask asks for all runes of this mask to be removed.
            // onclick_all_equip sends the same packet with state 1.
            req.set_unit_state = 0;
            req.atb = (ushort)this.select_rune_atb;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_ALL_REQ, req);
        }

        private void onclick_all_equip() 
        {
            // Six or more equipped runes means all six slots are taken, so no request is sent.
            if (NrTSingleton<MyInfoManager>.Instance.GetRuneCount(this.selectUnitKind, this.select_rune_atb) >= 6)
            {
                return;
            }
  
            GS_RUNE_SET_ALL_REQ req = new GS_RUNE_SET_ALL_REQ();
            req.unit_kind = this.selectUnitKind;
            req.set_unit_state = 1;
            req.atb = (ushort)this.select_rune_atb;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_ALL_REQ, req);
        }

        private void onclick_unequip_rune()
        {
            // rune slot에 장착된 rune 정보.
            if (this.select_slot_rune == null)
            {
                return;
            }

            // Room for one rune is needed before a single rune is removed.
            if (NrTSingleton<Inventory>.Instance.isFullRuneInventory(1))
            {
                GlobalFunc.SetSystemMessage(75, string.Empty, string.Empty);
                return;
            }         

            GS_RUNE_SET_REQ req = new GS_RUNE_SET_REQ();

            req.rune_id[0] = this.select_slot_rune.idx;
            req.rune_state[0] = 0;
            req.unit_kind[0] = this.selectUnitKind;
            // State 0 with slot 0 is the same removal entry that send_gs_rune_set_req uses for the
            // outgoing rune.
            req.unit_slot_num[0] = 0;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_REQ, req);
        }

        /// <summary>
        /// Disabling hides the button and turns off its collider; enabling shows it in the normal
        /// state.
        /// </summary>
        private void SetButtonDisable(UIButtonEx Button, bool bActive)
        {
            BoxCollider Collider = Button.GetComponent<BoxCollider>();
            Collider.enabled = bActive;
            Button.gameObject.SetActive(bActive);

            if (bActive == true)
            {
                Button.SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                Button.SetState(UIButtonColor.State.Disabled, true);
            }
        }

        /// <summary>
        /// Wraps one stat row object together with its type and value labels.
        /// </summary>
        public class GeneralStat
        {
            public GameObject ObjGeneralStat;
            public UILabel LbType;
            public UILabel LbValue;

            public GeneralStat(GameObject targetObj)
            {
                Init(targetObj);
            }

            public void Init(GameObject targetObj)
            {
                ObjGeneralStat = targetObj;

                Transform transform = targetObj.transform;

                BindControl(transform, ref LbType, "Label_Type");
                BindControl(transform, ref LbValue, "Label_Value");

                LbType.text = string.Empty;
                LbValue.text = string.Empty;
            }

            /// <summary>
            /// Clones the row object, keeps its name, puts it under the same parent with unit local
            /// scale, and wraps the clone in a new GeneralStat whose labels start empty.
            /// </summary>
            public GeneralStat Copy()
            {
                GameObject copy =(GameObject) GameObject.Instantiate(ObjGeneralStat);
                copy.name = ObjGeneralStat.name;

                GeneralStat generalStat = new GeneralStat(copy);
                generalStat.ObjGeneralStat.transform.parent = ObjGeneralStat.transform.parent;
                generalStat.ObjGeneralStat.transform.localScale = Vector3.one;

                return generalStat;
            }

            public void SetData(string title, string explain)
            {
                this.LbType.text = title;
                this.LbValue.text = explain;
            }

            public void SetActive(bool active)
            {
                ObjGeneralStat.SetActive(active);
            }
        }

        /// <summary>
        /// Data stored on each rune's drag trigger and read back in OnPressRune.
        /// </summary>
        public struct tDragObject
        {
            public Vector3 InitPos;
            public RUNE_INFO RuneData;
        }
    }

    /// <summary>
    /// Holds the top-right close button; the outer form binds its click.
    /// </summary>
    public class TopRightCtrl
    {
        public GameObject Obj;

        // 종료
        public UIButtonEx BtnClose;

        public TopRightCtrl(GameObject uiObject)
        {
            Transform TransTopRight = uiObject.transform.GetChild("TopRight");
            Obj = TransTopRight.gameObject;

            BindControl(TransTopRight, ref BtnClose, "Button_Close");
        }

        public void Initialize()
        {
        }

        public void Release()
        {
        }
    }
    #endregion
}
