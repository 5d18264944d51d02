/*
 * Drives a PvP unit-detail dialog. It shows one unit kind's level, experience, skill and stats,
 * lets the player step through a list of kinds, and spends Exploit to raise the unit. It also
 * manages the six runes equipped on that unit. The outer form keeps the kind list and the selected
 * kind and passes each change to the nested CenterCtrl through SetData, which rebuilds the detail
 * panel, the rune slots and the rune inventory from singleton managers and tables. Rune changes
 * come from a slot click, a change-then-slot sequence, or a drag from the inventory onto a slot;
 * each ends in a GS_RUNE_SET_REQ or GS_RUNE_SET_ALL_REQ packet rather than a local edit, so the
 * panel shows new state only when it is redrawn. BindUIControls must run before BindUIEvents and
 * Set_InitData, since both use the CenterCtrl it creates.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL.GAME;

public class PVP_MyUnitSelectDlg : UIForm
{
	public static string UI_NAME = "pvp_selected_unitinfo";

	private CenterCtrl centerCtrl;

	private UIButtonEx BtnClose;

	/// <summary>
	/// Tab the dialog was opened from, cast straight from the int given to Set_TabType; Update_Data
	/// passes it back to CenterCtrl.SetData, where it picks the rune attribute set.
	/// </summary>
	private eTabType m_eTabType = eTabType.E_TT_NONE;

	// 선택된 병사
	private int m_nSelectUnitKind = -1;

	// 병사,건물 리스트
	private List<int> m_ListUnitKind = new List<int>();

	#region UIFrom virtual Function

	public override void BindUIControls()
	{
		// Only the close button lives under TopRight; every other widget is found under the Center
		// child by the CenterCtrl constructor.
		Transform Trans_TopRight = NkUtil.GetChild(UIObject.transform, "TopRight");

		BindControl(Trans_TopRight, ref BtnClose, "Button_Close");

		// centerCtrl is created here and BindUIEvents reads its buttons, so this method has to run
		// before event binding.
		centerCtrl = new CenterCtrl(UIObject);
	}
	
	public override void BindUIEvents( )
	{
		BindEvent (BtnClose,	OnClickClose);

		// These three buttons belong to CenterCtrl but are wired on the outer form, which owns the
		// unit list and the selected kind they act on.
		BindEvent (centerCtrl.Btn_Before,	OnClickBefore);
		BindEvent (centerCtrl.Btn_Next,		OnClickNext);
		BindEvent (centerCtrl.Btn_LevelUpExploit,	OnClickExploitLevelUp);
	}

	public override void Close ()
	{
		base.Close ();

		// A RuneDrag form may have been opened by CenterCtrl.OnPressRune; it is closed together
		// with the dialog so a dragged rune icon is not left on screen.
		RuneDrag rd = UIFormManager.Instance.FindUIForm<RuneDrag>(string.Empty);
		if( rd != null) {
			rd.Close();
		}
	}

	/// <summary>
	/// 초기 데이타 
	/// </summary>
	public void Set_InitData(int a_nTapType, int a_nSelectUnitKind, List<int> a_ListUnitKind)
	{
		// 탭 타입 설정
		Set_TabType(a_nTapType);

		// 선택한 유닛 종류 기억
		Set_SelectedUnit(a_nSelectUnitKind);

		// 유닛 종류 리스트 설정
		Set_ListUnitKind(a_ListUnitKind);

		// The arguments go straight through here; the calls above only store them so that
		// Update_Data, Update_UI and the Before/Next handlers can reuse them later.
		centerCtrl.SetData(a_nTapType, a_nSelectUnitKind);
	}

	public void Set_ListUnitKind(List<int> a_ListUnitKind)
	{
		// The list is rebuilt element by element, so later changes to the caller's list do not
		// reach m_ListUnitKind.
		m_ListUnitKind.Clear();

		for(int i=0; i<a_ListUnitKind.Count; i++)
		{
			m_ListUnitKind.Add(a_ListUnitKind[i]);
		}

		NDebug.Log("cnt : {0}", m_ListUnitKind.Count);
	}

	/// <summary>
	/// Redraws the panel for the kind already held in m_nSelectUnitKind, using the stored tab type.
	/// </summary>
	public void Update_UI()
	{
		Update_Data(m_nSelectUnitKind);
	}

	/// <summary>
	/// 데이타 갱신
	/// </summary>
	public void Update_Data(int a_nSelectUnitKind)
	{
		// 선택한 유닛 종류 기억
		Set_SelectedUnit(a_nSelectUnitKind);
		
		// Uses the stored tab type, so Set_TabType or Set_InitData must have run first; with the
		// initial E_TT_NONE the rune attribute stays ATB_MASTER alone.
		centerCtrl.SetData((int)m_eTabType, a_nSelectUnitKind);
	}

	#endregion

	public void Set_TabType(int a_nTapType)
	{
		// Any int is cast without a range check; values other than SOLDIER or BUILDING leave the
		// rune attribute at ATB_MASTER only.
		m_eTabType = (eTabType)a_nTapType;
	}

	public void Set_SelectedUnit(int a_nSelectUnitKind)
	{
		m_nSelectUnitKind = a_nSelectUnitKind;
	}

	private void Send_GS_PVP_REINFORCEMENT_SET_REQ(int _kind)
	{
		// At or above the PvP level cap for this kind, text 609 of the PvP table is shown as an
		// important system message and nothing is sent.
		int curr_level = NrTSingleton<MyInfoManager>.Instance.GetLevel(_kind);
		int max_level = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(_kind, BaseTable.NrUnitInfoType.PVP);
		if(curr_level >= max_level) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("PvP", 609), GameDef.eSYSTEM_MESSAGE_TYPE.IMPORTENT_MSG, 0L );
			return;
		}

		// Returns silently whenever PVP_ButtonManager.Is_AlreadyClick(6) reports true, so no
		// request goes out through this path then.
		if(NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(6)){
			return;
		}

		GS_PVP_REINFORCEMENT_SET_REQ req = new GS_PVP_REINFORCEMENT_SET_REQ();
		req.Kind = _kind;
		req.Type = (int)BaseTable.NrPvpUnitStatType.NrPvp_UNIT_BASIC_STAT;// 구조체 유니온의 어떤 값을 설정할 것인가,우선은 BASIC_STAT만 셋팅하고 추가되면 그에 맞게 프로토콜을 추가해야한다.
		req.MasterOrder = false;
		// This method does not redraw the panel; new level and experience show only after a later
		// Update_UI or Update_Data call.
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ, req);
	}

	/// <summary>
	/// Linear search for the selected kind; returns the first matching position, or -1 when the
	/// kind is not in the list, as with an empty list.
	/// </summary>
	public int Get_UnitIndex()
	{
		for(int i=0; i<m_ListUnitKind.Count; i++) {
			if(m_ListUnitKind[i] == m_nSelectUnitKind) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The position is compared with the slot centers recorded in the CenterCtrl constructor; the
	/// nearest slot's line is lit, or all lines are cleared when the position picks no slot.
	/// </summary>
	public void Set_DragPos(Vector3 a_Pos)
	{
		// 드래그 위치 설정
		centerCtrl.DragPos = a_Pos;

		// 드래그 룬 슬롯 인덱스 번호 가져오기
		int slot_num = centerCtrl.Get_DragRuneSlotNum();
		// -1 means no slot is picked (zero position or x outside the allowed range), so any
		// highlight is removed.
		if(slot_num < 0) {
			centerCtrl.Clear_RuneSlot_Line();
		} else {
			if(!centerCtrl.Is_ShowRuneSlot_Line(slot_num)) { // 이미 켜져 있는거는 무시해도 됨!
				// Only one line is lit at a time: all are cleared before the new slot's line is
				// shown.
				centerCtrl.Clear_RuneSlot_Line();
				centerCtrl.Show_RuneSlot_Line(slot_num, true);
			}			
		}
	}

	#region Event Function

	public void OnClickClose()
	{
		NDebug.Log("OnClickClose");
		Close();
	}

	public void OnClickBefore()
	{
		NDebug.Log("OnClickBefore");

		// With zero or one kinds there is nothing to step to.
		if (m_ListUnitKind.Count <= 1)
			return;

		// If the selected unit is not in the list the index is -1, and the step below wraps it to
		// the last unit.
		int nIndex = Get_UnitIndex();

		// Wraps backwards. Example: kinds [10, 20, 30] with 10 selected gives index 0, so 30 is
		// shown next; with 20 selected, index 1 steps to 10.
		bool bCheck = nIndex <= 0 ? true : false;

		if (bCheck)
		{
			nIndex = m_ListUnitKind.Count-1;
		}
		else
		{
			nIndex = nIndex - 1;
		}

		// Update_Data stores the new kind and redraws, so the next click steps on from it.
		Update_Data(m_ListUnitKind[nIndex]);
	}

	public void OnClickNext()
	{
		NDebug.Log("OnClickNext");
		if (m_ListUnitKind.Count <= 1)
			return;

		int nIndex = Get_UnitIndex();

		// Wraps forwards: with [10, 20, 30] and 30 selected, index 2 equals Count-1 and 10 is
		// shown; an index of -1 steps to 0, the first kind.
		bool bCheck = nIndex >= m_ListUnitKind.Count -1 ? true : false;

		if (bCheck)
		{
			nIndex = 0;
		}
		else
		{
			nIndex = nIndex + 1;
		}

		Update_Data(m_ListUnitKind[nIndex]);
	}

	private void OnClickExploitLevelUp()
	{
		NDebug.Log("OnClickExploitLevelUp");
		// Acts on the kind currently shown; the level cap and repeat-click checks are made in
		// Send_GS_PVP_REINFORCEMENT_SET_REQ.
		Send_GS_PVP_REINFORCEMENT_SET_REQ(m_nSelectUnitKind);
	}
	#endregion

	#region bind control class
	// class region
	public class CenterCtrl
	{
		/// <summary>
		/// DragPos.x must lie within [-0.4, 0.2] for Get_DragRuneSlotNum to pick a slot; outside
		/// that range a drop selects nothing.
		/// </summary>
		const float MAX_DRAG_FOS	= 0.2f;
		const float MIN_DRAG_FOS	= -0.4f;

		/// <summary>
		/// Set from outside through the dialog's Set_DragPos and reset to Vector3.zero by
		/// OnPressRune; zero means no drag position has arrived yet.
		/// </summary>
		public Vector3		DragPos;

		public GameObject	Obj;

		// next-before
		public UIButtonEx	Btn_Next;			// 다음 유닛
		public UIButtonEx	Btn_Before;			// 이전 유닛

		// UnitInfo
		public UISprite		Sprite_Port;		// 유닛 초상화
		public UILabel		Label_Explain;		// 유닛 설명

		public UILabel		Label_Name;			// 유닛 이름
		public UILabel		Label_Level;		// 레벨
		public GameObject	ObjMaxLevel;		// 최대레벨

		public UILabel		Label_Exp;			// 경험치
		public UISlider		Slider_Exp;			// 경험치 slider

		// skill
		public UIButtonEx	Btn_Castle;			// 성채 스킬
		public UIButtonEx	Btn_Strategy;		// 책략 스킬

		public UIToggle		Toggle_Castle;		// 성채 스킬
		public UIToggle		Toggle_Strategy;	// 책략 스킬

		public UIScrollView	ScrollView_Stat;

		public UIGrid		DragGrid;
		
		//스텟
		public List<UnitStat>	List_UnitStat = new List<UnitStat>();

		public Transform	Trans_NoneSkill;	// skill 없음
		public Transform	Trans_Skill;		// skill

		public UISprite		Sprite_SkillIcon;	// sprite_pic	
		public UILabel		Label_SkillName;	// label_name
		public UILabel		Label_SkillInfo;	// label_info

		// 경험치,배치, 랭크달성
		public UIButtonEx	Btn_LevelUpExploit;	// 경험치

		public UILabel		Label_LevelUpExploit;	// Exploit 수치
		public UILabel		Label_LevelUp;			// level up
		public UILabel		Label_XpUp;				// xp up

		// 룬 배치 버튼
		public UIButtonEx	Btn_RuneEquip;

		// 출진
		public UIButtonEx	Btn_Enter;
		public UILabel		Label_Enter_Entry;		// entry
		public UILabel		Label_Enter_Change;		// change
		public GameObject	ObjBtnMaxLevel;			// 출진버튼 maxlevel 일때

		// end region




		// 현재 선택된 유닛 정보
		private int select_unit_kind;
		/// <summary>
		/// Rune attribute flags for the shown unit, set by SetData: ATB_MASTER, plus ATB_ATTACK for
		/// the building tab or ATB_DEFENCE for the soldier tab. It selects both the equipped-rune
		/// dictionary and which inventory runes are offered.
		/// </summary>
		private GameDef.eRUNEATB		select_rune_atb = GameDef.eRUNEATB.ATB_MASTER;

		// 선택된 룬 슬롯 정보
		private int						select_slot_num = -1;		// GS_RUNE_SET_REQ 에 넘겨주는 번호 체계 - 유닛 배치 변형(1~3), 유닛 정보(100)
		/// <summary>
		/// Rune currently equipped in select_slot_num, or null; send_gs_rune_set_req adds an
		/// unequip entry for it when it is set.
		/// </summary>
		private Simulator.RUNE_INFO 	select_slot_rune = null;

		// 선택된 인벤토리 룬 정보
		private Simulator.RUNE_INFO 	select_inventory_rune = null;


		// 룬 선택 슬롯에 드래그를 위해서
		private Vector3[]				Vec_RuneSlotCenterPos = new Vector3[6];

		/// <summary>
		/// The rune-slot arrays are filled in the constructor from the first six children of
		/// EquipRunes_Grid, so index i here is the slot's position in that grid.
		/// </summary>
		private GameObject[]			gameobj_rune_slot_ui = new GameObject[6];
		/// <summary>
		/// Highlight line per slot: Show_RuneSlot_Line sets alpha 1 or 0, and Is_ShowRuneSlot_Line
		/// reads the alpha back.
		/// </summary>
		public UISprite[]				Sprite_line = new UISprite[6];

		private GameObject				gameobj_selected_rune_info	= null;
		private GameObject				gameobj_runes_inventory		= null;

		private GameObject				gameobj_recommend_rune		= null;

		/// <summary>
		/// While active, the next slot click equips the selected inventory rune instead of showing
		/// slot info; onclick_change_rune turns it on and OnClickRuneSlot turns it off.
		/// </summary>
		private GameObject				gameobj_select_arrow 		= null;
		private GameObject				gameobj_norune				= null;

		private UISprite				sprite_select_rune			= null;
		private UISprite				sprite_select_rune_atb		= null;

		private UILabel					label_select_rune_name		= null;
		private UILabel					label_select_rune_atb		= null;
		private UILabel					label_select_rune_roma_grade= null;
		private UILabel					label_select_rune_grade		= null;

		private UIGrid					grid_runes_stats			= null;

		private UIScrollView			Scroll_runes_inventory		= null;
		private UIGrid					grid_runes_inventory		= null;

		private UIButtonEx				btn_change_rune				= null;
		private UIButtonEx				btn_unequip_rune			= null;


		/// <summary>
		/// Finds every widget by child name under Center and wires the internal rune handlers;
		/// Btn_Next, Btn_Before and Btn_LevelUpExploit are wired by the outer form instead.
		/// </summary>
		public CenterCtrl(GameObject uiObject)
		{
			Transform Trans_Center = NkUtil.GetChildNoRecursive(uiObject.transform, "Center");
			Obj = Trans_Center.gameObject;

			// next-before
			BindControl(Trans_Center, ref Btn_Next, "Btn_Next");
			BindControl(Trans_Center, ref Btn_Before, "Btn_Before");

			// 초상화, 설명
			Transform Trans_General = NkUtil.GetChildNoRecursive(Trans_Center, "SelectedGeneral");
			BindControl(Trans_General, ref Sprite_Port, "Sprite_Port");
			BindControl(Trans_General, ref Label_Explain, "Label_Explain");

			// 유닛 상세
			Transform Trans_Detail = NkUtil.GetChildNoRecursive(Trans_Center, "SelectedUnitDetail");
			BindControl(Trans_Detail, ref Label_Name, "Label_Name");
			BindControl(Trans_Detail, ref Label_Level, "Label_Lv");
			ObjMaxLevel = NkUtil.GetChild(Trans_Detail, "MaxLevel").gameObject;
			BindControl(Trans_Detail, ref Label_Exp, "Label_Exp");
			BindControl(Trans_Detail, ref Slider_Exp, "Sprite_Bar");

			// skill
			Transform Trans_Castle = NkUtil.GetChild(Trans_Detail, "Label_CastleTitle");
			BindControl(Trans_Castle, ref Btn_Castle, "Sprite_bg");
			// The same Sprite_bg object supplies both the button and the toggle component.
			BindControl(Trans_Castle, ref Toggle_Castle, "Sprite_bg");

			Transform Trans_Strategy = NkUtil.GetChild(Trans_Detail, "Label_StrategyTitle");
			BindControl(Trans_Strategy, ref Btn_Strategy, "Sprite_bg");
			BindControl(Trans_Strategy, ref Toggle_Strategy, "Sprite_bg");

			BindControl(Trans_Detail, ref ScrollView_Stat, "Dragpanel");
			BindControl(Trans_Detail, ref DragGrid, "StatGrid");

			// 스텟 원본
			Transform Trans_UnitStats = NkUtil.GetChild(Trans_Detail, "UnitStats");
			// The single stat row in the prefab becomes the template at index 0, which
			// SetStatOption clones for further rows; its HP text stays until row 0 is written or
			// RepositionGrid hides it.
			UnitStat first_stat = new UnitStat(Trans_UnitStats.gameObject);
			first_stat.SetData("HP", "1000");
			List_UnitStat.Add(first_stat);

			Trans_NoneSkill = NkUtil.GetChildNoRecursive(Trans_Detail, "none_Skill");
			Trans_Skill = NkUtil.GetChildNoRecursive(Trans_Detail, "Skill");
			BindControl(Trans_Skill, ref Sprite_SkillIcon, "Sprite_Icon");
			BindControl(Trans_Skill, ref Label_SkillName, "Label_SkillName");
			BindControl(Trans_Skill, ref Label_SkillInfo, "Label_SkillInfo");

			// 경험치 버튼
			Transform Trans_LevelUp = NkUtil.GetChildNoRecursive(Trans_Center, "Button_LvupXpNumber");
			BindControl(Trans_LevelUp, ref Btn_LevelUpExploit, "Button_LvupXpNumber");
			BindControl(Trans_LevelUp, ref Label_LevelUpExploit, "Label_LvupXpNumber");
			BindControl(Trans_LevelUp, ref Label_LevelUp, "Label_Lvup");
			BindControl(Trans_LevelUp, ref Label_XpUp, "Label_Xpup");
			ObjBtnMaxLevel = NkUtil.GetChildNoRecursive(Trans_LevelUp, "MaxLevel").gameObject;

			// 룬 슬롯
			Transform Trans_RuneGrid = NkUtil.GetChildNoRecursive(Trans_Detail, "EquipRunes_Grid");
			Trans_RuneGrid.gameObject.SetActive(true);
			// Exactly six slots are read, so EquipRunes_Grid needs at least six children; their
			// world positions are captured once here and used for every later drag test.
			for(int i=0; i<6; i++) {
				gameobj_rune_slot_ui[i] = Trans_RuneGrid.GetChild(i).gameObject;
				Vec_RuneSlotCenterPos[i] = gameobj_rune_slot_ui[i].transform.position;
				BindControl(gameobj_rune_slot_ui[i].transform, ref Sprite_line[i], "SlicedSprite (NormalButton_WhiteLineBold)");

				UIButtonEx slot_button = gameobj_rune_slot_ui[i].gameObject.GetComponent<UIButtonEx>();
				// OnClickRuneSlot reads the slot number that update_rune_slot stores in each
				// button's data.
				BindEvent(slot_button, OnClickRuneSlot);
			}

			gameobj_select_arrow = NkUtil.GetChildNoRecursive(Trans_Detail, "Grid_SelectArrow").gameObject;

			// 선택된 룬 정보
			gameobj_selected_rune_info = NkUtil.GetChildNoRecursive(Trans_Center, "SelectedRunes").gameObject;
			UIButtonEx btn_rune_info_close = null;
			BindControl(gameobj_selected_rune_info.transform, ref btn_rune_info_close, "Button_RunesInfoClose");
			BindEvent(btn_rune_info_close, OnClickSelectRuneInfo);

			// 룬 인벤토리
			gameobj_runes_inventory = NkUtil.GetChildNoRecursive(Trans_Center, "Runes").gameObject;
			Transform Trans_RunesList = NkUtil.GetChildNoRecursive(gameobj_runes_inventory.transform, "RunesList");
			BindControl(Trans_RunesList, ref Scroll_runes_inventory, "DragPanel");
			BindControl(gameobj_runes_inventory.transform, ref grid_runes_inventory, "Grid_GeneralList");

			Transform Trans_Recommend = NkUtil.GetChild(gameobj_runes_inventory.transform, "Recommend");
			gameobj_recommend_rune = NkUtil.GetChildNoRecursive(Trans_Recommend, "RunesSelect_Drag").gameObject;
			gameobj_norune = NkUtil.GetChild(gameobj_runes_inventory.transform, "ifNoRune").gameObject;

			UIButtonEx btn_runes_close = null;
			BindControl(gameobj_runes_inventory.transform, ref btn_runes_close, "Button_runesClose");
			BindEvent(btn_runes_close, runes_close);

			BindControl(gameobj_runes_inventory.transform, ref btn_change_rune, "Btn_RunesChange");
			BindEvent(btn_change_rune, onclick_change_rune);

			BindControl(gameobj_runes_inventory.transform, ref btn_unequip_rune, "Btn_RunesUnequip");
			BindEvent(btn_unequip_rune, onclick_unequip_rune);

			// The inventory starts hidden; OnClickEquipRune shows it.
			gameobj_runes_inventory.SetActive(false);

			UIButtonEx btn_unequip_all = null;
			BindControl(gameobj_runes_inventory.transform, ref btn_unequip_all, "Btn_RunesUnequipAll");
			BindEvent(btn_unequip_all, onclick_all_unequip);

			UIButtonEx btn_equip_all = null;
			BindControl(gameobj_runes_inventory.transform, ref btn_equip_all, "Btn_RunesChangeAll");
			BindEvent(btn_equip_all, onclick_all_equip);

			// 선택된 룬 상세
			Transform Trans_RuneInfo = NkUtil.GetChild(gameobj_selected_rune_info.transform, "RunseInfo");
			BindControl(Trans_RuneInfo, ref sprite_select_rune, "Sprite_Runes");
			BindControl(Trans_RuneInfo, ref sprite_select_rune_atb, "Sprite_ATB");
			BindControl(Trans_RuneInfo, ref label_select_rune_name, "Label_RunesName");
			BindControl(Trans_RuneInfo, ref label_select_rune_atb, "Label_ATB");
			BindControl(Trans_RuneInfo, ref label_select_rune_roma_grade, "Label_Text");
			BindControl(Trans_RuneInfo, ref label_select_rune_grade, "Label_Grade");
			BindControl(gameobj_selected_rune_info.transform, ref grid_runes_stats, "Grid_RunesStats");

			// 하단 버튼
			Transform Trans_BtnGrid = NkUtil.GetChildNoRecursive(Trans_Center, "BtnGrid");
			BindControl(Trans_BtnGrid, ref Btn_RuneEquip, "Btn_RunesEquip");
			BindEvent(Btn_RuneEquip, OnClickEquipRune);

			Transform Trans_Enter = NkUtil.GetChildNoRecursive(Trans_BtnGrid, "Btn_Enter");
			BindControl(Trans_Enter, ref Btn_Enter, "Btn_Enter");
			BindControl(Trans_Enter, ref Label_Enter_Entry, "Label");
			BindControl(Trans_Enter, ref Label_Enter_Change, "Label2");
		}

		public void Initialize()
		{

		}

		public void Release()
		{
		}


		/// <summary>
		/// The MaxLevel markers in the detail area and on the level-up button follow the same flag.
		/// </summary>
		public void Active_MaxLevel(bool IsMaxLevel)
		{
			ObjMaxLevel.SetActive(IsMaxLevel);
			ObjBtnMaxLevel.SetActive(IsMaxLevel);
		}

		/// <summary>
		/// Order matters: the attribute must be set before update_rune_slot and
		/// update_runes_inventory read it, and the stat scroll view is reset only after UpdateData
		/// has filled the rows.
		/// </summary>
		public void SetData(int a_nTaptype, int a_nSelectedUnitkind)
		{
			select_unit_kind = a_nSelectedUnitkind;

			select_rune_atb = GameDef.eRUNEATB.ATB_MASTER;// 이 세가지가 유닛의 룬속성
			// Example: tab 2 (building) gives ATB_MASTER|ATB_ATTACK, tab 1 (soldier) gives
			// ATB_MASTER|ATB_DEFENCE, and any other value gives ATB_MASTER alone.
			if(a_nTaptype == (int)eTabType.E_TT_BUILDING) {
				select_rune_atb |= GameDef.eRUNEATB.ATB_ATTACK;
			} else if(a_nTaptype == (int)eTabType.E_TT_SOLDIER) {
				select_rune_atb |= GameDef.eRUNEATB.ATB_DEFENCE;
			}

			UpdateData(a_nTaptype, a_nSelectedUnitkind);
			update_rune_slot();
			update_runes_inventory();

			ScrollView_Stat.ResetPosition();
			DragGrid.Reposition();

		}


		/// <summary>
		/// The skill panel and the no-skill panel are always shown as opposites.
		/// </summary>
		void Active_Skill(bool a_bIsActive)
		{
			Trans_Skill.gameObject.SetActive(a_bIsActive);
			Trans_NoneSkill.gameObject.SetActive(!a_bIsActive);
		}


		/// <summary>
		/// Reads level and experience from MyInfoManager and the Total_Exp of this and the next
		/// level from TablePvPLevelUp, then fills the labels. A missing basic info, unit info,
		/// portrait atlas or skill record returns early, and every step after it is skipped, so
		/// earlier text stays on screen.
		/// </summary>
		public void UpdateData(int a_nTaptype, int a_nSelectedUnitkind)
		{
			int nLevel = NrTSingleton<MyInfoManager>.Instance.GetLevel(a_nSelectedUnitkind);
			long lExp = NrTSingleton<MyInfoManager>.Instance.GetExp(a_nSelectedUnitkind);

			NrPvPLevelUp currLevelUp = NrTSingleton<TablePvPLevelUp>.Instance.Get(nLevel);
			NrPvPLevelUp nextLevelUp = NrTSingleton<TablePvPLevelUp>.Instance.Get(nLevel+1);

			long CurrExp = currLevelUp.Total_Exp; 
			long NextExp = nextLevelUp.Total_Exp; 
			int max_level		= NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(a_nSelectedUnitkind, BaseTable.NrUnitInfoType.PVP);

			// max level 체크			
			bool IsMaxLevel = (nLevel >= max_level) ? true : false;

			// What remains from lExp to the next level's Total_Exp.
			long		lCurrExp = NextExp - lExp;
			
			// 경험치 회수 가능 or 랭크달성 가능
			bool bIsLevelUp = (lCurrExp > NrTSingleton<CUser>.Instance.Exploit) ? false : true;
			// If the player's Exploit covers the remaining amount, the button shows that cost and
			// the level-up label; otherwise it shows the whole Exploit and the XP-up label.
			// Example: NextExp 500, lExp 320 leaves 180; Exploit 200 shows 180 with level-up,
			// Exploit 100 shows 100 with XP-up.
			int nExploit = bIsLevelUp ? (int)lCurrExp : (int)NrTSingleton<CUser>.Instance.Exploit;


			BaseTable.NrPvpUnitBasicInfo UnitBasicInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(a_nSelectedUnitkind);

			if(UnitBasicInfo == null) {
				NDebug.Log("unit_basicinfo is null : {0}", a_nSelectedUnitkind);
				return;
			}

			BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(a_nSelectedUnitkind, nLevel, BaseTable.NrUnitInfoType.PVP);
			if(unit_info == null) {
				NDebug.Log("unitInfo is null - kind : {0}", a_nSelectedUnitkind);
				return;
			}


			// 초상화
			string atlasname = string.Format("ArtResources/UI/{0}",UnitBasicInfo.m_strFullImage);

			// The portrait prefab path is ArtResources/UI/ plus m_strFullImage; the sprite name is
			// the last path part of that same string.
			GameObject obj = TsLoaderManager.Instance.Load_Object(atlasname.ToString(), TsLoadRequest.LoadType.None);
			if(null == obj){
				NDebug.Log(string.Format("해당 유닛의 아틀라스가 없습니다. kind:{0} atlas:{1}", a_nSelectedUnitkind, atlasname));
				return;
			}

			UIAtlas _uiAtlas = obj.GetComponent<UIAtlas>();
			if(_uiAtlas != null) {
				Sprite_Port.atlas = _uiAtlas;

				atlasname = string.Format("{0}",Path.GetFileName(UnitBasicInfo.m_strFullImage));
				Sprite_Port.spriteName = atlasname.ToString();
			}

		 
			string strName = NTextManager.Instance.GetText(UnitBasicInfo.m_strNameType, UnitBasicInfo.m_i32NameIdx);

			Label_Name.text = strName;
			Label_Level.text = NrTSingleton<MyInfoManager>.Instance.GetLevelText(nLevel);
			Label_LevelUpExploit.text = nExploit.ToString();

			// 레벨업 버튼
			Active_IsLevelUp(bIsLevelUp);

			Active_MaxLevel(IsMaxLevel);

			string ExPlain = NTextManager.Instance.GetText("pvp", UnitBasicInfo.m_strText_Explain, string.Empty);
			Label_Explain.text = ExPlain;
		
			// 경험치
			float fCurrSlider = lExp - CurrExp;
			// The bar shows progress within the current level: with level totals 300 and 500 and
			// lExp 320, the label reads 20/200 and the slider 0.1.
			float fMaxSlider = NextExp - CurrExp;

			float fExpValue = fCurrSlider / fMaxSlider;
			Label_Exp.text = string.Format("{0}/{1}", fCurrSlider, fMaxSlider);
			Slider_Exp.value = fExpValue;

			// 스킬 여부
			bool bIsSkill = (unit_info.GeneralSkill1 > 0) ? true : false;
			
			// 스킬 유무, 성채
			Active_Skill(bIsSkill);
			// Only GeneralSkill1 is shown; a missing magic record returns before the stat rows are
			// rebuilt.
			if(bIsSkill)
			{
				BaseTable.NrMagicInfo magic_info = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(
					unit_info.GeneralSkill1, GameDef.eBattleType.BT_TEAM
				);

				if(null == magic_info) {
					NDebug.LogError("magicInfo is null : {0}", unit_info.GeneralSkill1);
					return;
				}

				Sprite_SkillIcon.spriteName		= magic_info.MAGIC_IMAGE;
				Label_SkillName.text			= NTextManager.Instance.GetText(magic_info.NAME_LANG_TYPE, magic_info.NAME_LANG_IDX);
				Label_SkillInfo.text			= NTextManager.Instance.GetText(magic_info.EXPLAIN_LANG_TYPE, magic_info.EXPLAIN_LANG_IDX);

			}
			
			int nShowStatCnt = 0;
			string strTitle = string.Empty;
			string strExplain = string.Empty;

			//병사 타입에 따른 Stat_Type
			BaseTable.NrPvpUnitDetailInfo UnitDetailInfo = NrTSingleton<BaseTable.TablePvpUnitDetail>.Instance.Get(UnitBasicInfo.m_i32StatTypeKind);
			// Up to ten stat types come from the detail row chosen by the unit's
			// m_i32StatTypeKind; zero entries are skipped and rows are filled densely from 0, so
			// gaps in the table leave no gaps on screen.
			if (UnitDetailInfo != null)
			{
				for(int i=0;i<10 ;i++)
				{
					if(UnitDetailInfo.m_anStatType[i] == 0) continue;

					strTitle = NrTSingleton<MyInfoManager>.Instance.Get_Stat_Title(UnitDetailInfo.m_anStatType[i]);
					strExplain = NrTSingleton<MyInfoManager>.Instance.Get_Stat_Value(UnitDetailInfo.m_anStatType[i], UnitBasicInfo.m_i32Type, a_nSelectedUnitkind, nLevel, BaseTable.NrUnitInfoType.PVP);
					SetStatOption(nShowStatCnt++, strTitle, strExplain);
				}
			}


			// Hides every row after the ones just filled; when UnitDetailInfo is null, this hides
			// all rows.
			RepositionGrid(nShowStatCnt);
		}

		/// <summary>
		/// Fills the param placeholder of interface text 2812 with the level; UpdateData uses
		/// MyInfoManager.GetLevelText instead.
		/// </summary>
		public string GetLevelText(int level)
		{
			string strText = NTextManager.Instance.GetText("interface", 2812); // LV.<param>
			string strLevel = String.Empty;
			
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strLevel,
				strText, "param", level);
			
			return strLevel;
		}


		// 유닛 정보 셋팅
		public void SetStatOption(int slot, string title, string explain)
		{
			// Negative slots are ignored.
			if( slot < 0 )
				return;

			// UpdateData requests rows in order 0, 1, 2, so a missing row is the next one: when
			// slot equals Count, one copy of row 0 is appended with empty text and then filled
			// below.
			if(slot >= List_UnitStat.Count) {
				for(int i=List_UnitStat.Count,index =slot ; index <= i ; ++index) {
					UnitStat add = List_UnitStat[0].Copy();
					add.SetData(string.Empty, string.Empty);
					List_UnitStat.Add(add);
				}
			}

			List_UnitStat[slot].SetData(title, explain);
			List_UnitStat[slot].SetActive(true);

		}

		/// <summary>
		/// 리포지션
		/// </summary>
		public void RepositionGrid(int showCnt)
		{
			// Rows are hidden, not destroyed, so SetStatOption reuses them for the next unit.
			for(int i=showCnt; i<List_UnitStat.Count; i++) {
				List_UnitStat[i].SetActive(false);
			}
			
			DragGrid.Reposition();

			DragGrid.Reposition();
		}

		/// <summary>
		/// Exactly one of the level-up and XP-up labels is shown.
		/// </summary>
		void Active_IsLevelUp(bool a_bIsValue)
		{
			Label_LevelUp.gameObject.SetActive(a_bIsValue);
			Label_XpUp.gameObject.SetActive(!a_bIsValue);
		}

		/// <summary>
		/// Maps a grid index 0 to 5 to the slot number sent to the server: the defence or attack
		/// base from MyInfoManager plus the index. Defence is tested first; with ATB_MASTER alone
		/// every index gives -1.
		/// </summary>
		private int get_slot_num(int index) {
			int slot_num = -1;
			if((select_rune_atb & GameDef.eRUNEATB.ATB_DEFENCE) != 0) {
				slot_num = (int)NrTSingleton<MyInfoManager>.Instance.UNIT_SLOT_NUM_TYPE.UNIT_SLOT_DEFENSE + index;
			} else if((select_rune_atb & GameDef.eRUNEATB.ATB_ATTACK) != 0) {
				slot_num = (int)NrTSingleton<MyInfoManager>.Instance.UNIT_SLOT_NUM_TYPE.UNIT_SLOT_ATTACK + index;
			}
			return slot_num;
		}

		/// <summary>
		/// Clears the slot selection and redraws all six slots from the equipped-rune dictionary
		/// for select_unit_kind and select_rune_atb, keyed by server slot number.
		/// </summary>
		public void update_rune_slot() {
			select_slot_num = -1;
			select_slot_rune = null;
			gameobj_selected_rune_info.SetActive(false);

			// 장착중인 룬 리스트
			Dictionary<int, Simulator.RUNE_INFO> rune_equiped_list = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(select_unit_kind, select_rune_atb);

			for(int i=0; i<6; ++i) {
				Transform translot = gameobj_rune_slot_ui[i].transform;

				UISprite	sprite_port = null;
				BindControl(translot, ref sprite_port, "Sprite_port");
				UISprite	sprite_atb = null;
				BindControl(translot, ref sprite_atb, "Sprite_ATB");
				UIButtonEx	onclick = gameobj_rune_slot_ui[i].gameObject.GetComponent<UIButtonEx>();
				// Each slot button carries its server slot number, which OnClickRuneSlot reads
				// back.
				onclick.data = get_slot_num(i);

				UILabel 	label = null;
				BindControl(translot, ref label, "Label_Text");

				UIToggle	toggle_rune_slot = gameobj_rune_slot_ui[i].gameObject.GetComponent<UIToggle>();

				UISprite	sprite_select_line = null;
				BindControl(translot, ref sprite_select_line, "SlicedSprite (NormalButton_WhiteLineBold)");
				// Selection lines are hidden on every redraw.
				sprite_select_line.alpha = 0.0f;

				int slot_num = get_slot_num(i);

				if(rune_equiped_list.ContainsKey(slot_num)) { // 착용중인 룬이 있을 때
					// 착용중인 룬 
					sprite_port.gameObject.SetActive(true);

					Simulator.RUNE_INFO rune = rune_equiped_list[slot_num];

					// The icon comes from the item table, the attribute sprite from the rune
					// detail table, and the grade label from the compose row for the rune's detail
					// grade.
					BaseTable.NrItemBasicInfo item_basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(rune.kind, rune.level);
					sprite_port.spriteName = item_basic_info.icon_sprite;
					sprite_atb.spriteName =	NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(rune.kind, rune.level);

					string strFomat			= NTextManager.Instance.GetText("Interface", 2872);
					string strText			= string.Empty;

					BaseTable.NrRuneDetailInfo itemInfo = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune.kind, rune.level);
					BaseTable.NrRuneComposeInfo compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(itemInfo.grade);
					label.text				= NTextManager.Instance.GetText("item", compose_info.grade_text_key);

				} else {
					label.text = string.Empty;
					// 착용중이지 않은 경우
					sprite_port.gameObject.SetActive(false);
					toggle_rune_slot.enabled = false;
				}
			}

			// The unequip button stays hidden until a filled slot is clicked.
			SetButtonDisable(btn_unequip_rune, false);
		}

		/// <summary>
		/// Shows the detail box for one rune, or hides it when given null. A missing table row is
		/// logged and returns with the box already shown, so it keeps its previous contents.
		/// </summary>
		private void UpdateSelectRuneInfo(Simulator.RUNE_INFO sel_rune) {
			// 해제
			if(null == sel_rune ) {
				gameobj_selected_rune_info.SetActive(false);
				return;
			}

			// 룬 정보 표시
			gameobj_selected_rune_info.SetActive(true);

			BaseTable.NrItemBasicInfo basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(sel_rune.kind, sel_rune.level);
			if(basic_info == null) {
				Debug.LogError("rune_basic_info is null! kind : " + sel_rune.kind + " level : " + sel_rune.level);
				return;
			}
			BaseTable.NrRuneDetailInfo detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(sel_rune.kind, sel_rune.level);
			if(detail_info == null) {
				Debug.LogError("rune_detail_info is null! kind : " + sel_rune.kind + " level : " + sel_rune.level);
				return;
			}

			sprite_select_rune.spriteName		= basic_info.icon_sprite;
			sprite_select_rune_atb.spriteName	= NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(sel_rune.kind, sel_rune.level);

			label_select_rune_name.text			= NTextManager.Instance.GetText(basic_info.text_type_name, basic_info.text_key_name);

			string strFomat						= NTextManager.Instance.GetText("Interface", 2871); // ★x<param>
			string strText						= string.Empty;

			NrTSingleton<CTextParser>.Instance.ReplaceParam(
				ref strText,
				strFomat,
				"param",	detail_info.grade);
			label_select_rune_grade.text		= strText;

			BaseTable.NrRuneComposeInfo compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(detail_info.grade);
			label_select_rune_roma_grade.text	= NTextManager.Instance.GetText("item", compose_info.grade_text_key);

			string strAtb = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetTextATB(sel_rune.kind, sel_rune.level);
			label_select_rune_atb.text			= strAtb;

			// The RunesStats prefab is loaded but not instantiated; copies are added below only as
			// needed.
			UnityEngine.Object o = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/RunesStats", "UI Root (2D)", TsLoadRequest.LoadType.None);
			GameObject obj_prefab = o as GameObject;

			int stat_cnt = 0;
			for(int i = 0; i < 5; ++i) {
				// Empty or non-positive parameter values are not counted, nor shown below.
				if(detail_info.param_value[i] == string.Empty || float.Parse(detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture) <= 0f) {
					continue;
				} else {
					++stat_cnt;
				}
			}

			// Existing rows are reused: with three rows present and five positive stats, two more
			// are added; with fewer stats the extra rows are hidden after filling.
			int prefab_cnt = grid_runes_stats.gameObject.transform.childCount;
			// 프리팹 생성
			for(int i = prefab_cnt; i < stat_cnt; ++i) {
				NGUITools.AddChild(grid_runes_stats.gameObject, obj_prefab);
			}

			int row = 0;
			for(int i = 0; i < 5; ++i) {
				// row advances only for shown stats, so filled rows stay contiguous and in the
				// same order as the counting loop.
				if(detail_info.param_value[i] == string.Empty || float.Parse(detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture) <= 0f) continue;
				Transform tf_stat = grid_runes_stats.gameObject.transform.GetChild(row++);
				tf_stat.gameObject.SetActive(true);

				string name = detail_info.param_type_str[i];
				float val		= float.Parse(detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture);
				UILabel label_stat_name = null;
				BindControl(tf_stat, ref label_stat_name, "Label_Type");
				label_stat_name.text = NrTSingleton<BaseTable.TableRuneOptionInfo>.Instance.Text_Option(name);

				UILabel label_stat_value = null;
				BindControl(tf_stat, ref label_stat_value, "Label_Value");
				label_stat_value.text = val.ToString();
			}
			for(int i=stat_cnt; i<grid_runes_stats.gameObject.transform.childCount; ++i) {
				grid_runes_stats.gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
			grid_runes_stats.Reposition();
		}

		/// <summary>
		/// Handles a click on any of the six slots; change mode decides between equipping the
		/// selected inventory rune here and only showing what the slot holds.
		/// </summary>
		private void OnClickRuneSlot() {
			select_slot_num = (int)(UIButtonEx.current as UIButtonEx).data;
			
			Dictionary<int, Simulator.RUNE_INFO> rune_equiped_list = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(select_unit_kind, select_rune_atb);

			// 슬롯에서 룬 확인
			select_slot_rune = get_unit_slot_rune(select_slot_num);

			SetButtonDisable(btn_change_rune, false);

			// 해제 버튼 활성화 여부
			bool activecheck = false;
			// Unequip is offered only for a filled slot while change mode is off.
			if(rune_equiped_list.ContainsKey(select_slot_num) && !gameobj_select_arrow.activeInHierarchy) {
				activecheck = true;
			}
			SetButtonDisable(btn_unequip_rune, activecheck);


			// 교체 누른 상태에서 슬롯을 클릭한 경우:
			// 룬 착용 GS_RUNE_SET_REQ 전달
			if(gameobj_select_arrow.activeInHierarchy) {
				send_gs_rune_set_req(select_slot_num);
			} else {
				UpdateSelectRuneInfo(select_slot_rune);
			}

			// Change mode ends after one slot click either way.
			gameobj_select_arrow.SetActive(false);
		}

		/// <summary>
		/// update_rune_slot runs last, so it also clears the slot selection left by
		/// update_runes_inventory and hides the unequip button.
		/// </summary>
		private void OnClickEquipRune() {
			// 인벤토리 창 표시
			gameobj_runes_inventory.SetActive(true);
			update_runes_inventory();
			update_rune_slot();
		}

		private void onclick_all_unequip() {
			// The inventory must have room for every rune now on the unit before all are removed;
			// the check for zero equipped runes comes after it.
			if(NrTSingleton<Inventory>.Instance.isFullRuneInventory(NrTSingleton<MyInfoManager>.Instance.GetRuneCount(select_unit_kind, select_rune_atb))) {
				// 인벤토리가 가득찼음
				GlobalFunc.SetSystemMessage(
					(int)BaseTable.ItemBasicInfo.NrItemSystemType.MESSAGE__INVENTORY_IS_FULL,
					string.Empty, string.Empty);
				return;
			}

			if(0 >= NrTSingleton<MyInfoManager>.Instance.GetRuneCount(select_unit_kind, select_rune_atb)) { // 착용중인 룬이 없을 때
				return;
			}

			GS_RUNE_SET_ALL_REQ req_all_unequip = new GS_RUNE_SET_ALL_REQ();
			req_all_unequip.unit_kind = select_unit_kind;
			req_all_unequip.set_unit_state = 0; // 해제 true 선택
			req_all_unequip.atb = (ushort)select_rune_atb;
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_ALL_REQ, req_all_unequip);
		}

		private void onclick_all_equip() {

			// With six or more runes equipped there is nothing to add, so no request is sent.
			if(NrTSingleton<MyInfoManager>.Instance.GetRuneCount(select_unit_kind, select_rune_atb) >= 6) { // 착용중인 룬이 꽉차있을 때
				return;
			}

			GS_RUNE_SET_ALL_REQ req_all_set = new GS_RUNE_SET_ALL_REQ();
			req_all_set.unit_kind = select_unit_kind;
			req_all_set.set_unit_state = 1; // 착용 true 선택
			req_all_set.atb = (ushort)select_rune_atb;
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_ALL_REQ, req_all_set);
		}

		/// <summary>
		/// Closing the detail box also drops the inventory selection and rebuilds the inventory
		/// list.
		/// </summary>
		private void OnClickSelectRuneInfo() {
			gameobj_selected_rune_info.SetActive(false);

			select_inventory_rune = null;
			update_runes_inventory();
		}

		/// <summary>
		/// Rebuilds the inventory for runes whose attribute matches select_rune_atb, sorted by
		/// descending grade. The highest-graded match is taken out and shown in the separate
		/// recommend cell; the rest fill the grid in order.
		/// </summary>
		public void update_runes_inventory() {
			select_slot_num = -1;
			select_inventory_rune = null;
			
			UnityEngine.Object o = UIFormManager.Instance.__uiForm_Load_Non_Instantiate("Interface/RunesSelect_Drag", "UI Root (2D)", TsLoadRequest.LoadType.None);
			GameObject obj_prefab = o as GameObject;


			int prefab_cnt = grid_runes_inventory.gameObject.transform.childCount;
			// The grid is grown to the total rune count, not the filtered count, so it has at
			// least as many children as there are runes in the inventory.
			int total_cnt = NrTSingleton<Inventory>.Instance.GetRuneCount();
			// 프리팹 생성
			for(int i=prefab_cnt; i<total_cnt; ++i) {
				NGUITools.AddChild(grid_runes_inventory.gameObject, obj_prefab);
			}
			// 룬 가져오기
			List<Simulator.RUNE_INFO> list_rune_filter = new List<Simulator.RUNE_INFO>();
			foreach(Simulator.RUNE_INFO rune in NrTSingleton<Inventory>.Instance.Runes.Values) {
				bool active = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.CompareATB(rune.kind, rune.level, select_rune_atb);
				
				if(active) {
					list_rune_filter.Add(rune);
				}
			}
			
			gameobj_norune.SetActive(list_rune_filter.Count == 0);
			
			// 등급별로 정렬, 추천 장비 찾기
			list_rune_filter.Sort(sort_rune_grade);
			
			Simulator.RUNE_INFO recommended_inventory_rune = null;
			for(int i = 0; i < list_rune_filter.Count; ++i) {
				Simulator.RUNE_INFO rune = list_rune_filter[i];
				bool check_selectable = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.CompareATB(rune.kind, rune.level, select_rune_atb);
				// 추천 장비인가?
				// 값 비교
				if(check_selectable && recommended_inventory_rune == null) {
					recommended_inventory_rune = rune;
				}
			}
			// With no matches recommended_inventory_rune stays null and Remove finds nothing to
			// take out.
			list_rune_filter.Remove(recommended_inventory_rune);
			
			// 룬 데이터를 할당
			for(int i=0; i<list_rune_filter.Count; ++i) {
				Transform transchild = grid_runes_inventory.gameObject.transform.GetChild(i);
				
				Simulator.RUNE_INFO rune = list_rune_filter[i];
				update_rune_info_inventory(transchild, rune);
				
				// 추천 장비인가?
				// 값 비교
				bool check_selectable = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.CompareATB(rune.kind, rune.level, select_rune_atb);
				if(check_selectable && recommended_inventory_rune == null) {
					recommended_inventory_rune = rune;
				}
			}
			
			// 선택 안 된 것 초기화
			for(int i=list_rune_filter.Count; i<grid_runes_inventory.gameObject.transform.childCount; ++i) {
				grid_runes_inventory.gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
			
			Scroll_runes_inventory.ResetPosition();
			grid_runes_inventory.Reposition();
			
			// A null recommendation hides the recommend cell.
			update_rune_info_inventory(gameobj_recommend_rune.transform, recommended_inventory_rune);

			SetButtonDisable(btn_change_rune, false);
		}

		/// <summary>
		/// Fills one inventory cell, or the recommend cell, with a rune's icon, attribute, grade
		/// and name. It stores the rune as the button's data for onclick_select_inventory_rune and
		/// attaches drag data; null hides the cell.
		/// </summary>
		private void update_rune_info_inventory(Transform transchild, Simulator.RUNE_INFO rune) {
			if (null == rune)
			{
				transchild.gameObject.SetActive(false);
				return;	
			}
				

			int kind = rune.kind;
			int level = rune.level;

			// 룬 인벤토리 가져오기
			BaseTable.NrItemBasicInfo basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(kind, level);
			if(basic_info == null) {
				Debug.LogError("rune_basic_info is null! kind : " + kind + " level : " + level);
				return;
			}
			BaseTable.NrRuneDetailInfo detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(kind, level);
			if(detail_info == null) {
				Debug.LogError("rune_detail_info is null! kind : " + kind + " level : " + level);
				return;
			}
			
			transchild.gameObject.SetActive(true);
			UISprite	port_rune = null;
			BindControl(transchild, ref port_rune, "Sprite_Runes");
			port_rune.spriteName = basic_info.icon_sprite;

			UISprite	port_atb = null;
			BindControl(transchild, ref port_atb, "Sprite_ATB");
			port_atb.spriteName =	NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(kind, level);

			BaseTable.NrRuneComposeInfo compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(detail_info.grade);
			UILabel	roma_grade = null;
			BindControl(transchild, ref roma_grade, "Label_Text");
			roma_grade.text = NTextManager.Instance.GetText("item", compose_info.grade_text_key);
			
			UILabel	runename = null;
			string runetype = basic_info.text_type_name;
			string	rune_name = basic_info.text_key_name;
			BindControl(transchild, ref runename, "Label_RunesName");
			runename.text = NTextManager.Instance.GetText(runetype, rune_name);
			
			string strFomat = NTextManager.Instance.GetText("Interface", 2871); // ★x<param>
			string strText = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(
				ref strText, strFomat,
				"param",	detail_info.grade);
			
			UILabel	label_grade = null;
			BindControl(transchild, ref label_grade, "Label_Grade");
			label_grade.text = strText;
			
			string selTxt				= NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetTextATB(kind,level);
			
			UILabel	label_atb = null;
			BindControl(transchild, ref label_atb, "Label_ATB");
			label_atb.text = selTxt;
			
			UIButtonEx	select_on_rune = transchild.gameObject.GetComponent<UIButtonEx>();
			EventDelegate.Add(select_on_rune.onClick, onclick_select_inventory_rune);
			select_on_rune.data				= rune;
			
			UISprite	sprite_select_line = null;
			BindControl(transchild, ref sprite_select_line, "Sprite_SelectedLine");
			sprite_select_line.alpha = 0.0f;

			// 드래그 설정
			Transform Trans_DragObj = transchild.FindChild("Sprite_frame");
			tDragObject Obj_Data = new tDragObject();
			Obj_Data.InitPos = Trans_DragObj.position;
			Obj_Data.RuneData = rune;

			AddEventTrigger(Trans_DragObj, Obj_Data);
		}

		#region 드래그 지원 함수
		/// <summary>
		/// Reuses the object's UIEventTrigger if one exists, so a refresh replaces its data instead
		/// of adding another component.
		/// </summary>
		public void AddEventTrigger (Transform Trans_Root, System.Object data)
		{
			UIEventTrigger trigger		= Trans_Root.gameObject.GetComponent<UIEventTrigger>();
			
			if(trigger == null)
			{
				trigger					= Trans_Root.gameObject.AddComponent<UIEventTrigger>();
			}

			trigger.Set_Data(data);

			EventDelegate.Add(trigger.onPress,		OnPressRune);
			EventDelegate.Add(trigger.onRelease,	OnReleaseRune);
		}
		
		// 드래그 시작
		public void OnPressRune()
		{
			NDebug.LogError("OnPressRune");

			// The data is the tDragObject stored by AddEventTrigger; its rune becomes
			// select_inventory_rune, which send_gs_rune_set_req equips on release.
			tDragObject obj = (tDragObject)UIEventTrigger.current.Get_Data();

			// 선택된 룬 저장
			select_inventory_rune = obj.RuneData;

			int kind			= select_inventory_rune.kind;
			int level			= select_inventory_rune.level;
			
			// 룬 데이터
			BaseTable.NrItemBasicInfo basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(kind, level);
			if(basic_info == null) {
				Debug.LogError("rune_basic_info is null! kind : " + kind + " level : " + level);
				return;
			}
			
			RuneDrag rd = UIFormManager.Instance.GetUIForm<RuneDrag>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if( rd != null ) {
				// 상위의 스크롤뷰를 비활성화시켜 드래그가 자유롭게 함
				Scroll_runes_inventory.enabled = false;

				// Clearing DragPos makes Get_DragRuneSlotNum return -1 until a new position
				// arrives, so a position left from an earlier drag cannot pick a slot.
				DragPos = Vector3.zero;

				rd.Set_Position(obj.InitPos);

				// 정보
				BaseTable.NrRuneDetailInfo detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(kind, level);
				BaseTable.NrRuneComposeInfo	compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(detail_info.grade);

				rd.Set_SpriteName(basic_info.icon_sprite,
					NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(kind, level),
					NTextManager.Instance.GetText("item", compose_info.grade_text_key));

				rd.Open();
			}			
		}
		
		// 드래그 끝
		public void OnReleaseRune()
		{
			// 인벤토리 스크롤가능하게 설정
			Scroll_runes_inventory.enabled = true;

			// 드래그 룬 닫기
			RuneDrag rd = UIFormManager.Instance.FindUIForm<RuneDrag>(RuneDrag.UI_NAME);
			if(rd != null && rd.Visible) {
				rd.Close();
			}

			// 룬 슬롯 라인 체크 OFF
			Clear_RuneSlot_Line();

			// 선택된 룬 슬롯 인덱스 번호
			int index = Get_DragRuneSlotNum();

			// Releasing away from the slots yields -1, and nothing is sent.
			if(index < 0) {
				Debug.LogError("Error! SlotNum : " + index);
				return;
			}

			// Converts the grid index to the server slot number; -1 here means the unit has
			// neither the attack nor the defence attribute.
			select_slot_num = get_slot_num(index);

			if(select_slot_num < 0) {
				Debug.LogError("Error! selectSlotNum : " + select_slot_num);
				return;
			}

			// 슬롯에서 룬 확인
			select_slot_rune = get_unit_slot_rune(select_slot_num);

			// 룬 착용 GS_RUNE_SET_REQ 전달
			send_gs_rune_set_req(select_slot_num);

	
		}


		/// <summary>
		/// Negative indexes count as not shown.
		/// </summary>
		public bool Is_ShowRuneSlot_Line(int index)
		{
			if(index < 0) return false;

			return (Sprite_line[index].alpha > 0.0f) ? true:false;
		}

		public void	Show_RuneSlot_Line (int index, bool isshow)
		{
			if(index < 0) return;

			Sprite_line[index].alpha = (isshow) ? 1.0f:0.0f;
		}

		public void Clear_RuneSlot_Line ()
		{
			for(int i=0; i<Sprite_line.Length; i++) {
				Show_RuneSlot_Line(i, false);
			}
		}

		/// <summary>
		/// Returns the grid index of the slot center nearest DragPos, or -1 when DragPos is zero or
		/// its x lies outside the drag range. Ties keep the lower index, since only a strictly
		/// smaller distance replaces the best. Example: DragPos.x 0.3 is above 0.2 and gives -1.
		/// </summary>
		public int Get_DragRuneSlotNum()
		{			
			int nRet = -1;

			if (DragPos == Vector3.zero)
				return nRet;

			if (DragPos.x > MAX_DRAG_FOS ||
				DragPos.x < MIN_DRAG_FOS )
			{
				return nRet;
			}

			// min dist
			float min_dist = -1;

			for(int i=0; i<Vec_RuneSlotCenterPos.Length; i++)
			{
				float fDist = Vector3.Distance(Vec_RuneSlotCenterPos[i], DragPos);

				// init
				if(i==0) {
					nRet = i;
					min_dist = fDist;
				}

				// compare
				if(min_dist > fDist) {
					nRet = i;
					min_dist = fDist;
				}
			}

			return nRet;
		}

		#endregion

		/// <summary>
		/// Builds one request with up to two entries: entry 0 equips select_inventory_rune into
		/// _slot_num, and entry 1 unequips the rune already there to slot 0. Together they swap
		/// runes; with only the old rune set, the request just removes it.
		/// </summary>
		private void send_gs_rune_set_req(int _slot_num) {
			GS_RUNE_SET_REQ req_rune_set = new GS_RUNE_SET_REQ();
			// 인벤토리에서 왔는지 확인
			// 룬 위치 전달, 장착
			if(null != select_inventory_rune && _slot_num > 0) {
				req_rune_set.rune_id[0] = select_inventory_rune.idx;
				req_rune_set.rune_state[0] = 1; // 착용
				req_rune_set.unit_kind[0] = select_unit_kind;
				req_rune_set.unit_slot_num[0] = _slot_num;
			}
			
			// 변경 셋팅
			// 룬 위치 전달, 예전 룬 착용 해제
			if(null != select_slot_rune ) {
				req_rune_set.rune_id[1] = select_slot_rune.idx;
				req_rune_set.rune_state[1] = 0;
				req_rune_set.unit_kind[1] = select_unit_kind;
				req_rune_set.unit_slot_num[1] = 0;
			}
			
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_REQ, req_rune_set);
		}

		/// <summary>
		/// Looks up the field select_slot_num, not the parameter; each caller sets that field first
		/// and passes the same value.
		/// </summary>
		private Simulator.RUNE_INFO get_unit_slot_rune(int _slot_num) {
			Dictionary<int, Simulator.RUNE_INFO> rune_equiped_list = NrTSingleton<MyInfoManager>.Instance.GetUnitRuneList(select_unit_kind, select_rune_atb);

			if(!rune_equiped_list.ContainsKey(select_slot_num)) {
				return null;
			}

			Simulator.RUNE_INFO rune = rune_equiped_list[select_slot_num];
			return rune;
		}

		private void onclick_select_inventory_rune() {
			// The rune object was stored in the button's data by update_rune_info_inventory.
			select_inventory_rune = (Simulator.RUNE_INFO)(UIButtonEx.current as UIButtonEx).data;

			// Selecting an inventory rune offers change and hides unequip.
			SetButtonDisable(btn_change_rune, true);

			SetButtonDisable(btn_unequip_rune, false);

			UpdateSelectRuneInfo(select_inventory_rune);
		}


		/// <summary>
		/// Descending grade: a positive result when rune_2 has the higher grade puts rune_2 first.
		/// Example: grades 3 and 5 give 2, so the grade-5 rune sorts ahead.
		/// </summary>
		private int sort_rune_grade(Simulator.RUNE_INFO rune_1, Simulator.RUNE_INFO rune_2) {
			BaseTable.NrRuneDetailInfo rune_1_info =
				NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_1.kind, rune_1.level);
			BaseTable.NrRuneDetailInfo rune_2_info =
				NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_2.kind, rune_2.level);
			return rune_2_info.grade - rune_1_info.grade;
		}






		// 룬 인벤토리 창 닫기
		private void runes_close() {
			gameobj_runes_inventory.SetActive(false);
		}

		// 룬 교체
		private void onclick_change_rune() {
			// Enters change mode: the next slot click in OnClickRuneSlot sends the equip request.
			gameobj_select_arrow.SetActive(true);
		}

		// 룬 해제
		private void onclick_unequip_rune() {
			// 해제할 어떤 것이 없다면
			if(null == select_slot_rune) {
				return;
			}

			// 인벤토리가 가득 찼다면
			if(NrTSingleton<Inventory>.Instance.isFullRuneInventory(1)) {
				GlobalFunc.SetSystemMessage(
					75,
					string.Empty, string.Empty);
				return;
			}

			// 예전 룬 착용 해제
			GS_RUNE_SET_REQ req_rune_unset = new GS_RUNE_SET_REQ();
			// 룬 위치 전달
			req_rune_unset.rune_id[0] = select_slot_rune.idx;
			req_rune_unset.rune_state[0] = 0;
			req_rune_unset.unit_kind[0] = select_unit_kind;
			req_rune_unset.unit_slot_num[0] = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_SET_REQ, req_rune_unset);
		}

		// @brief 버튼 클릭 유무
		private void SetButtonDisable(UIButtonEx Button, bool bActive)
		{
			// Despite the name, true enables, shows and sets the button to its normal state, and
			// false disables its collider, hides it and sets the disabled state.
			BoxCollider collider = Button.GetComponent<BoxCollider>();
			collider.enabled = bActive;

			Button.gameObject.SetActive(bActive);

			if(bActive) {
				Button.SetState(UIButtonColor.State.Normal, true);
			} else {
				Button.SetState(UIButtonColor.State.Disabled, true);
			}
		}

		/// <summary>
		/// Wraps one stat row: its object and the type and value labels bound by child name; Copy
		/// clones the row for SetStatOption.
		/// </summary>
		public class UnitStat
		{
			public GameObject	ObjGeneralStat;
			
			public UILabel		LbType;		// type
			public UILabel		LbValue;	// value
			
			public UnitStat(GameObject targetObj)
			{
				Init(targetObj);
			}
			
			public void Init(GameObject targetObj)
			{
				ObjGeneralStat = targetObj;
				
				BindControl(targetObj.transform, ref LbType, "Label_Type");
				BindControl(targetObj.transform, ref LbValue, "Label_Value");
				
				LbType.text	= string.Empty;
				LbValue.text	= string.Empty;
			}
			
			public UnitStat Copy()
			{
				// The clone keeps the original's name; the object initializer runs after the
				// constructor has bound the clone's labels, then gives it the original's parent
				// and resets its local scale to one.
				GameObject copy = Instantiate(ObjGeneralStat) as GameObject;
				copy.name = ObjGeneralStat.name;
				
				return new UnitStat(copy)
				{
					ObjGeneralStat =
					{	transform =
						{
							parent = ObjGeneralStat.transform.parent,
							localScale = Vector3.one
						}
					}
				};
			}
			
			public void SetData(string title, string explain)
			{
				LbType.text	= title;
				LbValue.text	= explain;
			}
			
			public void SetActive(bool active)
			{
				ObjGeneralStat.SetActive(active);
			}
		}
		
		/// <summary>
		/// Drag payload stored on each inventory cell's event trigger: the cell's start position
		/// and its rune.
		/// </summary>
		public struct tDragObject
		{
			public Vector3 InitPos;
			public Simulator.RUNE_INFO RuneData;
		}
	}

	// end class region
	#endregion

	private enum eTabType
	{
		/// <summary>
		/// Values match the int tab types given to Set_InitData; SOLDIER and BUILDING choose the
		/// defence or the attack rune set.
		/// </summary>
		E_TT_NONE = 0,
		E_TT_SOLDIER = 1,
		E_TT_BUILDING = 2,
		E_TT_MAX = 3,
	}

}
