using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
//	AttackMainPvPDlg: the bottom-left control panel and the guide, the grids of
//	the panel, and the values of the screen the battle updates (resource, play
//	time, usemap countdown, drop limit, game over).
///////////////////////////////////////////////////////////////////////////////

public partial class AttackMainPvPDlg : UIForm
{
	/// <summary>
	/// The grids of the bottom-left panel by the list they show, with the name of their node
	/// under the scroll view: the buildings to build, a building's units and research, the
	/// general's distribution.
	/// </summary>
	static readonly Dictionary<eGridType, string> s_GridNames = new Dictionary<eGridType, string>()
	{
		{ eGridType.DEFAULT, "Build_Grid" },
		{ eGridType.BUILDING, "MakeUnit_Barrack_Grid" },
		{ eGridType.GENERAL, "Distribute_General_Grid" },
	};

	static readonly Dictionary<eGridType, string> s_CancelGridNames = new Dictionary<eGridType, string>()
	{
		{ eGridType.DEFAULT, "Cancel_Build_Grid" },
		{ eGridType.BUILDING, "Cancel_Barrack_Grid" },
		{ eGridType.GENERAL, "Cancel_General_Grid" },
	};

	/// <summary>
	/// The end of the countdown a usemap shows, in real seconds; 0 while none runs.
	/// </summary>
	private float m_fCountDownEndTime = 0f;

	#region 하단 왼쪽
	private void SetControlBottomLeftPvp()
	{
		Transform pTrans = _goSectionList[eSection.BOTTOM_LEFT].transform;
		AttackMainPvPDlg.BottomLeftCtrl ctrl = new BottomLeftCtrl();

		// 그리드 (빌드, 생산, 분배) and the queues to cancel under them
		UIForm.BindControl(pTrans, ref ctrl._scrollView, "DragPanel_Unit");
		ctrl.GirdList = new Dictionary<eGridType, UIGrid>();
		ctrl.CancelGirdList = new Dictionary<eGridType, UIGrid>();
		foreach (KeyValuePair<eGridType, string> pair in s_GridNames)
		{
			UIGrid grid = null;
			UIForm.BindControl(ctrl._scrollView.transform, ref grid, pair.Value);
			ctrl.GirdList.Add(pair.Key, grid);
		}
		foreach (KeyValuePair<eGridType, string> pair in s_CancelGridNames)
		{
			UIGrid grid = null;
			UIForm.BindControl(pTrans, ref grid, pair.Value);
			ctrl.CancelGirdList.Add(pair.Key, grid);
		}
		UIForm.BindControl(pTrans, ref ctrl.Sprite_backImagebar, "Sprite_BackImageBar");

		// 선택된 장군, 건물 정보
		ctrl.Gameobj_General = NkUtil.GetChildNoRecursive(pTrans, "General").gameObject;
		Transform pGeneral = ctrl.Gameobj_General.transform;
		ctrl.Gameobj_ButtonBasicInfo = NkUtil.GetChildNoRecursive(pGeneral, "Button_BasicInfo").gameObject;
		UIForm.BindControl(pGeneral, ref ctrl.Progress_HPbar, "ProgressBar_HP");
		UIForm.BindControl(pGeneral, ref ctrl.Sprite_Face, "Sprite_Face");
		UIForm.BindControl(pGeneral, ref ctrl.Label_GeneralName, "Label_GeneralName");
		UIForm.BindControl(pGeneral, ref ctrl.Label_RemainTime, "Label_RemainTime");
		ctrl.Label_RemainTime.gameObject.SetActive(false);

		// 장군 스킬
		ctrl.Gameobj_GeneralSkill = NkUtil.GetChildNoRecursive(pGeneral, "GeneralSkill").gameObject;
		Transform pSkill = ctrl.Gameobj_GeneralSkill.transform;
		ctrl.Gameobj_BtnSkill = NkUtil.GetChildNoRecursive(pSkill, "Btn_Skill").gameObject;
		UIForm.BindControl(pSkill, ref ctrl.Sprite_Skill, "Sprite_Skill");
		UIForm.BindControl(pSkill, ref ctrl.fillsprite_generalSkill, "FilledSprite (GaugeBlackBack)");
		UIForm.BindControl(pSkill, ref ctrl.Label_Skill, "Label_Skill");

		// 장군 전체 선택
		ctrl.Gameobj_General_All = NkUtil.GetChildNoRecursive(pTrans, "General_All").gameObject;
		UIForm.BindControl(ctrl.Gameobj_General_All.transform, ref ctrl.Gird_GeneralAll_Info, "Grid_GeneralAll_Info");
		UIForm.BindControl(ctrl.Gameobj_General_All.transform, ref ctrl.Gird_GeneralAll_Skill, "Grid_GeneralAll_Skill");
		ctrl.Gameobj_General_All.SetActive(false);

		// 스마트 핑
		UIForm.BindControl(pTrans, ref ctrl.Button_SmartPing, "Button_SmartPing");
		UIForm.BindEvent(ctrl.Button_SmartPing, OnClickSmartPing);
		ctrl.Trans_SmartPingOn = NkUtil.GetChildNoRecursive(ctrl.Button_SmartPing.transform, "Sprite_SmartPingOn");
		ctrl.Trans_SelectSmartPing = NkUtil.GetChildNoRecursive(pTrans, "SelectSmartPing");
		UIForm.BindControl(ctrl.Trans_SelectSmartPing, ref ctrl.Button_SelectSmartPingCancel, "Button_Cancel");
		UIForm.BindEvent(ctrl.Button_SelectSmartPingCancel, OnClickSmartPingCancel);
		ctrl.Trans_SelectSmartPingType = NkUtil.GetChildNoRecursive(ctrl.Trans_SelectSmartPing, "SelectSmartPingType");
		UIForm.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Button_SmartPingType_Omw, "Button_Omw");
		UIForm.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Toggle_SmartPingType_Omw, "Button_Omw");
		UIForm.BindEvent(ctrl.Button_SmartPingType_Omw, OnClickSmartPingTypeOmw);
		UIForm.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Button_SmartPingType_Warning, "Button_Warning");
		UIForm.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Toggle_SmartPingType_Warning, "Button_Warning");
		UIForm.BindEvent(ctrl.Button_SmartPingType_Warning, OnClickSmartPingTypeWarning);
		UIForm.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Button_SmartPingType_Attack, "Button_Attack");
		UIForm.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Toggle_SmartPingType_Attack, "Button_Attack");
		UIForm.BindEvent(ctrl.Button_SmartPingType_Attack, OnClickSmartPingTypeAttack);
		ctrl.Trans_SmartPingSystemMessage = NkUtil.GetChildNoRecursive(ctrl.Trans_SelectSmartPing, "SmartPingSystemMessage");
		ctrl.Trans_SmartPingOn.gameObject.SetActive(false);
		ctrl.Trans_SelectSmartPing.gameObject.SetActive(false);

		// 병력 분배
		ctrl.m_tDistribute.Trans_Distribute = NkUtil.GetChildNoRecursive(pTrans, "Distribute");
		UIForm.BindControl(ctrl.m_tDistribute.Trans_Distribute, ref ctrl.m_tDistribute.Button_Plus, "Button_Plus");
		UIForm.BindControl(ctrl.m_tDistribute.Trans_Distribute, ref ctrl.m_tDistribute.Button_Minus, "Button_Minus");
		UIForm.BindControl(ctrl.m_tDistribute.Trans_Distribute, ref ctrl.m_tDistribute.Button_Save, "Button_Save");
		UIForm.BindEvent(ctrl.m_tDistribute.Button_Plus, Onclick_Distribute_Plus);
		UIForm.BindEvent(ctrl.m_tDistribute.Button_Minus, Onclick_Distribute_Minus);
		UIForm.BindEvent(ctrl.m_tDistribute.Button_Save, OnClick_Distribute_Save);
		ctrl.m_tDistribute.Trans_Distribute.gameObject.SetActive(false);

		// 선택 취소
		ctrl.Gameobj_SelectCancel = NkUtil.GetChildNoRecursive(pTrans, "SelectCancel").gameObject;
		UIForm.BindControl(ctrl.Gameobj_SelectCancel.transform, ref ctrl.Sprite_Cancel_Face, "Sprite_Face");
		UIButtonEx btnDeSelect = null;
		UIForm.BindControl(ctrl.Gameobj_SelectCancel.transform, ref btnDeSelect, "Button_Cancel");
		UIForm.BindEvent(btnDeSelect, OnClickDeSelect);
		ctrl.Gameobj_SelectCancel.SetActive(false);

		// 메뉴, 자동 생산
		ctrl.Gameobj_Menu = NkUtil.GetChildNoRecursive(pTrans, "Menu").gameObject;
		UIForm.BindControl(ctrl.Gameobj_Menu.transform, ref ctrl.Button_Menu, "Button_Menu");
		UIForm.BindEvent(ctrl.Button_Menu, OnclickMenu);
		UIForm.BindControl(ctrl.Gameobj_Menu.transform, ref ctrl.Button_AutoMake, "Button_AutoMake");
		UIForm.BindEvent(ctrl.Button_AutoMake, OnclickAutoMake);
		UIForm.BindControl(ctrl.Button_AutoMake.transform, ref ctrl.Sprite_AutoMake, "Sprite_AutoMake");

		// 생산, 건설 취소
		ctrl.Gameobj_AdditionalBg_Unit = NkUtil.GetChildNoRecursive(pTrans, "AdditionalBg_Unit").gameObject;
		ctrl.Gameobj_BuildingCancel = NkUtil.GetChildNoRecursive(pTrans, "BuildingCancel").gameObject;
		ctrl.GameObj_BuildCancelButton = NkUtil.GetChildNoRecursive(ctrl.Gameobj_BuildingCancel.transform, "Button_BuildingCancel").gameObject;
		UIForm.BindControl(ctrl.Gameobj_BuildingCancel.transform, ref ctrl.Button_BuildingCanel, "Button_BuildingCancel");
		UIForm.BindEvent(ctrl.Button_BuildingCanel, OnClickCancel);
		UIForm.BindControl(ctrl.GameObj_BuildCancelButton.transform, ref ctrl.Sprite_BuildingCancel, "Sprite_Face");
		UIForm.BindControl(ctrl.GameObj_BuildCancelButton.transform, ref ctrl.Label_BuildingCancel, "Label_Count");
		ctrl.Gameobj_AdditionalBg_Unit.SetActive(false);
		ctrl.Gameobj_BuildingCancel.SetActive(false);

		// 미니맵
		ctrl.GameObj_Minimap = NkUtil.GetChildNoRecursive(pTrans, "Minimap").gameObject;

		// 선택 정보
		ctrl.GameObj_SelectedInfo = NkUtil.GetChildNoRecursive(pTrans, "SelectedInfo").gameObject;
		UIForm.BindControl(ctrl.GameObj_SelectedInfo.transform, ref ctrl.Label_SelectedInfoTitle, "Label_SelectedInfoTitle");
		UIForm.BindControl(ctrl.GameObj_SelectedInfo.transform, ref ctrl.Label_SelectedInfo, "Label_SelectedInfo");
		UIForm.BindControl(ctrl.GameObj_SelectedInfo.transform, ref ctrl.Sprite_building, "Sprite_Building");
		ctrl.GameObj_SelectedInfo.SetActive(false);

		// 건물 제거
		ctrl.Trans_RemoveBuilding = NkUtil.GetChildNoRecursive(pTrans, "RemoveBuilding");
		UIForm.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Button_RemoveBuilding, "Button_RemoveBuilding");
		UIForm.BindEvent(ctrl.Button_RemoveBuilding, OnClickRemoveBuilding);
		UIForm.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Sprite_RemoveBuilding, "Sprite_RemoveBuilding");
		UIForm.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Label_RemoveBuilding, "Label_RemoveBuilding");
		UIForm.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Blink_RemoveBuilding, "Sprite_RemoveBuilding");
		ctrl.Trans_RemoveBuilding.gameObject.SetActive(false);

		this._bottomLeftCtrl = ctrl;
	}
	#endregion 하단 왼쪽

	#region 가이드
	private void SetControlGuide()
	{
		Transform pTrans = _goSectionList[eSection.GUIDE].transform;
		AttackMainPvPDlg.Guide guide = new Guide();

		guide.Gameobj_Guide_WIN = NkUtil.GetChildNoRecursive(pTrans, "Guide_WIN").gameObject;
		UIForm.BindControl(guide.Gameobj_Guide_WIN.transform, ref guide.Label_GuideContents, "Label_GuideContents");
		UIButtonEx btnNext = null;
		UIForm.BindControl(guide.Gameobj_Guide_WIN.transform, ref btnNext, "Button_Next");
		UIForm.BindEvent(btnNext, NextNarration);
		guide.Label_GuideContents.gameObject.SetActive(false);
		guide.Gameobj_Guide_WIN.SetActive(false);

		this._Guide = guide;
	}
	#endregion 가이드

	#region 그리드
	/// <summary>
	/// Only the grid of the type is shown, with every cell hidden: the caller shows the cells it
	/// fills. The cancel queues are emptied the same way.
	/// </summary>
	public void InitGridList(eGridType type)
	{
		foreach (KeyValuePair<eGridType, UIGrid> pair in _bottomLeftCtrl.GirdList)
		{
			if (pair.Value == null)
				continue;

			pair.Value.gameObject.SetActive(pair.Key == type);
			HideGridCells(pair.Value);
		}
		foreach (KeyValuePair<eGridType, UIGrid> pair in _bottomLeftCtrl.CancelGirdList)
		{
			if (pair.Value == null)
				continue;

			pair.Value.gameObject.SetActive(pair.Key == type);
			HideGridCells(pair.Value);
		}
	}

	private void HideGridCells(UIGrid grid)
	{
		Transform trans = grid.transform;
		for (int i = 0; i < trans.childCount; ++i)
		{
			trans.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// No cell of the grid shown stays chosen.
	/// </summary>
	public void InitGirdToggle()
	{
		UIGrid grid = null;
		if (!_bottomLeftCtrl.GirdList.TryGetValue(gridtype, out grid) || grid == null)
			return;

		Transform trans = grid.transform;
		for (int i = 0; i < trans.childCount; ++i)
		{
			UIToggle toggle = trans.GetChild(i).gameObject.GetComponent<UIToggle>();
			if (toggle == null)
				continue;

			toggle.optionCanBeNone = true;
			toggle.value = false;
			toggle.optionCanBeNone = false;
		}
	}

	public UIScrollView GetScrollView()
	{
		return _bottomLeftCtrl._scrollView;
	}

	public UISprite Get_BottomLeft_ImageBar()
	{
		return _bottomLeftCtrl.Sprite_backImagebar;
	}
	#endregion 그리드

	#region 전투 화면 갱신
	/// <summary>
	/// The screen of a PvP battle as it starts: every section shows, and the bottom-left panel
	/// lists the buildings to build with nothing chosen.
	/// </summary>
	public void SetUI()
	{
		foreach (KeyValuePair<eSection, GameObject> pair in _goSectionList)
		{
			pair.Value.SetActive(true);
		}

		gridtype = eGridType.DEFAULT;
		InitGridList(gridtype);
		_bottomLeftCtrl.Gameobj_AdditionalBg_Unit.SetActive(false);
		_bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(false);
		_bottomLeftCtrl.Gameobj_SelectCancel.SetActive(false);
		_bottomLeftCtrl.Gameobj_General_All.SetActive(false);
		_bottomLeftCtrl.GameObj_SelectedInfo.SetActive(false);
		_bottomLeftCtrl.Trans_RemoveBuilding.gameObject.SetActive(false);
		ShowDistribute(false);

		lastUpdateCountDownTime = -2;
		m_fCountDownEndTime = 0f;
		_topCtrl.Label_CountDown.text = string.Empty;
		_topCtrl.Label_CountDownText.text = string.Empty;
	}

	/// <summary>
	/// The resource shown climbs a tenth of the way to the player's amount each call (at least
	/// one), so a gain is counted up; the play time is written once a second; a usemap countdown
	/// runs under it until it ends.
	/// </summary>
	public void UpdateMainPvPUI(int winScore, int loseScore, int amount, int maxAmount, ref int showResource, float elapsedTime)
	{
		if (showResource != amount)
		{
			int step = (amount - showResource) / 10;
			if (step == 0)
				step = (amount > showResource) ? 1 : -1;
			showResource += step;
		}
		m_sbTempString.Length = 0;
		_topLeftCtrl.Label_ResourceQty.text = m_sbTempString.AppendFormat("{0:N0}", showResource).ToString();
		if (maxAmount > 0)
			_topLeftCtrl.Slider_Resource.value = Mathf.Clamp01((float)showResource / (float)maxAmount);

		int sec = (int)elapsedTime;
		if (sec != lastUpdateCountDownTime)
		{
			lastUpdateCountDownTime = sec;
			_topCtrl.Label_CountDown.text = PublicMethod.BattleConvertTimeShortString(sec, true);

			if (m_fCountDownEndTime > 0f)
			{
				int left = (int)System.Math.Ceiling(m_fCountDownEndTime - Time.realtimeSinceStartup);
				if (left <= 0)
				{
					m_fCountDownEndTime = 0f;
					_topCtrl.Label_CountDownText.text = string.Empty;
				}
				else
				{
					_topCtrl.Label_CountDownText.text = PublicMethod.BattleConvertTimeShortString(left, true);
				}
			}
		}
	}

	/// <summary>
	/// A usemap starts a countdown of timeSec seconds; 0 or less takes it away.
	/// </summary>
	public void ShowCountDownTimer(int timeSec)
	{
		if (timeSec <= 0)
		{
			m_fCountDownEndTime = 0f;
			_topCtrl.Label_CountDownText.text = string.Empty;
			return;
		}

		m_fCountDownEndTime = Time.realtimeSinceStartup + timeSec;
		_topCtrl.Label_CountDownText.gameObject.SetActive(true);
		_topCtrl.Label_CountDownText.text = PublicMethod.BattleConvertTimeShortString(timeSec, true);
	}

	/// <summary>
	/// The units the player has out against the most he may have.
	/// </summary>
	public void PVP_DropLimit(int unit_count, int max_count)
	{
		m_sbTempString.Length = 0;
		_topLeftCtrl.Label_DropLimitText.text = m_sbTempString.AppendFormat("{0}/{1}", unit_count, max_count).ToString();
		_topLeftCtrl.Slider_DropLimit.value = (max_count > 0) ? Mathf.Clamp01((float)unit_count / (float)max_count) : 0f;
	}

	/// <summary>
	/// The local player is out of the game: what he chose is let go, and the panels that give
	/// orders close; the screen stays to watch the rest of the battle.
	/// </summary>
	public void GameOver()
	{
		selectgeneral = null;
		selObj = null;
		isGeneralDrag = false;
		isAllGeneralDrag = false;
		isMechanicDrag = false;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;

		_goSectionList[eSection.BOTTOM_LEFT].SetActive(false);
		_goSectionList[eSection.TOP_RIGHT].SetActive(false);
	}
	#endregion 전투 화면 갱신
}
