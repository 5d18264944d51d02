/*
 * Builds and drives the on-screen controls of a PvP battle dialog. SetControl first calls
 * SetControlSection, which finds the top-level section objects by name and stores them in
 * _goSectionList. The per-section setup methods then read those objects and bind their child
 * widgets into holder objects such as _topCtrl, _topLeftCtrl and _topRightCtrl. InitData resets
 * per-battle state for the local player. Update runs the per-frame routines only while the dialog
 * is active in the hierarchy, and Release, reached through ReleaseProcess, clears the cached
 * widget lookups. InitData and Release read the holder objects without null checks, so SetControl
 * must run before either of them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
//	AttackMainPvPDlg
///////////////////////////////////////////////////////////////////////////////

public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Key passed to every PrefabControlSettings.Load call shown here, in Init and again in
    /// Init_SideUI; it is static and writable, so changing it affects every instance.
    /// </summary>
    public static string UI_NAME = "AttackMain_PVP11";
    # region Control
	/// <summary>
	/// Holder objects for each screen section. Each stays null until its SetControl method runs,
	/// and code that reads it assumes that has happened.
	/// </summary>
	private AttackMainPvPDlg.TopCtrl	_topCtrl = null;
	private AttackMainPvPDlg.TopLeftCtrl	_topLeftCtrl = null;
	public AttackMainPvPDlg.TopRightCtrl	_topRightCtrl = null;
	public AttackMainPvPDlg.BottomLeftCtrl 	_bottomLeftCtrl = null;
	public AttackMainPvPDlg.Guide			_Guide = null;
	#endregion Control

    #region UI Local
    private DateTime lastUpdated;
    /// <summary>
    /// Local player's battle record, looked up by user UID in InitData. It can be null, which
    /// Init_SelectHP_TeamColor, Init_SideUI and the palace sprite choice each check.
    /// </summary>
    private Simulator.BattlePlayer player = null;
    private MemoryCheckDlg dlg_memorycheck = null;

    private bool isGeneralChange = false;
    private bool isGeneralDrag = false;
    private MainCameraController cam = null;
    private GameObject go_trailer = null;
    private LineRenderer line_renderer = null;
    private Transform trans_head = null;
    private Vector3 startPos;
    public Simulator.BattleUnit selectgeneral = null;
    private bool isMechanicDraging = false;
    public TBaseObj selObj = null;

    public int quest_ClickCount_Distribution = 0;
    private int Distribution_General_kind = 0;
    public int quest_ClickCount_Plus = 0;
    public int quest_ClickCount_Minus = 0;
    public bool quest_limitbtn_minus = false;

    private bool IsAutoMake = false;
    private bool CanUnitAutoMake = false;
    private float AutoMakechecktime = 0f;
    public int quest_ClickCount_AutoMake = 0;

    private int m_nBeforeSelectKind = 0;
    private bool m_bIsAlreadyShow = false;
    private bool isAllGeneralDrag = false;
    private bool isMechanicDrag = false;
    private Simulator.BattleUnit mechanic_select_unit = null;
    private int click_mechanic_count = 0;
    public int quest_ClickCount_SmartPing = 0;
    public bool IsQuestControl_RemoveBuilding = false;

    private UIAtlas atlas_IconItemAtlas = null;
    private UIAtlas atlas_NewImageAtlasAttack = null;

    private GameObject magicRangeRoot = null;
    private GameObject magicRange = null;
    private Renderer magicRangeRenderer = null;
    private GameObject magicRoot = null;
    private GameObject magicCircle = null;
    private GameObject magicLine = null;
    private GameObject magicStraight = null;
    private GameObject magicSector = null;
    private GameObject magicSector_Sel = null;
    private GameObject[] magicSectorFov = null;
    private LineRenderer magicLine_Render = null;
    private string[] strUseMagicFov = new string[] { "30", "90", "120", "150", "180" };

    private bool IsSkillButtonClick = false;
    private bool IsPressMake = false;
    private float IsPressStartTime = 0f;
    private int InfoKind = 0;
    private bool IsReleaseMake = false;
    private float IsReleaseStartTime = 0f;
    private TBaseObj magicUseObj = null;
    private bool isPressShow = false;
    private AttackMainPvPDlg.USEMAGIC UpdateUnitUseMagic;
    private bool isSkillUse = false;
    private Simulator.BattleUnit useMagicTarget = null;

    private bool m_bIsPingUIOpen = false;
    private long Last_Tick = 0;
    private Color lastColor = Color.black;
    #endregion UI Local

    #region Init
    public override void BindUIControls()
    { 
    }
    public override void BindUIEvents()
    {
    }
    public override void Init()
    {
        // Registers prefab settings under this dialog's UI name. The two grid entries also pass
        // the event name they use.
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Distribute_General1021");
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "MakeUnit_Barrack_Grid", "UIEventMakeUnit");
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Cancel_Barrack_Grid", "UIEventMakeUnit");
    }

    /// <summary>
    /// SetControlSection must come first: the section methods index _goSectionList by eSection, and
    /// that lookup throws KeyNotFoundException if the section has not been added.
    /// </summary>
    public override void SetControl()
    {
        MPLOG.Log("AttackMainPvp SetControl");

        SetControlSection();

        SetControlTopPvp();
        SetControlTopLeftPvp();
        SetControlTopRightPvp();
        SetControlBottomLeftPvp();
		SetControlGuide();
    }
	#endregion Init

	#region MonoBehaviour Method
	/// <summary>
	/// 이것도 최적화대상이다. activeInHierarchy를 쿼리하는데 엄청 느리다.
	/// 해결방법는 왠만하면 Lyaer로 가지고가서 처리하는 것이 옳다.
	/// </summary>
	public override void Update()
	{
        // Skips all per-frame work while the dialog or any parent is inactive. Otherwise the calls
        // run in a fixed order each frame: auto-make timing, unit orders, skill use, the three
        // drag modes, then skill info.
        if (false == UIObject.activeInHierarchy)
            return;

        AutoMakeCheckTime();
        OrderMakeUnit();
        UpdateUseSKill();
        UpdateGeneralDrag();
        UpdateAllGeneralDrag();
        UpdateMechanicDrag();
      	UpgradeSkillInfo();
	}
	#endregion

    #region UIForm Method
    public override void Open()
    {
        base.Open();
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

    public override void CloseProcess()
    {
    }

    /// <summary>
    /// Only the release step frees anything. CloseProcess is empty, so closing alone keeps the
    /// cached widget dictionaries filled.
    /// </summary>
    public override void ReleaseProcess()
    {
        Release();
    }
    #endregion UIForm Method

    #region Public Method
    #region PlayerData
    //플레이어가 가진 장군들의 데이터를 저장한다.
    private List<CampUnitData> UnitRateDataList = new List<CampUnitData>();
    /// <summary>
    /// Kind value that InitData restores before each battle; the field starts at the same value.
    /// </summary>
    private int selectdistributionunitkind = 1004;


    #endregion PlayerData

    #region UI_슬라이서_스프라이트
    public Dictionary<int, UISlicedSprite> General_SlicedSprite_list = new Dictionary<int, UISlicedSprite>();
    #endregion UI_슬라이서_스프라이트

    #region UI관련
    int lastUpdateCountDownTime = -2;

    private eGridType gridtype = eGridType.DEFAULT;
    /// <summary>
    /// Section roots keyed by eSection. SetControlSection clears the map before calling Add,
    /// because Add throws on a duplicate key if SetControl runs a second time.
    /// </summary>
    Dictionary<eSection, GameObject> _goSectionList = new Dictionary<eSection, GameObject>();

    public List<int> QuestLimitKindList = new List<int>();
    public List<int> QuestDisEnableKindList = new List<int>();

    private Dictionary<int, UIFilledSprite> GeneralRemakeCoolTimeList = new Dictionary<int, UIFilledSprite>();

    /// <summary>
    /// Per-kind cached Transforms, filled elsewhere and cleared in Release.
    /// </summary>
    Dictionary<int, Transform> m_dicGeneral_Proceed_Info = new Dictionary<int, Transform>();

    //TRANSFORM이 넘 위험해.
    private Dictionary<int, Transform> TechCoolTimelist = new Dictionary<int, Transform>();

    // 장군스킬쿨다운
    private Dictionary<int, UIFilledSprite> GeneralSkillCoolTimeList = new Dictionary<int, UIFilledSprite>();
    private Dictionary<int, UIProgressBar> GeneralHPBarList = new Dictionary<int, UIProgressBar>();

    private StringBuilder m_sbTempString = new StringBuilder();
    public List<int> SkillLimit = new List<int>();


    #region SMART_PING_CONTROL

     bool m_bSmartPing = false;

     /// <summary>
     /// Read-only view of m_bSmartPing. No setter exists, so only code inside the class can change
     /// the flag.
     /// </summary>
     public bool IsSmartPing {
        get {return m_bSmartPing;}
     }

    #endregion SMART_PING_CONTROL
    #endregion
    #endregion Public Method
    #region 장군스킬 사용?
    #region 변수

    Dictionary<int, UIProgressBar> generalallselect_hpbar_list = new Dictionary<int, UIProgressBar>();
    Dictionary<int, UIFilledSprite> allselect_skillcooltime_list = new Dictionary<int, UIFilledSprite>();

    private List<Simulator.BattleUnit> ui_select_list = new List<Simulator.BattleUnit>();
    #endregion
    #endregion 장군스킬 사용?

    #region TUTORIAL VAR

    public bool isGeneralSelect = false;
    public bool isAllGeneralSelect = false;
    public bool IsNextNarration = false;

    public int quest_ClickCount_Building = 0;

    public bool quest_recon_control = false;

    public GameObject TutoHand = null;

    public bool isTutoHandEnd = false;

    public bool quest_limit_unitcancel_btn = false;
    public bool quest_limit_techcancel_btn = false;

    #endregion TUTORIAL

    #region Release

    /// <summary>
    /// Clears state in this order: grids reset to DEFAULT, cached data and selections dropped,
    /// widget lookup dictionaries emptied, then magic and atlas objects released.
    /// </summary>
    private void Release()
    {
        InitGridList(eGridType.DEFAULT);

        if ( null != UnitRateDataList )
        {
            UnitRateDataList.Clear();
            // The list is cleared and then set to null. The null check above lets a second Release
            // pass over it without throwing.
            UnitRateDataList = null;
        }

        selectgeneral = null;
        player = null;
        selObj = null;

		// Reads _bottomLeftCtrl directly, so this throws if SetControl has not run first.
		_bottomLeftCtrl.GirdList.Clear ();
		_bottomLeftCtrl.CancelGirdList.Clear ();

        GeneralSkillCoolTimeList.Clear();
        GeneralHPBarList.Clear();
        m_dicGeneral_Proceed_Info.Clear();
        GeneralRemakeCoolTimeList.Clear();
        TechCoolTimelist.Clear();

        ReleaseMagicObject();
        ReleaseAtlasObj();

        // Clears the building selection held by the shared TSelectBuildingManager singleton, so
        // the next battle does not start with a stale selection.
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
    }



    #endregion Release

    #region InitData
    /// <summary>
    /// Per-battle reset: local flags, player lookup, debug dialog visibility, palace icon, quest
    /// counters and limits, cached cooldown and HP widgets, then the side UI and effect objects.
    /// </summary>
    public void InitData()
    {
        IsAutoMake = false;
        selectdistributionunitkind = 1004;
        _bottomLeftCtrl.Sprite_AutoMake.alpha = 0f;

        // The Init_* calls further down read this value, so the lookup has to happen before them.
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        dlg_memorycheck = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)", TsLoadRequest.LoadType.None);
        // Shows the memory-check dialog only for master level 100 or higher. For example, level
        // 100 shows it and level 99 hides it.
        if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
            dlg_memorycheck.gameObject.SetActive(true);
        else
            dlg_memorycheck.gameObject.SetActive(false);

        _topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(false);

        // 팀별 궁궐 아이콘
        string strPalaceSprite = string.Empty;
        // Picks the palace icon by userNum: 0 and any value outside 1 to 3 use the base sprite,
        // while 1, 2 and 3 use the Green, Red and Purple variants. With no player the name stays
        // string.Empty and is still assigned below.
        if (null != player)
        {
            switch (player.userNum)
            {
                case 0:
                    strPalaceSprite = "Body_palace_01";
                    break;
                case 1:
                    strPalaceSprite = "Body_palace_01_Green";
                    break;
                case 2:
                    strPalaceSprite = "Body_palace_01_Red";
                    break;
                case 3:
                    strPalaceSprite = "Body_palace_01_Purple";
                    break;
                default:
                    strPalaceSprite = "Body_palace_01";
                    break;
            }
        }
        _topRightCtrl.Sprite_Palace.spriteName = strPalaceSprite;

        CanUnitAutoMake = false;
        AutoMakechecktime = 0f;

        // Clears quest-imposed unit and skill restrictions and resets every tutorial click counter
        // and button limit for the new battle.
        QuestLimitKindList.Clear();
        QuestDisEnableKindList.Clear();
        SkillLimit.Clear();

        quest_ClickCount_SmartPing = 0;
        quest_ClickCount_Distribution = 0;
        quest_ClickCount_Minus = 0;
        quest_ClickCount_Plus = 0;
        quest_ClickCount_AutoMake = 0;
        quest_ClickCount_Building = 0;
        quest_limit_unitcancel_btn = false;
        quest_limit_techcancel_btn = false;
        quest_limitbtn_minus = false;
        quest_recon_control = false;

        if (TutoHand != null)
            TutoHand.SetActive(false);

        // The same cooldown and HP dictionaries are also cleared in Release. Clearing them here
        // covers the case where InitData runs again without a release in between.
        GeneralSkillCoolTimeList.Clear();
        GeneralRemakeCoolTimeList.Clear();
        TechCoolTimelist.Clear();
        GeneralHPBarList.Clear();

        // The Init_* calls depend on player, which was assigned above.
        Init_SelectHP_TeamColor();
        Init_SideUI();
        inactive_mission_text();
        InitAtlasObj();
        InitMagicObject();
        Init_PingUI();

        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
    }

    /// <summary>
    /// Tints the HP foreground of the selected-unit info panel. In multi-team mode it uses the team
    /// colour for the local player; otherwise it uses GlobalFunc.GetColor with index 1.
    /// </summary>
    private void Init_SelectHP_TeamColor()
    {
        if (null == player)
            return;

        Transform pTransInfo = _bottomLeftCtrl.Gameobj_ButtonBasicInfo.transform;
        UISprite sprite_HP = null;
        UIForm.BindControl(pTransInfo, ref sprite_HP, "Foreground_HP");
        if (sprite_HP != null)
        {
            if (TeamManager.Instance.GetMultiTeam())
                sprite_HP.color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.HP, player);
            else
                sprite_HP.color = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.HP, 1);
        }
    }

    /// <summary>
    /// Loads the general grid prefab settings, empties General_SlicedSprite_list, then tints the HP
    /// foreground of each child of the general grid in the same way as Init_SelectHP_TeamColor.
    /// </summary>
    private void Init_SideUI()
    {
        if (null == player)
            return;

        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_PvpGeneral", "UIEventPvp");
        General_SlicedSprite_list.Clear();

        Transform pTransGrid = _topRightCtrl.Gird_GeneralControl.transform;
        if (null == pTransGrid)
            return;

        int nChildCount = pTransGrid.childCount;
        for (int i = 0; i < nChildCount; i++)
        {
            Transform pTransChild = pTransGrid.GetChild(i);
            UISprite sprite_HP = null;
            UIForm.BindControl(pTransChild, ref sprite_HP, "Foreground_HP");
            // Returns from the whole method, not just this child. With three children where the
            // second has no Foreground_HP, only the first child is tinted.
            if (sprite_HP == null)
                return;

            if (TeamManager.Instance.GetMultiTeam())
                sprite_HP.color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.HP, player);
            else
                sprite_HP.color = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.HP, 1);
        }
    }

    /// <summary>
    /// Hides the tutorial hand if SetControlSection found one. A null TutoHand is ignored.
    /// </summary>
    private void TutoHandEnd()
    {
        if (TutoHand == null)
            return;

        TutoHand.SetActive(false);
    }
    #endregion InitData

    /// <summary>
    /// Finds the five section roots among the direct children of UIObject, by exact name only. Each
    /// result is dereferenced immediately, so a missing child throws at that point.
    /// </summary>
    private void SetControlSection()
    {
        _goSectionList.Clear();

        Transform pTransSection = null;
        pTransSection = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Top_PvP2");
        _goSectionList.Add(eSection.TOP, pTransSection.gameObject);
        pTransSection = NkUtil.GetChildNoRecursive(UIObject.transform, "01.TopLeft_PvP2");
        _goSectionList.Add(eSection.TOP_LEFT, pTransSection.gameObject);
        pTransSection = NkUtil.GetChildNoRecursive(UIObject.transform, "02.TopRight_PvP2");
        _goSectionList.Add(eSection.TOP_RIGHT, pTransSection.gameObject);
        pTransSection = NkUtil.GetChildNoRecursive(UIObject.transform, "05.BottomLeft_PvP2");
        _goSectionList.Add(eSection.BOTTOM_LEFT, pTransSection.gameObject);
        pTransSection = NkUtil.GetChildNoRecursive(UIObject.transform, "10.Guide");
        _goSectionList.Add(eSection.GUIDE, pTransSection.gameObject);

        // The tutorial hand object is looked up in the same non-recursive way and stored for
        // InitData and TutoHandEnd.
        TutoHand = NkUtil.GetChildNoRecursive(UIObject.transform, "TutoHand").gameObject;
    }

    /// <summary>
    /// Binds the countdown value label and caption label, blanks both, and activates them, so
    /// nothing shows until the countdown code writes text.
    /// </summary>
    private void SetControlTopPvp()
	{
		Transform	pTransTop = _goSectionList[eSection.TOP].transform;		
		AttackMainPvPDlg.TopCtrl	pControlTop = new TopCtrl();
		
		//최상단 정보 카운트 다운	
		UIForm.BindControl(pTransTop, ref pControlTop.Label_CountDown, "Label_CountDown");
		UIForm.BindControl(pTransTop, ref pControlTop.Label_CountDownText, "Label_CountDownText");
		
		pControlTop.Label_CountDown.text = string.Empty;
		pControlTop.Label_CountDownText.text = string.Empty;
		pControlTop.Label_CountDown.gameObject.SetActive(true);
		pControlTop.Label_CountDownText.gameObject.SetActive(true);
		this._topCtrl			= pControlTop;
	}
	
	
	
	
	#region  왼쪽정보
	/// <summary>
	/// Binds the resource bar, the drop-limit display, the win-condition panel (hidden at first,
	/// with its reward button wired to ShowGuideInfo) and the network status area with its ping
	/// buttons. It also hides the FPS label.
	/// </summary>
	private void SetControlTopLeftPvp()
	{
		Transform	pTransTop = _goSectionList[eSection.TOP_LEFT].transform;
		AttackMainPvPDlg.TopLeftCtrl	pControlTop = new TopLeftCtrl();
		//리소스
		Transform pResourceRoot = NkUtil.GetChildNoRecursive(pTransTop,"Resource1");
		UIForm.BindControl(pResourceRoot, ref pControlTop.Label_ResourceQty, "Label_Resource1Qty");
		UIForm.BindControl(pResourceRoot, ref pControlTop.Slider_Resource, "ProgressBar_Resource1");
		//약탈 누적쿼티
		Transform	pDropLimitRoot = NkUtil.GetChildNoRecursive(pTransTop,"DropLimit_PvP");
		UIForm.BindControl(pDropLimitRoot, ref pControlTop.Label_DropLimitText, "DropLimitText");
		UIForm.BindControl(pDropLimitRoot, ref pControlTop.Label_DropLimitTitleText, "DropLimitTitleText");
		UIForm.BindControl(pDropLimitRoot, ref pControlTop.Slider_DropLimit, "ProgressBar_DropLimit");
		
		//WIN GuideCondition
		Transform pTrans_GuideCondition_Win = NkUtil.GetChildNoRecursive(pTransTop,"GuideCondition_WIN");
		pControlTop.Trans_RewardGet_Button2 = NkUtil.GetChildNoRecursive(pTrans_GuideCondition_Win,"RewardGet_Button2");
		UIButtonEx btn =null;
		UIForm.BindControl(pTrans_GuideCondition_Win, ref btn, "RewardGet_Button2");
		// Clicking the reward button inside the win-condition panel calls ShowGuideInfo.
		UIForm.BindEvent(btn, new EventDelegate.Callback(this.ShowGuideInfo));
		UIForm.BindControl(pTrans_GuideCondition_Win, ref pControlTop.Label_GuideConditionInfo, "Label_GuideConditionInfo");
		pControlTop.Gameobj_GuideCondition_WIN = pTrans_GuideCondition_Win.gameObject;
		UIForm.BindControl(pTrans_GuideCondition_Win, ref pControlTop.Label_GuideCondition, "Label_GuideCondition");
		pControlTop.Gameobj_GuideCondition_WIN.SetActive(false);
		
		//fps
		Transform	pTrans_Label_Fps				= NkUtil.GetChildNoRecursive(pTransTop,"Label_FPS");
		pTrans_Label_Fps.gameObject.SetActive(false);

        pControlTop.Trans_NetworkStatus = NkUtil.GetChildNoRecursive(pTransTop, "NetworkStatus_open");
        Transform Trans_ButtonSide = NkUtil.GetChildNoRecursive(pControlTop.Trans_NetworkStatus, "Btn_Side");
        pControlTop.Trans_Icon1 = NkUtil.GetChildNoRecursive(Trans_ButtonSide, "Sprite_Icon1");
        pControlTop.Trans_Icon2 = NkUtil.GetChildNoRecursive(Trans_ButtonSide, "Sprite_Icon2");
        // 버튼 연결.
        UIForm.BindControl(pControlTop.Trans_NetworkStatus, ref pControlTop.Btn_Side, "Btn_Side");
        UIForm.BindControl(pControlTop.Trans_NetworkStatus, ref pControlTop.Btn_KillCount, "Btn_Open_Popup");
        // The side button toggles the ping view through OnClick_Ping, and the popup button opens
        // details through OnClick_PingDetail.
        UIForm.BindEvent(pControlTop.Btn_Side, OnClick_Ping);
        UIForm.BindEvent(pControlTop.Btn_KillCount, OnClick_PingDetail);



        // Binds four ping slots, named Slot_Num0 to Slot_Num3, into LeftPingUI at the same index.
        // LeftPingUI must therefore hold at least four entries.
        for (int i = 0; i < 4; i++)
        {
            string strName = string.Format("Slot_Num{0}", i);
            Transform tr_Slot = NkUtil.GetChildNoRecursive(pControlTop.Trans_NetworkStatus, strName);
            pControlTop.LeftPingUI[i] = SetControl_PingUI(tr_Slot);
        }

        this._topLeftCtrl = pControlTop;
	}
	#endregion 왼쪽정보

    /// <summary>
    /// Builds one slot's ping widgets: the ping root, its disconnect sprite, five signal sprites, a
    /// kill-count label and a team-colour icon.
    /// </summary>
    AttackMainPvPDlg.PingUI SetControl_PingUI(Transform TransRoot)
    {
        AttackMainPvPDlg.PingUI kControl = new AttackMainPvPDlg.PingUI();

        kControl.Trans_PingRoot = NkUtil.GetChildNoRecursive(TransRoot, "ping");
        kControl.Trans_Disconnect = NkUtil.GetChildNoRecursive(kControl.Trans_PingRoot, "Sprite_disconnected");
        
        for( int i = 0; i < 5; i ++ )
		{
			// Child names are numbered from 1 while the array is indexed from 0, so Sprite_ping1
			// goes into index 0 and Sprite_ping5 into index 4.
			string strTrName = string.Format( "Sprite_ping{0}", (i+1));
			UIForm.BindControl(kControl.Trans_PingRoot, ref kControl.Sprite_Ping[i], strTrName);
		}

        Transform Tr_killCount = NkUtil.GetChildNoRecursive(TransRoot, "KillCount");
        // The kill count reuses the child name Label_GuideCondition, but looks it up under the
        // KillCount node.
        UIForm.BindControl(Tr_killCount, ref kControl.Label_KillCount, "Label_GuideCondition");
        UIForm.BindControl(TransRoot, ref kControl.Sprite_TeamColor, "Sprite_icon");

        return kControl;
    }

    /// <summary>
    /// Binds the general scroll view and grid, and wires the all-generals, mechanic and palace
    /// buttons to send messages to UIObject. Their selection highlights start hidden.
    /// </summary>
    private void SetControlTopRightPvp()
	{
        Transform pTransTop = _goSectionList[eSection.TOP_RIGHT].transform;
		TopRightCtrl pControlTopRight = new TopRightCtrl();

        //general icons
        UIForm.BindControl(pTransTop, ref pControlTopRight.scrollView_General, "DragPanel_General");
        UIForm.BindControl(pControlTopRight.scrollView_General.transform, ref pControlTopRight.Gird_GeneralControl, "Grid_PvpGeneral");

        Transform pBtn_AllGeneralSelect = NkUtil.GetChildNoRecursive(pTransTop, "Btn_AllGeneralSelect");
		// UIButtonMessage calls the named method on its target. With Trigger.OnPress it fires when
		// the button is pressed down, not when it is clicked.
		UIButtonMessage mesg = (UIButtonMessage)pBtn_AllGeneralSelect.GetComponent(typeof(UIButtonMessage) );
		
		if(mesg != null)
		{
			mesg.target 		=	UIObject;
			mesg.functionName 	=	"OnPressGeneralAllSelect";
			mesg.trigger 		= 	UIButtonMessage.Trigger.OnPress;
		}
		
		else
		{
			UnityEngine.Debug.LogError(string.Format("AttackMainPvPDlg: coudn't find UIButtonMessage"));
		}

        //메카닉

        Transform pBtn_MechanicSelect = NkUtil.GetChildNoRecursive(pTransTop, "Btn_WeaponSelect");
		pControlTopRight.Gameobj_SelectMechanic = pBtn_MechanicSelect.gameObject;
        pControlTopRight.Gameobj_SelectMechanic_Sliced = NkUtil.GetChildNoRecursive(pBtn_MechanicSelect, "SlicedSprite (NormalButton_WhiteLineBold)").gameObject;
        UIButtonMessage Mechanic_mesg = pBtn_MechanicSelect.gameObject.GetComponent<UIButtonMessage>();
		if(Mechanic_mesg != null)
		{
			Mechanic_mesg.target 		=	UIObject;
			Mechanic_mesg.functionName 	=	"OnPressMechanicSelect";
			Mechanic_mesg.trigger 		= 	UIButtonMessage.Trigger.OnPress;
		}

        // A second UIButtonMessage is added because each component has only one trigger. The same
        // button then sends OnPressMechanicSelect on press and OnReleaseMechanicSelect on release.
        UIButtonMessage Mechanic_mesg_release = pBtn_MechanicSelect.gameObject.AddComponent<UIButtonMessage>();
        if (Mechanic_mesg_release != null)
		{
            Mechanic_mesg_release.target = UIObject;
            Mechanic_mesg_release.functionName = "OnReleaseMechanicSelect";
            Mechanic_mesg_release.trigger = UIButtonMessage.Trigger.OnRelease;
		}

        //내 궁궐

        Transform pBtn_MyPalace = NkUtil.GetChildNoRecursive(pTransTop, "Btn_MyPalace");
        // Highlight that marks the palace as selected; it is hidden until the palace is chosen.
        pControlTopRight.Gameobj_SelctPalace = NkUtil.GetChildNoRecursive(pBtn_MyPalace, "SlicedSprite (NormalButton_WhiteLineBold)").gameObject;
        pControlTopRight.Gameobj_SelctPalace.SetActive(false);
        pControlTopRight.Trans_Palace = pBtn_MyPalace;
        // The filled gauge and the Pot_General sprite are bound here. InitData later sets
        // Sprite_Palace to the team-specific palace icon.
        UIForm.BindControl(pBtn_MyPalace, ref pControlTopRight.FilledSprite_Palace, "FilledSprite (GaugeBlackBack)");
        UIForm.BindControl(pBtn_MyPalace, ref pControlTopRight.Sprite_Palace, "Pot_General");

        UIButtonMessage MyPalace_mesg = pBtn_MyPalace.gameObject.GetComponent<UIButtonMessage>();
        if (MyPalace_mesg != null)
        {
            MyPalace_mesg.target = UIObject;
            MyPalace_mesg.functionName = "OnClickMyPalaceBtn";
            MyPalace_mesg.trigger = UIButtonMessage.Trigger.OnPress;
        }
        else
        {
            UnityEngine.Debug.LogError(string.Format("AttackMainPvPDlg: coudn't find UIButtonMessage"));
        }

        // The highlight for the all-select button starts hidden, while the button itself is made
        // active.
        pControlTopRight.Gameobj_AllSelcetButton_Sliced = NkUtil.GetChildNoRecursive(pBtn_AllGeneralSelect, "SlicedSprite (NormalButton_WhiteLineBold)").gameObject;
        pControlTopRight.Gameobj_AllSelcetButton_Sliced.SetActive(false);
        pBtn_AllGeneralSelect.gameObject.SetActive(true);

        this._topRightCtrl = pControlTopRight;
    }
}
