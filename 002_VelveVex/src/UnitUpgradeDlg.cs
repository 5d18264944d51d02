/*
 * Runs a unit-upgrade window for the selected territory building. It shows a scrolling list of
 * units that can be upgraded, and a detail panel with the chosen unit's current and next-level
 * values plus a button to start or instantly finish its upgrade. SetControl must run first: it
 * binds every label and button from the prefab and wires clicks by method name to scene objects.
 * Open then picks a unit and fills the panel, and UpdateData rebuilds the list from rows that
 * GetCellUI creates lazily and reuses. The list, the detail panel and the two stat pages share
 * _selectedUnitKind, which drives the row highlight, the page content and the scroll target.
 * Update refreshes the remaining time and instant-finish price about every 100 ms.
 */
using UnityEngine;
using ValtaNix;
using System.Text;
using System.Collections.Generic;
using BaseTable;

/// <summary>
/// 학교 업글 된 유닛 UI
/// </summary>
public class UnitUpgradeDlg : UIForm
{
    /// <summary>
    /// Category that a list refresh filters on. SCHOOL and WORKSHOP keep only units of the matching
    /// unit-info type and check the matching content limit. INCHANT matches neither filter, so
    /// UpdateData lists every unit type and applies no content limit for it.
    /// </summary>
    public enum eType
    {
        SCHOOL,
        WORKSHOP,
        INCHANT
    }

    // Cell UI
    public class UnitUpgradeCellUI
    {
        /// <summary>
        /// Root of one instantiated row. When the list shrinks the row is hidden rather than
        /// destroyed, and a later refresh reuses it.
        /// </summary>
        public GameObject _go = null;
        /// <summary>
        /// Its data holds the row's unit kind, which the selection highlight and GetSelectedItem
        /// compare with _selectedUnitKind.
        /// </summary>
        public UIButtonEx _button = null;               // 각 항목 터치
        public UISprite _spriteFace = null;             // 얼굴 이미지
        public UILabel _labelLevel = null;              // 레벨
        public UILabel _labelName = null;               // 이름
        public UISprite _spriteSelectedLine = null;     // 선택된 확인
        public UILabel _labelMaxLabel = null;           // 최대 레벨 표시
        public UILabel _labelRequireLevel = null;       // 필요 학교 레벨 표시
        /// <summary>
        /// Visible only when the unit has a next level and is not blocked by the building level.
        /// </summary>
        public GameObject _goMoney = null;               // 돈 아이템
        public UILabel _labelUpgradeCost = null;        // 다음 업그레이 비용
        /// <summary>
        /// Dark overlay, shown on rows that are maxed or blocked by the building level.
        /// </summary>
        public UISprite _spriteBlackBack = null;        // 최대 레벨 또는 현재 레벨이 잠김
        /// <summary>
        /// Shown only on the row whose kind equals the unit the building is currently working on.
        /// </summary>
        public UILabel _labelUpgrading = null;          // 현재 업그레이 중
        /// <summary>
        /// Filled with the unit's Space value as text.
        /// </summary>
        public UILabel Label_UsePopulationNum;
    }

    // 세부정보
    public class UnitUpgradeSelectedInfo
    {
        //
        // 첫번째 트랜스폼 - 레벨
        //
        public Transform _trans1 = null;

        /// <summary>
        /// Receives the body portrait atlas and sprite name in UpdateSelectedInfo, not the row
        /// portrait sprite.
        /// </summary>
        public UISprite _spriteFace = null;         // 얼굴 이미지

        /// <summary>
        /// Row 1 is reused: page 0 puts the level here, and page 1 puts Regist_Bind here, or
        /// Regist_Freeze for workshop units.
        /// </summary>
        public UILabel _labelLevelText = null;      // 레벨 글자
        public UILabel _labelLevel1 = null;         // 현재 레벨
        public UILabel _labelLevel2 = null;         // 업그레이 레벨
        public UISprite _spriteLevelArrow = null;   // 레벨 화살표
        public UILabel _labelLevelDesc = null;      // 레벨 상세

        //
        // 두번째 트랜스폼 - 능력치
        //
        public Transform _trans2 = null;

        /// <summary>
        /// Row 2: page 0 shows power, page 1 shows Regist_Freeze for non-workshop units.
        /// </summary>
        public UILabel _labelPowerText = null;      // 능력치 글자
        public UILabel _labelPower1 = null;         // 현재 능력치
        public UILabel _labelPower2 = null;         // 업그레이 능력치
        public UISprite _spritePowerArrow = null;   // 능력치 화살표
        public UILabel _labelPowerDesc = null;      // 능력치 상세

        //
        // 세번째 트랜스폼 - 체력
        //
        public Transform _trans3 = null;

        /// <summary>
        /// Row 3: page 0 shows HP, page 1 shows Regist_Deceive, or "-" when neither level has any.
        /// </summary>
        public UILabel _labelHPText = null;         // 체력 글자
        public UILabel _labelHp1 = null;            // 현재 체력
        public UILabel _labelHp2 = null;            // 업그레이 체력
        public UISprite _spriteHpArrow = null;      // 체력 화살표
        public UILabel _labelHpDesc = null;         // 체력 상세

        //
        // 네번째 트랜스폼 - 비용
        //
        public Transform _trans4 = null;

        /// <summary>
        /// Row 4: page 0 shows the make cost in rice, page 1 shows skill damage only for
        /// INCHANT_1_NUM_0.
        /// </summary>
        public UILabel _labelCostText = null;       // 비용 글자
        public UILabel _labelCost1 = null;          // 현재 비용
        public UILabel _labelCost2 = null;          // 업그레이 비용
        public UISprite _spriteCostArrow = null;    // 비용 화살표
        public UILabel _labelCostDesc = null;       // 비용 상세

        /// <summary>
        /// Hidden when the selected unit cannot go further.
        /// </summary>
        public GameObject _goTime = null;           // 시간 오브젝트
        public UILabel _labelMakeTime = null;       // 업그레이 소요시간

        /// <summary>
        /// Its data is set to the shown unit kind in UpdateSelectedInfo.
        /// </summary>
        public UIButtonEx _buttonHelp = null;       // 병사 도움말

        // 페이지버튼
        public UIButton _btnPrevPage = null;
        /// <summary>
        /// Only one of the two page buttons is visible at a time: next on page 0, previous on page
        /// 1.
        /// </summary>
        public UIButton _btnNextPage = null;
    }

	// Attribute
    const string UI_CONTENT_NAME = "SelectUnitUpgrade_New";

    // Info
    Dictionary<int, UnitUpgradeCellUI> _cellUIList = new Dictionary<int,UnitUpgradeCellUI>();
    /// <summary>
    /// A single shared instance. SetControlSelectedInfo fills every field once, and each selection
    /// rewrites the texts.
    /// </summary>
    UnitUpgradeSelectedInfo _selectedInfo = new UnitUpgradeSelectedInfo();

    UILabel _labelTitle = null;
    UILabel _labelLevel = null;

    // 화면 상단
    UIButton _buttonClose = null;

    // 업그레이드 버튼
    UIButtonEx _buttonCash = null;
    /// <summary>
    /// Shows the instant-finish price from GetCostZemFromBuild, or interface text 2271 when that
    /// price is 0.
    /// </summary>
    UILabel _labelCash = null;
    /// <summary>
    /// Starts an upgrade. It is enabled only when a next level exists and the building level is
    /// high enough.
    /// </summary>
    UIButtonEx _buttonCost = null;
    UILabel _labelCost = null;
    /// <summary>
    /// Repainted in the same color as the cost label, light or red, depending on CanUnitUpgrade.
    /// </summary>
    UILabel _labelUpgradeStart = null;

    // 학교 리스트
    UIScrollView _scrollViewSchool = null;
    /// <summary>
    /// Rows are children of this grid. Its cellHeight sets row spacing in AddCellUI and the content
    /// height that PanelPositionSetting compares.
    /// </summary>
    UIGrid _gridSchool = null;

    // 시간 갱신
    System.DateTime lastUpdated;

    // 상세정보
    GameObject _goSelectedInfo = null;

    /// <summary>
    /// -1 until Open or a selection sets it. Open keeps the previous value when the building
    /// matches none of its cases.
    /// </summary>
    int _selectedUnitKind = -1;

    /// <summary>
    /// Set only by load_body_png and cleared by free_body_png, which Close calls. Empty means there
    /// is nothing to unload.
    /// </summary>
    string loaded_body_png_name = string.Empty;

    /// <summary>
    /// Reused for resource paths and sprite names. Its Length is reset to 0 before each use so old
    /// text never leaks into the next string.
    /// </summary>
    StringBuilder _sbTemp = new StringBuilder();

	// Override
    public override void BindUIControls()
    {
    }

    public override void BindUIEvents()
    {
    }

    public override void Init()
    {
    }

    public override void SetControl()
    {
        // Starts the Update throttle from now, so the first timed refresh comes at least 100 ms
        // after setup.
        lastUpdated = System.DateTime.Now;

        // All four binders must finish before Open, UpdateData or Update run, because those
        // methods dereference the bound controls directly.
        SetControlWin();

        SetControlUpgradeButton();

        SetControlScrollViewSchool();       // 학교 리스트

        SetControlSelectedInfo();           // 선택된 정보 창
    }

    public override void Update()
    {
        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. For example, with
        // the last update at 5,000 ms, a call at 5,099 ms returns and a call at 5,100 ms
        // refreshes, which limits work to about ten refreshes a second.
        long nowTicks = System.DateTime.Now.Ticks / 10000;
        long lastUpdate = lastUpdated.Ticks / 10000;
        if (nowTicks < lastUpdate + 100) return;

        lastUpdated = System.DateTime.Now;

        UpdateUpgradeTime();
    }

	public override void Open()
	{
		base.Open();

        // Removes any AudioSource on the window root immediately each time the window opens.
        AudioSource audio = UIObject.GetComponent<AudioSource>() as AudioSource;
        if (null != audio)
        {
            GameObject.DestroyImmediate(audio);
        }

        // The panel and both action buttons start hidden. UpdateSelectedInfo shows them only after
        // it finds a unit row, so a failed lookup leaves them hidden.
        _goSelectedInfo.SetActive(false);

        _buttonCash.gameObject.SetActive(false);
        _buttonCost.gameObject.SetActive(false);

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building != null)
        {
            // When the building is working on a school or workshop unit, that unit becomes the
            // selection, so the window opens on it.
            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(building.GetWorkUnitKind());

            if (unitInfo != null && (unitInfo.Type == (int) CTerritory.eUnitInfoType.SCHOOL_UNIT || unitInfo.Type == (int) CTerritory.eUnitInfoType.WORKSHOP_UNIT))
            {
                _selectedUnitKind = building.GetWorkUnitKind();
            }
            else if (building.kind == (int)CTerritory.eBuildingKind.KIND_SCHOOL)
            {
                // Otherwise the selection falls back to a fixed kind per building: 1004 for a
                // school, 1017 for a workshop.
                _selectedUnitKind = 1004;
            }
            else if (building.kind == (int)CTerritory.eBuildingKind.KIND_WORKSHOP)
            {
                _selectedUnitKind = 1017;
            }
        }

        // Runs even when no case matched. With the initial -1, the unit-table lookup inside
        // UpdateSelectedInfo decides whether anything is shown.
        UpdateSelectedInfo(_selectedUnitKind);
	}

	public override void Close()
	{
        base.Close();

        // Releases any portrait texture recorded in loaded_body_png_name after the base close.
        free_body_png();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

    // 윈도우 설정
    void SetControlWin()
    {
        // Win
        Transform trWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        // Title
        Transform trTitle = NkUtil.GetChildNoRecursive(trWin, "Title");

        // Title
        BindControl(trTitle, ref _labelTitle, "Label_Title");

        // Title
        BindControl(trTitle, ref _labelLevel, "Label_level");

        // 윈도우 닫기 버튼
        BindControl(trWin, ref _buttonClose, "Button_Close");

        // Click handlers are bound by method name to the first MonoBehaviour on this scene object.
        // GameObject.Find only returns active objects, so UIEventUnitUpgrade must be active when
        // SetControl runs.
        GameObject goEventTarget = GameObject.Find("UIEventUnitUpgrade");
        MonoBehaviour monoEventTarget = goEventTarget.GetComponent<MonoBehaviour>();

        _buttonClose.onClick.Add(new EventDelegate(monoEventTarget, "OnClickClose"));
    }

    // 업그레이하기 버튼 
    void SetControlUpgradeButton()
    {
        // 즉시 완료
        BindControl(UIObject.transform, ref _buttonCash, "Button_Cash");
        // The cost label is looked up under the button, so the button must be bound first. Both
        // buttons contain a child with the same name, Label_UpgradeCost.
        BindControl(_buttonCash.transform, ref _labelCash, "Label_UpgradeCost");

        // 업그레이 시작
        BindControl(UIObject.transform, ref _buttonCost, "Button_Cost");
        BindControl(_buttonCost.transform, ref _labelCost, "Label_UpgradeCost");
        BindControl(_buttonCost.transform, ref _labelUpgradeStart, "Label");

        GameObject goEventTarget = GameObject.Find("UIEventUnitUpgrade");
        MonoBehaviour monoEventTarget = goEventTarget.GetComponent<MonoBehaviour>();

        // Both buttons call the same handler. Each carries the unit kind in its data, set by
        // UpdateSelectedInfo, and UpdateSelectedInfo makes at most one of them visible at a time.
        _buttonCash.onClick.Add(new EventDelegate(monoEventTarget, "OnClickUpgradeCost"));
        _buttonCost.onClick.Add(new EventDelegate(monoEventTarget, "OnClickUpgradeCost"));
    }

    // 학교 리스트
    void SetControlScrollViewSchool()
    {
        BindControl(UIObject.transform, ref _scrollViewSchool, "DragPanel_School");

        BindControl(_scrollViewSchool.transform, ref _gridSchool, "Grid_School");

        // Hides every child already under the grid, so only rows that UpdateData activates later
        // are visible.
        int nChildCount = _gridSchool.transform.childCount;

        for (int i = 0; i < nChildCount; i++)
        {
            Transform tr = _gridSchool.transform.GetChild(i);

            if (null == tr) continue;

            tr.gameObject.SetActive(false);
        }
    }

    void SetControlSelectedInfo()
    {
        //
        // SelectedInfo
        //
        Transform transInfo = NkUtil.GetChildNoRecursive(UIObject.transform, "SelectedInfo");

        // Kept so that Open can hide the whole panel and UpdateSelectedInfo can show it.
        _goSelectedInfo = transInfo.gameObject;

        Transform transState = NkUtil.GetChildNoRecursive(transInfo, "Stat");

        // List
        Transform transGrid = NkUtil.GetChildNoRecursive(transState, "Grid_School");

        // The four stat rows are found by the child names 1 to 4 under Stat/Grid_School.
        _selectedInfo._trans1 = NkUtil.GetChildNoRecursive(transGrid, "1");
        _selectedInfo._trans2 = NkUtil.GetChildNoRecursive(transGrid, "2");
        _selectedInfo._trans3 = NkUtil.GetChildNoRecursive(transGrid, "3");
        _selectedInfo._trans4 = NkUtil.GetChildNoRecursive(transGrid, "4");

        BindControl(transInfo, ref _selectedInfo._spriteFace, "Sprite_Port");

        // Level
        BindControl(_selectedInfo._trans1, ref _selectedInfo._labelLevelText, "Label_LvText");
        // Each description label is a child of its text label, not of the row, so the text label
        // has to be bound first.
        BindControl(_selectedInfo._labelLevelText.transform, ref _selectedInfo._labelLevelDesc, "Label_LvTextInfo");
        BindControl(_selectedInfo._trans1, ref _selectedInfo._labelLevel1, "Label_LvNum");
        BindControl(_selectedInfo._trans1, ref _selectedInfo._labelLevel2, "Label_LvNum2");
        // Every row has its own Sprite_Arrow. Searching under each row's transform keeps the four
        // arrows apart.
        BindControl(_selectedInfo._trans1, ref _selectedInfo._spriteLevelArrow, "Sprite_Arrow");

        // Power
        BindControl(_selectedInfo._trans2, ref _selectedInfo._labelPowerText, "Label_PowerText");
        BindControl(_selectedInfo._labelPowerText.transform, ref _selectedInfo._labelPowerDesc, "Label_PowerTextInfo");
        BindControl(_selectedInfo._trans2, ref _selectedInfo._labelPower1, "Label_PowerNum");
        BindControl(_selectedInfo._trans2, ref _selectedInfo._labelPower2, "Label_PowerNum2");
        BindControl(_selectedInfo._trans2, ref _selectedInfo._spritePowerArrow, "Sprite_Arrow");

        // HP
        BindControl(_selectedInfo._trans3, ref _selectedInfo._labelHPText, "Label_HPText");
        BindControl(_selectedInfo._labelHPText.transform, ref _selectedInfo._labelHpDesc, "Label_HPTextInfo");
        BindControl(_selectedInfo._trans3, ref _selectedInfo._labelHp1, "Label_HPNum");
        BindControl(_selectedInfo._trans3, ref _selectedInfo._labelHp2, "Label_HPNum2");
        BindControl(_selectedInfo._trans3, ref _selectedInfo._spriteHpArrow, "Sprite_Arrow");

        // Cost
        BindControl(_selectedInfo._trans4, ref _selectedInfo._labelCostText, "Label_CostText");
        BindControl(_selectedInfo._labelCostText.transform, ref _selectedInfo._labelCostDesc, "Label_CostTextInfo");
        BindControl(_selectedInfo._trans4, ref _selectedInfo._labelCost1, "Label_CostNum");
        BindControl(_selectedInfo._trans4, ref _selectedInfo._labelCost2, "Label_CostNum2");
        BindControl(_selectedInfo._trans4, ref _selectedInfo._spriteCostArrow, "Sprite_Arrow");

        // Time
        Transform transTime = NkUtil.GetChildNoRecursive(transInfo, "Time");

        // Toggled as a whole by UpdateSelectedInfo depending on whether the unit is maxed.
        _selectedInfo._goTime = transTime.gameObject;

        BindControl(transTime, ref _selectedInfo._labelMakeTime, "Label_MakeTime");

        BindControl(transInfo, ref _selectedInfo._buttonHelp, "Btn_Help");
        
        // The help button routes to a different event object, UIEventUnitInfo, and reads the unit
        // kind from its data.
        GameObject goEvent = GameObject.Find("UIEventUnitInfo");
        MonoBehaviour monoEvent = goEvent.GetComponent<MonoBehaviour>();

        _selectedInfo._buttonHelp.onClick.Add(new EventDelegate(monoEvent, "OnClickUnitInfo"));

        // 스탯<->능력치 버튼
        Transform PageT_Transform = NkUtil.GetChildNoRecursive(transInfo, "Page");
        BindControl(PageT_Transform, ref _selectedInfo._btnPrevPage, "Button_PreviousPage");
        BindControl(PageT_Transform, ref _selectedInfo._btnNextPage, "Button_NextPage");

        // 이벤트
        BindEvent(_selectedInfo._btnPrevPage, OnPrevPage);
        // Unlike the other buttons, the page buttons call local methods through BindEvent instead
        // of a named handler on a scene object.
        BindEvent(_selectedInfo._btnNextPage, OnNextPage);
    }


    /// <summary>
    /// 없으면 쎄로 생성
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    UnitUpgradeCellUI GetCellUI(int index)
    {
        // Creates rows on demand. UpdateData asks for indices 1, 2, 3 and so on in order, so the
        // dictionary holds keys 1 to Count, which the hiding loop in UpdateData relies on.
        if (!_cellUIList.ContainsKey(index))
        {
            AddCellUI(index);
        }

        // Looks the row up by key; it is present when AddCellUI added it.
        return _cellUIList[index];
    }

    /// <summary>
    /// 쎌 UI 생성
    /// </summary>
    /// <param name="index"></param>
    void AddCellUI(int index)
    {
        // Each row is a fresh instance of one prefab: Load_Non_Instantiate loads it and
        // Object.Instantiate clones it.
        string fileName = string.Format("Interface/{0}", UI_CONTENT_NAME);

        Object obj = Load_Non_Instantiate(fileName, "UI Root (2D)", TsLoadRequest.LoadType.None);

        // If loading or cloning fails, nothing is added to _cellUIList.
        if (obj == null) return;

        GameObject goNew = Object.Instantiate(obj) as GameObject;

        if (null == goNew) return;

        // Two-digit padded name, so index 3 gives UpgradeUnit03. The row's button is then looked
        // up under the new row by this same name.
        string name = string.Format("UpgradeUnit{0:D2}", index);

        Vector3 vecPos = Vector3.zero;

        // Rows stack downward from y = 0. Index 1 sits at 0 and index 3 at -2 × cellHeight, so a
        // cellHeight of 100 puts row 3 at -200.
        vecPos.y = -(index - 1) * _gridSchool.cellHeight;

        // The parent is set before the local scale and position, so both are interpreted in the
        // grid's space.
        goNew.transform.parent = _gridSchool.transform;
        // Copies the grid's own local scale onto the new row.
        goNew.transform.localScale = _gridSchool.transform.localScale;
        goNew.transform.localPosition = vecPos;
        goNew.name = name;

        goNew.SetActive(true);

        //////////////////////////////////////////////////////////////////////////

        UnitUpgradeCellUI cellUI = new UnitUpgradeCellUI();

        cellUI._go = goNew;
        
        // 버튼
        BindControl(goNew.transform, ref cellUI._button, name);

        BindControl(goNew.transform, ref cellUI._spriteFace, "Sprite_Face");
        BindControl(goNew.transform, ref cellUI._labelLevel, "Label_Lv");
        BindControl(goNew.transform, ref cellUI._labelName, "Label_Name");
        BindControl(goNew.transform, ref cellUI._spriteSelectedLine, "Sprite_SelectedLine");

        BindControl(goNew.transform, ref cellUI._labelMaxLabel, "Label_MaxLevel");

        BindControl(goNew.transform, ref cellUI._labelRequireLevel, "Label_RequireLevel");

        Transform transformMoney = NkUtil.GetChildNoRecursive(goNew.transform, "Money");

        cellUI._goMoney = transformMoney.gameObject;

        BindControl(goNew.transform, ref cellUI._labelUpgradeCost, "Label_UpgradeCost");

        BindControl(goNew.transform, ref cellUI._spriteBlackBack, "Sprite (BlackBack)");

        BindControl(goNew.transform, ref cellUI._labelUpgrading, "Label_Upgrading");

        BindControl(goNew.transform, ref cellUI.Label_UsePopulationNum, "Label_UsePopulationNum");

        GameObject goEvent = GameObject.Find("UIEventUnitUpgrade");
        MonoBehaviour monoEvent = goEvent.GetComponent<MonoBehaviour>();

        // Every row click goes to OnClickSelectUnit on the shared event object. The row itself is
        // told apart only by _button.data.
        cellUI._button.onClick.Add(new EventDelegate(monoEvent, "OnClickSelectUnit"));

        _cellUIList.Add(index, cellUI);
    }

    /// <summary>
    /// 현재 선택된 건물의 데이터로 표시
    /// </summary>
    public void UpdateData(eType type)
    {
        // 고정값
        bool maxOnlyOneShown = true;                // 만료는 반드시 하나만 보여준다.

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        // Nothing changes when no building is selected or when its kind and level have no
        // building-table row.
        if (building == null) return;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level);
        if (buildingInfo == null) return;

        string strBuildingName = buildingInfo.Name;

        // Title
        _labelTitle.text = strBuildingName;

        // level
        _labelLevel.text = string.Format("Lv.{0:N0}[-]", buildingInfo.Level);

        // 리스트
        int nIndex = 1;

        // Two passes over the same kind list set the order. The first lists rows not blocked by
        // building level, the second lists blocked rows, each in KindList order. nIndex keeps
        // counting across both passes.
        List<int> unitKindList = NrTSingleton<TableUnitInfo>.Instance.KindList();

        foreach (int kind in unitKindList)
        {
            // The current level comes from the territory. Unit stats are read for that level and
            // upgrade data for the next one.
            int currentLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
            int nextLevel = currentLevel + 1;

            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, currentLevel);
            if (unitInfo == null) continue;

            // 학교거나 공방 타입만 보여 준다.
            if ((type == eType.SCHOOL) && (unitInfo.Type != (int)CTerritory.eUnitInfoType.SCHOOL_UNIT))
            {
                continue;
            }

            if ((type == eType.WORKSHOP) && (unitInfo.Type != (int)CTerritory.eUnitInfoType.WORKSHOP_UNIT))
            {
                continue;
            }

            // Upgrade data is keyed by the next level. A missing row means the unit has no further
            // step.
            NrUpgradeInfo upgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(kind, nextLevel);

            // 다음 단계가 없으면 만료
            bool max = (null == upgradeInfo);

            if (upgradeInfo != null)
            {
                if (type == eType.SCHOOL)
                {
                    // A content limit also caps the list. When its PARAM_1 is at or below the
                    // level the building must reach, the unit counts as maxed. For example, with
                    // PARAM_1 = 10, REQUIRE_BUILDING_LV 10 or 11 gives max, but 9 does not.
                    NrContentlimit contentlimit = NrTSingleton<TableContentlimit>.Instance.Get("SCHOOL_LEVEL");

                    if (contentlimit != null && contentlimit.PARAM_1 <= upgradeInfo.REQUIRE_BUILDING_LV)
                    {
                        max = true;
                    }
                }

                if (type == eType.WORKSHOP)
                {
                    NrContentlimit contentlimit = NrTSingleton<TableContentlimit>.Instance.Get("WORKSHOP_LEVEL");

                    if (contentlimit != null && contentlimit.PARAM_1 <= upgradeInfo.REQUIRE_BUILDING_LV)
                    {
                        max = true;
                    }
                }
            }

            // 1레벨 까지인 데이터 최대레벨이라면 넣지 않음
            if (currentLevel == 1 && max) continue;

            // A level-1 unit that is already maxed was skipped just above, so it never appears.
            // remain means the building is below the required level: building level 4 against
            // REQUIRE_BUILDING_LV 5 gives true.
            bool remain = (upgradeInfo == null) ? false : (upgradeInfo.REQUIRE_BUILDING_LV > building.level);

            // Text naming the building and the level it must reach, such as the building name
            // followed by Lv.5. It is empty when there is no next step.
            string strRemain = (upgradeInfo == null) ? string.Empty : string.Format("{0} Lv.{1:N0}[-]", strBuildingName, upgradeInfo.REQUIRE_BUILDING_LV);

            // UI
            bool canUpgrade = false;
            if (upgradeInfo != null)
            {
                int GetWarningCode;
                bool isEnoughRes;
                bool isEnoughBTCard;
                bool isUsePcEnableTime;
                bool isElapseUpgradeTime;

                // Only the boolean result is used; the warning code and the flags are discarded.
                // Here the result only picks the cost color.
                canUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, kind, out GetWarningCode, out isEnoughRes, out isEnoughBTCard, out isUsePcEnableTime, out isElapseUpgradeTime);
            }

            // 업그레이드가 없다면 만료
            if (max)
            {
                // A maxed unit is never reported as blocked, so it stays in the first pass.
                remain = false;
            }

            // 만료가 남음보다 우선 순위
            if (remain)
            {
                // Blocked units are skipped here and listed by the second pass.
                continue;
            }

            // 업그레이드에 필요한 식량
            string strUpgradeCost = string.Empty;

            if (canUpgrade)
            {
                // Light text when CanUnitUpgrade passes, red otherwise. [-] closes the NGUI color
                // tag.
                strUpgradeCost = (upgradeInfo == null) ? string.Empty : string.Format("[FFEFDA]{0:N0}[-]", upgradeInfo.REQUIRE_RESOURCE_RICE);
            }
            else
            {
                strUpgradeCost = (upgradeInfo == null) ? string.Empty : string.Format("[FF4545]{0:N0}[-]", upgradeInfo.REQUIRE_RESOURCE_RICE);
            }

            // Rows are filled by position, so a row may show a different unit than it did in the
            // previous refresh.
            UnitUpgradeCellUI cellUI = GetCellUI(nIndex);

            cellUI._go.SetActive(true);

            cellUI._button.data = kind;

            // Row portrait sprite name built from the lower-cased unit code.
            string spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());

            cellUI._spriteFace.spriteName = spriteName;
            cellUI._labelLevel.text = string.Format("Lv.{0:N0}[-]", currentLevel);
            cellUI._labelName.text = unitInfo.Name;
            // The highlight is cleared here and restored by UpdateSelectedInfo at the end of
            // UpdateData.
            cellUI._spriteSelectedLine.gameObject.SetActive(false);
            // maxOnlyOneShown is always true, so these comparisons reduce to max and remain. In
            // this pass remain is always false, so the requirement label stays hidden and the
            // overlay appears only on maxed rows.
            cellUI._labelMaxLabel.gameObject.SetActive(maxOnlyOneShown == max);
            cellUI._labelRequireLevel.text = strRemain;
            cellUI._labelRequireLevel.gameObject.SetActive(maxOnlyOneShown == remain);
            // The price is shown only for rows that have a next step and no unmet building
            // requirement.
            cellUI._goMoney.SetActive(!max && !remain);
            cellUI._labelUpgradeCost.text = strUpgradeCost;

            cellUI.Label_UsePopulationNum.text = unitInfo.Space.ToString(); ;

            cellUI._spriteBlackBack.gameObject.SetActive(max || maxOnlyOneShown == remain);

            // Marks the row of the unit the building is working on, whichever pass lists it.
            cellUI._labelUpgrading.gameObject.SetActive(building.GetWorkUnitKind() == kind);

            nIndex++;
        }
                            
        // 건물 레벨이 부족한 유닛
        foreach (int kind in unitKindList)
        {
            int currentLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
            int nextLevel = currentLevel + 1;

            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, currentLevel);
            if (unitInfo == null) continue;

            // 학교거나 공방 타입만 보여 준다.
            if ((type == eType.SCHOOL) && (unitInfo.Type != (int)CTerritory.eUnitInfoType.SCHOOL_UNIT))
            {
                continue;
            }

            if ((type == eType.WORKSHOP) && (unitInfo.Type != (int)CTerritory.eUnitInfoType.WORKSHOP_UNIT))
            {
                continue;
            }
            
            // Same calculation as in the first pass. Only the filter at the end differs.
            NrUpgradeInfo upgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(kind, nextLevel);

            // 다음 단계가 없으면 만료
            bool max = (null == upgradeInfo);

            if (upgradeInfo != null)
            {
                if (type == eType.SCHOOL)
                {
                    NrContentlimit contentlimit = NrTSingleton<TableContentlimit>.Instance.Get("SCHOOL_LEVEL");

                    if (contentlimit != null && contentlimit.PARAM_1 <= upgradeInfo.REQUIRE_BUILDING_LV)
                    {
                        max = true;
                    }
                }

                if (type == eType.WORKSHOP)
                {
                    NrContentlimit contentlimit = NrTSingleton<TableContentlimit>.Instance.Get("WORKSHOP_LEVEL");

                    if (contentlimit != null && contentlimit.PARAM_1 <= upgradeInfo.REQUIRE_BUILDING_LV)
                    {
                        max = true;
                    }
                }
            }

            // 1레벨 까지인 데이터 최대레벨이라면 넣지 않음
            if (currentLevel == 1 && max) continue;

            bool remain = (upgradeInfo == null) ? false : (upgradeInfo.REQUIRE_BUILDING_LV > building.level);

            string strRemain = (upgradeInfo == null) ? string.Empty : string.Format("{0} Lv.{1:N0}[-]", strBuildingName, upgradeInfo.REQUIRE_BUILDING_LV);

            // UI
            bool canUpgrade = false;
            if (upgradeInfo != null)
            {
                int GetWarningCode;
                bool isEnoughRes;
                bool isEnoughBTCard;
                bool isUsePcEnableTime;
                bool isElapseUpgradeTime;

                canUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, kind, out GetWarningCode, out isEnoughRes, out isEnoughBTCard, out isUsePcEnableTime, out isElapseUpgradeTime);
            }

            // 업그레이드가 없다면 만료
            if (max)
            {
                // As in the first pass, max cancels remain.
                remain = false;
            }

            // 만료가 남음보다 우선 순위
            if (remain == false)
            {
                // Keeps only blocked units. Because max forces remain to false, every row here has
                // a next step and is not maxed.
                continue;
            }

            // 업그레이드에 필요한 식량
            string strUpgradeCost = string.Empty;

            if (canUpgrade)
            {
                strUpgradeCost = (upgradeInfo == null) ? string.Empty : string.Format("[FFEFDA]{0:N0}[-]", upgradeInfo.REQUIRE_RESOURCE_RICE);
            }
            else
            {
                strUpgradeCost = (upgradeInfo == null) ? string.Empty : string.Format("[FF4545]{0:N0}[-]", upgradeInfo.REQUIRE_RESOURCE_RICE);
            }

            UnitUpgradeCellUI cellUI = GetCellUI(nIndex);

            cellUI._go.SetActive(true);

            cellUI._button.data = kind;

            string spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());

            cellUI._spriteFace.spriteName = spriteName;
            cellUI._labelLevel.text = string.Format("Lv.{0:N0}[-]", currentLevel);
            cellUI._labelName.text = unitInfo.Name;
            cellUI._spriteSelectedLine.gameObject.SetActive(false);
            cellUI._labelMaxLabel.gameObject.SetActive(maxOnlyOneShown == max);
            cellUI._labelRequireLevel.text = strRemain;
            // Here remain is always true and max is false, so the requirement text shows, the
            // price is hidden and the overlay covers the row.
            cellUI._labelRequireLevel.gameObject.SetActive(maxOnlyOneShown == remain);
            cellUI._goMoney.SetActive(!max && !remain);
            cellUI._labelUpgradeCost.text = strUpgradeCost;

            cellUI.Label_UsePopulationNum.text = unitInfo.Space.ToString(); ;

            cellUI._spriteBlackBack.gameObject.SetActive(max || maxOnlyOneShown == remain);

            cellUI._labelUpgrading.gameObject.SetActive(building.GetWorkUnitKind() == kind);

            nIndex++;
        }

        // 사용하지 않은 UI 를 사라지게 한다.
        for (int i = nIndex; i <= _cellUIList.Count; i++)
        {
            // Hides rows left over from an earlier, longer list. For example, after five rows
            // nIndex is 6, and with Count 8 keys 6, 7 and 8 are hidden. Rows are never removed.
            UnitUpgradeCellUI cellUI = _cellUIList[i];

            cellUI._go.SetActive(false);
        }

        // Reapplies the highlight and refills the detail panel, since both row loops cleared every
        // selected line.
        UpdateSelectedInfo(_selectedUnitKind);
    }

    // 업데이트 파라미터
    void UpdateParameter(int unitKind, int page)
    {
        // Reads the current-level and next-level unit rows. When no next-level row exists, the
        // current row is used instead, so every difference becomes 0.
        int nCurrentLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
        int nNextLevel = nCurrentLevel + 1;

        NrUnitInfo unitInfoCurrent = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nCurrentLevel);
        if (unitInfoCurrent == null) return;

        NrUnitInfo unitInfoNext = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nNextLevel);
        if (unitInfoNext == null)
        {
            unitInfoNext = unitInfoCurrent;
        }

        // Here max only reflects a missing upgrade row. The content-limit check is applied in
        // UpdateSelectedInfo, not in this method.
        NrUpgradeInfo upgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitKind, nNextLevel);

        // 다음 단계가 없으면 만료
        bool max = (null == upgradeInfo);

        if (page == 0)
        {
            _selectedInfo._trans1.gameObject.SetActive(true);
            _selectedInfo._trans2.gameObject.SetActive(true);
            _selectedInfo._trans3.gameObject.SetActive(true);
            _selectedInfo._trans4.gameObject.SetActive(true);

            // Description labels belong to page 1 only.
            _selectedInfo._labelLevelDesc.gameObject.SetActive(false);
            _selectedInfo._labelPowerDesc.gameObject.SetActive(false);
            _selectedInfo._labelHpDesc.gameObject.SetActive(false);
            _selectedInfo._labelCostDesc.gameObject.SetActive(false);
            // Page 1 can hide this label when both Regist_Deceive values are 0, so page 0 turns it
            // back on.
            _selectedInfo._labelHp2.gameObject.SetActive(true);

            // Text
            _selectedInfo._labelLevelText.text = NTextManager.Instance.GetText("Interface", 629); // 레벨
            _selectedInfo._labelHPText.text = NTextManager.Instance.GetText("Interface", 640); // 체력
            _selectedInfo._labelCostText.text = NTextManager.Instance.GetText("Interface", 85);    // 비용

            // The power label uses text 8 by default. Kinds 1019 and 1010 use other text ids.
            int nPowerTextID = 8;     // 능력       

            if (unitKind == 1019)
            {
                nPowerTextID = 1785;   // 공속
            }
            else if (unitKind == 1010)
            {
                nPowerTextID = 1885;   // 쿨감
            }

            _selectedInfo._labelPowerText.text = NTextManager.Instance.GetText("Interface", nPowerTextID);

            // Data

            int nLevelDiff = nNextLevel - nCurrentLevel;
            // Example: level 3 gives "3[-]". When a next step exists, the next value reads "4[-]
            // [009e25]+(1)[-]", where the bracketed part colors the increase.
            string str1 = string.Format("{0:N0}[-]", nCurrentLevel);

            string strLevelValue2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nNextLevel, nLevelDiff);

            // Example: HP from 1200 to 1350 shows 1200 and then 1350 with +(150). N0 formatting
            // adds group separators and drops decimals.
            int nHPDiff = unitInfoNext.HP - unitInfoCurrent.HP;
            string strHP = string.Format("{0:N0}[-]", unitInfoCurrent.HP);
            string strHP2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", unitInfoNext.HP, nHPDiff);

            long nCostDiff = unitInfoNext.MakeCostRice - unitInfoCurrent.MakeCostRice;
            string strCost = string.Format("{0:N0}[-]", unitInfoCurrent.MakeCostRice);
            string strCost2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", unitInfoNext.MakeCostRice, nCostDiff);

            float fCurrentAttackPower = 0;
            float fNextAttackPower = 0;
            // For kind 1010, power is the first parameter of its GeneralSkill1 magic info for the
            // DOLL battle type, parsed as an integer, at both levels. Other kinds use AttackPower.
            if (unitKind == 1010)
            {
                NrMagicInfo magicInfo_curLv = NrTSingleton<TableMagicInfo>.Instance.Get(unitInfoCurrent.GeneralSkill1, GameDef.eBattleType.DOLL);
                NrMagicInfo magicInfo_nextLv = NrTSingleton<TableMagicInfo>.Instance.Get(unitInfoNext.GeneralSkill1, GameDef.eBattleType.DOLL);

                fNextAttackPower = int.Parse(magicInfo_nextLv.PARAMVALUES[0]);
                fCurrentAttackPower = int.Parse(magicInfo_curLv.PARAMVALUES[0]);
            }
            else
            {
                fNextAttackPower = unitInfoNext.AttackPower;
                fCurrentAttackPower = unitInfoCurrent.AttackPower;
            }
            
            // The values are floats, but N0 formatting rounds them to whole numbers for display.
            float fAttackDiff = fNextAttackPower - fCurrentAttackPower;
            string strAttack = string.Format("{0:N0}[-]", fCurrentAttackPower);
            string strAttack2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", fNextAttackPower, fAttackDiff);

            // Update..

            _selectedInfo._labelLevel1.text = str1;
            // With no next step, the arrows are hidden and the second labels hold empty strings.
            _selectedInfo._spriteLevelArrow.gameObject.SetActive(!max);
            _selectedInfo._labelLevel2.text = strLevelValue2Arrow;
            _selectedInfo._labelPower1.text = strAttack;
            _selectedInfo._spritePowerArrow.gameObject.SetActive(!max);
            _selectedInfo._labelPower2.text = strAttack2Arrow;
            _selectedInfo._labelHp1.text = strHP;
            _selectedInfo._spriteHpArrow.gameObject.SetActive(!max);
            _selectedInfo._labelHp2.text = strHP2Arrow;
            _selectedInfo._labelCost1.text = strCost;
            _selectedInfo._spriteCostArrow.gameObject.SetActive(!max);
            _selectedInfo._labelCost2.text = strCost2Arrow;
        }
        else if (page == 1)
        {
            // Page 1 shows resistance values instead of stats. Workshop units get a single row.
            bool bWorkshop = (unitInfoCurrent.Type == (int)CTerritory.eUnitInfoType.WORKSHOP_UNIT);

            if (bWorkshop)
            {
                _selectedInfo._trans1.gameObject.SetActive(true);
                _selectedInfo._trans2.gameObject.SetActive(false);
                _selectedInfo._trans3.gameObject.SetActive(false);
                _selectedInfo._trans4.gameObject.SetActive(false);

                _selectedInfo._labelLevelDesc.gameObject.SetActive(true);

                // Text
                _selectedInfo._labelLevelText.text = NTextManager.Instance.GetText("Interface", 1887); // 대인방어력
                _selectedInfo._labelLevelDesc.text = NTextManager.Instance.GetText("Interface", 1890); // 방어력설명

                // Data
                long nProtectionPowerDiff = unitInfoNext.Regist_Freeze - unitInfoCurrent.Regist_Freeze;

                // A workshop unit's page 1 puts Regist_Freeze in row 1, with its description shown
                // below the title.
                string strProtectionPower = string.Format("{0:N0}[-]", unitInfoCurrent.Regist_Freeze);
                string strProtectionPower2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", unitInfoNext.Regist_Freeze, nProtectionPowerDiff);

                // Update..
                _selectedInfo._labelLevel1.text = strProtectionPower;
                _selectedInfo._spriteLevelArrow.gameObject.SetActive(!max);
                _selectedInfo._labelLevel2.text = strProtectionPower2Arrow;                						
            }
            else
            {
                // Other units show Bind, Freeze and Deceive in rows 1 to 3. Row 4 is shown only
                // for INCHANT_1_NUM_0.
                _selectedInfo._trans1.gameObject.SetActive(true);
                _selectedInfo._trans2.gameObject.SetActive(true);
                _selectedInfo._trans3.gameObject.SetActive(true);

                bool bInchant = (unitInfoCurrent.Kind == (int)CTerritory.eUnitKind.INCHANT_1_NUM_0);

                _selectedInfo._trans4.gameObject.SetActive(bInchant);

                _selectedInfo._labelLevelDesc.gameObject.SetActive(true);
                _selectedInfo._labelPowerDesc.gameObject.SetActive(true);
                _selectedInfo._labelHpDesc.gameObject.SetActive(true);

                // Text
                _selectedInfo._labelLevelText.text = NTextManager.Instance.GetText("Interface", 1886); // 파괴방어력
                _selectedInfo._labelLevelDesc.text = NTextManager.Instance.GetText("Interface", 1889); // 방어

                _selectedInfo._labelPowerText.text = NTextManager.Instance.GetText("Interface", 1887); // 대인방어력
                _selectedInfo._labelPowerDesc.text = NTextManager.Instance.GetText("Interface", 1890); // 방어력설명

                _selectedInfo._labelHPText.text = NTextManager.Instance.GetText("Interface", 1888); // 권한방어력
                _selectedInfo._labelHpDesc.text = NTextManager.Instance.GetText("Interface", 1891); // 방어력설명

                if (bInchant)
                {
                    // 한방공격
                    _selectedInfo._labelCostText.text = NTextManager.Instance.GetText("Interface", 1939); // 한방시연 공격
                    // For that unit, row 4 has a title but an empty description.
                    _selectedInfo._labelCostDesc.text = string.Empty;
                }

                // Data

                long nProtectionBindDiff = unitInfoNext.Regist_Bind - unitInfoCurrent.Regist_Bind;
                // Each difference is the next-level value minus the current one, and it is 0 when
                // the next row fell back to the current row.
                long nProtectionFreezeDiff = unitInfoNext.Regist_Freeze - unitInfoCurrent.Regist_Freeze;
                long nProtectionDeceiveDiff = unitInfoNext.Regist_Deceive - unitInfoCurrent.Regist_Deceive;

                string strProtectionBind = string.Format("{0:N0}[-]", unitInfoCurrent.Regist_Bind);
                string strProtectionBind2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", unitInfoNext.Regist_Bind, nProtectionBindDiff);

                string strProtectionFreeze = string.Format("{0:N0}[-]", unitInfoCurrent.Regist_Freeze);
                string strProtectionFreeze2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", unitInfoNext.Regist_Freeze, nProtectionFreezeDiff);

                string strProtectionDeceive = string.Format("{0:N0}[-]", unitInfoCurrent.Regist_Deceive);
                string strProtectionDeceive2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", unitInfoNext.Regist_Deceive, nProtectionDeceiveDiff);

                string strCostDamage = string.Empty;
                string strCostDamage2Arrow = string.Empty;
                if (bInchant)
                {
                    // 한방시연 공격 처리
                    NrMagicInfo magicInfo_curLv = NrTSingleton<TableMagicInfo>.Instance.Get(unitInfoCurrent.GeneralSkill1, GameDef.eBattleType.DOLL);
                    NrMagicInfo magicInfo_nextLv = NrTSingleton<TableMagicInfo>.Instance.Get(unitInfoNext.GeneralSkill1, GameDef.eBattleType.DOLL);
                    // Damage is the second parameter (index 1) of the skill's magic info. Page 0's
                    // power for kind 1010 reads index 0 instead.
                    int iDamageCur = int.Parse(magicInfo_curLv.PARAMVALUES[1]);
                    int iDamageNext = int.Parse(magicInfo_nextLv.PARAMVALUES[1]);

                    long nCostDamageDiff = iDamageNext - iDamageCur;

                    strCostDamage = string.Format("{0:N0}[-]", iDamageCur);
                    strCostDamage2Arrow = (upgradeInfo == null) ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", iDamageNext, nCostDamageDiff);
                }
                
                // Update..
                _selectedInfo._labelLevel1.text = strProtectionBind;
                _selectedInfo._spriteLevelArrow.gameObject.SetActive(!max);
                _selectedInfo._labelLevel2.text = strProtectionBind2Arrow;

                _selectedInfo._labelPower1.text = strProtectionFreeze;
                _selectedInfo._spritePowerArrow.gameObject.SetActive(!max);
                _selectedInfo._labelPower2.text = strProtectionFreeze2Arrow;

                // When neither level has any Deceive value, the row shows "-" with no arrow and no
                // next value.
                if (unitInfoCurrent.Regist_Deceive == 0 && unitInfoNext.Regist_Deceive == 0)
                {
                    _selectedInfo._labelHp1.text = "-";
                    _selectedInfo._spriteHpArrow.gameObject.SetActive(false);
                    _selectedInfo._labelHp2.gameObject.SetActive(false);
                }
                else
                {
                    _selectedInfo._labelHp1.text = strProtectionDeceive;
                    _selectedInfo._spriteHpArrow.gameObject.SetActive(!max);
                    _selectedInfo._labelHp2.gameObject.SetActive(true);
                    _selectedInfo._labelHp2.text = strProtectionDeceive2Arrow;
                }

                // For other units row 4 is hidden, so its labels keep whatever page 0 last wrote.
                if (bInchant)
                {
                    _selectedInfo._labelCost1.text = strCostDamage;
                    _selectedInfo._spriteCostArrow.gameObject.SetActive(!max);
                    _selectedInfo._labelCost2.gameObject.SetActive(true);
                    _selectedInfo._labelCost2.text = strCostDamage2Arrow;
                }
            }
        }
    }

    /// <summary>
    /// 선택된 유닛의 업그레이 정보를 표시
    /// </summary>
    /// <param name="unitKind"></param>
    public void UpdateSelectedInfo(int unitKind)
    {
        // Returns before anything changes when no building is selected.
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null) return;

        //현재 선택 상황에 따른 하이라이트
        _selectedUnitKind = unitKind;

        // Every row in _cellUIList, visible or hidden, has its selected line set by comparing its
        // button data with the new selection.
        foreach(UnitUpgradeCellUI cellUI in _cellUIList.Values)
        {           
            if (cellUI == null) continue;
           
            cellUI._spriteSelectedLine.gameObject.SetActive(_selectedUnitKind == (int)cellUI._button.data);
            
        }

        int nCurrentLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
        int nNextLevel = nCurrentLevel + 1;

        NrUnitInfo unitInfoCurrent = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nCurrentLevel);
        // When there is no unit row, the panel is neither refilled nor shown, although the
        // highlight above has already changed.
        if (unitInfoCurrent == null) return;

        NrUnitInfo unitInfoNext = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nNextLevel);
        if (unitInfoNext == null)
        {
            unitInfoNext = unitInfoCurrent;
        }

        NrUpgradeInfo upgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitKind, nNextLevel);

        // 다음 단계가 없으면 만료
        bool max = (null == upgradeInfo);

        // Unlike UpdateParameter, max here also honors the content limit, chosen by the building
        // kind rather than by the list type.
        if (upgradeInfo != null)
        {
            if (building.kind == (int)CTerritory.eBuildingKind.KIND_SCHOOL)
            {
                NrContentlimit contentlimit = NrTSingleton<TableContentlimit>.Instance.Get("SCHOOL_LEVEL");

                if (contentlimit != null && contentlimit.PARAM_1 <= upgradeInfo.REQUIRE_BUILDING_LV)
                {
                    max = true;
                }
            }

            if (building.kind == (int)CTerritory.eBuildingKind.KIND_WORKSHOP)
            {
                NrContentlimit contentlimit = NrTSingleton<TableContentlimit>.Instance.Get("WORKSHOP_LEVEL");

                if (contentlimit != null && contentlimit.PARAM_1 <= upgradeInfo.REQUIRE_BUILDING_LV)
                {
                    max = true;
                }
            }
        }

        // milliseconds
        int nUpgradeTime = (upgradeInfo == null) ? 0 : upgradeInfo.UPGRADE_TIME;

        // Rice cost of the next level, or 0 when there is no upgrade row. nUpgradeTime, in
        // milliseconds, is likewise 0 in that case.
        long nCost = (upgradeInfo == null) ? 0 : upgradeInfo.REQUIRE_RESOURCE_RICE;        

        _selectedInfo._buttonHelp.data = unitKind;

        _sbTemp.Length = 0;
        // Portrait atlas path built from body_ plus the lower-cased unit code. If the load finds
        // no atlas, the previous atlas and sprite stay in place.
        _sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/body_{0}", unitInfoCurrent.Code.ToLower());

        GameObject pngResources = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString());

        if (pngResources != null)
        {
            UIAtlas atlas = pngResources.GetComponent<UIAtlas>();
            if (atlas != null)
            {
                _selectedInfo._spriteFace.atlas = atlas;
                _sbTemp.Length = 0;
                _sbTemp.AppendFormat("Body_{0}", unitInfoCurrent.Code.ToLower());
                _selectedInfo._spriteFace.spriteName = _sbTemp.ToString();
            }
        }

        // Each selection returns the stat area to page 0.
        setParameterPage(0);

        _selectedInfo._goTime.SetActive(!max);

        // Not the unit being worked on: show the upgrade duration and the start-upgrade button.
        if (building.GetWorkUnitKind() != unitKind)
        {
            _selectedInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString(nUpgradeTime, true);

            bool canUpgrade = false;
            bool remain = false;
            if (upgradeInfo != null)
            {
                remain = (upgradeInfo == null) ? false : (upgradeInfo.REQUIRE_BUILDING_LV > building.level);

                int GetWarningCode;
                bool isEnoughRes;
                bool isEnoughBTCard;
                bool isUsePcEnableTime;
                bool isElapseUpgradeTime;

                // The result only colors the cost and the start text. Whether the button is
                // enabled depends on max and remain below.
                canUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, unitKind, out GetWarningCode, out isEnoughRes, out isEnoughBTCard, out isUsePcEnableTime, out isElapseUpgradeTime);
            }

            string sCost = string.Empty;
            string sReqText = string.Empty;
            if (canUpgrade)
            {
                sCost = string.Format("[FFEFDA]{0:N0}[-]", nCost);
                sReqText = string.Format("[FFEFDA]{0}[-]", NTextManager.Instance.GetText("Interface", "1262"));
            }
            else
            {
                sCost = string.Format("[FF4545]{0:N0}[-]", nCost);
                sReqText = string.Format("[FF4545]{0}[-]", NTextManager.Instance.GetText("Interface", "1262"));
            }

            _labelCost.text = sCost;

            _labelUpgradeStart.text = sReqText;

            _buttonCash.gameObject.SetActive(false);

            _buttonCost.gameObject.SetActive(!max);

            // A blocked unit shows the button disabled, and a maxed unit hides it entirely.
            _buttonCost.isEnabled = (!max) && (!remain);

            _buttonCost.data = unitKind;
        }
        else
        {
            // The unit being worked on: show the remaining time and the instant-finish button
            // instead.
            _selectedInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((int)building.GetWorkRemainTime(), true);

            // 즉시 업그레이 부분
            long nRemainMiliseconds = building.GetCompleteTime() - PublicMethod.GetServerCurTime();

            // Milliseconds left until completion, measured against server time, are converted to
            // an instant-finish price. A price of 0 shows text 2271 instead of a number.
            long nCashForUpgradeCost = GlobalFunc.GetCostZemFromBuild(nRemainMiliseconds, true);

            _labelCash.text = (nCashForUpgradeCost == 0) ? NTextManager.Instance.GetText("Interface", "2271") : string.Format("{0:N0}[-]", nCashForUpgradeCost); 
                
            // Button

            _buttonCash.gameObject.SetActive(true);

            _buttonCost.gameObject.SetActive(false);

            // The cash button carries the unit kind for the shared OnClickUpgradeCost handler.
            _buttonCash.data = unitKind;
        }

        // Information
        _goSelectedInfo.SetActive(true);
    }

    /// <summary>
    /// ScrollView의 위치를 설정한다.
    /// </summary>
    public void PanelPositionSetting_AccordingTo_SelectedItem()
    {
        // In NGUI, finalClipRegion.w is the panel's visible height, and scrolling happens only
        // when the rows are taller. childCount counts every grid child, hidden ones included: 6
        // children × cellHeight 100 = 600 against a panel 450 high triggers scrolling.
        if(_scrollViewSchool.panel.finalClipRegion.w < _gridSchool.transform.childCount * _gridSchool.cellHeight)
            NrTSingleton<UIPanelPositionSetter>.Instance.PanelPositionSetting_AccordingTo_SelectedItem(_scrollViewSchool, GetSelectedItem());
    }

    /// <summary>
    /// Returns the first row whose button data equals the selection, or null if none does. Hidden
    /// rows keep their data, so they are searched too.
    /// </summary>
    GameObject GetSelectedItem()
    {
        if (_cellUIList == null) return null;

        foreach (UnitUpgradeCellUI cellUI in _cellUIList.Values)
        {
            if (_selectedUnitKind != (int)cellUI._button.data) continue;

            return cellUI._go;
        }

        return null;
    }

    /// <summary>
    /// Called from Update at most every 100 ms. It repaints only while the selected unit is the one
    /// the building is working on, matching the work branch of UpdateSelectedInfo.
    /// </summary>
    void UpdateUpgradeTime()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null) return;

        if (building.GetWorkUnitKind() == _selectedUnitKind)
        {
            _selectedInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((int)building.GetWorkRemainTime(), true);

            // 즉시 업그레이 부분
            long nRemainMiliseconds = building.GetCompleteTime() - PublicMethod.GetServerCurTime();

            long nCashForUpgradeCost = GlobalFunc.GetCostZemFromBuild(nRemainMiliseconds, true);

            _labelCash.text = (nCashForUpgradeCost == 0) ? NTextManager.Instance.GetText("Interface", "2271") : string.Format("{0:N0}[-]", nCashForUpgradeCost);  
        }
    }

    //
    // Texture
    //
    void free_body_png()
    {
        // There is nothing to release unless load_body_png recorded a name.
        if (loaded_body_png_name == string.Empty) return;

        TsLoaderManager.Instance.Unload(loaded_body_png_name);

        // Cleared afterwards, so a second call does nothing.
        loaded_body_png_name = string.Empty;
    }

    // Texture *
    Texture load_body_png(string filename)
    {
        // Frees any earlier texture first, so at most one portrait name is tracked at a time.
        free_body_png();

        string name = string.Format("artresources/ui/QuestPortrait/{0}", filename);

        Object obj = TsLoaderManager.Instance.Load_Resouce(name);

        // The name is recorded only when loading succeeds. The return value is null when the
        // object is not a Texture.
        if (null == obj) return null;

        loaded_body_png_name = filename;

        return obj as Texture;
    }

    // Paramter Page
    void setParameterPage(int page)
    {
        // Refills the four rows for the current selection, then shows only the button that leads
        // to the other page.
        UpdateParameter(_selectedUnitKind, page);

        bool bLevel = (page == 0);

        _selectedInfo._btnPrevPage.gameObject.SetActive(!bLevel);
        _selectedInfo._btnNextPage.gameObject.SetActive(bLevel);
    }

    // PrevPage
    void OnPrevPage()
    {
        // Page 0 holds level, power, HP and cost.
        setParameterPage(0);
    }

    // NextPage
    void OnNextPage()
    {
        // Page 1 holds the resistance rows.
        setParameterPage(1);
    }
}
