/*
 * Drives the battle screen's bottom-left and top control panels: mechanic cycling and drag setup,
 * the smart-ping toggle, jumping to the palace, group-selection checks, the multi-general info and
 * skill panels, build, tech and demolish cancel buttons, and guide, mission and reward text. Most
 * handlers first refresh `cam` from GlobalFunc.GetCamera and do nothing while client control is
 * disabled. Building actions send a request packet stamped for two simulator frames ahead. In solo
 * play they also queue the matching message into the local simulator at that same frame. Selection
 * state is shared through `cam`, `selObj`, `ui_select_list` and the mechanic and drag flags.
 */
#pragma warning disable 139
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;
using BaseTable;
using ValtaNix;
using PROTOCOL.GAME.ID;

public partial class AttackMainPvPDlg : UIForm
{
#pragma warning restore 139

	#region Need copy code 

	/// <summary>
	/// Press handler for the mechanic button. It exits when control is disabled, when a training
	/// quest has any selection limits, or when the player owns no mechanics. With no single
	/// selection, it cycles to a mechanic only if the group selection is empty or starts with a
	/// non-mechanic unit. With a single selection, it reselects that object. It then marks a
	/// mechanic drag, clears both general-drag flags and creates the trail that follows the drag.
	/// </summary>
	void OnPressMechanicSelect() 
	{
		cam = GlobalFunc.GetCamera();
		if (cam.DisableClientControl)
			return;

		if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.TRAINING)
		{
			List<int> list = NrTSingleton<QuestManager>.Instance.GetSelectLimitList();
			if (list.Count > 0) return;
		}

        if (player.GetMechanicList().Count <= 0)
            return;

		var selObjList = cam.Get_SelectGameObjList();
		if (cam.SelectGameObject == null)
		{
			if (selObjList.Count <= 0)
			{
				if (MechanicSelect() == false) return;
			}
			else
			{
				// Unity's bool conversion treats a destroyed first entry as false, so tObj is null
				// and the current selection is left as it is.
				TUnitObj tObj = selObjList[0] ? selObjList[0].GetComponent<UnitController>().obj : null;
				if (tObj != null && tObj.unitInfo.Type != (int)BaseTable.NrUnitInfoType.Mechanic)
				{
					if (MechanicSelect() == false) return;
				}
			}
		}
		else
		{
			// Same clear, select and add sequence that MechanicSelect uses, applied to the object
			// that is already singly selected.
			cam.DeSelect_AllObj();
			cam.Select_SelObj(cam.SelectGameObject);
			cam.Add_SelectGameObj(cam.SelectGameObject);
		}

		isMechanicDrag = true;
		isAllGeneralDrag = false;
		isGeneralDrag = false;

		MakeLineRenderer();
	}

	/// <summary>
	/// Round-robin pick: click_mechanic_count indexes the player's mechanic list and is
	/// post-incremented. With three mechanics, successive calls pick 0, 1, 2, then wrap back to 0.
	/// It returns false, leaving the selection untouched, when control is disabled or no mechanics
	/// exist. The pick is stored in mechanic_select_unit, and its view object becomes
	/// cam.SelectGameObject.
	/// </summary>
	bool MechanicSelect() 
	{
		cam = GlobalFunc.GetCamera();
		if (cam.DisableClientControl)
			return false;

		// click_count 리셋
		if (player.GetMechanicList().Count <= 0)
		{
			// Restarting at zero means the next mechanic to appear is picked first.
			click_mechanic_count = 0;
			return false;
		}

		// 마지막에 누른 테크니션을 넘어섰을때 시작으로 가도록
		if (click_mechanic_count >= player.GetMechanicList().Count)
			click_mechanic_count = 0;

		cam = GlobalFunc.GetCamera();
		// The wrap check above also covers a shrinking list. A counter of 5 with only 2 mechanics
		// left resets to 0 instead of indexing out of range.
		mechanic_select_unit = player.GetMechanicList()[click_mechanic_count++];
		GameObject obj = BattleRoomViewer.viewer.GetUnit(mechanic_select_unit.ID).get_obj().baseGO;

		cam.SelectGameObject = obj;
		// The selection is rebuilt only if the pick differs from the previous single selection or
		// a group selection exists. Picking the same mechanic again with no group selection
		// changes nothing.
		if (cam.Pre_SelectGameObject != cam.SelectGameObject || cam.GetCount_SelectGameObjList() > 0)
		{
			cam.DeSelect_PreSelObj();

			cam.Pre_SelectGameObject = cam.SelectGameObject;
			if (cam.SelectGameObject != null)
			{
				cam.DeSelect_AllObj();
				cam.Select_SelObj(cam.SelectGameObject);
				cam.Add_SelectGameObj(cam.SelectGameObject);
			}
		}

		return true;
	}

	/// <summary>
	/// Release handler. It is ignored while isMechanicDraging is set, which is a separate flag from
	/// isMechanicDrag. Otherwise it advances to the next mechanic and centres the camera on that
	/// unit's x and z. The press handler may already have called MechanicSelect, so one press and
	/// release can advance the counter twice.
	/// </summary>
	void OnReleaseMechanicSelect() 
	{
		if (isMechanicDraging)
			return;

		if (MechanicSelect() == false)
			return;

		if (mechanic_select_unit != null)
		{
			cam.SetCameraPos(mechanic_select_unit.Pos.x, mechanic_select_unit.Pos.z);
		}

		isMechanicDrag = false;
	}

    /// <summary>
    /// Toggles smart-ping mode and counts every click, on or off, in quest_ClickCount_SmartPing.
    /// Turning it on sets the attack type and the ready state. Turning it off only resets the ping
    /// state to none; the type is left as it was.
    /// </summary>
    public void OnClickSmartPing()
	{
		cam = GlobalFunc.GetCamera();
		if (cam.DisableClientControl)
			return;

		m_bSmartPing = !m_bSmartPing;
		quest_ClickCount_SmartPing++;

		_bottomLeftCtrl.Trans_SmartPingOn.gameObject.SetActive( m_bSmartPing );
		_bottomLeftCtrl.Trans_SelectSmartPing.gameObject.SetActive( m_bSmartPing );
		SetSmartPingType(m_bSmartPing);
		
		if (m_bSmartPing)
		{
			SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_ATTACK);
			SmartPingManager.Instance.SetPingState(SmartPingManager.ePingState.PS_READY);

			// Letting each toggle hold no option, then setting all three values false, leaves no
			// type highlighted even though attack is the active type.
			_bottomLeftCtrl.Toggle_SmartPingType_Omw.optionCanBeNone = m_bSmartPing;
			_bottomLeftCtrl.Toggle_SmartPingType_Warning.optionCanBeNone = m_bSmartPing;
			_bottomLeftCtrl.Toggle_SmartPingType_Attack.optionCanBeNone = m_bSmartPing;

			_bottomLeftCtrl.Toggle_SmartPingType_Omw.value = !m_bSmartPing;
			_bottomLeftCtrl.Toggle_SmartPingType_Warning.value = !m_bSmartPing;
			_bottomLeftCtrl.Toggle_SmartPingType_Attack.value = !m_bSmartPing;
		}
		else
		{
			SmartPingManager.Instance.SetPingState(SmartPingManager.ePingState.PS_NONE);
		}
    }

    public void SetSmartPingType( bool bActive )
	{
		_bottomLeftCtrl.Trans_SelectSmartPingType.gameObject.SetActive( bActive );
	}

    /// <summary>
    /// The three type handlers show the system message and change only the ping type. The ready
    /// state set by OnClickSmartPing is kept.
    /// </summary>
    private void OnClickSmartPingTypeOmw()
	{
		_bottomLeftCtrl.Trans_SmartPingSystemMessage.gameObject.SetActive( true );
        SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_ON_MY_WAY);
	}

    private void OnClickSmartPingTypeWarning()
	{
		_bottomLeftCtrl.Trans_SmartPingSystemMessage.gameObject.SetActive( true );
        SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_WARNING);
	}

    private void OnClickSmartPingTypeAttack()
	{		
		_bottomLeftCtrl.Trans_SmartPingSystemMessage.gameObject.SetActive( true );
        SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_ATTACK);
	}

    /// <summary>
    /// Hides the type panel and then toggles smart ping. Because it toggles, this turns ping off
    /// only if it was on.
    /// </summary>
    private void OnClickSmartPingCancel()
    {
    	_bottomLeftCtrl.Trans_SelectSmartPingType.gameObject.SetActive( false );
        OnClickSmartPing();
    }

	/// <summary>
	/// Instantiates a new trail object on every call and activates its `dm_trail` line renderer and
	/// its `Trail` head. Both must be direct children, because the lookup is not recursive. The
	/// terrain point under the current input becomes startPos, the drag origin.
	/// </summary>
	void MakeLineRenderer()
	{
		MainCameraController.Show_CameraPASSUI(true);
		cam = GlobalFunc.GetCamera();
		string load_path = "ArtResources/Effects/eff_trail/Trail_general";
		Object obj = TsLoaderManager.Instance.Load_Object(load_path);
		go_trailer = Instantiate(obj) as GameObject;

        Transform trans_Renderer = NkUtil.GetChildNoRecursive(go_trailer.transform, "dm_trail");
		line_renderer = trans_Renderer.GetComponent<LineRenderer>();
		line_renderer.gameObject.SetActive(true);

        trans_head = NkUtil.GetChildNoRecursive(go_trailer.transform, "Trail");
		trans_head.gameObject.SetActive(true);

		Vector3 screen_pos = cam.GetInputPoint();
		MainCameraController.PickTerrain(screen_pos, out startPos);
	}

	public void ActiveMechanicBtn( bool active )
	{
		_topRightCtrl.Gameobj_SelectMechanic.SetActive(active);
	}

	/// <summary>
	/// For each building from GetBuildingList(15), the first one with a viewer is handled and the
	/// loop stops. If it is already the selected building, the camera moves to its centre, or the
	/// next building is tried if the camera is already there. Otherwise it is selected as a PvP
	/// building, selObj is cleared and the before-landing touch flag is turned off.
	/// </summary>
	void OnClickMyPalaceBtn()
	{
		cam = GlobalFunc.GetCamera();
		if (cam.DisableClientControl)
		return;

		cam = GlobalFunc.GetCamera(); 
		List<BattleUnit> units = player.GetBuildingList(15);
		for (int i = 0; i < units.Count; i++)
		{
			BattleUnitViewer unit = BattleRoomViewer.viewer.GetUnit(units[i].ID);
			if (unit == null)
				continue;

			if (unit.get_obj() == TSelectBuildingManager.Instance.SelectObj)
			{
				// Exact float comparison. Only a camera placed by the SetCameraPos call below
				// matches, and that case skips to the next building.
				if (cam.GetCameraPos().x == units[i].CenterPos.x &&
					cam.GetCameraPos().z == units[i].CenterPos.z)
					continue;

				cam.SetCameraPos(units[i].CenterPos.x, units[i].CenterPos.z);
			}
			else
			{
				TBuildingObj obj = unit.get_obj() as TBuildingObj;
				if (obj == null)
					continue;

                selObj = null;
				obj.SelectPvPBuilding();
                cam.SetBeforeLandingTouch( false );
			}

			break;
		}
	}

	/// <summary>
	/// Linear scan of the camera's group selection, returning the position of the first unit whose
	/// kind matches. Null entries and entries without a controller or unit are skipped, but they
	/// still count toward the index. Returns -1 when cam is null or nothing matches.
	/// </summary>
	int GetSelectUnitIndexbyKind(int _kind)
	{
		if (cam == null)
			return -1;

		List<GameObject> select_unit_list = cam.Get_SelectGameObjList();
		for (int i = 0; i < select_unit_list.Count; i++)
		{
			if (select_unit_list[i] == null)
				continue;

			var tmp_unitcontroller = select_unit_list[i].GetComponent<UnitController>();
			if (tmp_unitcontroller == null || tmp_unitcontroller.obj == null)
				continue;

			int now_kind = tmp_unitcontroller.obj.kind;
			if (now_kind == _kind)
				return i;
		}

		return -1; // 못찾을시
	}

	/// <summary>
	/// Same scan as GetSelectUnitIndexbyKind, matching on the unit ID instead of the kind.
	/// </summary>
	int GetSelectUnitIndexbyID(short unit_id)
	{
		if (cam == null)
			return -1;

		List<GameObject> select_unit_list = cam.Get_SelectGameObjList();
		for (int i = 0; i < select_unit_list.Count; i++)
		{
			if (select_unit_list[i] == null)
				continue;

			var tmp_unitcontroller = select_unit_list[i].GetComponent<UnitController>();
			if (tmp_unitcontroller == null || tmp_unitcontroller.obj == null)
				continue;

			short now_unit_id = tmp_unitcontroller.obj.ID;
			if (now_unit_id == unit_id)
				return i;
		}

		return -1; // 못찾을시
	}

	/// <summary>
	/// Reports whether the all-general selection must be rebuilt. This is true if isGeneralChange
	/// is set, if the current and previous selection lists differ in length, if an entry differs
	/// from the previous list at the same index, if a current entry is not a general, or if the
	/// general count differs from the selection size. For example, three generals already selected
	/// exactly as before gives false. isGeneralChange is cleared only when the result is true.
	/// </summary>
	bool GeneralSelectUI_UpdateCheck(List<Simulator.BattleUnit> general_list)
	{
		bool isUpdate = false;

		List<GameObject> now_list = cam.Get_SelectGameObjList();
		List<GameObject> prev_list = cam.Get_Prev_SelectGameObjList();

		if (isGeneralChange)
			isUpdate = true;

		if (now_list.Count == prev_list.Count)
		{
			for (int i = 0; i < now_list.Count; i++)
			{
				// Null current entries are skipped without being compared to the previous list.
				if (now_list[i] == null)
					continue;

				if (now_list[i] != prev_list[i])
				{
					isUpdate = true;
					break;
				}

				var tmp_unitcontroller = now_list[i].GetComponent<UnitController>();
				if (tmp_unitcontroller == null || tmp_unitcontroller.obj == null)
					continue;

				int now_kind = tmp_unitcontroller.obj.kind;
				if (GameDef.IsGeneral(now_kind) == false)
				{
					isUpdate = true;
					break;
				}
			}
		}
		else
			isUpdate = true;

		// Catches a gained or lost general even when the current and previous selections match.
		if (general_list.Count != now_list.Count)
			isUpdate = true;

		if (isUpdate)
		{
			isGeneralChange = false;
		}
		return isUpdate;
	}

	/// <summary>
	/// Group-selects all of the player's generals, and does nothing if there are none. The single
	/// selection is always cleared first, even when the update check returns false and the group
	/// selection is kept.
	/// </summary>
	void AllGeneralSelect()
	{
		cam = GlobalFunc.GetCamera();
		List<BattleUnit> general_list = player.GetGeneralList();
		if (general_list.Count < 1)
			return;
		
		cam.DeSelect_SelObj();
		if (GeneralSelectUI_UpdateCheck(general_list) == false)
			return;

		cam.DeSelect_AllObj();
		cam.GroupSelect(general_list);
	}
	#endregion

	// 컨트롤 ui 관련.
	/// <summary>
	/// UI정보 창 켜기
	/// </summary>
	/// <param name="sel_list"></param>
	public void Open_AllSelect_UI(List<BattleUnit> sel_list)
	{
		// The panel opens only for at least two non-deceived units. For example, 3 selected with 2
		// deceived gives 1, so it returns.
		if (sel_list.Count - player.Deceived_GeneralList.Count < 2)
			return;

		// Copied into ui_select_list so that update_deselect_ui can remove units without changing
		// the caller's list.
		ui_select_list.Clear();
		for (int i = 0; i < sel_list.Count; ++i)
			ui_select_list.Add(sel_list[i]);

		_bottomLeftCtrl.Gameobj_GeneralSkill.SetActive(false);
        _bottomLeftCtrl._scrollView.gameObject.SetActive(false);
		_bottomLeftCtrl.Gameobj_General_All.SetActive(true);
		UIGrid info_grid = _bottomLeftCtrl.Gird_GeneralAll_Info;
		UIGrid skill_grid = _bottomLeftCtrl.Gird_GeneralAll_Skill;

		Object tObject = Load_Non_Instantiate("Interface/PvPGeneral_MultiInfo", "UI Root (2D)");
		GameObject info_prefab = tObject as GameObject;
		Object tObject2 =  Load_Non_Instantiate( "Interface/PvPGeneralSkill", "UI Root (2D)" );
		GameObject skill_prefab = tObject2 as GameObject;

		// Each grid below four children receives three more instances of its prefab. An empty grid
		// ends with 3 slots, and one with a single child ends with 4. Unused slots are hidden
		// during the refresh.
		if (info_grid.transform.childCount < 4)
		{
			for (int i = 0; i < 3; ++i)
			{
				NGUITools.AddChild( info_grid.gameObject, info_prefab );
			}
		}
		if (skill_grid.transform.childCount < 4)
		{
			for (int i = 0; i < 3; ++i)
			{
				NGUITools.AddChild(skill_grid.gameObject, skill_prefab);
			}
		}

		update_all_select_ui(sel_list);
	}

	/// <summary>
	/// UI정보창에서 제거.
	/// </summary>
	/// <param name="_unit">블러드 유닛객체</param>
	public void update_deselect_ui(Simulator.BattleUnit _unit)
	{
		// Drops one unit and refreshes both panels from the remaining list.
		if (null == ui_select_list)
			return;

		ui_select_list.Remove(_unit);
		update_all_select_ui(ui_select_list);
	}

	public void update_all_select_ui()
	{
		if (null == ui_select_list) 
			return;

		update_all_select_ui(ui_select_list);
	}
	/// <summary>
	/// Both panels index slots by the same positions in sel_list, so slot i describes the same unit
	/// in each.
	/// </summary>
	public void update_all_select_ui(List<BattleUnit> sel_list)
	{
		update_all_select_info_ui(sel_list);
		update_all_select_skill_ui(sel_list);
	}

	/// <summary>
	/// 정보창 UI갱신
	/// </summary>
	/// <param name="sel_list"></param>
	void update_all_select_info_ui(List<BattleUnit> sel_list)
	{
		// Fills info slot i from sel_list[i] for i below the selection count minus the deceived
		// count, and hides every other slot. Deceived units also hide their slot.
		if (null == player || null == sel_list)
			return;

		UIGrid info_grid = _bottomLeftCtrl.Gird_GeneralAll_Info;
		for ( int i = 0 ; i < info_grid.transform.childCount ; ++i )
		{
			Transform child_obj = info_grid.transform.GetChild(i);

			int deselect_count = sel_list.Count - player.Deceived_GeneralList.Count;
			if (i >= deselect_count)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

			BattleUnit battle_unit = sel_list[i];
            // Shows the sliced all-select button when a general occupies a slot and more than two
            // units are selected. Nothing here hides it again.
            if (GameDef.IsGeneral(battle_unit.Kind) && sel_list.Count > 2)
            {
                _topRightCtrl.Gameobj_AllSelcetButton_Sliced.SetActive(true);
			}
			if (null == battle_unit)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

			if (battle_unit.bedeceived == true)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

			int kind = battle_unit.Kind;
			// The table row for this kind and room type supplies the portrait code
			// (Pot_{code}_attackMain) and the localized name.
			NrUnitInfo unit_info = TableUnitInfo.Instance.Get(kind, SimBattleStage.battleRoom.Type);

			child_obj.gameObject.SetActive(true);

			UISprite Sprite_Face = null;
			BindControl<UISprite>(child_obj, ref Sprite_Face, "Sprite_Face");
			Sprite_Face.spriteName = string.Format("Pot_{0}_attackMain", unit_info.Code);

			UILabel Label_GeneralName = null;
			BindControl<UILabel>(child_obj, ref Label_GeneralName, "Label_GeneralName");
			var text_name = NTextManager.Instance.GetText(unit_info.NameLangType, unit_info.NameLangIDX);
			Label_GeneralName.text = text_name;

			UIProgressBar Foreground_HP = null;
			BindControl<UIProgressBar>(child_obj, ref Foreground_HP, "Foreground_HP");

			// Each slot's HP bar is cached by slot index the first time that slot is filled, and
			// the entry is kept afterwards.
			if (false == generalallselect_hpbar_list.ContainsKey(i))
				generalallselect_hpbar_list.Add(i, Foreground_HP);

			UILabel Label_GeneralLv = null;
			BindControl<UILabel>(child_obj, ref Label_GeneralLv, "Label_GeneralLv.");
			Label_GeneralLv.text = string.Format("Lv.{0}", MyInfoManager.Instance.GetLevel(kind));
		}

		// Reposition after toggling children, so the grid lays out only the active slots.
		info_grid.Reposition();
	}

	/// <summary>
	/// 스킬창 UI 갱신.
	/// </summary>
	/// <param name="sel_list"></param>
	void update_all_select_skill_ui(List<BattleUnit> sel_list)
	{
		// Mirrors the info panel's slot rules for skills. When exactly one unit is visible, selObj
		// is set to its view object. Slots whose unit has no usable magic are hidden. The button
		// carries the BattleUnit as data for OnClickSkillButton.
		if (null == player || null == sel_list)
			return;

		UIGrid skill_grid = _bottomLeftCtrl.Gird_GeneralAll_Skill;
		for (int i = 0; i < skill_grid.transform.childCount; ++i)
		{
			Transform child_obj = skill_grid.transform.GetChild(i);

			int deselect_count = sel_list.Count - player.Deceived_GeneralList.Count;
			if ( i >= deselect_count)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

			BattleUnit obj = sel_list[i];
			if (null == obj)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

			if (obj.bedeceived == true)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

            if (deselect_count == 1)	// Select Obj Update
            {
				this.selObj = BattleRoomViewer.viewer.GetUnit(obj.ID).get_obj();
			}

			child_obj.gameObject.SetActive(true);

			NrMagicInfo using_magic = obj.GetUseMagicInfo();
			if (null == using_magic)
			{
				child_obj.gameObject.SetActive(false);
				continue;
			}

			UIButtonEx Btn_Skill = null;
			BindControl<UIButtonEx>(child_obj, ref Btn_Skill, "Btn_Skill");
			Btn_Skill.option = UIButton.ButtonOptions.NONE;
			BindEvent(Btn_Skill, OnClickSkillButton);
			Btn_Skill.data = obj;

			UIFilledSprite FilledSprite = null;
			BindControl<UIFilledSprite>(Btn_Skill.transform, ref FilledSprite, "FilledSprite (GaugeBlackBack)");

			// The cooldown overlay is cached per slot and starts empty (fill 0) only the first
			// time the slot is filled.
			if (false == allselect_skillcooltime_list.ContainsKey(i))
			{
				allselect_skillcooltime_list.Add(i, FilledSprite);
				FilledSprite.fillAmount = 0.0f;
			}

			UISprite Sprite_Skill = null;
			BindControl<UISprite>(Btn_Skill.transform, ref Sprite_Skill, "Sprite_Skill");

			UILabel Label_SkillName = null;
			BindControl<UILabel>(Btn_Skill.transform, ref Label_SkillName, "Label_SkillName");

			// The shuttle get-off skill shows the portrait of the first controllable shuttle the
			// unit rides, from the attack atlas. If no such shuttle exists, the sprite and label
			// keep their old values. Every other skill uses its magic image from the item atlas.
			if (using_magic.MAGIC_NAME == "shuttle_GetOff")
			{
				for (int j = 0; j < obj.vehicleRide.Count; ++j)
				{
					if (obj.vehicleRide[j].Info.canControl > 0 &&
						obj.vehicleRide[j].moveType == NrUnitInfo.eMoveType.SHUTTLE)
					{
						Sprite_Skill.atlas = atlas_NewImageAtlasAttack;
						// Reusing the shared builder requires resetting its length before each
						// format.
						m_sbTempString.Length = 0;
						Sprite_Skill.spriteName = m_sbTempString.AppendFormat("Pot_{0}_attackMain", obj.vehicleRide[j].Info.Code).ToString();

						Label_SkillName.text = NTextManager.Instance.GetText(using_magic.NAME_LANG_TYPE, using_magic.NAME_LANG_IDX);
						break;
					}
				}
			}
			else
			{
				Sprite_Skill.atlas = atlas_IconItemAtlas;
				Sprite_Skill.spriteName = using_magic.MAGIC_IMAGE;

				Label_SkillName.text = NTextManager.Instance.GetText(using_magic.NAME_LANG_TYPE, using_magic.NAME_LANG_IDX);
			}
		}

		skill_grid.Reposition();
	}

	/// <summary>
	/// 건설 취소 버튼 초기화
	/// </summary>
	/// <param name="_kind"></param>
	public void Init_Button_BuildCancel(int _kind)
	{
		// Resets the grid, shows the cancel panel and stores the building kind in the button for
		// OnClickCancel. The info type comes from the room type, or 0 when there is no room. The
		// sprite is built from the lowercased code, e.g. code Tower gives Body_tower_01.
		InitGridList(eGridType.DEFAULT);

		_bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(true);

		BaseTable.NrBuildingInfoType type = (NrBuildingInfoType)0 ;
		if (null != SimBattleStage.battleRoom)
			type = TableBuildingInfo.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		NrBuildingInfo info = TableBuildingInfo.Instance.Get(_kind , type);

		_bottomLeftCtrl.Button_BuildingCanel.data = _kind;

		m_sbTempString.Length = 0;
		string Body_Sprite = m_sbTempString.AppendFormat("Body_{0}_{1:D2}", info.Code.ToLower(), 1).ToString();
		_bottomLeftCtrl.Sprite_BuildingCancel.spriteName = Body_Sprite;

		_bottomLeftCtrl.Label_BuildingCancel.gameObject.SetActive(false);
	}

	/// <summary>
	/// 테크 취소 버튼 표시
	/// </summary>
	public void Show_Button_TechCancel( int _kind, bool isShow )
	{		
		// Shows or hides the same cancel panel. When shown, it stores the tech kind and uses the
		// tech table's image.
		_bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(isShow);
		if (!isShow)
			return;

		var info = TablePvpTech.Instance.Get(_kind, SimBattleStage.battleRoom.Type);

		_bottomLeftCtrl.Button_BuildingCanel.data = _kind;

		_bottomLeftCtrl.Sprite_BuildingCancel.spriteName = info.imageName;

		_bottomLeftCtrl.Label_BuildingCancel.gameObject.SetActive(false);
	}

	public void Show_MultiTech_CancelButton( long buildingID, int _kind, bool isShow )
	{
		// Acts only when the currently selected object is the building with buildingID, so updates
		// about other buildings leave the panel alone.
		if (null == selObj)
			return;

		if (selObj.ID != buildingID)
			return;

		_bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(isShow);
		if (!isShow)
			return;

		var info = TablePvpTech.Instance.Get(_kind, SimBattleStage.battleRoom.Type);

		_bottomLeftCtrl.Button_BuildingCanel.data = _kind;

		_bottomLeftCtrl.Sprite_BuildingCancel.spriteName = info.imageName;

		_bottomLeftCtrl.Label_BuildingCancel.gameObject.SetActive(false);
	}

	/// <summary>
	/// 업그레이드 취소
	/// </summary>
	void OnClickCancel()
	{
		// The button data must hold a boxed int, which both cancel setups store.
		GameObject btn = UIButton.current.gameObject;
		UIButtonEx btnEX = btn.GetComponent<UIButtonEx>();
		int kind = (int)btnEX.data;

		// 1. select building 정보를 얻는다.
		TBaseObj sel_b = TSelectBuildingManager.Instance.SelectObj;
		if (null == sel_b)
			return;

		_bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(false);


		NrBuildingInfoType type = (NrBuildingInfoType)0;
		if (null != SimBattleStage.battleRoom)
			type = TableBuildingInfo.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		NrBuildingInfo info = TableBuildingInfo.Instance.Get(kind, type);
		// Type 0 when the kind exists in the building table, and 1 when it does not, as for a kind
		// stored by the tech cancel buttons.
		byte CancelType = (null != info) ? (byte)0 : (byte)1;

		// 2. GS_PVP_BUILD_CANCEL_REQ
        PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_REQ rep = new PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_REQ();
		rep.Type = CancelType;
		rep.i32RoomID = SimBattleStage.battleRoom.RoomID;
		rep.i64BuildID = sel_b.ID;
		rep.i32TechKind = kind;        
        // Two frames ahead. The solo-play message below uses the same frame, so server and local
        // simulator apply the cancel together.
        rep.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
		PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_BUILD_CANCEL_REQ, rep );

        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            SimBattleStage.simulator.EnqueSyncMessage( new SimMsgBuildCancle( SimBattleStage.simulator.curSimFrame + 2, CancelType, sel_b.ID, kind ) );
        }

		// The local building state is reset right away, without waiting for the server.
		if (sel_b is TBuildingObj)
		{
			var buildingObj = sel_b as TBuildingObj;
			buildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
		}
	}
	#region Remove Building

	/// <summary>
	/// Shows or hides the demolish panel and sets its sprite. This is suppressed in training while
	/// quest control of demolition is active.
	/// </summary>
	public void ShowRemoveBuilding( bool bActive, string strSpriteName = "")
	{
		if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.TRAINING && IsQuestControl_RemoveBuilding)
			return;

		_bottomLeftCtrl.Trans_RemoveBuilding.gameObject.SetActive(bActive);
		SetRemoveBuildingSprite( strSpriteName);
	}

	/// <summary>
	/// Marks a building as being removed (BS_REMOVE) or back to normal (BS_NONE), under the same
	/// training rule.
	/// </summary>
	public void ShowRemoveBuilding( TBuildingObj BuildingObj , bool bActive )
	{
		if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.TRAINING && IsQuestControl_RemoveBuilding)
			return;

		if (BuildingObj != null)
		{
			if (bActive)
			{
				BuildingObj.SetBuildingState( TBuildingObj.eBuildingState.BS_REMOVE );
			}
			else
			{
				BuildingObj.SetBuildingState( TBuildingObj.eBuildingState.BS_NONE );		
			}
		}
	}

	/// <summary>
	/// Picks the Interface text for the active or inactive demolish label. The label blinks only
	/// while active.
	/// </summary>
	public void SetRemoveBuildingState( bool bActive )
	{
		string strMsg = string.Empty;
		string strCode = string.Empty;		
		if (bActive)
		{
			strCode = "1403";
		}
		else
		{
			strCode = "1404";
		}

		strMsg = NTextManager.Instance.GetText( "Interface", strCode );
		_bottomLeftCtrl.Label_RemoveBuilding.text = strMsg;
		_bottomLeftCtrl.Blink_RemoveBuilding.enabled = bActive;
	}

	void SetRemoveBuildingSprite( string strSpritename)
	{
		_bottomLeftCtrl.Sprite_RemoveBuilding.spriteName = strSpritename;
	}		

	#endregion

	/// <summary>
	/// Changes the distribute panel only when its hierarchy activity differs from the requested
	/// state.
	/// </summary>
	public void ShowDistribute( bool bActive )
	{
		if (_bottomLeftCtrl.m_tDistribute.Trans_Distribute != null)
		{
			if(_bottomLeftCtrl.m_tDistribute.Trans_Distribute.gameObject.activeInHierarchy != bActive )
				_bottomLeftCtrl.m_tDistribute.Trans_Distribute.gameObject.SetActive(bActive);
		}
	}

	#region Remove Function
	/// <summary>
	/// Demolish button. If the selected building is already being removed, it asks to cancel.
	/// Otherwise it requests removal with Type 0; a selected object that is not a TBuildingObj
	/// always takes this path. The button is locked for 0.5 seconds.
	/// </summary>
	void OnClickRemoveBuilding()
	{       
		cam = GlobalFunc.GetCamera();
		if (cam.DisableClientControl)
			return;

		TBaseObj SelBuilding = TSelectBuildingManager.Instance.SelectObj;
		if (SelBuilding == null)
			return;

		TBuildingObj buildingObj = null;
		if (SelBuilding is TBuildingObj)
		{
			buildingObj = SelBuilding as TBuildingObj;
		}

		if (buildingObj != null && buildingObj.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE)
		{
			RemoveBuildingCancel( buildingObj );
		}
		else
		{
			PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ req = new PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ();
			req.i32RoomID = SimBattleStage.battleRoom.RoomID;
			req.i32BuildID = SelBuilding.ID;
			req.Type = (byte)0;
            req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_BUILD_REMOVE_REQ, req );

            ButtonDelayManager.Instance.StartDelay( 0.5f, _bottomLeftCtrl.Button_RemoveBuilding );

            if (SimBattleStage.battleRoom.IsSoloPlay)
            {
                NrBattleConstant info = TableBattleConstant.Instance.Get("PVP_DEMOLISH_TIME");
                if (null == info)
                    return;

                // Completion frame is the constant's seconds times SIMULATOR_FPS plus the current
                // frame. For example, a constant of 5 with 30 FPS at frame 100 gives 250. If the
                // constant is missing, only the packet is sent.
                int serverTime = (int)info.Value * GameDef.SIMULATOR_FPS + SimBattleStage.simulator.curSimFrame;
                SimBattleStage.simulator.EnqueSyncMessage(new SimMsgBuildRemove(SimBattleStage.simulator.curSimFrame + 2, req.Type, serverTime, SelBuilding.ID));
            }
		}
	}

	/// <summary>
	/// Sends the demolish request with Type 1 and the same frame and solo-play handling as
	/// OnClickRemoveBuilding. It returns early only when the building is not in the remove state.
	/// </summary>
	void RemoveBuildingCancel( TBuildingObj BuildingObj )
	{
		if (BuildingObj != null && BuildingObj.GetBuildingState() != TBuildingObj.eBuildingState.BS_REMOVE)
			return;

		PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ req = new PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ();
		req.i32RoomID = SimBattleStage.battleRoom.RoomID;
		req.i32BuildID = BuildingObj.ID;
		req.Type = (byte)1;
        req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
		PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_BUILD_REMOVE_REQ, req );

        ButtonDelayManager.Instance.StartDelay( 0.5f, _bottomLeftCtrl.Button_RemoveBuilding );

        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            NrBattleConstant info = TableBattleConstant.Instance.Get("PVP_DEMOLISH_TIME");
            if (null == info)
                return;

            int serverTime = (int)info.Value * GameDef.SIMULATOR_FPS + SimBattleStage.simulator.curSimFrame;
            SimBattleStage.simulator.EnqueSyncMessage(new SimMsgBuildRemove(SimBattleStage.simulator.curSimFrame + 2, req.Type, serverTime, BuildingObj.ID));
        }

	}
	#endregion

	public void ShowMiniMap(bool isshow)
	{
		_bottomLeftCtrl.GameObj_Minimap.SetActive(isshow);
	}

	/// <summary>
	/// Sets the guide text first, then activates the label and its window only if they are
	/// inactive.
	/// </summary>
	public void set_narration_text(string msg)
	{
		Guide guide = _Guide;
		guide.Label_GuideContents.text = msg;

		if (!guide.Label_GuideContents.gameObject.activeInHierarchy)
			guide.Label_GuideContents.gameObject.SetActive(true);

		if (!guide.Gameobj_Guide_WIN.activeInHierarchy)
			guide.Gameobj_Guide_WIN.SetActive(true);
	}

	void NextNarration()
	{
		// Only raises IsNextNarration; the flag is read wherever the narration advances.
		IsNextNarration = true;
	}

	public void inactive_narration_text()
	{
		Guide guide = _Guide;
		guide.Label_GuideContents.gameObject.SetActive(false);
		guide.Gameobj_Guide_WIN.SetActive(false);
	}

	/// <summary>
	/// Activates the mission label and window if needed, then sets the text.
	/// </summary>
	public void set_mission_text(string msg)
	{
		TopLeftCtrl mission_condition = _topLeftCtrl;
		if (!mission_condition.Label_GuideCondition.gameObject.activeInHierarchy)
			mission_condition.Label_GuideCondition.gameObject.SetActive(true);

		if (!mission_condition.Gameobj_GuideCondition_WIN.activeInHierarchy)
			mission_condition.Gameobj_GuideCondition_WIN.SetActive(true);

		mission_condition.Label_GuideCondition.text = msg;
	}

	/// <summary>
	/// Text and visibility are set together, so hiding also replaces the text.
	/// </summary>
	public void set_mission_info_text(string msg, bool active)
	{
		TopLeftCtrl mission_condition = _topLeftCtrl;
		mission_condition.Label_GuideConditionInfo.text = msg;
		mission_condition.Label_GuideConditionInfo.gameObject.SetActive(active);
	}

	/// <summary>
	/// Show Reward Eff
	/// </summary>
	public void Show_mission_success_eff()
	{
		// Spawns the achievement effect near the reward button, with x divided by 360 and y scaled
		// by 0.8. The effect is parented to UIObject and destroyed after 2 seconds. The goal sound
		// plays even if instantiation fails.
		TopLeftCtrl mission_condition = _topLeftCtrl;

		Transform trans_get_reward_btn = mission_condition.Trans_RewardGet_Button2;
		Vector3 effect_pos = trans_get_reward_btn.position;
		effect_pos.x /= 360f;
		effect_pos.y *= 0.8f;

		string eff_path = "Prefabs/Effects/eff_ui_beginnerachievement";
		Object eff_obj = TsLoaderManager.Instance.Load_Object(eff_path);
		GameObject eff_comp = Instantiate(eff_obj) as GameObject;
		AudioManager.Instance.PlayUI(UIObject, "etc/ui_goal_complete");

		if (eff_comp != null)
		{
			eff_comp.transform.parent = UIObject.transform;
			eff_comp.transform.position = effect_pos;
			DestroyObject(eff_comp, 2.0f);
		}
	}
}
