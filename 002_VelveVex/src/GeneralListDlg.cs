/*
 * Shows the user's general roster and a six-slot general table, and lets the user place a general
 * into a slot or move one between slots. GridGeneralListCtrl builds one entry per owned general by
 * cloning a template, and GridDefaultGeneralCtrl mirrors CUser.UserGeneralTableSlot into six fixed
 * slots. EntryUnit or ChangeUnit arms a pending mode and shows the selection arrow. The next slot
 * click writes the table through GeneralInfoUtil, redraws both grids and sets changeGeneralTable.
 * CloseProcess then refreshes the lobby and any open general dialogs once, before firing the
 * one-shot close callback.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class GeneralListDlg : UIForm
{
    static public string UI_NAME = "PVP_GeneralList";

    /// <summary>
    /// Set only by SetLobby; the close-time refresh goes through LobbyStage.lobby, not this field.
    /// </summary>
    private Lobby lobby;

    //------------------------
    private GridDefaultGeneralCtrl gridDefaultGeneralCtrl;
    private GridGeneralListCtrl gridGeneralListCtrl;
    //------------------------
    private OtherCtrl otherCtrl;

    /// <summary>
    /// Pending modes armed by EntryUnit and ChangeUnit, with -1 meaning off.
    /// OnClickSelectGeneralDefault checks entry first, so if both are set only the entry is applied
    /// and changeUnitKind stays armed.
    /// </summary>
    int entryUnitKind = -1;
    int changeUnitKind = -1;

	/// <summary>
	/// Set whenever a slot click changes the table and consumed by CloseProcess, so other dialogs
	/// are refreshed once per closing rather than once per change.
	/// </summary>
	bool changeGeneralTable = false;
    /// <summary>
    /// One-shot: CloseProcess invokes it and then clears it, so a caller must set it again before
    /// each opening it wants to hear about.
    /// </summary>
    public UIForm.CallBackClose callBackCloseEvent;

    #region BIND_METHODS
    public override void OpenInitialize()
    {

    }

    public override void BindUIControls()
    {
        gridDefaultGeneralCtrl = new GridDefaultGeneralCtrl(UIObject);
        gridGeneralListCtrl = new GridGeneralListCtrl(UIObject);
        otherCtrl = new OtherCtrl(UIObject);
    }

    public override void BindUIEvents()
    {
        BindEvent(otherCtrl.BtnClose, OnClickClose);
    }
    #endregion //BIND_METHODS

    /// <summary>
    /// Each control's Initialize fills its grid before InitSelectGeneral binds the click handlers.
    /// The list grid's InitSelectGeneral also stores the handler, so entries cloned later in
    /// InitGeneralSelect get bound too.
    /// </summary>
    public override void Init()
    {
        gridDefaultGeneralCtrl.Initialize();
        gridGeneralListCtrl.Initialize();
        otherCtrl.Initialize();

        gridDefaultGeneralCtrl.InitSelectGeneral(OnClickSelectGeneralDefault);
        gridGeneralListCtrl.InitSelectGeneral(OnClickSelectGeneralList);
    }

    public override void Open()
    {
        base.Open();

        gameObject.transform.localScale = Vector3.one;

        // Clears any entry or change left from an earlier opening. After opening, a slot click
        // only opens the info dialog unless EntryUnit or ChangeUnit is called again.
        entryUnitKind = -1;
        changeUnitKind = -1;

        otherCtrl.ShowGridSelectArrow(false);

        InitGeneralSetting();
    }

    public override void Close()
    {
        base.Close();        
    }

    public override void CloseProcess()
    {
        // Runs only if a slot click changed the table since the last close.
        if( changeGeneralTable )
        {
			if(LobbyStage.lobby != null)
			{
				LobbyStage.lobby.InitGeneral();
			}

			// 일반정보 갱신
			GeneralInfoHalfDlg generalInfoHalfDlg = UIFormManager.Instance.GetUIForm<GeneralInfoHalfDlg>();
			if (generalInfoHalfDlg != null && generalInfoHalfDlg.gameObject.activeSelf == true)
			{
				// Picks which general the half-info dialog shows after the change: its current
				// selection if that general is still in the table, otherwise kind 1030. For
				// example, a selected kind that was moved out makes IsGeneralInTable return below
				// zero, so 1030 is shown; a selection of 0 or -1 also falls back to 1030.
				int kind = -1;

				if( generalInfoHalfDlg != null && generalInfoHalfDlg.gameObject.activeSelf == true )
				{
					kind = generalInfoHalfDlg.GetSelectGeneralKind();
					if (kind > 0)
					{
						if (NrTSingleton<CUser>.Instance.IsGeneralInTable(kind) < 0)
						{
							kind = 1030;
						}
					}
					else
					{
						kind = 1030;
					}

					generalInfoHalfDlg.SelectGeneral(kind, true);
				}
			}

			// 특성 갱신
			PVP_GeneralChange generalChangeOpen = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>();
			// Only an active PVP_GeneralChange form rebuilds its grid data; a hidden one is left
			// as is.
			if (generalChangeOpen != null && generalChangeOpen.gameObject.activeSelf == true)
			{
				generalChangeOpen.InitGeneralChangeGridData();
			}

			changeGeneralTable = false;
        }

        if (callBackCloseEvent != null)
        {
            callBackCloseEvent();
            callBackCloseEvent = null;
        }
    }

    public void OnClickClose()
    {
        Close();
    }
	/// <summary>
	/// Handles a click on one of the six table slots, choosing by pending mode. In entry mode it
	/// places entryUnitKind in the clicked slot. In change mode it moves changeUnitKind from its
	/// current slot to the clicked one. With neither mode armed, it opens SelectedGeneralInfoDlg
	/// for the general shown in the slot.
	/// </summary>
	public void OnClickSelectGeneralDefault()
	{
        GameObject selectedObejct = UIButton.current.gameObject;
		UIButtonEx btnEx = selectedObejct.GetComponent<UIButtonEx>();
        // An empty slot carries -1 in its button data (see GeneralSlot.SetData), so the
        // plain-selection branch does nothing for it.
        int selectUnitKind = -1;
        if (btnEx.data != null)
		{
			selectUnitKind = (int)btnEx.data;
		}

        if (entryUnitKind > 0)
        {
            // The slot number comes from the clicked object's name, e.g. "Slot4" becomes 4. This
            // matches the 1-based positions of UserGeneralTableSlot, so slot objects must stay
            // named Slot1 to Slot6.
            string strFindNo = selectedObejct.name;
            strFindNo = strFindNo.Replace("Slot", string.Empty);

            int slot = int.Parse(strFindNo);
            NrTSingleton<GeneralInfoUtil>.Instance.EntryUnitSlot(slot, entryUnitKind);
            changeGeneralTable = true;

            // The arrow is hidden and the grids are redrawn right after the write, so the slots
            // and roster check marks show the new table before the half-info dialog updates.
            otherCtrl.ShowGridSelectArrow(false);

            InitGeneralSetting();

			GeneralInfoHalfDlg generalInfoHalfDlg = UIFormManager.Instance.GetUIForm<GeneralInfoHalfDlg>();
			if (generalInfoHalfDlg != null && generalInfoHalfDlg.gameObject.activeSelf == true)
			{
				generalInfoHalfDlg.UpdateAllGeneral();
			}
            // Entry mode ends after one placement; EntryUnit must be called again for the next
            // one.
            entryUnitKind = -1;
        }
        else if (changeUnitKind > 0)
        {
            string strFindNo = selectedObejct.name;
            strFindNo = strFindNo.Replace("Slot", string.Empty);

            int changeSlot = int.Parse(strFindNo);
            // IsGeneralInTable gives the slot the general now occupies. Clicking the slot it
            // already holds writes nothing, but still ends change mode below.
            int nowSlot = NrTSingleton<CUser>.Instance.IsGeneralInTable(changeUnitKind);
            if (changeSlot != nowSlot)
            {
                NrTSingleton<GeneralInfoUtil>.Instance.ChangeUnitSlot(nowSlot, changeSlot);
                changeGeneralTable = true;

                InitGeneralSetting();

                GeneralInfoHalfDlg generalInfoHalfDlg = UIFormManager.Instance.GetUIForm<GeneralInfoHalfDlg>();
                if (generalInfoHalfDlg != null && generalInfoHalfDlg.gameObject.activeSelf == true)		
				{
					generalInfoHalfDlg.UpdateAllGeneral();
				}
            }

            otherCtrl.ShowGridSelectArrow(false);
            changeUnitKind = -1;
        }
        else if (selectUnitKind > 0)
        {
            SelectedGeneralInfoDlg selectedGeneralInfoDlg = UIFormManager.Instance.GetUIForm<SelectedGeneralInfoDlg>();
            if (selectedGeneralInfoDlg != null)
            {
                int selectUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(selectUnitKind);
                selectedGeneralInfoDlg.InitSelectUnit(selectUnitKind, selectUnitLevel, true);
                selectedGeneralInfoDlg.Open();
                selectedGeneralInfoDlg.SetEntry(true);
            }
        }
	}
    /// <summary>
    /// Handles a click on a roster entry. The button data holds the general's kind, written by
    /// GeneralSelect.SetData, and the info dialog opens for that kind at its territory level. A
    /// button with null data is ignored.
    /// </summary>
    public void OnClickSelectGeneralList()
    {
        GameObject selectedObejct = UIButton.current.gameObject;
		UIButtonEx btnEx = selectedObejct.GetComponent<UIButtonEx>();

        if (btnEx.data == null)
        {
            return;
        }

        int selectUnitKind = (int)btnEx.data;  
        SelectedGeneralInfoDlg selectedGeneralInfoDlg = UIFormManager.Instance.GetUIForm<SelectedGeneralInfoDlg>();
        if (selectedGeneralInfoDlg != null)
        {
            int selectUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(selectUnitKind);
            selectedGeneralInfoDlg.InitSelectUnit(selectUnitKind, selectUnitLevel, true);
            selectedGeneralInfoDlg.Open();
            selectedGeneralInfoDlg.SetEntry(true);
        }
    }

    public void SetLobby(Lobby _lobby)
    {
        lobby = _lobby;
    }

    /// <summary>
    /// Arms entry mode: the given kind is placed by the next table-slot click, and the arrow
    /// signals that a slot is awaited.
    /// </summary>
    public void EntryUnit(int selectUnitKind)
    {
        entryUnitKind = selectUnitKind;
        otherCtrl.ShowGridSelectArrow(true);
    }
    /// <summary>
    /// Arms change mode: the next table-slot click moves this kind from its current slot to the
    /// clicked one.
    /// </summary>
    public void ChangeUnit(int selectUnitKind)
    {
        changeUnitKind = selectUnitKind;
        otherCtrl.ShowGridSelectArrow(true);
    }

    /// <summary>
    /// Redraws both grids from current CUser data; used on opening and after every table write.
    /// </summary>
    public void InitGeneralSetting()
    {
        gridDefaultGeneralCtrl.InitGeneralSlotList();
        gridGeneralListCtrl.InitGeneralSelect();
    }

    /// <summary>
    /// Refreshes the rune row of one listed general; a kind not in the roster is ignored.
    /// </summary>
    public void Update_strategy_runes(int unit_kind)
    {
        gridGeneralListCtrl.update_strategy_runes(unit_kind);
    }

    #region GRID_CTRL
    /// <summary>
    /// Binds the six fixed table slots, found by name as direct children of Grid_DefaultGeneral;
    /// generalSlotList[n] shows table position n+1.
    /// </summary>
    public class GridDefaultGeneralCtrl
    {
        public GameObject Obj;

        public List<GeneralSlot> generalSlotList;

        public GridDefaultGeneralCtrl(GameObject uiObject)
        {
            Transform gridDefaultGeneral = NkUtil.GetChildNoRecursive(uiObject.transform, "Grid_DefaultGeneral");
            Obj = gridDefaultGeneral.gameObject;            

            generalSlotList = new List<GeneralSlot>();
            GeneralSlot generalSlot; Transform trans;
            trans = NkUtil.GetChildNoRecursive(Obj.transform, "Slot1"); generalSlot = new GeneralSlot(trans.gameObject); generalSlotList.Add(generalSlot);
            trans = NkUtil.GetChildNoRecursive(Obj.transform, "Slot2"); generalSlot = new GeneralSlot(trans.gameObject); generalSlotList.Add(generalSlot);
            trans = NkUtil.GetChildNoRecursive(Obj.transform, "Slot3"); generalSlot = new GeneralSlot(trans.gameObject); generalSlotList.Add(generalSlot);
            trans = NkUtil.GetChildNoRecursive(Obj.transform, "Slot4"); generalSlot = new GeneralSlot(trans.gameObject); generalSlotList.Add(generalSlot);
            trans = NkUtil.GetChildNoRecursive(Obj.transform, "Slot5"); generalSlot = new GeneralSlot(trans.gameObject); generalSlotList.Add(generalSlot);
            trans = NkUtil.GetChildNoRecursive(Obj.transform, "Slot6"); generalSlot = new GeneralSlot(trans.gameObject); generalSlotList.Add(generalSlot);
        }

        public void Initialize()
        {
            InitGeneralSlotList();
        }

        public void Release()
        {

        }

        /// <summary>
        /// Table positions 1 to 6 of UserGeneralTableSlot map to list index i-1. A slot is blanked
        /// when it holds no kind (0 or less) or a kind the territory does not have, e.g.
        /// UserGeneralTableSlot[3] = 0 clears generalSlotList[2].
        /// </summary>
        public void InitGeneralSlotList()
        {
            for(int i=1; i<7; i++)
            {
                int otherSlotKind = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i];
                if (otherSlotKind <= 0 || NrTSingleton<CTerritory>.Instance.IsExistUnit(otherSlotKind) == false)
                {
                    generalSlotList[i-1].SetData(-1, -1);
                    generalSlotList[i-1].SetActive(false);
                }
                else
                {
                    int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(otherSlotKind);
                    generalSlotList[i-1].SetData(otherSlotKind, unitLevel);
                    generalSlotList[i-1].SetActive(true);
                }
            }
        }

        public void InitSelectGeneral(EventDelegate.Callback eventFunc)
        {
            for (int i = 0; i < generalSlotList.Count; i++ )
            {
                generalSlotList[i].BindUIEvent(eventFunc);
            }
        }

        #region Inner_CLASS
        /// <summary>
        /// One table slot's widgets, plus the kind and level it last showed so SetData can skip
        /// redundant redraws.
        /// </summary>
        public class GeneralSlot
        {
            public GameObject Obj;
            public UIButtonEx BtnSlot;
            public UILabel LvLevel;
            public UISprite SprGeneral;

            public int kind = -1;
            public int level = -1;

            public GeneralSlot(GameObject target)
            {
                Obj = target;
                UIForm.BindControl<UIButtonEx>(Obj.transform, ref BtnSlot, target.name);
                UIForm.BindControl<UILabel>(Obj.transform, ref LvLevel, "Label_Lv");
                UIForm.BindControl<UISprite>(Obj.transform, ref SprGeneral, "Sprite_pot");
            }

            /// <summary>
            /// Does nothing when kind and level are unchanged, and kind -1 blanks the slot and
            /// writes -1 into the button data. Any other kind needs a unit table row; if that row
            /// is missing, the error is logged and the slot keeps its previous contents and cached
            /// kind.
            /// </summary>
            public void SetData(int _kind, int _level)
            {
                if (kind == _kind && level == _level)
                {
                    return;
                }
                    

                if (_kind == -1)
                {
                    kind = -1;
                    level = -1;
                    BtnSlot.data = -1;
                    LvLevel.text = string.Empty;
                    SprGeneral.spriteName = string.Empty;
                }
                else
                {
					BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, _level, BaseTable.NrUnitInfoType.BASIC);
					if( unitInfo == null)
					{
						NDebug.LogError("[GeneralSlot] SetDataError kind:"+_kind+" lv:"+_level+" is null");
						return;
					}

                    kind = _kind;   
                    level = _level;
                    BtnSlot.data = kind;
                    LvLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(level);
                    SprGeneral.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code);
                }
            }

            /// <summary>
            /// Only the level label and portrait are toggled. The button stays active, so an empty
            /// slot can still be clicked as an entry or change target.
            /// </summary>
            public void SetActive(bool active)
            {
                LvLevel.gameObject.SetActive(active);
                SprGeneral.gameObject.SetActive(active);
            }

            public void BindUIEvent(EventDelegate.Callback eventFunc)
            {
                BindEvent(BtnSlot, eventFunc);
            }
        }
        #endregion
    }//Class : GridDefaultGeneralCtrl

    /// <summary>
    /// Builds one roster entry per owned general by cloning the grid's first child. Each general
    /// kind is mapped to its rune grid, so one entry's runes can be refreshed on its own.
    /// </summary>
    public class GridGeneralListCtrl
    {
        public GameObject Obj;
        public UIGrid GridGeneral;

        public List<GeneralSelect> generalList; // 추가용 객체 생성 복제

        /// <summary>
        /// Kept so that entries cloned after InitSelectGeneral get the same click handler; null
        /// until then.
        /// </summary>
        EventDelegate.Callback eventFunc;

        /// <summary>
        /// Cleared and refilled on every InitGeneralSelect, keyed by general kind.
        /// </summary>
        public Dictionary<int, UIGrid> grid_strategy_runes = new Dictionary<int, UIGrid> { }; 
        public GridGeneralListCtrl(GameObject uiObject)
        {
            Transform gridGeneral = NkUtil.GetChild(uiObject.transform, "Grid_GeneralList");
            Obj = gridGeneral.gameObject;
            BindControl<UIGrid>(gridGeneral, ref GridGeneral, "Grid_GeneralList");

            // The grid's first child is the template. It is wrapped as generalList[0], filled with
            // a sample kind, hidden, and later reused as the first roster entry.
            GameObject targetObj = GridGeneral.transform.GetChild(0).gameObject;
            generalList = new List<GeneralSelect> { };

            GeneralSelect generalSelect = new GeneralSelect(targetObj);
            generalSelect.SetData(1021, 1);
            generalSelect.SetActive(false);
            generalList.Add(generalSelect);
        }

        public void Initialize()
        {
            InitGeneralSelect();         
        }

        public void Release()
        {
        }

        /// <summary>
        /// First grows the pool by cloning entry 0 until there is one entry per owned general; the
        /// pool never shrinks. Each of the first N entries then gets its general's data, is shown,
        /// has its rune grid registered and filled, and gets a check mark if IsGeneralInTable is
        /// above 0. Reposition runs last, after visibility is set.
        /// </summary>
        public void InitGeneralSelect()
        {
            // This local is the user's data list; this.generalList is the widget pool.
            List<CUser.USER_GENERAL> generalList = NrTSingleton<CUser>.Instance.GetUserGeneralList();

            for (int i = 0; i < generalList.Count; i++)
            {
                if (this.generalList.Count <= i)
                {
                    GeneralSelect newSelect = this.generalList[0].Copy();
                    newSelect.SetActive(false);
                    if (eventFunc != null)
                    {
                        newSelect.BindUIEvent(eventFunc);
                    }

                    this.generalList.Add(newSelect);
                }
            }

            grid_strategy_runes.Clear(); 
            for (int i = 0; i < generalList.Count; i++)
            {
                int kind = generalList[i].kind;
                int level = generalList[i].level;

                // Kind 1030 takes its level from GetPalaceLevel instead of the user's general
                // record.
                if (kind == 1030)
                    level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

                this.generalList[i].SetData(kind, level);
                this.generalList[i].SetActive(true);

                UIGrid grid_equip = null;
                BindControl<UIGrid>(this.generalList[i].ObjGeneral.transform, ref grid_equip, "EquipRunes_Grid");
                grid_strategy_runes.Add(this.generalList[i].kind, grid_equip); 
                update_strategy_runes(kind); 

                if (NrTSingleton<CUser>.Instance.IsGeneralInTable(kind) > 0)
                {
                    this.generalList[i].CheckMark(true);
                }
                else
                {
                    this.generalList[i].CheckMark(false);
                }
            }
            GridGeneral.Reposition();
        }

        public void InitSelectGeneral(EventDelegate.Callback eventFunc)
        {
            this.eventFunc = eventFunc;
            for (int i = 0; i < generalList.Count; i++)
            {
                generalList[i].BindUIEvent(eventFunc);
            }
        }

        /// <summary>
        /// Fills the children of the general's rune grid from its strategy runes in list order:
        /// child i shows rune i's icon, ATB sprite and grade text. Children past the rune count get
        /// their icon hidden and grade sprite cleared. For example, with three children and two
        /// runes, the third child is blanked.
        /// </summary>
        public void update_strategy_runes(int general_kind)
        {
            if (!grid_strategy_runes.ContainsKey(general_kind))
            {
                return ; 
            }

            for (int i = 0; i < grid_strategy_runes[general_kind].transform.childCount; ++i)
            {
                Transform child = grid_strategy_runes[general_kind].transform.GetChild(i);
                UISprite sprite_icon = null;
                BindControl<UISprite>(child, ref sprite_icon, "Sprite_port");
                UISprite sprite_grade = null; 
                BindControl<UISprite>(child, ref sprite_grade, "Sprite_ATB");

                UILabel label_grade_text = null;
                BindControl<UILabel>(child, ref label_grade_text, "Label_Text");

                // Built from the dictionary's values, so rune order follows that collection's
                // enumeration.
                List<Simulator.RUNE_INFO> slot_list = new List<Simulator.RUNE_INFO>(NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(general_kind,  GameDef.eRUNEATB.STRATEGY).Values); 

                if (i >= slot_list.Count)
                {
                    sprite_icon.transform.gameObject.SetActive(false);
                    sprite_grade.spriteName = string.Empty;
                }
                else
                {
                    BaseTable.NrItemBasicInfo nrItem = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(slot_list[i].kind);
                    sprite_icon.transform.gameObject.SetActive(true);
                    sprite_icon.spriteName = nrItem.icon_sprite;
                    sprite_grade.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(slot_list[i].kind , 1);
                    BaseTable.NrRuneDetailInfo item_rune = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(slot_list[i].kind, slot_list[i].level);
                    // The grade text is found through the rune's detail row at its level, then
                    // that grade's compose row.
                    BaseTable.NrRuneComposeInfo rune_compose = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(item_rune.grade);
                    label_grade_text.text = NTextManager.Instance.GetText("item", rune_compose.grade_text_key); ;
                }
            }
        }
        #region INNER_CLASS
        /// <summary>
        /// One roster entry's widgets, plus the kind and level it last showed.
        /// </summary>
        public class GeneralSelect
        {
            public GameObject ObjGeneral;
            public UIButtonEx BtnGenerl;
            public UISprite SprGeneral;
            public UILabel LbGeneralName;
            public UILabel LbGeneralCountry;
            public UILabel LbGeneralLevel;
            public GameObject ObjCheckMark;

            public int kind;
            public int level;

            public GeneralSelect(GameObject targetObj)
            {
                Init(targetObj);
            }

            public void Init(GameObject targetObj)
            {
                ObjGeneral = targetObj;
                UIForm.BindControl<UIButtonEx>(ObjGeneral.transform, ref BtnGenerl, ObjGeneral.name);
                UIForm.BindControl<UISprite>(ObjGeneral.transform, ref SprGeneral, "Sprite_pot");
                UIForm.BindControl<UILabel>(ObjGeneral.transform, ref LbGeneralName, "Label_generalname");
                UIForm.BindControl<UILabel>(ObjGeneral.transform, ref LbGeneralCountry, "Label_countryname");
                UIForm.BindControl<UILabel>(ObjGeneral.transform, ref LbGeneralLevel, "Label_Lv");
                ObjCheckMark = NkUtil.GetChild(targetObj, "CheckMark");

                LbGeneralName.text = string.Empty;
                LbGeneralCountry.text = string.Empty;
                LbGeneralLevel.text = "lv.1";
            }

            /// <summary>
            /// Clones this entry's GameObject under the same parent and wraps it in a new
            /// GeneralSelect. Init resets the clone's labels, and its kind and level start at 0, so
            /// its first SetData with a nonzero kind redraws it. The clone is bound to no click
            /// handler here.
            /// </summary>
            public GeneralSelect Copy()
            {
                GameObject copyObj = Object.Instantiate(ObjGeneral) as GameObject;
                copyObj.name = copyObj.name;
                var copy = new GeneralSelect(copyObj);
                copy.ObjGeneral.transform.parent = ObjGeneral.transform.parent;
                copy.ObjGeneral.transform.localScale = Vector3.one;

                return copy;
            }

			/// <summary>
			/// Returns early on unchanged data. Kind, level, button data, level text and name are
			/// written before the PVP row is looked up, so if that row is missing, the country and
			/// portrait stay from the previous data while the rest is already updated.
			/// </summary>
			public void SetData(int _kind, int _level)
            {
                if (kind == _kind && level == _level)
                    return ;

				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, _level, BaseTable.NrUnitInfoType.BASIC);
                if(unitInfo == null)
				{
						NDebug.LogError("[GeneralSelect] SetDataError unitInfo kind:"+_kind+" lv:"+_level+" is null");
						return;
				}

                kind = _kind;
                level = _level;
                BtnGenerl.data = kind;
                LbGeneralLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(level);
                LbGeneralName.text = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX);

                BaseTable.NrPvpUnitBasicInfo pvpInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(kind);

                if(pvpInfo == null)
				{
						NDebug.LogError("[GeneralSelect] SetDataError basicInfo kind:"+_kind+" lv:"+_level+" is null");
						return;
				}

                LbGeneralCountry.text = NTextManager.Instance.GetText("pvp", pvpInfo.m_i32Text_Nation);
                SprGeneral.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code);
            }

            public void SetActive(bool active)
            {
                ObjGeneral.SetActive(active);
            }

            public void BindUIEvent(EventDelegate.Callback eventFunc)
            {
                BindEvent(BtnGenerl, eventFunc);
            }

            public void CheckMark(bool active)
            {
                ObjCheckMark.SetActive(active);
            }
        }
        #endregion
    }//Class : GridGeneralListCtrl

    /// <summary>
    /// Holds the close button and the two arrow indicators that show whether a slot choice is
    /// pending.
    /// </summary>
    public class OtherCtrl
    {
        public UIButtonEx BtnClose;

        public GameObject GridSelectArrow;
		public GameObject Sprite_Arrow;

        public OtherCtrl(GameObject uiObject)
        {
            Transform win = NkUtil.GetChildNoRecursive(uiObject.transform, "Win");
            BindControl<UIButtonEx>(win, ref BtnClose, "Button_Close");		

            Transform gridSelectArrow = NkUtil.GetChildNoRecursive(uiObject.transform, "Grid_SelectArrow");	
            GridSelectArrow = gridSelectArrow.gameObject;

			Transform arrow = NkUtil.GetChildNoRecursive(uiObject.transform, "Sprite_Arrow");			
			Sprite_Arrow = arrow.gameObject;
        }

        public void Initialize()
        {
        }

        public void Release()
        {
        }

        /// <summary>
        /// The two objects are always shown oppositely: the grid arrow while a slot is awaited, the
        /// other arrow otherwise.
        /// </summary>
        public void ShowGridSelectArrow(bool show)
        {
            GridSelectArrow.SetActive(show);
			Sprite_Arrow.SetActive(!show);
        }
    }//Class : OtherCtrl
    #endregion
}
