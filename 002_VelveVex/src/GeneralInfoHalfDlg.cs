/*
 * Drives a half-screen panel for inspecting and arranging generals: a left detail pane, a
 * bottom-right picker and a back button, each wrapped in a nested class that binds its widgets by
 * child name. The outer form keeps the current selection (kind, lineup slot, level, battle type,
 * list mode) and on each click pushes it into LeftCtrl.SetGeneral. SetGeneral checks the unit and
 * rebuilds the name, skill, experience bar, stat rows and rune slots from the table singletons.
 * BottomRightCtrl fills a seven-entry lineup from the user's general table slots, a scroll list
 * from the user's general list and a six-slot deploy panel from table slots 1 to 6. Calls must run
 * in the order BindUIControls, BindUIEvents, Init, then Open, because each step uses the wrappers
 * and copied entries the earlier ones create, and SetLobby must be called before any selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BaseTable;
using Simulator;

/// <summary>
/// Kind 1030 is handled apart throughout. Its level comes from GetPalaceLevel, and it counts as
/// present in lineups even without a territory unit. The left pane shows it with siege data and no
/// experience bar, and the deploy and exploit buttons are hidden for it.
/// </summary>
public class GeneralInfoHalfDlg : UIForm
{
    // ---------------------------------------------------------------------------
    public static string UI_NAME = "generalinfo_half4";

    /// <summary>
    /// Assigned through SetLobby; the select and slot handlers call into it, so it must be set
    /// before any of them runs.
    /// </summary>
    private Lobby lobby = null;

    // ---------------------------------------------------------------------------
    public class TopRightCtrl
    {
        public GameObject Obj = null;
        public UIButtonEx BtnBack;
        /// <summary>
        /// Looks only at the direct child TopRight and binds the Back button inside it;
        /// BindUIEvents later wires that button to OnClickClose.
        /// </summary>
        public TopRightCtrl(GameObject uiObject)
        {
            Transform tf = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");
            Obj = tf.gameObject;

            BindControl(Obj.transform, ref BtnBack, "Back");
        }

        /// <summary>
        /// Empty; the form still calls it in Init alongside the other panes, as it calls Release in
        /// CloseProcess.
        /// </summary>
        public void Initialize()
        {
        }

        public void Release()
        {
        }
    };

    // ---------------------------------------------------------------------------
    public class LeftCtrl
    {
        /// <summary>
        /// One title/value row in the stat scroll list; the first row comes from the prefab and
        /// every later row is a clone made by Copy.
        /// </summary>
        public class GeneralStat
        {
            public GameObject ObjGeneralStat = null;
            public UILabel LbGeneralStatTitle;
            public UILabel LbDragGenerealStatNum;
            public GeneralStat(GameObject targetObj)
            {
                Init(targetObj);
            }

            /// <summary>
            /// Clearing both labels means a fresh or cloned row shows nothing until SetData fills
            /// it.
            /// </summary>
            public void Init(GameObject targetObj)
            {
                ObjGeneralStat = targetObj;

                BindControl(targetObj.transform, ref LbGeneralStatTitle, "Label_Title");
                BindControl(targetObj.transform, ref LbDragGenerealStatNum, "Label_Num");

                LbGeneralStatTitle.text = string.Empty;
                LbDragGenerealStatNum.text = string.Empty;
            }

            /// <summary>
            /// Clones the row's object, keeps its name and wraps the clone in a new GeneralStat,
            /// whose Init blanks the labels. The clone is parented next to the source so the same
            /// grid lays it out. Assigning transform.parent this way keeps world scale in Unity, so
            /// localScale is reset to one to match its siblings.
            /// </summary>
            public GeneralStat Copy()
            {
                GameObject obj = GameObject.Instantiate(ObjGeneralStat) as GameObject;
                obj.name = ObjGeneralStat.name;
                GeneralStat stat = new GeneralStat(obj);
                stat.ObjGeneralStat.transform.parent = ObjGeneralStat.transform.parent;
                stat.ObjGeneralStat.transform.localScale = Vector3.one;
                return stat;
            }

            public void SetData(string title, string explain)
            {
                LbGeneralStatTitle.text = title;
                LbDragGenerealStatNum.text = explain;
            }

            public void SetActive(bool active)
            {
                ObjGeneralStat.SetActive(active);
            }
        }

        // ---------------------------------------------------------------------------
        public GameObject Obj = null;

        // Name, Level, Grade
        public UILabel LbGeneralName;
        public UIScrollView ScrDragPanel;
        public UILabel LbNation;
        public UILabel LbLevel;
        public GameObject ObjExpBar;
        public GameObject ObjMaxLevel;
        public UILabel LbExp;
        /// <summary>
        /// Main bar: progress within the current level, with the level's starting experience
        /// rebased to zero by UpdateData.
        /// </summary>
        public UISlider SldExp;
        /// <summary>
        /// Preview bar: UpdateData sets it to (exp + needExploit) / expMax to show where spending
        /// the exploit for a level-up would land.
        /// </summary>
        public UISlider SldSubExp;
        // Toggle
        public UIToggle ToggleCastle;
        public UIToggle ToggleStrategy;
        public GameObject ObjToggleStrategy;
        public UIGrid GridTypeTap;
        // DragGrid
        public UIGrid DragGrid;
        /// <summary>
        /// Grows on demand by cloning entry 0 in SetStatOption and never shrinks; rows past the
        /// current stat count are hidden by RepositionDragGrid.
        /// </summary>
        public List<GeneralStat> DragGeneralStatList;
        // Skill
        public UISprite SprSkillIcon;
        public UILabel LbSkillName;
        public UILabel LbSkillTitle;

        // ---------------------------------------------------------------------------
        // ButtonGrid
        public UIButtonEx BtnLvUpExploit;
        public UILabel LbLvUpExploit;
        public UILabel LbLvUp;
        public UILabel LbXpUp;
        public GameObject ObjBtnMaxLevel;
        public UIButtonEx BtnDeploy;
        public GameObject ObjBtnDeploy;
        public UILabel LbDeploy;
        public UILabel LbChange;

        public UIGrid GridBottomBtn;

        /// <summary>
        /// Widgets for the six rune slots, taken by child index from EquipRunes_Grid in the
        /// constructor; update_rune_slot maps each index to a key in the equipped-rune map.
        /// </summary>
        GameObject[] gameobj_rune_slot_ui = new GameObject[6];
        /// <summary>
        /// Flag set used for rune lookups: UpdateData sets SIEGE or STRATEGY from the unit type and
        /// ORs in PERSONAL, and get_slot_num reads the SIEGE and STRATEGY bits to choose a key
        /// offset.
        /// </summary>
        GameDef.eRUNEATB select_rune_atb = GameDef.eRUNEATB.STRATEGY;


        //---------------------------------------------------------
        private int selectGeneralKind = 0;
        /// <summary>
        /// These fields and selectGeneralKind above hold the selection last passed to SetGeneral;
        /// UpdateData reads only them, so it can be called again to redraw the same general.
        /// </summary>
        private int selectGeneralLevel = 0;
        private BaseTable.NrUnitInfoType selectGeneralType = BaseTable.NrUnitInfoType.STRATEGY;
        private bool selectGeneralListMode = false;

        // ---------------------------------------------------------------------------
        public LeftCtrl(GameObject uiObject)
        {
            // Every widget is bound by child name under Left and SelectedGeneralMoreInfo, so these
            // names must match the prefab.
            Transform tf = NkUtil.GetChildNoRecursive(uiObject.transform, "Left");
            Obj = tf.gameObject;

            Transform objMoreInfo = NkUtil.GetChildNoRecursive(tf, "SelectedGeneralMoreInfo");
            BindControl(objMoreInfo, ref LbGeneralName, "Label_GeneralName");
            BindControl(objMoreInfo, ref LbLevel, "Label_Lv");
            BindControl(objMoreInfo, ref LbNation, "Label_Country");
            BindControl(objMoreInfo, ref ScrDragPanel, "Dragpanel");


            //---------------------------------------------
            Transform cur_transform = NkUtil.GetChildNoRecursive(objMoreInfo, "EquipRunes_Grid");
            // The rune grid is forced active, and its first six children in hierarchy order become
            // rune slots 0 to 5, so the grid needs at least six children.
            cur_transform.gameObject.SetActive(true);
            {
                for (int i = 0; i < 6; ++i)
                {
                    gameobj_rune_slot_ui[i] = cur_transform.GetChild(i).gameObject;
                }
            }
  


            // Each battle-type toggle sits on a Sprite_bg under its title label; BindUIEvents
            // routes them to OnClickStatusCastle and OnClickStatusStrategy.
            Transform objCastle = NkUtil.GetChild(objMoreInfo, "Label_CastleTitle");
            BindControl(objCastle, ref ToggleCastle, "Sprite_bg");

            Transform objStrategy = NkUtil.GetChild(objMoreInfo, "Label_StrategyTitle");
            ObjToggleStrategy = objStrategy.gameObject;
            BindControl(objStrategy, ref ToggleStrategy, "Sprite_bg");
            // Strategy starts selected, matching the form's initial PVP battle type; the
            // can-be-none flag is raised only while the value is set and lowered right after.
            ToggleStrategy.optionCanBeNone = true;     // Toggle 상태가 안꺼지는 옵션 true
            ToggleStrategy.value = true;
            ToggleStrategy.optionCanBeNone = false;     // Toggle 상태가 안꺼지는 옵션 false

            BindControl(objMoreInfo, ref GridTypeTap, "TabGrid");

            Transform objScr = NkUtil.GetChild(objMoreInfo, "Dragpanel");
            BindControl(objScr, ref DragGrid, "StatGrid");
            DragGeneralStatList = new List<GeneralStat>();
            // The prefab row SeletedGeneralStat becomes entry 0, the template for every later row;
            // its HP text is replaced when UpdateData writes slot 0.
            GeneralStat dragStat = new GeneralStat(NkUtil.GetChild(objScr, "SeletedGeneralStat").gameObject);
            dragStat.SetData("HP", "1000");
            DragGeneralStatList.Add(dragStat);

            Transform objSkill = NkUtil.GetChildNoRecursive(objMoreInfo, "Skill");
            BindControl(objSkill, ref SprSkillIcon, "Sprite_Icon");
            BindControl(objMoreInfo, ref LbSkillName, "Label_SkillName");
            BindControl(objMoreInfo, ref LbSkillTitle, "Label_SkillInfo");

            // The level-up, max-level and deploy items share BtnGrid; GridBottomBtn.Reposition is
            // called whenever one of them is shown or hidden.
            Transform objBtnGrid = NkUtil.GetChildNoRecursive(objMoreInfo, "BtnGrid");
            BindControl(objBtnGrid, ref GridBottomBtn, "BtnGrid");
            BindControl(objBtnGrid, ref BtnLvUpExploit, "Button_LvupXpNumber");
            BindControl(objBtnGrid, ref LbLvUpExploit, "Label_LvupXpNumber");
            BindControl(objBtnGrid, ref LbLvUp, "Label_Lvup");
            BindControl(objBtnGrid, ref LbXpUp, "Label_Xpup");

            ObjBtnMaxLevel = NkUtil.GetChild(objBtnGrid, "MaxLevel").gameObject;
            BindControl(objBtnGrid, ref BtnDeploy, "Button_Deploy");
            ObjBtnDeploy = NkUtil.GetChild(objBtnGrid, "Button_Deploy").gameObject;
            BindControl(objBtnGrid, ref LbDeploy, "Label");
            BindControl(objBtnGrid, ref LbChange, "Label2");

            //-------
            Transform objExp = NkUtil.GetChildNoRecursive(objMoreInfo, "Xp");
            // The Xp group holds the bar, its max-level marker and both sliders; UpdateData hides
            // the whole group for kind 1030.
            ObjExpBar = objExp.gameObject;
            ObjMaxLevel = NkUtil.GetChild(objExp, "MaxLevel").gameObject;
            BindControl(objExp, ref LbExp, "Label_Exp");
            BindControl(objExp, ref SldExp, "Sprite_Bar");
            BindControl(objExp, ref SldSubExp, "Sprite_Bar2");
        }

        public void Initialize()
        {
        }

        public void Release()
        { 
        }

        /// <summary>
        /// Writes one stat row and shows it; negative slots are ignored. Callers fill slots 0, 1, 2
        /// and so on in order, so slot is at most the list count. When it equals the count, the
        /// loop runs once and appends a blank clone of entry 0. Example: count 2, slot 2 gives i =
        /// 2 &lt;= 2, one row is added, the count becomes 3, and then row 2 is written.
        /// </summary>
        public void SetStatOption(int slot, string title, string explain)
        {
            if (slot < 0)
                return;

            // 추가
            if (slot >= DragGeneralStatList.Count)
            {
                for (int count = DragGeneralStatList.Count, i = slot; i <= count; i++)
                {
                    GeneralStat newStat = DragGeneralStatList[0].Copy();
                    newStat.SetData(string.Empty, string.Empty);
                    DragGeneralStatList.Add(newStat);
                }
            }

            DragGeneralStatList[slot].SetData(title, explain);
            DragGeneralStatList[slot].SetActive(true);
        }

        /// <summary>
        /// Hides every row from showCnt on, then lays out the grid. Example: the previous general
        /// filled 6 rows and this one fills 4, so rows 4 and 5 are hidden. Rows below showCnt were
        /// already shown by SetStatOption.
        /// </summary>
        public void RepositionDragGrid(int showCnt)
        {
            for (int i = showCnt; i  < DragGeneralStatList.Count; i ++)
            {
                DragGeneralStatList[i].SetActive(false);
            }

            DragGrid.Reposition();
        }

        /// <summary>
        /// Entry point for showing a general. Kinds of 0 or less return at once, so calls made
        /// before anything is selected (kind -1) do nothing. A failed CheckUnitInfo logs and also
        /// leaves the previous display. Otherwise the selection is stored, the Deploy or Change
        /// label is chosen and UpdateData rebuilds the pane.
        /// </summary>
        public void SetGeneral(int unitKind, int unitLevel, BaseTable.NrUnitInfoType type, bool mode)
        {
            if (unitKind <= 0)
                return;

            if (GlobalFunc.CheckUnitInfo(unitKind, unitLevel, type) == false)
            {
                NDebug.LogError("[GeneralInfoHalfDlg] SetGeneral 유닛 데이터가 비정상입니다.");
                return;
            }

            selectGeneralKind = unitKind;
            selectGeneralLevel = unitLevel;
            selectGeneralType = type;
            selectGeneralListMode = mode;

            // A negative IsGeneralInTable result is read as not yet placed, so the label reads
            // Deploy; any other result shows the Change label.
            bool isDeployMode = (NrTSingleton<CUser>.Instance.IsGeneralInTable(selectGeneralKind) < 0);
            LbDeploy.gameObject.SetActive(isDeployMode);
            LbChange.gameObject.SetActive(!isDeployMode);

            UpdateData();
        }

        public void UpdateData()
        {
            // Scrolls back to the start so the new stat rows begin in view.
            ScrDragPanel.ResetPosition();

            // Kind 1030 is always drawn with siege data and no experience bar, whatever type
            // SetGeneral received.
            if (selectGeneralKind == 1030)
            {
                selectGeneralType = BaseTable.NrUnitInfoType.SIEGE;
                ObjExpBar.gameObject.SetActive(false);

            }
            else
                ObjExpBar.gameObject.SetActive(true);


            // Battle type follows unit type: STRATEGY gives PVP and any other type, SIEGE
            // included, gives PVE. This choice selects the skill table row and the stat source
            // further down.
            GameDef.eBattleType type = GameDef.eBattleType.BATTLE_TYPE_PVE;
            if (selectGeneralType == BaseTable.NrUnitInfoType.STRATEGY)
                type = GameDef.eBattleType.BATTLE_TYPE_PVP;

            // A type that is neither SIEGE nor STRATEGY leaves the previous flags in place.
            if (selectGeneralType == NrUnitInfoType.SIEGE)
                select_rune_atb = GameDef.eRUNEATB.SIEGE;
            else if (selectGeneralType == NrUnitInfoType.STRATEGY)
                select_rune_atb = GameDef.eRUNEATB.STRATEGY;


            // PERSONAL is added on top of the type flag; get_slot_num ignores it, but
            // GetUnitRuneList receives the combined set.
            select_rune_atb |= GameDef.eRUNEATB.PERSONAL;


            // The siege row is fetched only to check that it exists: the general needs both its
            // own type row and a siege row, or the pane is left as it was after logging.
            BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(selectGeneralKind, selectGeneralLevel, selectGeneralType);
            BaseTable.NrUnitInfo siegeUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(selectGeneralKind, selectGeneralLevel, BaseTable.NrUnitInfoType.SIEGE);
            if (unitInfo == null || siegeUnitInfo == null)
            {
                NDebug.LogError("해당 데이터를 지닌 유닛이 없습니다. kind:" + selectGeneralKind + " lv:" + selectGeneralLevel + " type:" + selectGeneralType + " unitinfo:" + unitInfo + " unitinfoSiege:" + siegeUnitInfo);
                return;
            }

            // The strategy view uses GeneralSkill1 and every other type uses GeneralSkill2; the
            // skill is then looked up with the battle type chosen above.
            int magicKind = unitInfo.GeneralSkill2;
            if (selectGeneralType == BaseTable.NrUnitInfoType.STRATEGY)
                magicKind = unitInfo.GeneralSkill1;

            BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, type);

            string unitName = ValtaNix.NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX, string.Empty);
            string magicName = ValtaNix.NTextManager.Instance.GetText(magicInfo.NAME_LANG_TYPE, magicInfo.NAME_LANG_IDX, string.Empty);
            string magicExplain = ValtaNix.NTextManager.Instance.GetText(magicInfo.EXPLAIN_LANG_TYPE, magicInfo.EXPLAIN_LANG_IDX, string.Empty);
            string magicSpr = magicInfo.MAGIC_IMAGE;

            GridTypeTap.Reposition();
            LbGeneralName.text = unitName;
            LbLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(selectGeneralLevel);
            LbNation.text = NrTSingleton<GeneralInfoUtil>.Instance.GetNationText(selectGeneralKind);
            SprSkillIcon.spriteName = magicSpr;
            LbSkillName.text = magicName;
            LbSkillTitle.text = magicExplain;

            // 경험치바
            long exp = 0;
            long expMax = 0;
            long expInit = 0;
            // GetExpInfo fills absolute values, and expInit is subtracted from both to rebase them
            // to the current level. Example: exp 1500, expMax 2000, expInit 1000 gives 500 / 1000.
            NrTSingleton<GeneralInfoUtil>.Instance.GetExpInfo(selectGeneralKind, ref exp, ref expMax, ref expInit);
            exp -= expInit;
            expMax -= expInit;
            // Defaults used unless a later step overrides them: full main bar, empty preview.
            SldExp.value = 1.0f;
            SldSubExp.value = 0.0f;

            // At or above the kind's target max level, both counts read 0, the level-up labels are
            // hidden and both max-level markers are shown.
            bool isMaxLevel = (selectGeneralLevel >= NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(selectGeneralKind));
            if (isMaxLevel)
            {
                LbExp.text = string.Format("0");
                LbLvUpExploit.text = string.Format("0");
                LbLvUp.gameObject.SetActive(false);
                LbXpUp.gameObject.SetActive(false);
                ObjMaxLevel.SetActive(true);
                ObjBtnMaxLevel.SetActive(true);
            }
            else
            {
                // Example continued: with needExploit 300 the preview is (500 + 300) / 1000 = 0.8
                // and the XP-up label shows. With 600 it is 1.1, which reaches expMax, so the
                // level-up label shows instead.
                LbExp.text = string.Format("{0:N0} / {1:N0}", exp, expMax);

                int needExploit = NrTSingleton<GeneralInfoUtil>.Instance.GetNeedExploit(selectGeneralKind);
                LbLvUpExploit.text = string.Format("{0:N0}", needExploit);
                SldSubExp.value = (float)(exp + needExploit) / (float)expMax;
                if ((exp + needExploit) >= expMax)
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

            // Runs after both branches. The guard means a zero expMax never divides here, and the
            // main bar stays at the 1.0 default.
            if (expMax > 0)
            {
                SldExp.value = (float)exp / (float)expMax;
            }

            // Deploy is offered only in list mode and never for kind 1030.
            BtnDeploy.gameObject.SetActive(selectGeneralListMode && selectGeneralKind != 1030);
            GridBottomBtn.Reposition();

            int statOption = 0;
            string title, explain;

            // PVE shows four fixed rows from GeneralInfoUtil in the order attack power, HP, magic
            // level, magic, so statOption ends at 4.
            if (type == GameDef.eBattleType.BATTLE_TYPE_PVE)
            {
                NrTSingleton<GeneralInfoUtil>.Instance.GetStatAttackPower(type, selectGeneralKind, out title, out explain);
                SetStatOption(statOption++, title, explain);

                NrTSingleton<GeneralInfoUtil>.Instance.GetStatHp(type, selectGeneralKind, out title, out explain);
                SetStatOption(statOption++, title, explain);

                NrTSingleton<GeneralInfoUtil>.Instance.GetStatMagicLevel(type, selectGeneralKind, out title, out explain);
                SetStatOption(statOption++, title, explain);

                NrTSingleton<GeneralInfoUtil>.Instance.GetStatMagic(type, selectGeneralKind, out title, out explain);
                SetStatOption(statOption++, title, explain);
            }
            else if (type == GameDef.eBattleType.BATTLE_TYPE_PVP)
            {
                // PVP rows come from the unit's detail entry, found through the basic entry's
                // stat-type kind. Up to ten stat types are read and zero entries are skipped, so
                // types at positions 0, 2 and 5 fill rows 0 to 2. Values are always computed with
                // STRATEGY data.
                NrPvpUnitBasicInfo BasicInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(selectGeneralKind);
                NrPvpUnitDetailInfo DetailInfo = NrTSingleton<TablePvpUnitDetail>.Instance.Get(BasicInfo.m_i32StatTypeKind);

                if (null != DetailInfo)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (0 == DetailInfo.m_anStatType[i])
                            continue;

                        title = NrTSingleton<MyInfoManager>.Instance.Get_Stat_Title(DetailInfo.m_anStatType[i]);
                        explain = NrTSingleton<MyInfoManager>.Instance.Get_Stat_Value(DetailInfo.m_anStatType[i], BasicInfo.m_i32Type, selectGeneralKind, selectGeneralLevel, BaseTable.NrUnitInfoType.STRATEGY);

                        SetStatOption(statOption++, title, explain);
                    }
                }
            }

            // statOption now equals the number of rows written, and every row after it is hidden.
            RepositionDragGrid(statOption);


            //------------------------------------
            update_rune_slot();                             // 장착한 my infor rune 정보 최신화
            //------------------------------------
        }

        /// <summary>
        /// Turns a UI slot index 0 to 5 into the key used in the equipped-rune map. STRATEGY is
        /// tested first, so a set holding both bits uses the unit offset, and with neither bit the
        /// key is -1. Example: STRATEGY | PERSONAL with index 2 gives 2 +
        /// RUNE_EQUIP_SLOT_UNIT_OFFSET.
        /// </summary>
        int get_slot_num(int index)
        {
            int slot_num = -1;

            if ((select_rune_atb & GameDef.eRUNEATB.STRATEGY) != 0)
            {
                slot_num = index + GlobalInt.RUNE_EQUIP_SLOT_UNIT_OFFSET;
            }
            else if ((select_rune_atb & GameDef.eRUNEATB.SIEGE) != 0)
            {
                slot_num = index + GlobalInt.RUNE_EQUIP_SLOT_UNIT_SIEGE_OFFSET;
            }

            return slot_num;
        }

        //-------------------------------------------------
        public void update_rune_slot()
        {
            // Fetches the equipped runes for the selected kind and flag set once, then refreshes
            // each of the six slot widgets; the child controls are bound again on every call.
            Dictionary<int, RUNE_INFO> equip_map = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(selectGeneralKind, select_rune_atb);

            for (int slot_num = 0; slot_num < 6; slot_num++)
            {
                Transform t = gameobj_rune_slot_ui[slot_num].transform;

                UISprite image = null;
                BindControl(t, ref image, "Sprite_port");

                UISprite atb_image = null;
                BindControl(t, ref atb_image, "Sprite_ATB");

                UILabel text = null;
                BindControl(t, ref text, "Label_Text");

                UISprite select_mark = null;
                BindControl(t, ref select_mark, "SlicedSprite (NormalButton_WhiteLineBold)");
                // The selection frame is hidden through zero alpha; the object itself stays
                // active.
                select_mark.alpha = 0;

                int index = get_slot_num(slot_num);

                // An equipped slot shows its item icon, its attribute sprite and a grade text,
                // reached through the rune detail grade and the compose table's text key. An empty
                // slot clears the text and icon and hides the icon object.
                if (equip_map.ContainsKey(index))
                {
                    RUNE_INFO rune_info = equip_map[index];

                    BaseTable.NrItemBasicInfo basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(rune_info.kind, rune_info.level);
                    image.spriteName = basic_info.icon_sprite;
                    atb_image.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(rune_info.kind, rune_info.level);

                    image.gameObject.SetActive(true);

                    BaseTable.NrRuneDetailInfo rune_detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_info.kind, rune_info.level);
                    BaseTable.NrRuneComposeInfo rune_compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune_detail_info.grade);

                    text.text = ValtaNix.NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key);
                }
                else
                {
                    text.text = string.Empty;
                    image.spriteName = string.Empty;
                    image.gameObject.SetActive(false);
                }
            }

        }
    }

    // ---------------------------------------------------------------------------
    public class BottomRightCtrl
    {
        /// <summary>
        /// One general portrait button, used by all three pickers. generalKind mirrors the button's
        /// data, and -1 in both marks an empty entry; click handlers skip it because they act only
        /// on kinds above zero.
        /// </summary>
        public class GeneralSelect
        {
            public int generalKind = 0;

            public GameObject ObjGeneral = null;
            public UISprite SprGeneralFrame;
            public UILabel LbLevel;
            public UIButtonEx BtnSelectGeneral;
            public UIToggle ToggleFrame;
            public GameObject ObjDeployMark = null;
            public GameObject ObjLobbyMark = null;

            public GeneralSelect(GameObject targetObj)
            {
                Init(targetObj);
            }

            public void Init(GameObject targetObj)
            {
                ObjGeneral = targetObj;

                // The button and toggle are looked up under the object's own name, so the
                // clickable child must share the entry root's name; Copy keeps the clone's name
                // equal to the source's, which these lookups need.
                BindControl(targetObj.transform, ref BtnSelectGeneral, targetObj.name);
                BindControl(targetObj.transform, ref ToggleFrame, targetObj.name);

                BindControl(targetObj.transform, ref SprGeneralFrame, "Sprite_port");
                BindControl(targetObj.transform, ref LbLevel, "Label_Level");

                // Either mark may be absent; CheckMark and LobbyMark test for null before touching
                // them.
                ObjDeployMark = NkUtil.GetChild(targetObj, "DeployMark");
                ObjLobbyMark = NkUtil.GetChild(targetObj, "LobbyMark");
            }

            /// <summary>
            /// Follows the same steps as GeneralStat.Copy: a new wrapper on the clone, the same
            /// parent and scale reset to one.
            /// </summary>
            public GeneralSelect Copy()
            {
                GameObject obj = GameObject.Instantiate(ObjGeneral) as GameObject;
                obj.name = ObjGeneral.name;
                GeneralSelect select = new GeneralSelect(obj);
                select.ObjGeneral.transform.parent = ObjGeneral.transform.parent;
                select.ObjGeneral.transform.localScale = Vector3.one;
                return select;
            }

            /// <summary>
            /// Logs instead of binding when either the button or the callback is null.
            /// </summary>
            public void BindSelectGeneralEvent(EventDelegate.Callback eventFunc)
            {
                if (BtnSelectGeneral != null && eventFunc != null)
                {
                    BindEvent(BtnSelectGeneral, eventFunc);
                }
                else
                {
                    NDebug.LogError("[SelectGeneral] BindEvent Error : " + BtnSelectGeneral + " / " + eventFunc);
                }
            }

            /// <summary>
            /// For a kind above zero, looks up the kind's siege row and builds the portrait name
            /// from its code, so code X gives Pot_X_attackMain. An unknown kind logs and returns
            /// with the entry unchanged. Kinds of zero or less blank the entry, hide its level and
            /// both marks, and set the kind and button data to -1.
            /// </summary>
            public void SetData(int unitKind, int level)
            {
                if (unitKind > 0)
                {
                    BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.SIEGE);
                    if (info == null)
                    {
                        NDebug.LogError("[SelectGeneral] SetGeneralSpriteError : " + unitKind + " is null");
                        return;
                    }

                    generalKind = unitKind;
                    BtnSelectGeneral.data = unitKind;

                    string strCode = info.Code;
                    string spriteName = string.Format("Pot_{0}_attackMain", strCode);
                    SprGeneralFrame.spriteName = spriteName;
                    SetLevel(level);
                    ActiveGeneralSprite(true);
                }
                else
                {
                    generalKind = -1;
                    BtnSelectGeneral.data = -1;
                    SprGeneralFrame.spriteName = string.Empty;
                    SetLevel(-1);
                    ActiveGeneralSprite(false);
                    CheckMark(false);
                    LobbyMark(false);
                }
            }

            /// <summary>
            /// Levels above zero show formatted text; zero or less hides the label, which
            /// SetData(-1, -1) relies on.
            /// </summary>
            public void SetLevel(int level)
            {
                if (level > 0)
                {
                    LbLevel.gameObject.SetActive(true);
                    LbLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(level);
                }
                else
                {
                    LbLevel.gameObject.SetActive(false);
                }
            }

            public void ActiveGeneralSprite(bool active)
            {
                SprGeneralFrame.gameObject.SetActive(active);
            }

            public void SetActive(bool active)
            {
                ObjGeneral.SetActive(active);
            }

            public void CheckMark(bool check)
            {
                if (ObjDeployMark != null)
                {
                    ObjDeployMark.SetActive(check);
                }
            }

            public void LobbyMark(bool check)
            {
                if (ObjLobbyMark != null)
                {
                    ObjLobbyMark.SetActive(check);
                }
            }
        }

        // ---------------------------------------------------------------------------
        public GameObject Obj = null;

        public UIGrid GridSelectGeneral;
        /// <summary>
        /// Lineup entries: one from the prefab plus six copies made in Initialize, seven in all,
        /// indexed like UserGeneralTableSlot 0 to 6.
        /// </summary>
        public List<GeneralSelect> GridSelectGeneralList;

        public GameObject ObjAllGeneral;
        public UIGrid GridLAllGeneral;
        /// <summary>
        /// Scroll-list entries, grown by copying entry 0 whenever the user's general list is
        /// longer.
        /// </summary>
        public List<GeneralSelect> GridAllGeneralList;

        public UIButtonEx BtnGeneralList;
        public UILabel LbChangeMember;

        public GameObject ObjSlotSelect;
        /// <summary>
        /// Deploy panel entries and their buttons, one per Slot1 to Slot6; each button's data holds
        /// its index 0 to 5.
        /// </summary>
        public List<GeneralSelect> GridSlotGeneralList;
        public List<UIButtonEx> BtnSlotGeneralList;

        // ---------------------------------------------------------------------------
        public BottomRightCtrl(GameObject uiObject)
        {
            // 중간 우측
            Transform tf = NkUtil.GetChildNoRecursive(uiObject.transform, "BottomRight");
            // Builds the three pickers from prefab children of BottomRight. Each picker's first
            // entry starts as kind 1030 at palace level until the Init and Open refreshes replace
            // it.
            Obj = tf.gameObject;
            BindControl(tf, ref GridSelectGeneral, "Grid");

            GridSelectGeneralList = new List<GeneralSelect>();
            GeneralSelect deploySelect = new GeneralSelect(NkUtil.GetChild(tf, "SelectLobbyGeneral").gameObject);
            // Only the lineup template gets the lobby mark, and its copies in Initialize are
            // cloned with the mark already active.
            deploySelect.SetData(1030, NrTSingleton<CTerritory>.Instance.GetPalaceLevel());    // 왕궁
            deploySelect.LobbyMark(true);
            GridSelectGeneralList.Add(deploySelect);


            // 장군 변경 버튼
            BindControl(tf, ref BtnGeneralList, "Button_ChangeMember");
            // The change-member button is always shown; SetListMode later switches its label
            // between two interface texts.
            BtnGeneralList.gameObject.SetActive(true);
            BindControl(BtnGeneralList.transform, ref LbChangeMember, "Label_ChangeMember");
            LbChangeMember.text = ValtaNix.NTextManager.Instance.GetText("Interface", 2795);

            // 스크롤뷰
            ObjAllGeneral = NkUtil.GetChildNoRecursive(tf, "Dragpanel").gameObject;
            BindControl(tf, ref GridLAllGeneral, "Grid_All");
            GridAllGeneralList = new List<GeneralSelect>();
            GeneralSelect lobbySelect = new GeneralSelect(NkUtil.GetChild(GridLAllGeneral.transform, "SelectLobbyGeneral").gameObject);
            lobbySelect.SetData(1030, NrTSingleton<CTerritory>.Instance.GetPalaceLevel());    // 왕궁
            GridAllGeneralList.Add(lobbySelect);

            // 배치 패널
            ObjSlotSelect = NkUtil.GetChildNoRecursive(tf, "SlotSelect").gameObject;
            GeneralSelect deployMainSelect = new GeneralSelect(NkUtil.GetChild(ObjSlotSelect.transform, "SelectLobbyGeneral").gameObject);
            deployMainSelect.SetData(1030, NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
            GridSlotGeneralList = new List<GeneralSelect>();
            BtnSlotGeneralList = new List<UIButtonEx>();
            // Slots are named Slot1 to Slot6. Each starts empty with no check mark, and its button
            // is stored in the same order.
            for (int i = 1; i < 7; i++)
            {
                string tfName = string.Format("Slot{0}", i);
                GameObject obj = NkUtil.GetChild(ObjSlotSelect.transform, tfName).gameObject;

                GeneralSelect deploySlotSelect = new GeneralSelect(NkUtil.GetChild(obj, "SelectLobbyGeneral"));
                deploySlotSelect.SetData(-1, -1);
                deploySlotSelect.CheckMark(false);
                GridSlotGeneralList.Add(deploySlotSelect);

                UIButtonEx btnSlotSelect = null;
                BindControl(obj.transform, ref btnSlotSelect, tfName);
                BtnSlotGeneralList.Add(btnSlotSelect);
            }
        }

        /// <summary>
        /// Copies the lineup template six times, giving the seven entries that UpdateAllGeneral,
        /// SelectGeneral and InitSelectGeneral index directly; each further call would add six
        /// more.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < 6; i++)
            {
                GeneralSelect otherSelect = GridSelectGeneralList[0].Copy();
                GridSelectGeneralList.Add(otherSelect);
            }
            GridSelectGeneral.Reposition();
        }

        public void Release()
        { 
        }

        /// <summary>
        /// Binds the click callback on all seven lineup entries and fills each one from
        /// UserGeneralTableSlot. Kind 1030 uses the palace level. Any other kind with no territory
        /// unit only has its portrait hidden.
        /// </summary>
        public void InitSelectGeneral(EventDelegate.Callback eventFunc)
        {
            int level = 0;
            for (int i = 0; i < GridSelectGeneralList.Count; i++)
            {
                GridSelectGeneralList[i].BindSelectGeneralEvent(eventFunc);

                int generalKind = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i];
                if (generalKind == 1030)
                {
                    level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
                    GridSelectGeneralList[i].SetData(generalKind, level);
                }
                else
                {
                    if (NrTSingleton<CTerritory>.Instance.GetUnitCount(generalKind) <= 0)
                    {
                        GridSelectGeneralList[i].ActiveGeneralSprite(false);
                        continue;
                    }

                    level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalKind);
                    GridSelectGeneralList[i].SetData(generalKind, level);
                }
            }
        }

        /// <summary>
        /// Binds only list entry 0; entries made later by InitGeneralList are copies of it.
        /// </summary>
        public void InitSelectListGeneral(EventDelegate.Callback eventFunc)
        {
            GridAllGeneralList[0].BindSelectGeneralEvent(eventFunc);
        }

        /// <summary>
        /// Each slot button gets the shared callback and its index 0 to 5 as data, which
        /// OnClickSlotSelectGeneral turns into table slot 1 to 6.
        /// </summary>
        public void InitSlotSelectGeneral(EventDelegate.Callback eventFunc)
        {
            for (int i = 0; i < BtnSlotGeneralList.Count; i++)
            {
                BindEvent(BtnSlotGeneralList[i], eventFunc);
                BtnSlotGeneralList[i].data = i;
            }
        }

        /// <summary>
        /// First grows the scroll list to the user's general count with hidden copies of entry 0,
        /// then fills and shows one entry per general. Kind 1030 uses the palace level in place of
        /// its stored level. The check mark is set only when IsGeneralInTable returns a positive
        /// slot.
        /// </summary>
        public void InitGeneralList()
        {
            List<CUser.USER_GENERAL> userGeneralList = NrTSingleton<CUser>.Instance.GetUserGeneralList();
            for (int i = 0; i < userGeneralList.Count; i++)
            {
                if (GridAllGeneralList.Count <= i)
                {
                    GeneralSelect otherSelect = GridAllGeneralList[0].Copy();
                    otherSelect.SetActive(false);
                    GridAllGeneralList.Add(otherSelect);
                }
            }

            for (int i = 0; i < userGeneralList.Count; i++)
            {
                int generalKind = userGeneralList[i].kind;
                int level = userGeneralList[i].level;
                if (generalKind == 1030)
                {
                    level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
                }

                GridAllGeneralList[i].SetData(generalKind, level);
                GridAllGeneralList[i].SetActive(true);

                if (NrTSingleton<CUser>.Instance.IsGeneralInTable(generalKind) > 0)
                {
                    GridAllGeneralList[i].CheckMark(true);
                }
                else
                {
                    GridAllGeneralList[i].CheckMark(false);
                }
            }

            GridLAllGeneral.Reposition();
        }

        /// <summary>
        /// Panel entry i shows table slot i + 1, so table slot 0 never appears here. A slot counts
        /// as filled when its kind is above zero and the territory has the unit, with kind 1030
        /// always counted; any other slot is blanked.
        /// </summary>
        public void InitSlotGeneralList()
        {
            for (int i = 0; i < GridSlotGeneralList.Count; i++)
            {
                int generalKind = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i + 1];
                bool existUnit = NrTSingleton<CTerritory>.Instance.IsExistUnit(generalKind);
                if (generalKind == 1030)
                {
                    existUnit = true;
                }

                if (generalKind > 0 && existUnit)
                {
                    int level = (generalKind == 1030) ? NrTSingleton<CTerritory>.Instance.GetPalaceLevel() : NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalKind);
                    GridSlotGeneralList[i].SetData(generalKind, level);
                }
                else
                {
                    GridSlotGeneralList[i].SetData(-1, -1);
                }
            }
        }
    };

    // ---------------------------------------------------------------------------
    TopRightCtrl topRightCtrl;
    LeftCtrl leftCtrl;
    BottomRightCtrl bottomRightCtrl;

    //---------------------------------------------------------
    private bool changeGeneralTable = false;

    /// <summary>
    /// -1 means nothing is selected; LeftCtrl.SetGeneral ignores kinds of 0 or less, so refreshes
    /// before the first click leave the left pane untouched.
    /// </summary>
    private int selectGeneralKind = -1;
    /// <summary>
    /// Lineup index 0 to 6 of the current selection, or -1 when nothing is selected or the choice
    /// came from the scroll list.
    /// </summary>
    private int selectGeneralSlot = -1;
    private int selectGeneralLevel = -1;
    /// <summary>
    /// Mapped to unit type everywhere: PVE selects SIEGE rows and PVP selects STRATEGY rows.
    /// </summary>
    private GameDef.eBattleType selectGeneralType = GameDef.eBattleType.BATTLE_TYPE_PVP;        // 무식쪽 선택
    /// <summary>
    /// True while the scroll list replaces the lineup; passed to SetGeneral so the deploy button
    /// can appear.
    /// </summary>
    private bool selectGeneralListMode = false;

    // ---------------------------------------------------------------------------
    public UIForm.CallBackClose callBackCloseEvent;
    // ---------------------------------------------------------------------------
    public override void OpenInitialize()
    {
    }

    /// <summary>
    /// Creates the three pane wrappers; BindUIEvents and Init both use them, so this must run
    /// first.
    /// </summary>
    public override void BindUIControls()
    {
        topRightCtrl = new TopRightCtrl(UIObject);
        leftCtrl = new LeftCtrl(UIObject);
        bottomRightCtrl = new BottomRightCtrl(UIObject);
    }

    public override void BindUIEvents()
    {
        BindEvent(topRightCtrl.BtnBack, OnClickClose);
        BindEvent(leftCtrl.ToggleCastle, OnClickStatusCastle);
        BindEvent(leftCtrl.ToggleStrategy, OnClickStatusStrategy);
        BindEvent(leftCtrl.BtnLvUpExploit, OnClickLvUpExploit);
        BindEvent(leftCtrl.BtnDeploy, OnClickDeploy);
        BindEvent(bottomRightCtrl.BtnGeneralList, OnClickGeneralList);
    }

    // ---------------------------------------------------------------------------
    public override void Init()
    {
        // Initialize must run before the Init calls below, because the bottom pane makes its
        // lineup copies there and InitSelectGeneral binds events on all seven entries.
        topRightCtrl.Initialize();
        leftCtrl.Initialize();
        bottomRightCtrl.Initialize();

        bottomRightCtrl.InitSelectGeneral(OnClickSelectGeneral);
        bottomRightCtrl.InitSelectListGeneral(OnClickSelectListGeneral);
        bottomRightCtrl.InitSlotSelectGeneral(OnClickSlotSelectGeneral);
    }

    public override void Open()
    {
        base.Open();

        // 1024 해상도대응 
        gameObject.transform.localScale = Vector3.one;

        // Every open starts in lineup mode and reloads the lineup, scroll list and deploy panel
        // from current user and territory data.
        SetListMode(false);
        UpdateAllGeneral();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void CloseProcess()
    {
        // Clears the selection so the next open starts with nothing chosen, and hides the deploy
        // panel in case it was left open.
        selectGeneralSlot = -1;
        selectGeneralKind = -1;

        topRightCtrl.Release();
        leftCtrl.Release();
        bottomRightCtrl.Release();

        bottomRightCtrl.ObjSlotSelect.SetActive(false);

        // If a slot changed while the form was open, the general-change form reloads its grid, but
        // only when it exists and is active; the flag is then cleared.
        if (changeGeneralTable == true)
        {
            PVP_GeneralChange formGeneralChange = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>();
            if(formGeneralChange != null)
            {
                if (formGeneralChange.gameObject.activeSelf == true)
                {
                    formGeneralChange.InitGeneralChangeGridData();
                }    
            }
            changeGeneralTable = false;
        }

        // The close callback runs once and is dropped, so callers must set it again for each open.
        if (null != callBackCloseEvent)
        {
            callBackCloseEvent();
            callBackCloseEvent = null;
        }
    }

    // ---------------------------------------------------------------------------
    public override void Update()
    {

    }

    // ---------------------------------------------------------------------------
    public void OnClickClose()
    {
        Close();
    }

    public void OnClickSelectGeneral()
    {
        // UIButton.current is the button being clicked. Its UIButtonEx data holds the kind set by
        // GeneralSelect.SetData, and the -1 of empty entries is ignored.
        GameObject clickButtonObj = UIButton.current.gameObject;
        UIButtonEx uiButtonEx = clickButtonObj.GetComponent<UIButtonEx>();
        if (uiButtonEx.data == null)
        {
            return;
        }

        int generalKind = (int)uiButtonEx.data;
        if (generalKind > 0)
        {
            SelectGeneral(generalKind);
        }
    }

    public void OnClickSelectListGeneral()
    {
        // Same flow as OnClickSelectGeneral, but for the scroll list.
        GameObject clickButtonObj = UIButton.current.gameObject;
        UIButtonEx uiButtonEx = clickButtonObj.GetComponent<UIButtonEx>();
        if (uiButtonEx.data == null)
        {
            return;
        }

        int generalKind = (int)uiButtonEx.data;
        if (generalKind > 0)
        {
            SelectListGeneral(generalKind);
        }
    }

    public void OnClickSlotSelectGeneral()
    {
        GameObject clickButtonObj = UIButton.current.gameObject;
        UIButtonEx uiButtonEx = clickButtonObj.GetComponent<UIButtonEx>();
        if (uiButtonEx.data == null)
        {
            return;
        }

        // Button data 0 to 5 plus one gives table slot 1 to 6; for example Slot3 carries 2, so
        // generalSlot becomes 3.
        int generalSlot = (int)uiButtonEx.data;
        // Where the selected general already sits in the table; a negative value means it is not
        // placed yet.
        int userGeneralSlot = NrTSingleton<CUser>.Instance.IsGeneralInTable(selectGeneralKind);

        generalSlot++;
        // An unplaced general is entered into the chosen slot and a placed one is swapped through
        // ChangeUnitSlot. Picking its current slot returns at once and leaves the panel open.
        if (userGeneralSlot < 0)
        {
            NrTSingleton<GeneralInfoUtil>.Instance.EntryUnitSlot(generalSlot, selectGeneralKind);
        }
        else
        {
            if (generalSlot == userGeneralSlot)
            {
                return;
            }

            NrTSingleton<GeneralInfoUtil>.Instance.ChangeUnitSlot(generalSlot, userGeneralSlot);
        }

        // After either change: refresh every picker, mark the table as changed for CloseProcess,
        // hide the panel, and have the lobby rebuild its generals and focus the chosen slot.
        UpdateAllGeneral();

        changeGeneralTable = true;
        bottomRightCtrl.ObjSlotSelect.SetActive(false);

        lobby.InitGeneral();
        lobby.SetSelectGeneralPos(generalSlot);
    }

    /// <summary>
    /// Ignored when already PVE; otherwise the castle toggle is forced on and the left pane reloads
    /// the current selection with SIEGE data.
    /// </summary>
    public void OnClickStatusCastle()
    {
        if (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVE)
            return;

        selectGeneralType = GameDef.eBattleType.BATTLE_TYPE_PVE;
        leftCtrl.ToggleCastle.optionCanBeNone = true;      // Toggle 상태가 안꺼지는 옵션 true
        leftCtrl.ToggleCastle.value = false;
        leftCtrl.ToggleCastle.optionCanBeNone = false;      // Toggle 상태가 안꺼지는 옵션 false
        leftCtrl.ToggleCastle.value = true;
        leftCtrl.SetGeneral(selectGeneralKind, selectGeneralLevel, BaseTable.NrUnitInfoType.SIEGE, selectGeneralListMode);
    }
    
    /// <summary>
    /// Ignored when already PVP; otherwise the strategy toggle is forced on and the left pane
    /// reloads the current selection with STRATEGY data.
    /// </summary>
    public void OnClickStatusStrategy()
    {
        if (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVP)
            return;

        selectGeneralType = GameDef.eBattleType.BATTLE_TYPE_PVP;
        leftCtrl.ToggleStrategy.optionCanBeNone = true;      // Toggle 상태가 안꺼지는 옵션 true
        leftCtrl.ToggleStrategy.value = false;
        leftCtrl.ToggleStrategy.optionCanBeNone = false;      // Toggle 상태가 안꺼지는 옵션 false
        leftCtrl.ToggleStrategy.value = true;
        leftCtrl.SetGeneral(selectGeneralKind, selectGeneralLevel, BaseTable.NrUnitInfoType.STRATEGY, selectGeneralListMode);
    }

    public void OnClickLvUpExploit()
    {
        LvUpExploit();
    }

    public void OnClickGeneralList()
    {
        // Flips list mode; the left pane's own copy of the mode updates only on its next
        // SetGeneral call.
        bool modeOn = !selectGeneralListMode;
        SetListMode(modeOn);
    }

    public void OnClickDeploy()
    {
        // Only opens the slot panel; the placement itself happens in OnClickSlotSelectGeneral.
        bottomRightCtrl.ObjSlotSelect.SetActive(true);
    }

    // ---------------------------------------------------------------------------
    public void SetLobby(Lobby _lobby)
    {
        lobby = _lobby;
    }

    /// <summary>
    /// Selects a general from the lineup, ignoring a repeat of the current kind unless force is
    /// set. The search over the seven entries leaves index at 7 when none matches. The scroll-list
    /// toggles are cleared before that check, and then the method logs and returns.
    /// </summary>
    public void SelectGeneral(int generalKind, bool force = false)
    {
        if (selectGeneralKind == generalKind && false == force)
        {
            return;
        }

        int index = 0;
        for (index = 0; index < 7; index++)
        {
            if (bottomRightCtrl.GridSelectGeneralList[index].generalKind == generalKind)
            {
                bottomRightCtrl.GridSelectGeneralList[index].ToggleFrame.optionCanBeNone = true;      // Toggle 상태가 안꺼지는 옵션 true
                bottomRightCtrl.GridSelectGeneralList[index].ToggleFrame.value = false;
                bottomRightCtrl.GridSelectGeneralList[index].ToggleFrame.optionCanBeNone = false;      // Toggle 상태가 안꺼지는 옵션 false
                bottomRightCtrl.GridSelectGeneralList[index].ToggleFrame.value = true;
                break;
            }
        }

        for (int i = 0; i < bottomRightCtrl.GridAllGeneralList.Count; i++)
        {
            bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.optionCanBeNone = true;      // Toggle 상태가 안꺼지는 옵션 true
            bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.value = false;
            bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.optionCanBeNone = false;      // Toggle 상태가 안꺼지는 옵션 false
        }

        if (index >= 7)
        {
            NDebug.LogError("[OnClickSelectGeneral] 해당되는 장수가 없습니다. " + generalKind);
            return;
        }

        // selectGeneralType is left as it was here; UpdateData forces SIEGE data for kind 1030
        // whichever type is passed.
        if (generalKind == 1030)
        {
            leftCtrl.ToggleCastle.optionCanBeNone = true;          // Toggle 상태가 안꺼지는 옵션 true
            leftCtrl.ToggleCastle.value = false;
            leftCtrl.ToggleCastle.optionCanBeNone = false;          // Toggle 상태가 안꺼지는 옵션 false
            leftCtrl.ToggleCastle.value = true;
            leftCtrl.ObjToggleStrategy.gameObject.SetActive(false);
            leftCtrl.BtnLvUpExploit.gameObject.SetActive(false);
        }
        else
        {
            leftCtrl.ObjToggleStrategy.gameObject.SetActive(true);
            leftCtrl.BtnLvUpExploit.gameObject.SetActive(true);
        }

        // The lobby receives the lineup index, both to focus that general and to play its
        // attack-loop animation.
        lobby.SetSelectGeneralPos(index);
        lobby.GeneralPlayAnimation(index, GameDef.eAni.ATTACK_LOOP, true);

        // A general present in the territory uses its own level; otherwise the palace level is
        // used.
        bool existUnit = NrTSingleton<CTerritory>.Instance.existGeneral(generalKind);
        int unitLevel = existUnit ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
        BaseTable.NrUnitInfoType type = (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVE) ? BaseTable.NrUnitInfoType.SIEGE : BaseTable.NrUnitInfoType.STRATEGY;
        leftCtrl.SetGeneral(generalKind, unitLevel, type, selectGeneralListMode);

        // The stored state is updated after the left pane, which got its values as arguments, so
        // this order does not change what is shown.
        selectGeneralSlot = index;
        selectGeneralKind = generalKind;
        selectGeneralLevel = unitLevel;
    }

    /// <summary>
    /// Selects from the scroll list: highlights the first matching entry, clears all seven lineup
    /// toggles, and uses the lobby's list-preview position and animation. The strategy toggle and
    /// exploit button are always shown here. selectGeneralSlot becomes -1 because this choice is
    /// not tied to a lineup entry.
    /// </summary>
    public void SelectListGeneral(int generalKind, bool force = false)
    {
        if (selectGeneralKind == generalKind && false == force)
        {
            return;
        }

        for (int i = 0; i < bottomRightCtrl.GridAllGeneralList.Count; i ++)
        {
            if (bottomRightCtrl.GridAllGeneralList[i].generalKind == generalKind)
            {
                bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.optionCanBeNone = true;      // Toggle 상태가 안꺼지는 옵션 true
                bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.value = false;
                bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.optionCanBeNone = false;      // Toggle 상태가 안꺼지는 옵션 false
                bottomRightCtrl.GridAllGeneralList[i].ToggleFrame.value = true;
                break;
            }
        }

        for(int i = 0; i < 7; i ++)
        {
            bottomRightCtrl.GridSelectGeneralList[i].ToggleFrame.optionCanBeNone = true;      // Toggle 상태가 안꺼지는 옵션 true
            bottomRightCtrl.GridSelectGeneralList[i].ToggleFrame.value = false;
            bottomRightCtrl.GridSelectGeneralList[i].ToggleFrame.optionCanBeNone = false;      // Toggle 상태가 안꺼지는 옵션 false
        }

        lobby.SetSelectListGeneralPos(generalKind);
        lobby.GeneralTempPlayAnimation(GameDef.eAni.ATTACK_LOOP, true);

        leftCtrl.ObjToggleStrategy.gameObject.SetActive(true);
        leftCtrl.BtnLvUpExploit.gameObject.SetActive(true);

        bool existUnit = NrTSingleton<CTerritory>.Instance.existGeneral(generalKind);
        int unitLevel = existUnit ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
        BaseTable.NrUnitInfoType type = (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVE) ? BaseTable.NrUnitInfoType.SIEGE : BaseTable.NrUnitInfoType.STRATEGY;
        leftCtrl.SetGeneral(generalKind, unitLevel, type, selectGeneralListMode);

        selectGeneralSlot = -1;
        selectGeneralKind = generalKind;
        selectGeneralLevel = unitLevel;
    }

    public void UpdateSelectGeneral()
    {
        // Redraws the current selection after its level may have changed, rereading the level the
        // same way the select methods do.
        bool existUnit = NrTSingleton<CTerritory>.Instance.existGeneral(selectGeneralKind);
        int unitLevel = existUnit ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(selectGeneralKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
        BaseTable.NrUnitInfoType type = (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVE) ? BaseTable.NrUnitInfoType.SIEGE : BaseTable.NrUnitInfoType.STRATEGY;
        // The level just read is stored and passed, and the lineup entry gets the same fresh
        // level; selectGeneralSlot must not be -1 here or the list index fails.
        selectGeneralLevel = unitLevel;
        leftCtrl.SetGeneral(selectGeneralKind, selectGeneralLevel, type, selectGeneralListMode);
        bottomRightCtrl.GridSelectGeneralList[selectGeneralSlot].SetLevel(unitLevel);
    }

    /// <summary>
    /// Rebuilds the seven lineup entries from UserGeneralTableSlot. A slot shows its general when
    /// the kind is above zero and the territory has the unit, with kind 1030 always counted and
    /// shown at palace level; other slots are blanked.
    /// </summary>
    public void UpdateAllGeneral()
    {
        BaseTable.NrUnitInfoType type;
        for (int i = 0; i < 7; i++)
        {
            int generalKind = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i];
            bool existUnit = NrTSingleton<CTerritory>.Instance.IsExistUnit(generalKind);
            if (generalKind == 1030)
            {
                existUnit = true;
            }
            if (generalKind > 0 && existUnit == true)
            {
                int unitLevel = (generalKind == 1030) ? NrTSingleton<CTerritory>.Instance.GetPalaceLevel() : NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalKind);
                type = (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVE) ? BaseTable.NrUnitInfoType.SIEGE : BaseTable.NrUnitInfoType.STRATEGY;
                bottomRightCtrl.GridSelectGeneralList[i].SetData(generalKind, unitLevel);
            }
            else
            {
                bottomRightCtrl.GridSelectGeneralList[i].SetData(-1, -1);
            }
        }

        // The selected level is reread and the left pane redrawn; with no selection (kind -1)
        // SetGeneral returns at once.
        selectGeneralLevel = (selectGeneralKind == 1030) ? NrTSingleton<CTerritory>.Instance.GetPalaceLevel() : NrTSingleton<CTerritory>.Instance.GetUnitLevel(selectGeneralKind);
        type = (selectGeneralType == GameDef.eBattleType.BATTLE_TYPE_PVE) ? BaseTable.NrUnitInfoType.SIEGE : BaseTable.NrUnitInfoType.STRATEGY;
        leftCtrl.SetGeneral(selectGeneralKind, selectGeneralLevel, type, selectGeneralListMode);

        bottomRightCtrl.InitGeneralList();          // 장군 선택  스크롤뷰 갱신
        bottomRightCtrl.InitSlotGeneralList();      // 장군 배치 
    }

    public void LvUpExploit()
    {
        // Only requests the exploit level-up for the selected kind; the pane is not redrawn here.
        NrTSingleton<GeneralInfoUtil>.Instance.LvUpExploit(selectGeneralKind);
    }

    public int GetSelectGeneralSlot()
    {
        return selectGeneralSlot;
    }

    public int GetSelectGeneralKind()
    {
        return selectGeneralKind;
    }

    // ---------------------------------------------------------------------------
    private void SetListMode(bool active)
    {
        // List mode hides the lineup grid and shows the scroll list, and lineup mode does the
        // reverse. The change-member label shows interface text 2795 in list mode and 2763
        // otherwise. The deploy button is shown in list mode unless kind 1030 is selected, and
        // always hidden in lineup mode. The button grid is laid out again whenever the button is
        // touched.
        selectGeneralListMode = active;

        if (selectGeneralListMode)
        {
            // 장군 리스트용 UI로 변경
            bottomRightCtrl.LbChangeMember.text = ValtaNix.NTextManager.Instance.GetText("Interface", 2795);
            bottomRightCtrl.GridSelectGeneral.gameObject.SetActive(false);
            bottomRightCtrl.ObjAllGeneral.SetActive(true);

            // 팰리스가 아니면 배치버튼 on
            if (selectGeneralKind != 1030)
            {
                leftCtrl.BtnDeploy.gameObject.SetActive(true);
                leftCtrl.GridBottomBtn.Reposition();
            }
        }
        else
        {
            // 전투 모드 UI로 변경
            bottomRightCtrl.LbChangeMember.text = ValtaNix.NTextManager.Instance.GetText("Interface", 2763);
            bottomRightCtrl.GridSelectGeneral.gameObject.SetActive(true);
            bottomRightCtrl.ObjAllGeneral.SetActive(false);

            leftCtrl.BtnDeploy.gameObject.SetActive(false);
            leftCtrl.GridBottomBtn.Reposition();
        }
    }
};
