/*
 * Shows the player's generals in the lobby as an overlay: opening blurs the lobby camera and hides
 * the main lobby dialog, and closing undoes both. BottomCtrl clones one template slot per owned
 * general and fills each GeneralSelectCtrl with name, nation, level and portrait. It also maps
 * each general kind to its strategy and siege rune grids so runes can be redrawn per kind. A click
 * on a slot reads the kind stored on the button and opens either the detail dialog or the help
 * dialog, each set to restore this view when it closes.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;
using System;

public class LobbyGeneralListDlg : UIForm
{
	static public string UI_NAME = "Lobby_GeneralList";

	private Lobby lobby		        	= null;
	private TopRight topRightCtrl		= null;
	private BottomCtrl bottomCtrl   	= null;
    
    /// <summary>
    /// When true, CloseProcess rebuilds the lobby generals and refreshes the half info and PVP
    /// change dialogs, then resets it to false.
    /// </summary>
    private bool changeGeneralTable = false;

	/// <summary>
	/// CloseProcess invokes this once and then clears it, so a caller must assign it again for each
	/// opening it wants to hear about.
	/// </summary>
	public UIForm.CallBackClose callBackCloseEvent = null;

    public override void OpenInitialize()
    {

    }

    public override void BindUIControls()
    {
		// Both controllers stay null until this runs, so BindUIEvents, Init and Open depend on it
		// having been called first.
		topRightCtrl = new LobbyGeneralListDlg.TopRight(UIObject);
		bottomCtrl   = new LobbyGeneralListDlg.BottomCtrl(UIObject);
	}

    public override void BindUIEvents()
    {
		UIForm.BindEvent(topRightCtrl.BtnClose, OnClickClose);
	}

	public override void Init()
	{
		topRightCtrl.Initialize();
		bottomCtrl.Initialize();
		// Both handlers are bound on generalList[0], the template slot that BottomCtrl's
		// constructor creates.
		bottomCtrl.InitSelectGeneralBtnGeneral(OnClickSelectGeneralList);
		bottomCtrl.InitSelectGeneralBtnHelp(OnClickHelpInfo);
	}

	public override void Open()
	{
		base.Open();

        // Scale is reset on each Open before the list is rebuilt, so the form shows at full size.
        base.gameObject.transform.localScale = Vector3.one;
        
        // Slots are rebuilt from the current user general list on every open, so generals gained
        // since the last opening appear.
        InitGeneralSetting();

        if (LobbyStage.lobby != null)
        {
            LobbyStage.lobby.SetCameraBlur(true);
        }

        // The main dialog is hidden here and shown again in CloseProcess, which also turns the
        // blur off.
        UIFormManager.Instance.HideUIForm<LobbyMainDlg>();
	}
	
	public override void Close()
	{
		base.Close();
	}

	public override void CloseProcess()
	{
		if (changeGeneralTable)
		{
			lobby.InitGeneral();

			GeneralInfoHalfDlg SelectGeneralDlg = UIFormManager.Instance.GetUIForm<GeneralInfoHalfDlg>();
            if (SelectGeneralDlg != null && SelectGeneralDlg.gameObject.activeSelf)
            {
                // Starts at -1 so the fallback below applies unless the info dialog reports a
                // positive kind.
                int nSelectKind = -1;

                if (SelectGeneralDlg != null && SelectGeneralDlg.gameObject.activeSelf)
                {
                    nSelectKind = SelectGeneralDlg.GetSelectGeneralKind();
                    // A kind of zero or less, or one that IsGeneralInTable reports below zero, is
                    // replaced by 1030. For example, a selected kind that left the table is
                    // reselected as 1030, and a kind still present is reselected unchanged.
                    if (nSelectKind > 0)
                    {
                        if (NrTSingleton<CUser>.Instance.IsGeneralInTable(nSelectKind) < 0)
                        {
                            nSelectKind = 1030;
                        }
                    }
                    else
                    {
                        nSelectKind = 1030;
                    }
                    SelectGeneralDlg.SelectGeneral(nSelectKind, true);
                }
            }

			PVP_GeneralChange pvp_GeneralChangeDlg = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>();
			if (pvp_GeneralChangeDlg != null && pvp_GeneralChangeDlg.gameObject.activeSelf)
			{
				pvp_GeneralChangeDlg.InitGeneralChangeGridData();
			}

			changeGeneralTable = false;
		}

        if (LobbyStage.lobby != null)
        {
            LobbyStage.lobby.SetCameraBlur(false);
        }

        UIFormManager.Instance.ShowUIForm<LobbyMainDlg>();

		// Cleared after the call so a later close does not run the same callback again.
		if (callBackCloseEvent != null)
		{
			callBackCloseEvent();
			callBackCloseEvent = null;
		}
	}

	#region UIEvent Handler
	public void OnClickClose()
	{
		Close();
	}

	public void OnClickSelectGeneralList()
	{
		
		// UIButton.current is the button whose click is being dispatched, which tells this shared
		// handler which slot was pressed.
		GameObject kObj = UIButton.current.gameObject;
		UIButtonEx kBtn = kObj.GetComponent<UIButtonEx>();

		// The button's data holds the kind written by SetData. Null means no kind was bound, and
		// the click is ignored.
		if (kBtn.data == null)
			return;

		int nGeneralKind = (int)kBtn.data;

		SelectedGeneralInfoDlg generalDlg = UIFormManager.Instance.GetUIForm<SelectedGeneralInfoDlg>();
		if (generalDlg != null)
		{
			// The level comes from the territory for this kind, not from the level shown on the
			// slot.
			int nLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(nGeneralKind);
			generalDlg.InitSelectUnit(nGeneralKind, nLevel, true);
			generalDlg.Open();

			generalDlg.SetEntry(false);
			// This dialog is only hidden, not closed, so CloseProcess does not run and the blur
			// stays. ShowThisDlg brings the dialog back when the detail dialog closes.
			generalDlg.callBackCloseEvent = ShowThisDlg;
			Hide();
		}
      
	}

	public void OnClickHelpInfo()
	{
		GameObject kObj = UIButton.current.gameObject;
		UIButtonEx kBtn = kObj.GetComponent<UIButtonEx>();

		if (kBtn.data == null)
			return;

		int nGeneralKind = (int)kBtn.data;

		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(nGeneralKind, BaseTable.NrUnitInfoType.NUIT_PVP);

		HelpInfoGeneralDlg helpInfoGeneralDlg = UIFormManager.Instance.GetUIForm<HelpInfoGeneralDlg>("Help_General");
		// Portrait effects are turned off while help is open. The help dialog's close callback
		// turns them all back on through SetAllGeneralEffectShow.
		helpInfoGeneralDlg.callBackCloseEvent = SetAllGeneralEffectShow;
		SetAllGeneralEffect(false);
	}
	#endregion

	public void SetLobby(Lobby _lobby)
	{
		lobby = _lobby;
	}

	/// <summary>
	/// Called from Open, so it is safe to call again to rebuild the list while the dialog is shown.
	/// </summary>
	public void InitGeneralSetting()
	{
		bottomCtrl.InitGeneralSelect();
	}

	/// <summary>
	/// Redraws both rune grids for one kind. Kinds with no slot bound by the last InitGeneralSelect
	/// are ignored.
	/// </summary>
	public void UpdateRunes(int unit_kind)
	{
		bottomCtrl.update_rune(unit_kind);
	}

	public void SetAllGeneralEffect(bool active)
	{
		bottomCtrl.SetAllGeneralEffect(active);
	}

	public void SetAllGeneralEffectShow()
	{
		bottomCtrl.SetAllGeneralEffect(true);
	}
	void ShowThisDlg()
	{ 
		UIFormManager.Instance.ShowUIForm<LobbyGeneralListDlg>();
    }
	#region Control Classes
	public class TopRight
	{
		public GameObject Obj			= null;
		public UIButtonEx BtnClose		= null;

		public TopRight(GameObject uiObject)
		{
			Transform trans = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");
			Obj								= trans.gameObject;

			BindControl<UIButtonEx>(trans, ref BtnClose, "CloseButton");
		}

		public void Initialize()
		{

		}

		public void Release()
		{

		}
	}

	public class BottomCtrl
	{
		public GameObject Obj				 = null;
		public UIGrid GridGeneral			 = null;

		public List<GeneralSelectCtrl> generalList = null;


        public Dictionary<int, UIGrid> grid_strategy_runes = new Dictionary<int, UIGrid>();

        public Dictionary<int, UIGrid> grid_siege_runes = new Dictionary<int, UIGrid>();

		public BottomCtrl(GameObject uiObject)
		{
			Transform trans = NkUtil.GetChildNoRecursive(uiObject.transform, "Bottom");
			Obj = trans.gameObject;

			Transform trans2 = NkUtil.GetChild(trans, "Grid_GeneralList");
			BindControl<UIGrid>(trans2, ref GridGeneral, "Grid_GeneralList");

			generalList = new List<GeneralSelectCtrl>();

			// The scene's Lobby_GeneralSelect object becomes the template that Copy clones for
			// every further slot.
			GeneralSelectCtrl newData = new LobbyGeneralListDlg.GeneralSelectCtrl(NkUtil.GetChild(trans, "Lobby_GeneralSelect").gameObject);
			// Negative arguments make SetData return at once, so the template keeps kind and level
			// 0 and stays hidden until real data arrives.
			newData.SetData(-1, -1);
			newData.SetActive(false);

			generalList.Add(newData);
		}

		public void Initialize()
		{

		}

		public void Release()
		{

		}

		public void InitSelectGeneralBtnGeneral(EventDelegate.Callback eventFunc)
		{
			generalList[0].BindUIEventBtnGeneral(eventFunc);
		}

		public void InitSelectGeneralBtnHelp(EventDelegate.Callback eventFunc)
		{
			generalList[0].BindUIEventBtnHelp(eventFunc);
		}

		// 멤버 변수로 옮기지 않은 것은 혹시나 중간에 바뀔수도 있을까봐.
		public void InitGeneralSelect()
		{
			List<CUser.USER_GENERAL> userGanerals = NrTSingleton<CUser>.Instance.GetUserGeneralList();
			
            // 리스트 개수 체크
			for (int i = 0; i < userGanerals.Count; i++)
			{
				// The list only grows. With one slot and three generals, two clones are appended.
				// If the count later drops to two, the third slot is neither removed nor
				// deactivated here.
				if (generalList.Count <= i)
				{
					GeneralSelectCtrl newData = generalList[0].Copy();
					newData.SetActive(false);
					generalList.Add(newData);
				}
			}

            // The grids are re-collected on every rebuild, because slots may now hold different
            // generals.
            grid_strategy_runes.Clear();
            grid_siege_runes.Clear();

			//데이터 바인딩
			for (int i = 0; i < userGanerals.Count; i++)
			{
                int nKind = userGanerals[i].kind;
                int nLevel = userGanerals[i].level;
                // For kind 1030 the shown level is the palace level, not the level stored with the
                // general.
                if (nKind == 1030)
                {
                    nLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
                }
                generalList[i].SetData(nKind, nLevel);
				generalList[i].SetActive(true);

                // 책략 룬 영웅 슬롯 생성
                UIGrid EquipRunes_Grid = null;
                BindControl<UIGrid>(generalList[i].ObjGeneral.transform, ref EquipRunes_Grid, "EquipRunes_Grid");
                // The key is the kind the slot last accepted in SetData. Dictionary.Add throws if
                // two slots carry the same kind.
                grid_strategy_runes.Add(generalList[i].kind, EquipRunes_Grid);

                // 공성 룬 영웅 슬롯 생성
                UIGrid EquipRunes_Grid2 = null;
                BindControl<UIGrid>(generalList[i].ObjGeneral.transform, ref EquipRunes_Grid2, "EquipRunes_Grid2");
                grid_siege_runes.Add(generalList[i].kind, EquipRunes_Grid2);

                // Runes are drawn as soon as both grids are registered, because the update methods
                // skip kinds that are missing from the dictionaries.
                update_strategy_runes(nKind);
                update_siege_runes(nKind);


				// Only a result above zero shows the check mark. CloseProcess treats only results
				// below zero as absent from the table.
				if (NrTSingleton<CUser>.Instance.IsGeneralInTable(nKind) > 0)
				{
					generalList[i].CheckMark(true);
				}
				else
				{
					generalList[i].CheckMark(false);
				}

			}

			// Repositioning once after all slots are activated lays out the newly shown clones.
			GridGeneral.Reposition();
		}

		public void SetAllGeneralEffect(bool active)
		{
			for (int i = 0; i < generalList.Count; i++)
			{
				if (generalList[i] != null && generalList[i].ObjGeneralEff != null)
				{
					generalList[i].ObjGeneralEff.SetActive(active);
				}
			}
		}
        

        public void update_rune(int unit_kind)
        {
            update_strategy_runes(unit_kind);
            update_siege_runes(unit_kind);
        }

        public void update_strategy_runes(int general_kind)
        {
            // Unknown kinds return quietly, so callers may pass any unit kind.
            if (false == grid_strategy_runes.ContainsKey(general_kind)) return;

            for (int i = 0; i < grid_strategy_runes[general_kind].transform.childCount; i++)
            {
                Transform trans_award = grid_strategy_runes[general_kind].transform.GetChild(i);

                UISprite Sprite_rune = null;
                BindControl<UISprite>(trans_award, ref Sprite_rune, "Sprite_port");
                UISprite Sprite_ATB = null;
                BindControl<UISprite>(trans_award, ref Sprite_ATB, "Sprite_ATB");
                UILabel runeLabel = null;
                BindControl<UILabel>(trans_award, ref runeLabel, "Label_Text");

                // The equipped rune list is fetched again for each child. Child i shows the i-th
                // value in the dictionary's enumeration order.
                List<Simulator.RUNE_INFO> equipRuneInfo = new List<Simulator.RUNE_INFO>(NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(general_kind, GameDef.eRUNEATB.ATB).Values);
                // Slots past the rune count hide the icon and clear the attribute sprite but keep
                // their label text. With 2 runes and 3 children, children 0 and 1 are filled and
                // child 2 is blanked.
                if (i >= equipRuneInfo.Count)
                {
                    Sprite_rune.transform.gameObject.SetActive(false);
                    Sprite_ATB.spriteName = string.Empty;
                }
                else
                {
                    BaseTable.NrItemBasicInfo pNrItemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(equipRuneInfo[i].kind);

                    Sprite_rune.transform.gameObject.SetActive(true);
                    Sprite_rune.spriteName = pNrItemBasicInfo.icon_sprite;
                    Sprite_ATB.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(equipRuneInfo[i].kind, 1);

                    BaseTable.NrRuneDetailInfo pNrRuneDetailInfo = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(equipRuneInfo[i].kind, equipRuneInfo[i].level);
                    // The grade comes from the rune's detail entry for its kind and level, and
                    // that grade selects the compose entry whose text key names it.
                    BaseTable.NrRuneComposeInfo pNrRuneComposeInfo = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(pNrRuneDetailInfo.grade);
                    runeLabel.text = NTextManager.Instance.GetText("item", pNrRuneComposeInfo.grade_text_key);
                }
            }
        }
        /// <summary>
        /// Works like update_strategy_runes, but uses the siege grids and the SIEGE attribute rune
        /// list.
        /// </summary>
        public void update_siege_runes(int general_kind)
        {
            if (false == grid_siege_runes.ContainsKey(general_kind)) return;

            for (int i = 0; i < grid_siege_runes[general_kind].transform.childCount; i++)
            {
                Transform trans_award = grid_siege_runes[general_kind].transform.GetChild(i);

                UISprite Sprite_rune = null;
                BindControl<UISprite>(trans_award, ref Sprite_rune, "Sprite_port");
                UISprite Sprite_ATB = null;
                BindControl<UISprite>(trans_award, ref Sprite_ATB, "Sprite_ATB");
                UILabel runeLabel = null;
                BindControl<UILabel>(trans_award, ref runeLabel, "Label_Text");

                List<Simulator.RUNE_INFO> equipRuneInfo = new List<Simulator.RUNE_INFO>(NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(general_kind, GameDef.eRUNEATB.SIEGE).Values);
                if (i >= equipRuneInfo.Count)
                {
                    Sprite_rune.transform.gameObject.SetActive(false);
                    Sprite_ATB.spriteName = string.Empty;
                }
                else
                {
                    BaseTable.NrItemBasicInfo pNrItemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(equipRuneInfo[i].kind);

                    Sprite_rune.transform.gameObject.SetActive(true);
                    Sprite_rune.spriteName = pNrItemBasicInfo.icon_sprite;
                    Sprite_ATB.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(equipRuneInfo[i].kind, 1);
                    
                    BaseTable.NrRuneDetailInfo pNrRuneDetailInfo = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(equipRuneInfo[i].kind, equipRuneInfo[i].level);
                    BaseTable.NrRuneComposeInfo pNrRuneComposeInfo = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(pNrRuneDetailInfo.grade);
                    runeLabel.text = NTextManager.Instance.GetText("item", pNrRuneComposeInfo.grade_text_key);
                }
            }
        }
	}

	public class GeneralSelectCtrl
	{
		public GameObject ObjGeneral		= null;
		public UIButtonEx  BtnGenerl		= null;
		public UISprite SprGeneral			= null;
		public UILabel LbGeneralName		= null;
		public UILabel LbGeneralCountry		= null;
		public UILabel LbGeneralLevel		= null;
		public GameObject ObjCheckMark		= null;
		public GameObject ObjGeneralEff		= null;
		public UIButtonEx BtnHelp			= null;

		/// <summary>
		/// Both fields start at 0 and change only when SetData accepts new data. They are the kind
		/// used as the rune grid key.
		/// </summary>
		public int kind						= 0;
		public int level					= 0;
		public GeneralSelectCtrl(GameObject targetObj)
		{
			Init(targetObj);
		}

		public void Init(GameObject targetObj)
		{
			ObjGeneral		= targetObj;
			Transform trans = ObjGeneral.transform;
			string name     = "Lobby_GeneralSelect";

			// The slot button is found under the same name as the template object.
			BindControl<UIButtonEx>(trans, ref BtnGenerl,	name);
			BindControl<UISprite>(trans, ref SprGeneral,	"Sprite_pot");
			BindControl<UILabel>(trans, ref LbGeneralName,	"Label_generalname");
			BindControl<UILabel>(trans, ref LbGeneralCountry,	"Label_countryname");
			BindControl<UILabel>(trans, ref LbGeneralLevel,	"Label_Lv");
			BindControl<UIButtonEx>(trans, ref BtnHelp,	"Button_Help");

			ObjCheckMark							= NkUtil.GetChild(targetObj, "CheckMark");
			ObjGeneralEff							= NkUtil.GetChild(targetObj, "Sprite_pot_eff");
			LbGeneralName.text			= string.Empty;
			LbGeneralCountry.text		= string.Empty;
			// These defaults remain on any slot whose SetData never succeeds.
			LbGeneralLevel.text					= "lv.1";
		}

		public void BindUIEventBtnGeneral(EventDelegate.Callback eventFunc)
		{
			UIForm.BindEvent(BtnGenerl, eventFunc);
		}

		public void BindUIEventBtnHelp(EventDelegate.Callback eventFunc)
		{
			UIForm.BindEvent(BtnHelp, eventFunc);
		}

		/// <summary>
		/// Clones the slot's GameObject, keeps its name so lookups by name still work, and places
		/// the clone under the same parent at unit scale. The new control's kind and level start at
		/// 0.
		/// </summary>
		public GeneralSelectCtrl Copy()
		{
			GameObject cpObj = GameObject.Instantiate(ObjGeneral) as GameObject;
			cpObj.name = ObjGeneral.name;
			GeneralSelectCtrl newObj = new GeneralSelectCtrl(cpObj);

			newObj.ObjGeneral.transform.parent = this.ObjGeneral.transform.parent;
			newObj.ObjGeneral.transform.localScale = Vector3.one;

			return newObj;
		}

		public void SetData(int _kind, int _level)
		{
			if( _kind < 0 || _level < 0 )
				return;

			// Unchanged kind and level are skipped, so reopening the dialog does not redo the
			// table lookups and image loads.
			if( kind == _kind && level == _level )
				return;
						
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, _level, BaseTable.NrUnitInfoType.NUIT_NORMAL);
			// When the unit lookup fails, the error is logged and the slot keeps its previous
			// kind, level and text.
			if (unitInfo == null)
			{
                NDebug.LogError("[GeneralListDlg] SetData Error unitInfo kind:" + _kind + " lv:" + _level + " is null");
				return;
			}

			kind		= _kind;
			level		= _level;
			// Both buttons carry the kind so OnClickSelectGeneralList and OnClickHelpInfo can read
			// it back.
			BtnGenerl.data	= kind;
			BtnHelp.data	= kind;
			LbGeneralLevel.text = NrTSingleton<GeneralInfoUtil>.Instance.GetLevelText(level);
			LbGeneralName.text	=  NTextManager.Instance.GetText( unitInfo.NameLangType, unitInfo.NameLangIDX );

			BaseTable.NrPvpUnitBasicInfo basicInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(kind);
			// When this lookup fails, kind, level, name and button data are already updated, but
			// the country text and portrait keep their old values.
			if (basicInfo == null)
			{
                NDebug.LogError("[GeneralSelect] SetDataError basicInfo kind:" + _kind + " lv:" + _level + " is null");
				return;
			}
			LbGeneralCountry.text = NTextManager.Instance.GetText("pvp", basicInfo.m_i32Text_Nation);

			// The portrait sprite and its effect object are both handed to the util, which sets
			// them for this kind.
			NrTSingleton<GeneralInfoUtil>.Instance.SetUnitFullImage(kind, SprGeneral, ObjGeneralEff);
		}

		public void SetActive(bool active)
		{
			ObjGeneral.SetActive(active);
		}

		public void CheckMark(bool active)
		{
			ObjCheckMark.SetActive(active);
		}
	}
    #endregion Control Classes
}
