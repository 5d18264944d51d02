/*
 * Runs the unit-production dialog for one selected territory building, which can be a barrack,
 * temple, forge or horse house. SetControl loads and binds the controls of all four building
 * variants into dictionaries keyed by eMakeUnitType. Open then shows only the variant that matches
 * the selected building, and picks a display mode from whether that building's training worker
 * already has queued unit kinds. Pressing a make or cancel button moves the dialog into edit mode:
 * it sends a stop request and copies the worker's queue into TrainingUnitEditData. Update then
 * changes that copy locally every 100 ms while a button is held, and the start button sends it to
 * the server. Close sends a restart request if the worker is still stopped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ValtaNix;
using BaseTable;


public class MakeUnitDlg : UIForm
{    
    private const string UI_NAME = "MakeUnit_New4";			// 생산 UI
    /// <summary>
    /// Prefix for the make-button children of each make grid; SetControlMakeUnit appends a
    /// two-digit index, so the first child is looked up as MakeUnitButton_New01.
    /// </summary>
    private const string UI_CONTENT_MAKE_UNIT = "MakeUnitButton_New";	// 유닛만들기 버튼
    private const string UI_CONTENT_CANCEL = "CancelButton_New";		// 유닛 취소 버튼
    /// <summary>
    /// SetControlUnitConditionArea removes this prefix from each condition child's name and parses
    /// the rest as a unit kind, so a child named UnitConditionList_New12 is bound to unit kind 12.
    /// </summary>
    private const string UI_CONTENT_UNIT_CONDITION = "UnitConditionList_New";	// 유닛 상태 항목
    /// <summary>
    /// Key type for the per-building grid and control dictionaries; Open maps the selected
    /// building's kind to one of these values.
    /// </summary>
    public enum eMakeUnitType
    {
        BARRACK		= 0,
        TEMPLE		,
        FORGE		,
        HORSE_HOUSE
    }
    
    #region Data
    /// <summary>
    /// Cancel (queued-unit) grid per building type, filled once by SetControlCancelAreaBack; Open
    /// uses the same keys as _gridMakeUnit.
    /// </summary>
    private Dictionary<eMakeUnitType, UIGrid> _gridCancel = new Dictionary<eMakeUnitType, UIGrid>();
    /// <summary>
    /// Queued-unit buttons per building type, keyed by the 1-based child index used in their names.
    /// </summary>
    private Dictionary<eMakeUnitType, Dictionary<int, CancelButtonCtrl>> _cancelCtrl = new Dictionary<eMakeUnitType, Dictionary<int, CancelButtonCtrl>>();

    private Dictionary<eMakeUnitType, UIGrid> _gridMakeUnit = new Dictionary<eMakeUnitType, UIGrid>();
    /// <summary>
    /// Make buttons per building type, keyed by the 1-based child index used in their names.
    /// </summary>
    private Dictionary<eMakeUnitType, Dictionary<int, MakeUnitCtrl>> _makeCtrl = new Dictionary<eMakeUnitType, Dictionary<int, MakeUnitCtrl>>();

    /// <summary>
    /// Unit condition entries keyed by 0-based child position; children whose names don't parse to
    /// a known unit kind leave gaps in the keys.
    /// </summary>
    private Dictionary<int, UnitConditionCtrl> _unitConditionCtrl = new Dictionary<int, UnitConditionCtrl>();
    #endregion
    #region ControlSet



    private UIButtonEx _buttonCash;
    private UIButton _buttonStart;
    private UILabel _labelStart;

    private UILabel _labelImmedateCash;
    private UILabel _labelCapacityNum;
    
    private Transform _transLabelRemainTime;
    private UILabel _labelRemainTimeNum;
    
    private Transform _transLabelRemainTime2;
    private UILabel _labelRemainTimeNum2;
    private UILabel _labelRemainTime2Head;
    
    private UIScrollView _scrollViewMakeUnit;
    private GameObject _goTuto;
    private UILabel _labelTrainLimitNum;

    private UIScrollView _scrollViewUnitCondition;
    private UIGrid _gridUnitCondition;

    private UIButton _buttonBuyResource;
    private UISprite _spriteIconRice;
    private UILabel _labelResourceQty;
    private UIButton _buttonBuyCash;
    private UISprite _spriteIconJade;
    private UILabel _labelCash;

    private UILabel _labelTitle;
    private UILabel _labelLevel;
    private UIButton _buttonClose;
    #endregion
    #region Local

    /// <summary>
    /// Building variant currently shown; every Update* method reads the controls of this key only.
    /// </summary>
    private eMakeUnitType _uiType = eMakeUnitType.BARRACK;
    /// <summary>
    /// Minimum gap, in PublicMethod.GetTick units, between two repeat removals while a cancel
    /// button is held; the make hold has no such gap.
    /// </summary>
    private int UpdateCheckSec = 100;

    /// <summary>
    /// Time of the last 100 ms step in Update, which runs UpdateEventProc.
    /// </summary>
    private DateTime lastUpdated;
    /// <summary>
    /// Time of the last 1000 ms step in Update, which runs UpdateDataWithTime.
    /// </summary>
    private DateTime lastUpdated1000;

    /// <summary>
    /// Number of add or remove steps done per UpdateEventProc call; it grows with hold time and is
    /// clamped to 1..4.
    /// </summary>
    private int		UpdateLoop_Count = 1;
    
    #region :::: 마우스 DOWN/UP정보 ---------------------------------
    /// <summary>
    /// Set while a make button is held; UpdateEventProc adds one unit of PressMakeUnitKind per step
    /// until this is cleared.
    /// </summary>
    private bool	IsMakePress = false;
    private int		PressMakeUnitKind = 0;
    /// <summary>
    /// Counts repeat steps during the current hold; the release handlers add or remove a single
    /// unit only when this is still 0, which is what makes a short tap count as one.
    /// </summary>
    private short	SendUnitCnt = 0;
    /// <summary>
    /// Tick of the most recent repeat step; the cancel-hold branch compares it with UpdateCheckSec.
    /// </summary>
    private long	PressTick = 0;
    /// <summary>
    /// Tick at which the current hold began; the step count per update is derived from it.
    /// </summary>
    private long	UpdateStartTick = 0;

    
    /// <summary>
    /// Set while a cancel button is held; UpdateEventProc removes units of PressReleaseUnitKind
    /// while it stays set.
    /// </summary>
    private bool	IsReleasePress = false;
    private int		PressReleaseUnitKind = 0;
    #endregion
    
    /// <summary>
    /// Scratch list that UpdateCancelAreaBack refills on each call to collect the queued-unit
    /// buttons to hide.
    /// </summary>
    public List<CancelButtonCtrl> InactiveCancelButtons = new List<CancelButtonCtrl>(100);
    
    #region :::: 자원 로컬 데이터 ---------------------------------
    /// <summary>
    /// Icon and label references with their original scales, filled by SetControlResourceAll and
    /// handed out by get_riceUIData and get_cashUIData.
    /// </summary>
    private ResourceUIData riceUIData = new ResourceUIData();
	private ResourceUIData cashUIData = new ResourceUIData();
    #endregion

    /// <summary>
    /// Maps a unit kind to the user action-flag index checked for the NEW badge and the first-use
    /// help popup; only kinds listed in SetActionFlagInfo take part.
    /// </summary>
    private Dictionary<int, int> _actionFlagInfo = new Dictionary<int, int>();

    // unit training editing mode
    // :병영/사원/대장간/마구간에서 생산요청한 Unit은 유닛생산 중에 있을 경우 stop(completes the last unit in training)시킨 후 생산대기목록을 system메모리상에서만 편집하고 
    //  생산시작버튼(Button_Start)으로 생산시작 요청(send_gs_unit_training_start_req())을 보낸다. 이때 생산요청정보(unit kind, num)를 전송한다
    private enum UnitTrainingMode {
        MODE_NONE		= 0,
        MODE_UNIT_TRAINING		,
        MODE_UNIT_TRAINING_EDIT	,
    }
    /// <summary>
    /// MODE_NONE means nothing is queued, MODE_UNIT_TRAINING shows the server queue with timers,
    /// and MODE_UNIT_TRAINING_EDIT shows the local copy in trainingUnitEditData.
    /// </summary>
    private UnitTrainingMode unitTrainingMode = UnitTrainingMode.MODE_NONE;

	/// <summary>
	/// Local copy of the queue edited in edit mode; it is cleared on Open and each time a mode is
	/// entered.
	/// </summary>
	private TrainingUnitEditData trainingUnitEditData = new TrainingUnitEditData();
	/// <summary>
	/// Ordered queue with at most one entry per unit kind, plus a running sum of training time
	/// times count.
	/// </summary>
	public class TrainingUnitEditData {
        private List<TerritoryUnitTrainingData> trainingUnitData = new List<TerritoryUnitTrainingData>();
        public int totalTrainingTime;

        /// <summary>
        /// Returns the internal list itself, so callers see later Add and Remove changes through
        /// it.
        /// </summary>
        public List<TerritoryUnitTrainingData> getTrainingUnitData() {
            return trainingUnitData;
        }
        
        /// <summary>
        /// Linear search by unit kind; returns null when the kind is not queued.
        /// </summary>
        public TerritoryUnitTrainingData getTrainingUnitData(int unitKind) {
            for (int i = 0; i < trainingUnitData.Count; i++) {
                if (trainingUnitData[i].unitKind == unitKind) {
                    return trainingUnitData[i];
                }
            }
            return null;
        }
        
        public void Clear() {
            trainingUnitData.Clear();
            totalTrainingTime = 0;
        }
        
        /// <summary>
        /// Merges into an existing entry of the same kind, otherwise appends at the end;
        /// Add(k,2,30) then Add(k,1,30) gives one entry with unitNum 3 and totalTrainingTime 90.
        /// </summary>
        public void Add(int unitKind, int unitNum, int trainingTime) {
            for (int i = 0; i < trainingUnitData.Count; i++) {
                if (trainingUnitData[i].unitKind == unitKind) {
                    trainingUnitData[i].unitNum += unitNum;
                    totalTrainingTime += trainingTime * unitNum;
                    return;
                }
            }
            
            // New kinds go to the end, and this order is the display order in UpdateCancelAreaBack
            // and the send order in the start request.
            trainingUnitData.Add(new TerritoryUnitTrainingData(unitKind, unitNum, trainingTime));
            totalTrainingTime += trainingTime * unitNum;
        }
        
        /// <summary>
        /// Subtracts count and time from the matching entry and drops it when its count reaches 0
        /// or less; an unknown kind is ignored. Removing more than is held is logged but still
        /// applied, so 2 held minus 3 gives -1 and the entry is removed.
        /// </summary>
        public void Remove(int unitKind, int unitNum, int trainingTime) {
            for (int i = 0; i < trainingUnitData.Count; i++) {
                if (trainingUnitData[i].unitKind == unitKind) {
                    if (trainingUnitData[i].unitNum < unitNum) {
                        NDebug.LogError("## ERROR, UnitNum1:" + trainingUnitData[i].unitNum + ", UnitNum2:" + unitNum);
                    }
                    trainingUnitData[i].unitNum -= unitNum;
                    totalTrainingTime -= trainingTime * unitNum;
                    if (trainingUnitData[i].unitNum <= 0) {
                        trainingUnitData.Remove(trainingUnitData[i]);
                    }
                    return;
                }
            }
        }
        
        /// <summary>
        /// Sums table Space times count over all entries, using the table entry looked up without a
        /// level; kinds with Space 2 and count 3 plus Space 1 and count 4 give 10.
        /// </summary>
        public int GetTrainingUnitCapcity() {
            int trainingUnitCapcity = 0;
            for (int i = 0; i < trainingUnitData.Count; i++) {
                BaseTable.NrUnitInfo data = NrTSingleton<TableUnitInfo>.Instance.Get(trainingUnitData[i].unitKind, (NrUnitInfoType)0);
                trainingUnitCapcity += data.Space * trainingUnitData[i].unitNum; 
            }
            return trainingUnitCapcity;
        }
        
        public int GetTrainingUnitNum(int unitKind) {
            for (int i = 0; i < trainingUnitData.Count; i++) {
                if (trainingUnitData[i].unitKind == unitKind) {
                    return trainingUnitData[i].unitNum;
                }
            }
            return 0;
        }
        
        /// <summary>
        /// Resets both outputs, then sums rice and horse cost times count, using each kind's
        /// current unit level.
        /// </summary>
        public void GetTrainingCost(ref int gold, ref int horse) {
            gold = 0;
            horse = 0;
            for (int i = 0; i < trainingUnitData.Count; i++) {
                BaseTable.NrUnitInfo datum = NrTSingleton<TableUnitInfo>.Instance.Get(trainingUnitData[i].unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(trainingUnitData[i].unitKind), (NrUnitInfoType)0);
                gold += (int)datum.MakeCostRice * trainingUnitData[i].unitNum;
                horse += datum.useHorse * trainingUnitData[i].unitNum;
            }
        }
        
        /// <summary>
        /// True when no kind is queued; UpdateEventProc uses it with the worker's kind count to
        /// decide when to drop back to MODE_NONE.
        /// </summary>
        public bool isEmtpy() {
            return trainingUnitData.Count == 0;
        }
    }
    
    /// <summary>
    /// Training worker of the selected building, taken in Open; it stays null when no building is
    /// selected.
    /// </summary>
    TerritoryUnitTrainingWorker unitTrainingWorker;
    /// <summary>
    /// Set once a stop request is sent so that it is not sent again; cleared when MODE_NONE or
    /// MODE_UNIT_TRAINING is entered and on Open.
    /// </summary>
    bool waitingUnitTrainingStopAck = false;
    /// <summary>
    /// Building whose production this dialog shows; Update and UpdateData do nothing while it is
    /// null.
    /// </summary>
    CTerritoryBuilding selectedBuilding;
    #endregion
    /************************************************************************/
    /*                                                                      */
    /************************************************************************/
    #region NkUiGame

    
    public override void BindUIControls()
	{

		
	}
    

	public override void BindUIEvents()
	{

	}

	public override void Init() 
	{
	
	}


	/// <summary>
	/// Each SetControl* helper fills its dictionaries with Add, which throws on a duplicate key, so
	/// this must run only once per dialog instance. Prefabs are unloaded before they are loaded so
	/// each grid is rebuilt from its prefab before binding.
	/// </summary>
	public override void SetControl() 
	{

        
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelBarrack");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelTemple");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelForge");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelHorseHouse");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeBarrack");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeTemple");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeForge");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeHorseHouse");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_UnitConditionList");
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelBarrack", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelTemple", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelForge", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelHorseHouse", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeBarrack", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeTemple", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeForge", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeHorseHouse", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_UnitConditionList", string.Empty, true);
		
		// 컨트롤 설정
		SetControlCancelAreaBack();
		SetControlMakeUnit();
		SetControlUnitConditionArea();
        SetControlResourceAll();
        SetControlWin();
        // Fills the kind-to-flag table that UpdateMakeUnit and OnPressMake read.
        SetActionFlagInfo();

        NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
	}
    
	/// <summary>
	/// Two throttles nest here: UpdateEventProc runs at most every 100 ms, and UpdateDataWithTime
	/// runs at most every 1000 ms but only on a call that also passed the 100 ms check.
	/// </summary>
	public override void Update() 
	{
        // selectedBuilding이 setting되고 close될때 null로 되므로 선택건물에 대한 null체크가 필요함
        if (selectedBuilding == null) {
            return;
        }

        DateTime checkTime = System.DateTime.Now;
        // Elapsed milliseconds since the last fast step; both timestamps come from DateTime.Now,
        // which is local wall-clock time.
        long elapsedTicks = (checkTime.Ticks - lastUpdated.Ticks) / TimeSpan.TicksPerMillisecond;
        if (elapsedTicks < 100) {
            return;
        }
        
        lastUpdated = System.DateTime.Now;
        UpdateEventProc();
        
        // TimeWith Data
        long elapsedSup1000 = (checkTime.Ticks - lastUpdated1000.Ticks) / TimeSpan.TicksPerMillisecond;
        if (elapsedSup1000 < 1000) {
            return;
        }
        
        lastUpdated1000 = System.DateTime.Now;
        UpdateDataWithTime();
	}

	/// <summary>
	/// The building must be read before base.Open and before anything else because all later steps
	/// read selectedBuilding and its worker.
	/// </summary>
	public override void Open() 
	{
        selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		base.Open();
		
        // Drops any edit left from an earlier opening, along with any press that was never
        // released.
        trainingUnitEditData.Clear();
        IsMakePress = false;
        IsReleasePress = false;

        // A building kind outside the four handled kinds, or no building at all, falls back to the
        // BARRACK variant.
        eMakeUnitType uiType = eMakeUnitType.BARRACK;
        unitTrainingWorker = null;
        if (selectedBuilding != null) {
            if (selectedBuilding.kind == (int)GameDef.eBUILDINGKIND.BARRACK) {
                uiType = eMakeUnitType.BARRACK;
            } else if (selectedBuilding.kind == (int)GameDef.eBUILDINGKIND.FORGE) {
                uiType = eMakeUnitType.FORGE;
            } else if (selectedBuilding.kind == (int)GameDef.eBUILDINGKIND.TEMPLE) {
                uiType = eMakeUnitType.TEMPLE;
            } else if (selectedBuilding.kind == (int)GameDef.eBUILDINGKIND.HORSEHOUSE) {
                uiType = eMakeUnitType.HORSE_HOUSE;
            }
            unitTrainingWorker = selectedBuilding.getUnitTrainingWorker();
        }
        
		// Shows only the make and cancel grids of the chosen variant; _gridCancel has the same
		// four keys because SetControl registers every type in both dictionaries.
		foreach(eMakeUnitType kindData in _gridMakeUnit.Keys) {
			_gridMakeUnit[kindData].gameObject.SetActive(kindData == uiType);
			_gridCancel[kindData].gameObject.SetActive(kindData == uiType);
		}
        _uiType = uiType;

        // Resetting both timestamps delays the first timed refresh; the mode switch below calls
        // UpdateData, which fills the timed fields at once.
        lastUpdated = System.DateTime.Now;
        lastUpdated1000 = System.DateTime.Now;
        waitingUnitTrainingStopAck = false;
        // A worker with queued kinds opens in MODE_UNIT_TRAINING; an empty or missing worker opens
        // in MODE_NONE.
        if (unitTrainingWorker != null && unitTrainingWorker.getTrainingUnitKindNum() > 0) {
            switchUnitTrainingMode();
        } else {
            switchUnitTrainingNoneMode();
        }

        // Scrolls the make list back to its start and asks the visible grid to lay out its cells
        // again.
        _scrollViewMakeUnit.ResetPosition();
        _gridMakeUnit[_uiType].repositionNow = true;
	}



    /// <summary>
    /// A worker that is still stopped means edit mode paused training without a start request being
    /// sent, so a restart request resumes the server queue unchanged.
    /// </summary>
    public override void Close()
    {
        if (unitTrainingWorker != null && unitTrainingWorker.isStopped()) {
            send_gs_unit_training_restart_req();
        }
        base.Close();
 
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();	// 새로운것 선택하기전엔 다음선택 안됨
        // Clearing the building makes Update and UpdateData do nothing until the next Open.
        selectedBuilding = null;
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

	#region ControlSet
    private void SetControlTitle() {
		
	}

    #region :::: 명령/현재 생산유닛 CancelAreaBack ---------------------------------
    /// <summary>
    /// Binds the queued-unit area: the instant-finish button and its cost label, the capacity
    /// label, both remaining-time rows, the four cancel grids, and the start button.
    /// </summary>
    private void SetControlCancelAreaBack() {
        Transform transCancelAreaBack = NkUtil.GetChildNoRecursive(UIObject.transform, "CancleAreaBack");
        
        // 즉시완료
        BindControl(transCancelAreaBack, ref _buttonCash, "Button_Cash");
        BindControl(_buttonCash.transform, ref _labelImmedateCash, "Label_Cost");
        
        // 현재 병사 수
        BindControl(transCancelAreaBack, ref _labelCapacityNum, "Label_LastCapacityNum");
        
        // 전부 완료시까지 걸리는 시간
        _transLabelRemainTime = NkUtil.GetChildNoRecursive(transCancelAreaBack, "LabelRemainTime");
        BindControl(transCancelAreaBack, ref _labelRemainTimeNum, "LabelRemainTimeNum");
        
        // 다음 병사생산까지 걸리는 시간
        _transLabelRemainTime2 = NkUtil.GetChildNoRecursive(transCancelAreaBack, "LabelRemainTime2");
        BindControl(_transLabelRemainTime2, ref _labelRemainTime2Head, "LabelRemainTime2Head");
        BindControl(transCancelAreaBack, ref _labelRemainTimeNum2, "LabelRemainTimeNum2");
        
        // 생산대기중인 유닛 리스트
        SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.BARRACK, 	UI_CONTENT_CANCEL, "Grid_CancelBarrack");
        SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.TEMPLE, 	UI_CONTENT_CANCEL, "Grid_CancelTemple");
        SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.FORGE, 	    UI_CONTENT_CANCEL, "Grid_CancelForge");
        SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.HORSE_HOUSE, 	    UI_CONTENT_CANCEL, "Grid_CancelHorseHouse");
        
        // 생산시작 버튼 제어
        BindControl(transCancelAreaBack, ref _buttonStart, "Button_Start");
        BindControl(_buttonStart.transform, ref _labelStart, "Label");
        BindEvent(_buttonStart, OnClick_Start);
        
        BindEvent(_buttonCash, OnClick_MakeUnitComplete);
        
        // Makes the heading of the second time row visible once; switchUnitTrainingMode then sets
        // its text through UpdateRemainTimeNum.
        _labelRemainTime2Head.gameObject.SetActive(true);
    }
    #endregion
    
    #region
    /// <summary>
    /// Binds the cancel buttons of one building type, found by name as prefix plus a two-digit
    /// index from 1 up to the grid's child count; a missing name is skipped, so its key is absent.
    /// </summary>
    private void SetControlCancelAreaBack(Transform transCancelAreaBack, eMakeUnitType makeUnitType, string strCtrlName, string strGridName) {
        int nMaxNum = 0;
        UIGrid gridData = null;
        BindControl(transCancelAreaBack, ref gridData, strGridName);
        _gridCancel.Add(makeUnitType, gridData);
        _cancelCtrl.Add(makeUnitType, new Dictionary<int, CancelButtonCtrl>());
        nMaxNum = gridData.transform.childCount;
        // With five grid children, the names tried are CancelButton_New01 to CancelButton_New05.
        for (int i = 1; i <= nMaxNum; i++) {
            string strObjectName = string.Format("{0}{1:D2}", strCtrlName, i);
            Transform transObject = NkUtil.GetChildNoRecursive(gridData.transform, strObjectName);
            if (null == transObject) {
                continue;
            }
            CancelButtonCtrl ctrl = new CancelButtonCtrl();
            ctrl._go = transObject.gameObject;
            BindControl(transObject, ref ctrl._buttonCancel, strObjectName);
            BindControl(transObject, ref ctrl._labelCount, "Label_count");
            BindControl(transObject, ref ctrl._spriteFace, "Sprite_Face");
            BindControl(transObject, ref ctrl._sliderTimeGauge, "timegauge");
            BindControl(transObject, ref ctrl._labelTime, "Label_time");
            BindControl(transObject, ref ctrl.Label_UsePopulationNum, "Label_UsePopulationNum");
            
            // 현재 디자인에서 비활성화됨
            ctrl._sliderTimeGauge.gameObject.SetActive(false);
            ctrl._labelTime.gameObject.SetActive(false);
            
            _cancelCtrl[makeUnitType].Add(i, ctrl);
        }
    }
    #endregion
    
    #region :::: 유닛생산 컨트롤 설정 ---------------------------------
    /// <summary>
    /// Binds the make area: the scroll view, its tutorial object, the four make grids and the
    /// train-limit label.
    /// </summary>
    private void SetControlMakeUnit() {
        Transform transMakeUnit = NkUtil.GetChildNoRecursive(UIObject.transform, "MakeUnitArea");
        BindControl(transMakeUnit, ref _scrollViewMakeUnit, "MakeUnitDragPanel");
        Transform transTuto = NkUtil.GetChildNoRecursive(_scrollViewMakeUnit.transform, "Tuto");
        _goTuto = transTuto.gameObject;
        
        SetControlMakeUnit(transMakeUnit, eMakeUnitType.BARRACK, UI_CONTENT_MAKE_UNIT, "Grid_MakeBarrack");
        SetControlMakeUnit(transMakeUnit, eMakeUnitType.TEMPLE, UI_CONTENT_MAKE_UNIT, "Grid_MakeTemple");
        SetControlMakeUnit(transMakeUnit, eMakeUnitType.FORGE, UI_CONTENT_MAKE_UNIT, "Grid_MakeForge");
        SetControlMakeUnit(transMakeUnit, eMakeUnitType.HORSE_HOUSE, UI_CONTENT_MAKE_UNIT, "Grid_MakeHorseHouse");
        
        BindControl(transMakeUnit, ref _labelTrainLimitNum, "Label_TrainLimitNum");
    }
    #endregion

    #region
    /// <summary>
    /// Binds the make buttons of one building type by the same prefix-plus-index naming, and places
    /// cell i at x = (i-1) * cellWidth; with cellWidth 150, the third button goes to x = 300. The
    /// help button of each cell is wired by method name to a scene object found with
    /// GameObject.Find.
    /// </summary>
    private void SetControlMakeUnit(Transform transMakeUnit, eMakeUnitType makeUnitType, string strCtrlName, string strGridName) {


        GameObject uiEventUnitInfoObject = GameObject.Find("UIEventUnitInfo");
        MonoBehaviour uiEventUnitInfoScript  = uiEventUnitInfoObject.GetComponent<MonoBehaviour>();


        int nMaxNum = 0;
        UIGrid gridData = null;
        BindControl(transMakeUnit, ref gridData, strGridName);
        _gridMakeUnit.Add(makeUnitType, gridData);
        _makeCtrl.Add(makeUnitType, new Dictionary<int, MakeUnitCtrl>());
        nMaxNum = gridData.transform.childCount;
        for (int i = 1; i <= nMaxNum; i++) {
            string strObjectName = string.Format("{0}{1:D2}", strCtrlName, i);
            Transform transObject = NkUtil.GetChildNoRecursive(gridData.transform, strObjectName);
            if (null == transObject) {
                continue;
            }
            MakeUnitCtrl ctrl = new MakeUnitCtrl();
            // Position is set from the index here, not by the grid, so cells keep their slots even
            // when earlier buttons are hidden by UpdateMakeUnit.
            float cellWidth = (i - 1) * gridData.cellWidth;
            Vector3 cellPosition = Vector3.zero;
            cellPosition.x = cellWidth;
            ctrl._go = transObject.gameObject;
            ctrl._go.transform.localPosition = cellPosition;
            BindControl(transObject, ref ctrl._buttonMakeUnit, strObjectName);
            BindControl(transObject, ref ctrl._buttonHelp, "Button_Help");
            BindControl(transObject, ref ctrl._labelName, "Label_Name");
            BindControl(transObject, ref ctrl.Label_UsePopulationNum, "Label_UsePopulationNum");
            BindControl(transObject, ref ctrl._spriteFace, "Sprite_body");
            
            // 말
            Transform transPrefabResourceHorse = NkUtil.GetChildNoRecursive(transObject, "Resource_Horse");
            ctrl._goResourceHorse = transPrefabResourceHorse.gameObject;
            BindControl(transPrefabResourceHorse, ref ctrl._labelHorseCost, "Label_Cost");
            
            // 코인
            Transform transPrefabResourceCoin = NkUtil.GetChildNoRecursive(transObject, "Resource_Coin");
            ctrl._goResourceCoin = transPrefabResourceCoin.gameObject;
            BindControl(transPrefabResourceCoin, ref ctrl._labelCoinCost, "Label_Cost");
            
            // 코인
            Transform transPrefabResourceOnlyCoin = NkUtil.GetChildNoRecursive(transObject, "Resource_OnlyCoin");
            ctrl._goResourceOnlyCoin = transPrefabResourceOnlyCoin.gameObject;
            BindControl(transPrefabResourceOnlyCoin, ref ctrl._labelOnlyCoinCost, "Label_Cost");
            
            BindControl(transObject, ref ctrl._labelRequireName, "Label_RequireName");
            BindControl(ctrl._labelRequireName.transform, ref ctrl._labelRequireLevel, "Label_RequireLv");
            
            // The NEW badge is optional per cell; when it is present it starts hidden, and
            // UpdateMakeUnit decides whether to show it.
            Transform transSpriteNew = NkUtil.GetChildNoRecursive(transObject, "Sprite_New");
            if( null != transSpriteNew ) {
                ctrl._goSpriteNew = transSpriteNew.gameObject;
                ctrl._goSpriteNew.SetActive(false);
            }

            ((UIButton)ctrl._buttonHelp).onClick.Add(new EventDelegate(uiEventUnitInfoScript, "OnClickUnitInfo"));
            
            _makeCtrl[makeUnitType].Add(i, ctrl);
        }
    }
    #endregion

    #region :::: 유닛 상태그룹 컨트롤 설정 ---------------------------------
    /// <summary>
    /// Binds the unit condition entries, stores each parsed unit kind in its reuse button's data,
    /// and wires that button by method name to a scene object. UpdateUnitConditionArea and
    /// UpdateTreatmentTime later read the kind back from that data.
    /// </summary>
    private void SetControlUnitConditionArea() {
        GameObject uiEventCashObject = GameObject.Find("UIEventCash");
        MonoBehaviour uiEventCashScript = uiEventCashObject.GetComponent<MonoBehaviour>();

        Transform transGroup = NkUtil.GetChildNoRecursive(UIObject.transform, "UnitConditionArea");
        BindControl(transGroup, ref _scrollViewUnitCondition, "DragPanel");
        BindControl(_scrollViewUnitCondition.transform, ref _gridUnitCondition, "Grid_UnitConditionList");
        
        int nMaxNum = _gridUnitCondition.transform.childCount;
        for (int i = 0; i < nMaxNum; i++) {
            Transform transObject = _gridUnitCondition.transform.GetChild(i);
            if (null == transObject) {
                continue;
            }
            
            string objectName = transObject.name;
            string unitKindStr = objectName.Replace(UI_CONTENT_UNIT_CONDITION, String.Empty);
            int unitKind = -1;
            // Children whose remaining name is not an integer, or whose kind has no table entry,
            // are skipped and get no control.
            if (!Int32.TryParse(unitKindStr, out unitKind)) {
                continue;
            }
            BaseTable.NrUnitInfo dataUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, (NrUnitInfoType)0);
            if(dataUnitInfo == null)
                continue;
            
            UnitConditionCtrl ctrl = new UnitConditionCtrl();
            ctrl._go = transObject.gameObject;
            BindControl(transObject, ref ctrl._spriteFace, "Sprite_Port");
            BindControl(transObject, ref ctrl._spriteGauge, "FilledSprite (GaugeBlackBack)");
            BindControl(transObject, ref ctrl._labelCount, "Label_count");
            BindControl(transObject, ref ctrl._buttonReused, "ReuseButton");
            BindControl(ctrl._buttonReused.transform, ref ctrl._labelReuseTime, "Label_ReuseTime");
            BindControl(transObject, ref ctrl._labelLevel, "Label_Level");
            BindControl(transObject, ref ctrl.Label_UsePopulationNum, "Label_UsePopulationNum");
            
            ctrl._buttonReused.data = unitKind;
            ((UIButton)ctrl._buttonReused).onClick.Add(new EventDelegate(uiEventCashScript, "OnClickGeneralReuse"));
            
            _unitConditionCtrl.Add(i, ctrl);
        }
    }
    #endregion
    
    #region :::: 자원 컨트롤 설정 ---------------------------------
    /// <summary>
    /// Binds the rice and cash displays, records their original icon and label scales in the
    /// ResourceUIData objects, and wires the buy buttons by method name to a scene object.
    /// </summary>
    void SetControlResourceAll() {
        GameObject uiEventCashObject = GameObject.Find("UIEventCash");
        MonoBehaviour uiEventCashScript = uiEventCashObject.GetComponent<MonoBehaviour>();
        
        Transform transResourceRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Resource_All");
        Transform transResource = NkUtil.GetChildNoRecursive(transResourceRoot, "Resource1");
        BindControl(transResource, ref _buttonBuyResource, "BuyButton");
        BindControl(transResource, ref _spriteIconRice, "Icon_Resource");
        BindControl(transResource, ref _labelResourceQty, "Label_Resource");

        riceUIData.icon = _spriteIconRice;
        riceUIData.defualticonscale = _spriteIconRice.gameObject.transform.localScale;
        riceUIData.label = _labelResourceQty;
        riceUIData.defaultlabelscale = _labelResourceQty.gameObject.transform.localScale;

        _buttonBuyResource.onClick.Add(new EventDelegate(uiEventCashScript, "OnClickBuyRice"));
        
        Transform transCash = NkUtil.GetChildNoRecursive(transResourceRoot, "Cash");
        BindControl(transCash, ref _buttonBuyCash, "BuyButton");
        BindControl(transCash, ref _spriteIconJade, "Icon_Jade");
        BindControl(transCash, ref _labelCash, "Label_Cash");

		cashUIData.icon = _spriteIconJade;
		cashUIData.defualticonscale = _spriteIconJade.gameObject.transform.localScale;
		cashUIData.label = _labelCash;
		cashUIData.defaultlabelscale = _labelCash.gameObject.transform.localScale;
        
        _buttonBuyCash.onClick.Add(new EventDelegate(uiEventCashScript, "OnClickBuyCash"));
        _buttonBuyResource.onClick.Add(new EventDelegate(uiEventCashScript, "OnClickBuyRice"));
    }
    #endregion 
    
    #region :::: Window Control ---------------------------------
    void SetControlWin() {
        Transform transWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(transWin, ref _buttonClose, "CloseButton");
        
        Transform transTitle = NkUtil.GetChildNoRecursive(transWin, "Title");
        BindControl(transTitle, ref _labelTitle, "Label_Title");
        BindControl(transTitle, ref _labelLevel, "Label_level");
        BindEvent(_buttonClose, OnClick_Close);
    }
    #endregion
    
    #region ::: 유닛 생산 액션 플래그 정보 적용---------------------------------
    void SetActionFlagInfo()
    {
		// Clearing first keeps the Add calls from throwing on duplicate keys if this runs again.
		_actionFlagInfo.Clear();
		_actionFlagInfo.Add(1005, 7);
		_actionFlagInfo.Add(1006, 8);
		_actionFlagInfo.Add(1019, 9);
		_actionFlagInfo.Add(1008, 10);
		_actionFlagInfo.Add(1009, 11);
		_actionFlagInfo.Add(1007, 12);
		_actionFlagInfo.Add(1016, 13);
		_actionFlagInfo.Add(1010, 17);
		_actionFlagInfo.Add(1017, 14);
		_actionFlagInfo.Add(1018, 15);
		_actionFlagInfo.Add(1020, 16);
		_actionFlagInfo.Add(1029, 39);
		_actionFlagInfo.Add(1052, 67);
		_actionFlagInfo.Add(1055, 71);
    }
    #endregion
	
	#region :::: 데이타 UI 반영 ---------------------------------
    /// <summary>
    /// Redraws everything for the selected building; it returns early while the dialog is hidden or
    /// no building is selected. UpdateEventProc and the release handlers call it after each edit.
    /// </summary>
    public void UpdateData() {
        if (!Visible) {
            return;
        }
        
        if (selectedBuilding == null) {
            return;
        }                
        
        UpdateTitle();
        UpdateLastCapacity();
        UpdateMakeUnit();
        UpdateTrainLimitNum();
        UpdateUnitConditionArea();
        UpdateDataWithTime();	// 쿨다운이 있으므로 처음에는 채워줘야 화면에서 빈화면이 보이지 않는다.
    }
    
    #region
    /// <summary>
    /// Parts that change with server time; Update calls this every second, and UpdateData also
    /// calls it once.
    /// </summary>
    public void UpdateDataWithTime() {
        UpdateRemainTimeNum();
        UpdateCashButton();
        UpdateCancelAreaBack();
        UpdateTreatmentTime();
    }
    #endregion

    #region :::: 타이틀 ---------------------------------
    /// <summary>
    /// The [-] tag ends a color in the label markup used throughout this dialog.
    /// </summary>
    public void UpdateTitle() {
        _labelTitle.text = selectedBuilding.buildinginfo.Name;
        _labelLevel.text = string.Format("Lv.{0:N0}[-]", selectedBuilding.level);
    }
    #endregion
    #region :::: 명령/현재 생산유닛 영역 ---------------------------------
    /// <summary>
    /// Shows one cancel button per queued kind, in queue order, from the edited copy in edit mode
    /// or from the worker otherwise. Buttons start as candidates for hiding, each button that is
    /// used is taken off that list, and the rest are hidden at the end. A queue [A, B] puts A at x
    /// = 0 and B at x = cellWidth.
    /// </summary>
    void UpdateCancelAreaBack() {
        var trainingUnitDatas = isMode_unitTrainingEdit() ? trainingUnitEditData.getTrainingUnitData() : unitTrainingWorker.getUnitTrainingDatas();

        InactiveCancelButtons.Clear();
        
        // 일단 모두 비활성화
        foreach (CancelButtonCtrl btnCancel in _cancelCtrl[_uiType].Values)
        {
            InactiveCancelButtons.Add(btnCancel);

        }
        
        // 유닛생산 데이터에 정해진 순서대로 활성화
        for (int i = 0; i < trainingUnitDatas.Count; i++)
        {
            var trainingData = trainingUnitDatas[i];
            CancelButtonCtrl btnCancel = null;
            foreach(CancelButtonCtrl cancel in _cancelCtrl[_uiType].Values) {
                #region
                // A button matches when the unit kind stored in its data equals the queued kind.
                if ((int)cancel._buttonCancel.data == trainingData.unitKind)
                {
                    btnCancel = cancel;
                    break;
                }
                #endregion

            }
            if (btnCancel == null)
            {
                NDebug.LogError("btnCancel is Null. isEditing:{0}, uiType:{1}, unitKind:{2}", isMode_unitTrainingEdit(), _uiType, trainingData.unitKind);
            }

            InactiveCancelButtons.Remove(btnCancel);

            #region
            btnCancel._buttonCancel.gameObject.SetActive(true);
            BaseTable.NrUnitInfo dataUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(trainingData.unitKind, (NrUnitInfoType)0);
            if(dataUnitInfo == null)
                continue;
            
            #region
            // 얼굴
            btnCancel._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", dataUnitInfo.Code.ToLower());
            // 숫자
            btnCancel._labelCount.text = string.Format("{0:N0}[-]", trainingData.unitNum);
            // 소모 인구수
            if( dataUnitInfo.Space != 0 ) {
                btnCancel.Label_UsePopulationNum.text = dataUnitInfo.Space.ToString();
            }
            else {
                btnCancel.Label_UsePopulationNum.gameObject.SetActive(false);
            }
            #endregion
            // Places the button by its position in the queue, so slot i sits at i * cellWidth.
            float cellWidth = (i + 1 - 1) * _gridCancel[_uiType].cellWidth;
            Vector3 cellPosition = Vector3.zero;
            cellPosition.x = cellWidth;
            // 위치 정렬
            btnCancel._go.transform.localPosition = cellPosition;
            #endregion

        }
        
        // 비활성화
        for (int i = 0; i < InactiveCancelButtons.Count; i++) {
            InactiveCancelButtons[i]._buttonCancel.gameObject.SetActive(false);
        }
    }
    #endregion
    #region :::: 유닛생산 종류 컨트롤 값 반영 ---------------------------------
    /// <summary>
    /// Refreshes every make button of the visible variant with the unit's current-level data:
    /// visibility, name, face, population, cost labels colored by affordability, the
    /// required-building label, and the NEW badge.
    /// </summary>
    public void UpdateMakeUnit() {
        if (selectedBuilding==null)
            return;
        int maxLevel = 0;
        foreach (MakeUnitCtrl ctrl in _makeCtrl[_uiType].Values)
        {
        #region
            int nKindData = (int)ctrl._buttonMakeUnit.data;
            BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(nKindData, NrTSingleton<CTerritory>.Instance.GetUnitLevel(nKindData), (NrUnitInfoType)0);
            if(dataUnit == null)
                continue;

			// 조건 충족 확인
			bool isEnabled = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(selectedBuilding.level), nKindData);
            // maxLevel is set to 0 once before the loop, so it carries over between buttons; it is
            // replaced by this kind's required level whenever the building level is at least the
            // current value.
            if (selectedBuilding.level >= maxLevel)
            {
            	maxLevel = GetUnitMakeReqireLevel(selectedBuilding.kind, nKindData);
            }
			// 조건 충족 확인( 받아서 안보이게 할지, 문구를 변경합지)
			bool isHideButton = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(maxLevel),nKindData);
			ctrl._go.SetActive(isHideButton);

            // 쌀 부족시 색 변경
            string strRiceColored = string.Empty;
            // Costs print in [FFEFDA] when the stock covers them and in [FF4545] otherwise; with
            // 500 rice, a cost of 300 prints in the first color and a cost of 600 in the second.
            if (dataUnit.MakeCostRice <= NrTSingleton<CTerritory>.Instance.GetRice()) {
                strRiceColored = string.Format("[FFEFDA]{0:N0}[-]", dataUnit.MakeCostRice);
            } else {
                strRiceColored = string.Format("[FF4545]{0:N0}[-]", dataUnit.MakeCostRice);
            }
            string strUseHorseColored = string.Empty;
            if (dataUnit.useHorse <= NrTSingleton<CTerritory>.Instance.get_horse_num()) {
                strUseHorseColored = string.Format("[FFEFDA]{0:N0}[-]", dataUnit.useHorse);
            } else {
                strUseHorseColored = string.Format("[FF4545]{0:N0}[-]", dataUnit.useHorse);
            }
            

            // 생산유닛명
            ctrl._labelName.text = NTextManager.Instance.GetText(dataUnit.NameLangType, dataUnit.NameLangIDX, string.Empty);
            // 얼굴
            ctrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", dataUnit.Code.ToLower());
            // 소모 인구수
            if( dataUnit.Space != 0 ) {
                ctrl.Label_UsePopulationNum.text = dataUnit.Space.ToString();
            }
            else {
                ctrl.Label_UsePopulationNum.gameObject.SetActive(false);
            }
                        
			// A unit that uses no horses shows only the coin panel, and one that uses at least one
			// horse shows the horse and coin panels; both panels get the same rice text.
			ctrl._goResourceOnlyCoin.SetActive(0 >= dataUnit.useHorse);
			ctrl._labelOnlyCoinCost.text = strRiceColored;

			ctrl._goResourceHorse.SetActive(1 <= dataUnit.useHorse);
			ctrl._labelHorseCost.text = strUseHorseColored;

			ctrl._goResourceCoin.SetActive(1 <= dataUnit.useHorse);
			ctrl._labelCoinCost.text = strRiceColored;
			
			
            // 병요한 건물 명
            ctrl._labelRequireName.gameObject.SetActive(!isEnabled);
            ctrl._labelRequireName.text = selectedBuilding.buildinginfo.Name;
            // 병요한 건물 레벨
            ctrl._labelRequireLevel.text = string.Format("Lv.{0:N0}[-]", maxLevel);
            ctrl._buttonHelp.data = nKindData;
            
            // NEW 표시
            if(isEnabled &&
                ctrl._goSpriteNew != null &&
                nKindData != (int)eUNIT_KIND.CIVILIZATION_NK &&
                _actionFlagInfo.ContainsKey(nKindData) == true)
            {
                bool flag = NrTSingleton<CUser>.Instance.GetActionFlag(_actionFlagInfo[nKindData]);
                ctrl._goSpriteNew.SetActive(!flag);
            }
			#endregion
        }
    }
    #endregion
    
    #region
    /// <summary>
    /// Returns the unit's required level from the table column for the given building kind; it
    /// returns 0 for a building kind outside the four cases or for an unknown unit.
    /// </summary>
    private int GetUnitMakeReqireLevel(int buildingKind, int unitKind)
    {
		int requireLevel = 0;
		
		
		
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, (NrUnitInfoType)0);
        if(unitInfo == null)
            return 0;

		// 조건 충족 확인

		switch(buildingKind)
		{
		    case (int)GameDef.eBUILDINGKIND.BARRACK : 
			    requireLevel = unitInfo.RequireSoldierMakeLevel;
			    break;
		    case (int)GameDef.eBUILDINGKIND.TEMPLE :
			    requireLevel = unitInfo.RequireTempleLevel;
			    break;  
		    case (int)GameDef.eBUILDINGKIND.FORGE :
			    requireLevel = unitInfo.RequireSpecialMakeLevel;
			    break;
		    case (int)GameDef.eBUILDINGKIND.HORSEHOUSE :
			    requireLevel = unitInfo.RequireHorseHouseMakeLevel;
			    break;
		}
		
	    
	    
	    return requireLevel;   
    }
    #endregion
    
    #region :::: 유닛 상태 컨트롤 값 반영 ---------------------------------
    /// <summary>
    /// Shows each condition entry whose territory unit count is above 0 and packs the shown entries
    /// left to right in dictionary order. Hidden entries are also moved, to the next free slot:
    /// counts 0, 3, 2 give x = 0 for the hidden entry, x = 0 for the second and x = cellWidth for
    /// the third.
    /// </summary>
    public void UpdateUnitConditionArea() {
		int unitCurCount = 0;
        foreach (UnitConditionCtrl ctrl in _unitConditionCtrl.Values) {
            int nDataUnitKind = (int)ctrl._buttonReused.data;
            BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(nDataUnitKind, (NrUnitInfoType)0);
            if(dataUnit == null)
                continue;
			int nCount = NrTSingleton<CTerritory>.Instance.GetUnitCount(nDataUnitKind);
			Vector3 cellPosition = Vector3.zero;
			cellPosition.x = unitCurCount * _gridUnitCondition.cellWidth;
			ctrl._go.transform.localPosition = cellPosition;

            // show
			ctrl._go.SetActive( 0 < nCount );
            ctrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", dataUnit.Code.ToLower());
            ctrl._labelCount.text = string.Format("{0:N0}[-]", nCount);
            ctrl._labelLevel.gameObject.SetActive(false);
            // 소모 인구수
            if( dataUnit.Space != 0 ) {
                ctrl.Label_UsePopulationNum.text = dataUnit.Space.ToString();
            }
            else {
                ctrl.Label_UsePopulationNum.gameObject.SetActive(false);
            }
			
			if(0 < nCount) {
				unitCurCount++;
			}
        }
    }
    #endregion
    
    #region :::: 병력회복 남은 시간 반영 ---------------------------------
    /// <summary>
    /// Remaining treatment seconds are the group's completion time minus server time. The reuse
    /// button and gauge stay visible while that value is 0 or more, and entries without a unit
    /// group are left unchanged.
    /// </summary>
    public void UpdateTreatmentTime() {
        foreach (UnitConditionCtrl ctrl in _unitConditionCtrl.Values) {
            int nDataUnitKind = (int)ctrl._buttonReused.data;
            BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(nDataUnitKind, (NrUnitInfoType)0);
            if(dataUnit == null)
                continue;
            
            CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(nDataUnitKind);
            if (null != unitGroup) {
                int futureTime = (int)(unitGroup.GetTreatmentCompleteSec() - PublicMethod.GetServerCurTime());
                ctrl._labelReuseTime.text = string.Format("{0}", PublicMethod.ConvertTimeDigitString(futureTime));
                
                // show
                ctrl._buttonReused.gameObject.SetActive( 0 <= futureTime );
                ctrl._spriteGauge.gameObject.SetActive( 0 <= futureTime );
            }
        }
    }
    #endregion
    #region :::: 명령/현재 생산유닛 영역 ---------------------------------
    /// <summary>
    /// Shows capacity used by this building's queue against the building's capacity, taking the
    /// used part from the edited copy in edit mode.
    /// </summary>
    public void UpdateTrainLimitNum() {
        int trainigUnitCapacity = 0;
        if (isMode_unitTrainingEdit()) {
            trainigUnitCapacity = trainingUnitEditData.GetTrainingUnitCapcity();
        } else {
            trainigUnitCapacity = selectedBuilding.GetTrainigUnitCapacity();
        }
        _labelTrainLimitNum.text = string.Format("{0:N0}[-]/{1:N0}[-]", trainigUnitCapacity, selectedBuilding.GetCapacitySol());
    }
    #endregion
    #region :::: 명령/현재 생산유닛 영역 ---------------------------------
    /// <summary>
    /// Shows territory units plus all queued capacity against the maximum for this building's
    /// soldier type. In edit mode, this building's server-side queue is swapped for the edited one:
    /// 20 queued in total, 8 of them here, and an edit of 12 give 24; with 50 existing units the
    /// label reads 74/max.
    /// </summary>
    public void UpdateLastCapacity() {
        GameDef.eSOLIDER_TYPE nSolType = TableBuildingInfo.get_soldier_type(selectedBuilding.kind);
        int nLastCapacity = 0;
        int allTrainingUnitCapacity = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(nSolType);
        if (isMode_unitTrainingEdit()) {
            int trainigUnitCapacity = selectedBuilding.GetTrainigUnitCapacity();
            int trainingUnitEditCapacity = trainingUnitEditData.GetTrainingUnitCapcity();
            nLastCapacity = allTrainingUnitCapacity - trainigUnitCapacity + trainingUnitEditCapacity;
        } else {
            nLastCapacity = allTrainingUnitCapacity;
        }
        int nFutureCapacity = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(nSolType) + nLastCapacity;
        long nCapacityMax = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(nSolType);
        
        _labelCapacityNum.text = string.Format("{0:N0}[-]/{1:N0}[-]", nFutureCapacity, nCapacityMax);
    }
    #endregion
    /// <summary>
    /// In MODE_UNIT_TRAINING both rows come from the worker, with the next-unit wait clamped at 0.
    /// In edit mode only the total row is set, from the edited list's summed make time. In
    /// MODE_NONE nothing is set, and the rows are hidden there.
    /// </summary>
    public void UpdateRemainTimeNum() {
        if (unitTrainingMode == UnitTrainingMode.MODE_UNIT_TRAINING) {
            // 전부 완료시까지 걸리는 시간
            long allTrainingUntilExpire = unitTrainingWorker.remainTrainingTime();
            _labelRemainTimeNum.text = PublicMethod.ConvertTimeShortString((int)allTrainingUntilExpire, true);
            
            // 다음 병사생산까지 걸리는 시간
            long remainingStep = Math.Max(unitTrainingWorker.nextTrainingTime() - PublicMethod.GetServerCurTime(), 0);
            string param = string.Format("{0}", unitTrainingWorker.nextTrainingUnitNum());
            _labelRemainTime2Head.text = GlobalFunc.Get_TextMsg("pvp", 271, "param", param); 
            _labelRemainTimeNum2.text = PublicMethod.ConvertTimeShortString((int)remainingStep, true);
        } else if (unitTrainingMode == UnitTrainingMode.MODE_UNIT_TRAINING_EDIT) {
            // 전부 완료시까지 걸리는 시간
            int allTrainingUntilExpire = trainingUnitEditData.totalTrainingTime;
            _labelRemainTimeNum.text = PublicMethod.ConvertTimeShortString(allTrainingUntilExpire, true);
        }
    }
    
    /// <summary>
    /// The instant-finish price comes from the worker's remaining seconds, clamped at 0, so a
    /// finished queue is priced as 0 seconds.
    /// </summary>
    public void UpdateCashButton() {
        long finishSec = Math.Max(unitTrainingWorker.finishTrainingTime() - PublicMethod.GetServerCurTime(), 0);
        _labelImmedateCash.text = string.Format("{0:N0}[-]", GlobalFunc.GetCostZemFromUnitTraining(finishSec));
    }

	#region :::: 캐쉬 컨트롤 현재 값 받기 ---------------------------------]
	public UILabel GetCashLabel()
	{
		return _labelCash;
	}
	#endregion
	#region :::: 캐쉬 아이콘 값 받기 ---------------------------------]
	public UISprite GetCashIcon()
	{
		return _spriteIconJade;
	}
	#endregion
	#region :::: 자원 컨트롤 현재 값 받기 ---------------------------------]
	public UILabel GetResourceLabel()
	{
		return _labelResourceQty;
	}
	#endregion
	#region :::: 자원 아이콘 값 받기 ---------------------------------]
	public UISprite GetResourceIcon()
	{
		return _spriteIconRice;
	}
	#endregion
	#region :::: 애니션 튜토 설정 ---------------------------------]
	public GameObject GetTutoObj()
	{
		return _goTuto;
	}
	#endregion
	#region :::: 애니션 튜토 설정 ---------------------------------]
	public void EnableTutoObj(bool isEnable)
	{
        _goTuto.SetActive(isEnable);
	}
	#endregion
	#region :::: UI 활성화 값 받기 ---------------------------------]
	/// <summary>
	/// activeInHierarchy is false when the dialog root or any parent is inactive.
	/// </summary>
	public bool IsShow()
	{
		return UIObject.gameObject.activeInHierarchy;
	}
	#endregion
	
	#endregion
	
	#endregion
	
	#region ControlEvent
    #region :::: Update Event Pro ---------------------------------
    /// <summary>
    /// Runs only in edit mode and processes the held button. Steps per call equal the hold time
    /// divided by 500 ticks, clamped to 1..4: 1200 ticks gives 2 steps and 3000 gives 4. A make
    /// hold adds one unit per step after its checks pass; a cancel hold removes one unit per step.
    /// </summary>
    private void UpdateEventProc() {
        if (!isMode_unitTrainingEdit()) {
            return;
        }
        
        bool canSound = false;
        UpdateLoop_Count = (int)((PublicMethod.GetTick() - UpdateStartTick) / 500);
        if (UpdateLoop_Count == 0) {
            UpdateLoop_Count = 1;
        } else if (UpdateLoop_Count > 4) {
            UpdateLoop_Count = 4;
        }
        
        if (IsMakePress) {
            for (int i = 0; i < UpdateLoop_Count; i++) {
                // Every step updates PressTick, which the cancel branch uses for its
                // UpdateCheckSec gap.
                PressTick = PublicMethod.GetTick();
                
                if(NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(PressMakeUnitKind), PressMakeUnitKind) == false) {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 264), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY, 0);
                    IsMakePress = false;
                    return;
                }
                
				{
                    bool gold_insufficient = false;
                    bool horse_insufficient = false;
                    // Each step checks this unit's cost plus the extra cost of the edit against
                    // current stock, so the hold stops as soon as one more unit can't be paid for;
                    // a horse shortage takes precedence in the message.
                    if (!checkResourceForEditTrainingUnit(PressMakeUnitKind, ref gold_insufficient, ref horse_insufficient)) {
                        if (horse_insufficient) {
                            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 265), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY, 0);
                        } else {
                            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 330), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY, 0);
                            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
                        }
                        IsMakePress = false;
                        return;
                    }

                    BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(PressMakeUnitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(PressMakeUnitKind), (NrUnitInfoType)0);
                    if(dataUnit == null)
                        return ;
                    
				    short reserveUnitNum = 0;
				    // Both branches run the same capacity check; only the tutorial branch also
				    // advances the tutorial when the building capacity check fails.
				    if( !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() ) {
					    bool buildingCapacityExceeded = false;
					    bool allSelbuilingCapacityExceed = false;
					    bool accessible_horse_building = false;
					    if (can_reserve_unit(dataUnit.Space, ref buildingCapacityExceeded, ref allSelbuilingCapacityExceed, ref accessible_horse_building)) {
						    // Counting the step marks the hold as a repeat, so OnReleaseMake will
						    // not add its extra single unit.
						    SendUnitCnt++;
						    reserveUnitNum = 1;
						    canSound = true;
					    } else {
						    IsMakePress = false;
						    if (accessible_horse_building) {
                                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "157"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY);
						    } else if (buildingCapacityExceeded) {
                                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 266), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY);
						    }
						    return;
					    }
				    } else {
					    bool buildingCapacityExceeded = false;
					    bool allSelbuilingCapacityExceed = false;
					    bool accessible_horse_building = false;
					    if (can_reserve_unit(dataUnit.Space, ref buildingCapacityExceeded, ref allSelbuilingCapacityExceed, ref accessible_horse_building)) {
						    SendUnitCnt++;
						    reserveUnitNum = 1;
						    canSound = true;
					    } else {
						    IsMakePress = false;
						    if (accessible_horse_building) {
                                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "157"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY);
						    } else if (buildingCapacityExceeded) {
                                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 266), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY);
						        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
						    }
						    return;
					    }
					    
                    } // end if( !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() ) {
                    
				    // canSound is set only after a successful capacity check, so the add below
				    // happens at most once per step.
				    if(canSound) {
						trainingUnitEditData.Add(PressMakeUnitKind, reserveUnitNum, dataUnit.MakeTime);
					    UpdateData();
					    
					    // Only the first step of a call plays the click, so a four-step call makes
					    // one sound.
					    if(0==i) {
					        AudioManager.Instance.PlayUI(UIObject, "ETC/UI_SFX_CLICK");
					    }
					    
					    // 튜토리얼 일 경우
					    if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() ) {
						    int trainingUnitNum = trainingUnitEditData.GetTrainingUnitNum(NrTSingleton<QuestManager>.Instance.TutorialInfo.CheckUnitKind);
						    if( trainingUnitNum >= NrTSingleton<QuestManager>.Instance.TutorialInfo.CheckUnitNum ) {
							    NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
							    OnReleaseMake(null);
							    return;
						    }
					    }
				    }//if(canSound) {
				}
            } // for (int i = 0; i < UpdateLoop_Count; i++) {
        } else if (IsReleasePress && UpdateCheckSec < PublicMethod.GetTick() - PressTick) {
            for (int i = 0; i < UpdateLoop_Count; i++) {
				PressTick = PublicMethod.GetTick();

			    BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(PressReleaseUnitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(PressReleaseUnitKind), (NrUnitInfoType)0);
			    if(dataUnit == null)
				    return;
				
    			SendUnitCnt++;
				// Takes 1 when any unit of the kind is queued and 0 otherwise; at 0 the call ends
				// without removing anything.
				int minValue = Math.Min(trainingUnitEditData.GetTrainingUnitNum(PressReleaseUnitKind), 1 );
				if (minValue <= 0) {
					return;
				}
				trainingUnitEditData.Remove(PressReleaseUnitKind, minValue, dataUnit.MakeTime);
				UpdateData();
				// Releasing is turned off once the kind is gone from the edited queue.
				if (trainingUnitEditData.GetTrainingUnitNum(PressReleaseUnitKind) == 0) {
					IsReleasePress = false;
				}

                if(0 == i) {
                    AudioManager.Instance.PlayUI(UIObject, "ETC/UI_SFX_CLICK");
                }

                // When the server queue has no kinds and the edit is empty, the dialog leaves edit
                // mode.
                if (unitTrainingWorker.getTrainingUnitKindNum() == 0 && trainingUnitEditData.isEmtpy()) {
                    switchUnitTrainingNoneMode();
                }
            }
        }
    }
    #endregion
	
	#region :::: 유닛 생산 버튼 터치-------------------------------------------------------
    /// <summary>유닛 생산 버튼 Down시 이벤트</summary>
	public void OnPressMake(GameObject go)
	{
		SendUnitCnt = 0;
		PressMakeUnitKind = -1;

		UIButtonEx ctrl = go.GetComponent<UIButtonEx>();
		if (null == ctrl)
			return;
		int nKindData = (int)ctrl.data;
		BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(nKindData, NrTSingleton<CTerritory>.Instance.GetUnitLevel(nKindData), (NrUnitInfoType)0);
        if(dataUnit == null)
            return ;
        
		if(NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(selectedBuilding.level), dataUnit.Kind) == false)
		{
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 264), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY, 0);
			return;
		}
		
		// On the first press of a listed kind whose flag is unset, the help popup opens and a
		// flag-set request is sent instead of starting a hold.
		if(nKindData != (int)eUNIT_KIND.CIVILIZATION_NK &&
			_actionFlagInfo.ContainsKey(nKindData) == true)
		{
			// 플래그가 사용중이지 않으면 설명창을 보여주고 플래그를 활성화 해준다
			bool flag = NrTSingleton<CUser>.Instance.GetActionFlag(_actionFlagInfo[nKindData]);
			if(flag == false)
			{
				NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(nKindData, (NrUnitInfoType)0);

				GS_USER_ACTION_FLAG_SET_REQ sendPacket = new GS_USER_ACTION_FLAG_SET_REQ();
				sendPacket.actionFlag = _actionFlagInfo[nKindData];
				sendPacket.type = 0;
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, sendPacket);
			
				return;
			}
		}


		{
            bool gold_insufficient = false;
            bool horse_insufficient = false;
            if (!checkResourceForEditTrainingUnit(dataUnit.Kind, ref gold_insufficient, ref horse_insufficient)) {
                // selectedBuilding's resource insufficient.
                if (horse_insufficient) {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 265), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY, 0);
                } else {
                    string gold_insufficient_msg = NTextManager.Instance.GetText("Interface", "266");
                    GlobalFunc.SetSystemMessage(gold_insufficient_msg, GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY, 0);
                    NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(go.name);
                }

                return;
            }
		}

		bool buildingCapacityExceeded = false;
		bool allSelbuilingCapacityExceed = false;
		bool accessible_horse_building = false;
		if (can_reserve_unit(dataUnit.Space, ref buildingCapacityExceeded, ref allSelbuilingCapacityExceed, ref accessible_horse_building)) {
			PressMakeUnitKind = nKindData;
			IsMakePress = true;
			PressTick = PublicMethod.GetTick();
			UpdateStartTick = PublicMethod.GetTick();

		} else {
			// FloatMessage
			if (accessible_horse_building) {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "157"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY);
			} else if(buildingCapacityExceeded) {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 266), GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY);
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(go.name);
			} 
			return;
		}
		
		// 진행중인 유닛 생산을 정지하고 편집 모드로 전환한다
		if (!isMode_unitTrainingEdit()) {
			if (!waitingUnitTrainingStopAck) {
				send_gs_unit_training_stop_req();
			}
			switchUnitTrainingEditMode();
		}
	}
	#endregion
	#region :::: 유닛 생산 버튼 릴리즈 ---------------------------------
	/// <summary>
	/// Treats a press with no repeat steps as a tap and adds exactly one unit if capacity allows,
	/// taking Space and make time from the level-1 table entry. The press state is reset in every
	/// case.
	/// </summary>
	public void OnReleaseMake(GameObject go)
	{
		if(SendUnitCnt <= 0 && PressMakeUnitKind > 0 && IsMakePress) {
            BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(PressMakeUnitKind, 1, (NrUnitInfoType)0);
			bool buildingCapacityExceeded = false;
			bool allSelbuilingCapacityExceed = false;
			bool horseCampExist = false;
			if (can_reserve_unit(dataUnit.Space, ref buildingCapacityExceeded, ref allSelbuilingCapacityExceed, ref horseCampExist)) {
				trainingUnitEditData.Add(PressMakeUnitKind, 1, dataUnit.MakeTime);
				UpdateData();

                AudioManager.Instance.PlayUI(UIObject, "ETC/UI_SFX_CLICK");
			}
		}
		SendUnitCnt = 0;
		PressMakeUnitKind = -1;
		IsMakePress = false;
	}
	#endregion
	
	
	#region :::: 유닛 생산 취소 버튼 터치-------------------------------------------------------
    /// <summary>유닛 생산 취소 버튼 Down시 이벤트</summary>
	public void OnPressCancel(GameObject go)
    {
		if (!isMode_unitTrainingEdit()) {
			if (!waitingUnitTrainingStopAck) {
				send_gs_unit_training_stop_req();
			}
			switchUnitTrainingEditMode();
		}
		if (NrTSingleton<AutoUnitMakeManager>.Instance.get_auto_make()) {
			NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(false);
		}

        SendUnitCnt = 0;
        int nKindData = 0;

        UIButtonEx ctrl = go.GetComponent<UIButtonEx>();
        nKindData = (int)ctrl.data;
        
        PressReleaseUnitKind = nKindData;
        IsReleasePress = true;
        UpdateStartTick = PublicMethod.GetTick();
    }
	#endregion
	#region :::: 유닛 생산 취소 버튼 릴리즈 ---------------------------------
    /// <summary>유닛 생산 취소 버튼 Release시 이벤트</summary>
	public void OnReleaseCancel(GameObject go)
    {
        if( false== IsReleasePress )
            return;

        if( SendUnitCnt <= 0 && PressReleaseUnitKind > 0) {
			int minValue = Math.Min(trainingUnitEditData.GetTrainingUnitNum(PressReleaseUnitKind), 1 );
			if (minValue > 0) {
                BaseTable.NrUnitInfo dataUnit = NrTSingleton<TableUnitInfo>.Instance.Get(PressReleaseUnitKind, 1, (NrUnitInfoType)0);
				trainingUnitEditData.Remove(PressReleaseUnitKind, minValue, dataUnit.MakeTime);
				UpdateData();
			}
        }

        IsReleasePress = false;
        SendUnitCnt = 0;
	}
	#endregion
	
	#region :::: 병력 유닛 받기 가능 확인 ---------------------------------
	/// <summary>
	/// The first ref output is the territory check: queued capacity with this building's server
	/// queue swapped for the edit, plus the new unit and existing units, against the maximum. With
	/// 20, 8, 2, 10 and 50 against 70, the total is 74 and the check fails. The second ref output
	/// is the building check: edit plus the new unit against the building's capacity.
	/// </summary>
	public bool can_reserve_unit(int capaicty_unit, ref bool allbuilding_capacity_exceed, ref bool selectedbuilding_capacity_exceed, ref bool noHorseCamp) {
		GameDef.eSOLIDER_TYPE solType = TableBuildingInfo.get_soldier_type(selectedBuilding.kind);
		int totalUnitCapacity = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(solType);
		int editModeUnitCapacity = trainingUnitEditData.GetTrainingUnitCapcity();
		int allTrainingUnitCapacity = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(solType);
		int selectedTrainingUnitCapacity = selectedBuilding.GetTrainigUnitCapacity();
		long maxCapacity =  NrTSingleton<CTerritory>.Instance.GetMaxSoldier(solType);
		
		allbuilding_capacity_exceed = (allTrainingUnitCapacity - selectedTrainingUnitCapacity + capaicty_unit + editModeUnitCapacity + totalUnitCapacity) > maxCapacity;
		selectedbuilding_capacity_exceed = (editModeUnitCapacity + capaicty_unit) > selectedBuilding.GetCapacitySol();
		// This is set to true only for cavalry with a maximum of 0 and is never set back to false
		// here, so callers start it at false.
		if (GameDef.eSOLIDER_TYPE.CAVARLY == solType && maxCapacity == 0) {
			noHorseCamp = true;
		}
		
		return !allbuilding_capacity_exceed && !selectedbuilding_capacity_exceed;
	}
	#endregion


	#region :::: 자원 ---------------------------------
	public ResourceUIData get_riceUIData()
	{
		return riceUIData;
	}

	public ResourceUIData get_cashUIData()
	{
		return cashUIData;
	}
	#endregion
	
	#region :::: 이벤트 ---------------------------------
    private void OnClick_Start() {
		send_gs_unit_training_start_req();
    }

    /// <summary>
    /// Builds an "IDX,cost" string for the selected building and the current instant-finish price,
    /// parses it back in on_makeunit_complete_yes, and then closes this dialog and the attention
    /// dialog.
    /// </summary>
    private void OnClick_MakeUnitComplete() {
        if (selectedBuilding==null)
            return ;
		long finishSec = Math.Max(unitTrainingWorker.finishTrainingTime() - PublicMethod.GetServerCurTime(), 0);
        int cashRequired = GlobalFunc.GetCostZemFromUnitTraining(finishSec);
        string desc = string.Format("{0},{1}", selectedBuilding.IDX, cashRequired);
        
        on_makeunit_complete_yes(desc);
        if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() ) {
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_CASH, false);
        }
        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg >();
		Close();
    }

    /// <summary>
    /// Reports a change only in edit mode, comparing the server queue and the edited copy entry by
    /// entry in order; a different count, order, kind or number counts as modified.
    /// </summary>
    private bool isTrainingUnitModified() {
        if (!isMode_unitTrainingEdit()) {
            return false;
        }
        var orgTrainingUnitData = unitTrainingWorker.getUnitTrainingDatas();
		var newTrainingUnitData = trainingUnitEditData.getTrainingUnitData();

        if (orgTrainingUnitData.Count != newTrainingUnitData.Count) {
            return true;
        }
        for (int i = 0; i < orgTrainingUnitData.Count; i++) {
            if (orgTrainingUnitData[i].unitKind != newTrainingUnitData[i].unitKind) {
                return true;
            }
            if (orgTrainingUnitData[i].unitNum != newTrainingUnitData[i].unitNum) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With unsaved edits, a confirm box offers to send the edit before closing, and its close
    /// button is disabled so that one of the two answers must be chosen.
    /// </summary>
    private void OnClick_Close() 
	{
        if (isTrainingUnitModified()) {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
                                                         on_training_unit_modified_yes,
                                                         on_training_unit_modified_no,
                                                         ValtaNix.NTextManager.Instance.GetText("Interface", "1048"),
                                                         ValtaNix.NTextManager.Instance.GetText("PvP", "608"),
                                                         null);
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE1, false);
            return;
        }
		Close();
	}

    /// <summary>
    /// Sends the edited queue and then closes; Close also sends a restart request if the worker
    /// still reports stopped.
    /// </summary>
    private void on_training_unit_modified_yes(string userdata)
    {
		send_gs_unit_training_start_req();
		Close();
    }

    private void on_training_unit_modified_no(string userdata)
    {
        Close();
    }

    /// <summary>
    /// Expects the "buildingIDX,cash" form built by OnClick_MakeUnitComplete; long.Parse and
    /// int.Parse throw on any other form.
    /// </summary>
    void on_makeunit_complete_yes(string userdata)
    {
        string[] splitText = userdata.Split(',');
        long buildingID = long.Parse(splitText[0]);
        int cashRequired = int.Parse(splitText[1]);

		NrTSingleton<TerritoryWorker>.Instance.tryToFinishUnitCreate(NrTSingleton<CTerritory>.Instance.GetBuilding(buildingID), cashRequired);
    }
    #endregion
	
	#region :::: 훈련 관련 이벤트 ---------------------------------
    // 유닛훈련 상태
	public void switchUnitTrainingNoneMode() {
        unitTrainingMode = UnitTrainingMode.MODE_NONE;
        waitingUnitTrainingStopAck = false;

        _buttonCash.gameObject.SetActive(false);
        _buttonStart.gameObject.SetActive(false);
        
        _transLabelRemainTime.gameObject.SetActive(false);
        _labelRemainTimeNum.gameObject.SetActive(false);
        
        _transLabelRemainTime2.gameObject.SetActive(false);
        _labelRemainTimeNum2.gameObject.SetActive(false);
		UpdateData();
	}
	
    
    /// <summary>
    /// Rebuilds the edit copy from the worker's queue using each unit's current-level make time, so
    /// totalTrainingTime starts at the full queue time. The start button label uses one of two
    /// texts depending on whether the server queue has kinds; only the total time row is shown.
    /// </summary>
    private void switchUnitTrainingEditMode() {
        unitTrainingMode = UnitTrainingMode.MODE_UNIT_TRAINING_EDIT;
        
        trainingUnitEditData.Clear();
        var unitTrainingDatas = unitTrainingWorker.getUnitTrainingDatas();
        for (int i = 0; i < unitTrainingDatas.Count; i++) {
            int unitKind = unitTrainingDatas[i].unitKind;
            int unitNum = unitTrainingDatas[i].unitNum;
            int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
            BaseTable.NrUnitInfo unitData = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, unitLevel, (NrUnitInfoType)0);
            trainingUnitEditData.Add(unitKind, unitNum, unitData.MakeTime);
        }
        
        _buttonCash.gameObject.SetActive(false);
        _buttonStart.gameObject.SetActive(true);
        if ( unitTrainingWorker.getTrainingUnitKindNum() > 0 ) {
            _labelStart.text = ValtaNix.NTextManager.Instance.GetText("PvP", 635);
        } else {
            _labelStart.text = ValtaNix.NTextManager.Instance.GetText("Interface", 115);
        }
        
        _transLabelRemainTime.gameObject.SetActive(true);
        _labelRemainTimeNum.gameObject.SetActive(true);
        
        _transLabelRemainTime2.gameObject.SetActive(false);
        _labelRemainTimeNum2.gameObject.SetActive(false);
        UpdateData();
    }
	
	/// <summary>
	/// Shows the instant-finish button and both time rows, hides the start button, and empties the
	/// edit copy. The tutorial's unit check runs after the redraw.
	/// </summary>
	public void switchUnitTrainingMode() {
        unitTrainingMode = UnitTrainingMode.MODE_UNIT_TRAINING;
        
		trainingUnitEditData.Clear();
        
        _buttonCash.gameObject.SetActive(true);
        _buttonStart.gameObject.SetActive(false);
        waitingUnitTrainingStopAck = false;
        
        _transLabelRemainTime.gameObject.SetActive(true);
        _labelRemainTimeNum.gameObject.SetActive(true);
        
        _transLabelRemainTime2.gameObject.SetActive(true);
        _labelRemainTimeNum2.gameObject.SetActive(true);

        UpdateData();

        NrTSingleton<QuestManager>.Instance.TutorialInfo.UpdateCheckUnit();
    }
	
    /// <summary>
    /// Sends the edited queue in its list order, copying kind and count into the packet's arrays at
    /// the same index.
    /// </summary>
    private void send_gs_unit_training_start_req() {
        GS_UNIT_TRAINING_START_REQ pak = new GS_UNIT_TRAINING_START_REQ();
        pak.buildID = selectedBuilding.IDX;
        var trainingData = trainingUnitEditData.getTrainingUnitData();
        for (int i = 0; i < trainingData.Count; i++) {
            pak.unitkind[i] = trainingData[i].unitKind;
            pak.unitnum[i] = trainingData[i].unitNum;
        }

		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_START_REQ, pak);
    }
    
    /// <summary>
    /// Sends at most one stop request until waitingUnitTrainingStopAck is cleared by a mode switch
    /// or by Open.
    /// </summary>
    private void send_gs_unit_training_stop_req() {
        if (waitingUnitTrainingStopAck) {
            return;
        }
        
        GS_UNIT_TRAINING_STOP_REQ pak = new GS_UNIT_TRAINING_STOP_REQ();
        pak.buildID = selectedBuilding.IDX;
        
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_STOP_REQ, pak);
        waitingUnitTrainingStopAck = true;
    }

    /// <summary>
    /// Sent from Close when the worker is stopped, so the server queue resumes unchanged.
    /// </summary>
    private void send_gs_unit_training_restart_req() {
        GS_UNIT_TRAINING_RESTART_REQ pak = new GS_UNIT_TRAINING_RESTART_REQ();
        pak.buildID = selectedBuilding.IDX;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_RESTART_REQ, pak);
    }
	
	private bool isMode_unitTrainingEdit() {
        return unitTrainingMode == UnitTrainingMode.MODE_UNIT_TRAINING_EDIT;
	}

    // 전체 유닛생산 자원 소모후의 자원으로 계산하는 게 아니라 추가된 unitKind의 생산비용만 꺼내어 체크함
    private bool checkResourceForEditTrainingUnit(int unitKind, ref bool gold_insufficient, ref bool horse_insufficient) {
        gold_insufficient = false;
        horse_insufficient = false;

        int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
        BaseTable.NrUnitInfo resource = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, unitLevel, (NrUnitInfoType)0);
        if (resource == null) {
            return false;
        }
        
		int allTrainingUnitCost;
		int allHorseCost = 0;
		allTrainingUnitCost = (int)unitTrainingWorker.GetAllTrainingUnitCost(ref allHorseCost);

		long reqGold = resource.MakeCostRice;
		int reqHorse = resource.useHorse;
		
		int editUnitCostGold = 0;
		int editUnitCostHorse = 0;
		trainingUnitEditData.GetTrainingCost(ref editUnitCostGold, ref editUnitCostHorse);
		editUnitCostGold -= allTrainingUnitCost;
		editUnitCostHorse -= allHorseCost;

        if ( (long)(reqGold + editUnitCostGold) > NrTSingleton<CTerritory>.Instance.GetRice() ) {
            gold_insufficient = true;
        }
		if ( (long)(reqHorse + editUnitCostHorse) > NrTSingleton<CTerritory>.Instance.get_horse_num() ) {
            horse_insufficient = true;
		}
        return !gold_insufficient && !horse_insufficient;
    }
	#endregion
	
	#region :::: 선택된 Building 정보 ---------------------------------
    public CTerritoryBuilding GetSelectedBuilding() {
        return selectedBuilding;
	}

	/// <summary>
	/// Only stores the reference; the worker, the grid variant and the mode are chosen in Open.
	/// </summary>
	public void SetSelectedBuilding(CTerritoryBuilding territoryBuilding) {
		selectedBuilding = territoryBuilding;
	}
	#endregion
    
    #region
    /// <summary>
    /// References to one queued-unit button's widgets; the time gauge and label are hidden at bind
    /// time.
    /// </summary>
    public class CancelButtonCtrl {
        public GameObject  _go = null;
        public UIButtonEx  _buttonCancel = null;
        public UILabel     _labelCount = null;
        public UISprite    _spriteFace = null;
        public UISlider    _sliderTimeGauge = null;
        public UILabel     _labelTime = null;
        public UILabel Label_UsePopulationNum = null;
    }
    
    /// <summary>
    /// References to one make button's widgets; the three resource panels are toggled by the unit's
    /// horse use.
    /// </summary>
    public class MakeUnitCtrl {
        public GameObject  _go = null;
        public UIButtonEx  _buttonMakeUnit = null;
        public UIButtonEx  _buttonHelp = null;
        public UILabel     _labelName = null;
        public UISprite    _spriteFace = null;
        public GameObject  _goResourceHorse = null;
        public UILabel     _labelHorseCost = null;
        public GameObject  _goResourceCoin = null;
        public UILabel     _labelCoinCost = null;
        public GameObject  _goResourceOnlyCoin = null;
        public UILabel     _labelOnlyCoinCost = null;
        public UILabel     _labelRequireName = null;
        public UILabel     _labelRequireLevel = null;
        public UILabel Label_UsePopulationNum = null;
        public GameObject  _goSpriteNew = null;
    }
    
    /// <summary>
    /// References to one unit condition entry; its reuse button's data holds the unit kind parsed
    /// from the entry's name.
    /// </summary>
    public class UnitConditionCtrl {
        public GameObject  _go = null;
        public UISprite    _spriteFace = null;
        public UIFilledSprite _spriteGauge = null;
        public UILabel     _labelCount = null;
        public UIButtonEx  _buttonReused = null;
        public UILabel     _labelLevel = null;
        public UILabel     _labelReuseTime = null;
        public UILabel Label_UsePopulationNum = null;
    }
    
	#endregion
	
	#endregion
	
}
