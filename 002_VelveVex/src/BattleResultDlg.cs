/*
 * Builds and reveals the end-of-battle result panel. Setup looks up every widget by its path under
 * UIObject and builds pools of slot objects: four quest reward slots, one used-unit slot per
 * sortable unit or item kind, and five booty slots. SetAndActionUI stores a UIInfo and fills each
 * section from it through the SetUI* methods. ShowUI or Open then runs a chain of Show* calls that
 * turns the sections on in order and ends in ShowCloseButton. After that, Update hands the destroy
 * and rice labels to CountingNumeric after a one-second wait and steps the general experience bars
 * each frame; the buttons close the panel or restart a failed quest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIForm that holds the panel's widget references. The widgets are found once by fixed hierarchy
/// paths, so renaming a node in the prefab makes Find return null and the GetComponent call after
/// it throws.
/// </summary>
public class BattleResultDlg : UIForm
{

    /// <summary>
    /// Name of the UI prefab this form shows.
    /// </summary>
    public static string FORM_NAME = "BattleResultPanel_New6";

    /// <summary>
    /// Input for one result screen, filled by the caller and passed to SetAndActionUI. The IsShow*
    /// flags and IsQuest pick which sections the reveal chain turns on.
    /// </summary>
    public class UIInfo
    {
        /// <summary>
        /// Percentage compared against 50, 70 and 100 to decide the result, the score flavour and
        /// the rice bonus.
        /// </summary>
        public int DestroyRate = 0;
        public int GetScore = 0;
        public int GetRice = 0;
        public int TotalRice = 0;
        public int RiceBuff = 0;
        public int GetTree = 0;
        public int TotalTree = 0;
        public List<UsedUnitData> UsedUnitData;
        public List<UsedItemData> UsedItemData;
        public bool IsShowDestroyRate = false;
        public bool IsShowScore = false;
        public bool IsShowGetRice = false;
        public bool IsShowGetTree = false;
        public bool IsShowUsedResource = false;
        public bool IsShowUsedUnit = false;
        public bool IsQuest = false;
        public bool IsShowQuestCompleteUI = false;
        public bool IsComplete = false;
        public bool IsShowBooty = false;
        /// <summary>
        /// Quest rewards keyed by display slot. QuestRewardSetUI reads the keys 0, 1, 2 … in order
        /// and stops filling slots at the first missing key.
        /// </summary>
        public Dictionary<int, RewardData> RewardData;
        public List<SupportUnitData> SupportUnitData = null;
        public int Cash = 0;
        public int RuneKind = 0;
        public int RuneLevel = 0;

        public int Star = 0;

        public string QuestKind = string.Empty;

        public int UpdatePrisonerNum = 0;
        public int UpdateHorseNum = 0;
        /// <summary>
        /// Extra booty items. Each one takes the next free booty slot after the prisoner and horse
        /// entries.
        /// </summary>
        public List<PROTOCOL.COMMON.ITEM_INFO> ItemInfo;

        public bool IsConquest = false;
    }

    public class UsedUnitCtrl
    {
        public GameObject _goUsedUnit;
        public UILabel _labelCount;
        public UILabel _labelLevel;
        public UISprite _spriteFace;
        public UILabel Label_UsePopulationNum;
        public UILabel Label_Exp;
        public UISprite _spriteSupport;
        public Transform Trans_Background_Exp;
        public UIProgressBar ProgressBar_Exp;
    }

    public class BootyCtrl
    {
        public GameObject _goUsedUnit;
        public UILabel _labelCount;
        public UISprite _spriteFace;
    }

    public class SupportUnitCtrl
    {
        public GameObject _goSupportUnit;
        public UILabel _labelCount;
        public UILabel _labelLevel;
        public UISprite _spriteFace;
    }

    public class RewardUnitCtrl
    {
        public GameObject _goRewardUnit;
        public UILabel _labelCount;
        public UILabel _labelLevel;
        public UISprite _spriteFace;
        public UILabel _labelUsePopulation;
    }

    private Transform _transScore = null;
    private Transform _transRune;

    private Transform _transDestroyRate = null;

	private Transform _transGetScore = null;
    private Transform _transGetQuestScore = null;

	private Transform _transGetRice = null;

	private Transform _transUsedResources = null;
	private Transform _transUsedUnit = null;
	/// <summary>
	/// One control set per slot built by SetControlUsedUnitList: unit slots first, then item slots,
	/// in table order.
	/// </summary>
	private List<UsedUnitCtrl> _usedUnitCtrlList = new List<UsedUnitCtrl>();

    /// <summary>
    /// Five booty slots built by SetControlBootyList and filled in order by SetUIBooty.
    /// </summary>
    private List<BootyCtrl> _BootyCtrlList = new List<BootyCtrl>();


    private Transform _transMissionText = null;

    private UISprite _spriteBattleResultVictory = null;
    private UISprite _spriteBattleResultDefeat = null;

	private UILabel _labelDestroy = null;
	private UILabel _labelDestroyPercent = null;
	private UILabel _labelMissionComplete = null;
	private UILabel _labelMissionFailed = null;

	private UILabel _labelScoreBlue = null;
	private UILabel _labelScoreRed = null;

	private UISprite _spriteRiceIcon = null;
	private UISprite _spriteBlackBg = null;

	private UILabel _labelQuestScoreJade = null;
	private UISprite _spriteQuestRiceIcon = null;
	private UISprite _spriteQuestBlackBg = null;

	private UIGrid _gridRewardUnit = null;

    private UILabel label_rune_name = null;
    private UISprite sprite_rune = null;
    private UISprite sprite_atb = null;
    private UILabel label_rune_roma_grade = null;

    private Transform _transBonus = null;
    private UILabel _labelRiceBonus = null;

    private UILabel _labelGetRiceTitleGetAll = null;
    private UILabel _labelGetRiceTitleGetEnough = null;
    private UILabel _labelGetRiceTitleGetHalf = null; 
    private UILabel _labelGetRiceTitleGetSmall = null;
    private UILabel _labelGetRiceTitleLack = null;
	private UILabel _labelRice = null;

    private Transform m_Trans_EventGold = null;
    private UILabel m_Label_GoldNum = null;
	private UILabel _labelUsedRice = null;

	private Transform _TransRoot_UsedUnit = null;
	private UIGrid _gridUsedUnit = null;
	private UILabel _labelDropNumText = null;
    private UISprite _spriteShowMore = null;

    private Transform _TransRoot_Booty = null;
    private UIGrid _gridBooty = null;

    private Transform Trans_TapUsedUnit = null;
    private UIToggle _toggle_UsedUnit = null;
    private UIButtonEx _btn_UsedUnit = null;

    private Transform Trans_TabBooty = null;
    private UIToggle _toggle_Booty = null;
    private UIButtonEx _btn_Booty = null;

    private UIGrid _gridSupportUnit = null;
    private List<SupportUnitCtrl> _supportCtrlList = new List<SupportUnitCtrl>();
    private UILabel _labelSupportUnitTitle = null;

	private UIButton _buttonReplay = null;
	private UILabel _labelReplay = null;
	private string _strGoTerritory = string.Empty;
    private string _strRetry = string.Empty;

	private UIButton _buttonClose = null;
	private UILabel _labelClose = null;

    private const int BOOTY_HORSE   = 1;
    private const int BOOTY_PRISONER= 1;

	private const string CONTENT_NAME_USED_UNIT = "BattleResultUsedUnitList";
	private const int USED_UNIT_MAX_PER_LINE = 0;

	private Animator _aniDrum = null;

	private Animator _aniWin = null;
	private Animator _aniLose = null;

	private Transform _transResultWin = null;
	private Transform _transResultLose = null;

	private const float DELAY = 0.3f;
	private const float DURATION3 = 0.3f;
	private const float DURATION2 = 0.3f;

    private UIInfo _uiInfo = null;

	private const string CONTENT_NAME_REWARD_UNIT = "QuestRewardUnit";
	private const int MAX_REWARD_UNIT = 4;

	/// <summary>
	/// Amount added to each experience bar's value on every Update frame while the bars are
	/// animating.
	/// </summary>
	private const float GENERAL_EXP_UPDATE_INCREASE = 0.01f;

	/// <summary>
	/// Reward slot controls keyed 1 to MAX_REWARD_UNIT. QuestRewardSetUI walks the values and
	/// ignores the keys.
	/// </summary>
	private Dictionary<int, RewardUnitCtrl> _rewardUnitCtrlList = new Dictionary<int, RewardUnitCtrl>();

    /// <summary>
    /// realtimeSinceStartup taken when ShowCloseButton schedules the resource count. Update waits
    /// until at least one second has passed since then.
    /// </summary>
    private float _StartTime = 0;
    /// <summary>
    /// Set by ShowCloseButton for a quest that did not fully succeed, and cleared by Update once
    /// the destroy and rice labels have been handed to CountingNumeric.
    /// </summary>
    private bool isQuestfailResourceOutput = false;

    /// <summary>
    /// Result decided in SetUI. OpenEffectRender uses it to pick the victory or lose effect prefab.
    /// </summary>
    private bool _isWin = false;

    /// <summary>
    /// Effect instance created by OpenEffectRender and destroyed by Close or OnClickRetry.
    /// </summary>
    GameObject m_OpenEffect = null;
    /// <summary>
    /// Gate for the experience bar animation in Update. Only SetGeneralExpUpdate changes it, and
    /// Update turns it off once the last bar finishes.
    /// </summary>
    bool m_bGeneralExpUpdate = false;
    /// <summary>
    /// Bars still animating. SetUIUsedUnit adds one entry per unit that gained experience.
    /// </summary>
    List<tProgressExpInfo> m_ProgressExpInfoList = new List<tProgressExpInfo>();

    /// <summary>
    /// SetControlUsedUnit binds the tab events and builds the used-unit and booty slot pools, so
    /// those pools exist once this method returns.
    /// </summary>
    public override void BindUIControls()
    {
        SetControlTransform();
        SetControlBattleResult();
        SetControlDestroyRate();
        SetControlGetScore();
        SetControlGetQuestScore();
        SetControlGetRune();
        SetControlGetRice();
		SetControlUsedResources();
        SetControlUsedUnit();        
        SetControlCloseButton();
    }

    public override void BindUIEvents()
    {
        // Close returns to the stage and Replay restarts the failed quest.
        BindEvent(_buttonClose, OnClickClose);  
        BindEvent(_buttonReplay, OnClickRetry);
    }

    /// <summary>
    /// Caches the localized captions that ShowCloseButton puts on the close and replay buttons.
    /// </summary>
    public override void Init()
    {
        _strGoTerritory = ValtaNix.NTextManager.Instance.GetText("Interface", "306");
        _strRetry = ValtaNix.NTextManager.Instance.GetText("Interface", "2080");
    }

    #region SetControl Functions
    /// <summary>
    /// Section roots that ResetAndInitValue hides and the Show* chain reveals one after another.
    /// </summary>
    private void SetControlTransform()
    {
        _transScore = UIObject.transform.Find("CenterAnchor/Info/Score");
        _transRune = UIObject.transform.Find("CenterAnchor/Info/Rune");
        _transDestroyRate = UIObject.transform.Find("CenterAnchor/Info/DestroyRate");
        _transGetScore = UIObject.transform.Find("CenterAnchor/Info/Score/GetScore");
        _transGetQuestScore = UIObject.transform.Find("CenterAnchor/Info/Score/QuestComplete");
		_transGetRice = UIObject.transform.Find("CenterAnchor/Info/Rice/GerRice");
		_transUsedResources = UIObject.transform.Find("CenterAnchor/Info/UsedUnit/UsedResources");
		_transUsedUnit = UIObject.transform.Find("CenterAnchor/Info/UsedUnit");
        _transMissionText = UIObject.transform.Find("CenterAnchor/Info/MissionText");
    }

    private void SetControlBattleResult()
    {
        _spriteBattleResultVictory = UIObject.transform.Find("CenterAnchor/Result/Sprite_Win").GetComponent<UISprite>();
        _spriteBattleResultDefeat = UIObject.transform.Find("CenterAnchor/Result/Sprite_Defeat").GetComponent<UISprite>();
    }

    private void SetControlDestroyRate()
    {
        _labelDestroy = UIObject.transform.Find("CenterAnchor/Info/DestroyRate/Label_Destroy").GetComponent<UILabel>();
        _labelDestroyPercent = UIObject.transform.Find("CenterAnchor/Info/DestroyRate/Label_Destroy_Percent").GetComponent<UILabel>();
		_labelMissionComplete = UIObject.transform.Find("CenterAnchor/Info/MissionText/Label_MissionComplete").GetComponent<UILabel>();
		_labelMissionFailed = UIObject.transform.Find("CenterAnchor/Info/MissionText/Label_MissionFailed").GetComponent<UILabel>();

		// The mission labels receive fixed localized text here, and ShowDestroyRate later only
		// toggles which of the two is visible.
		_labelMissionComplete.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1755");
		_labelMissionFailed.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1756");
    }

    private void SetControlGetRune()
    {
        label_rune_name = UIObject.transform.Find("CenterAnchor/Info/Rune/GetRune/Label_RuneName").GetComponent<UILabel>();
        sprite_rune = UIObject.transform.Find("CenterAnchor/Info/Rune/GetRune/Sprite_Rune").GetComponent<UISprite>();
        sprite_atb = UIObject.transform.Find("CenterAnchor/Info/Rune/GetRune/Sprite_Rune/Sprite_ATB").GetComponent<UISprite>();
        label_rune_roma_grade = UIObject.transform.Find("CenterAnchor/Info/Rune/GetRune/Sprite_Rune/Label_Text").GetComponent<UILabel>();
    }

	private void SetControlGetQuestScore()
	{
		_labelQuestScoreJade = UIObject.transform.Find("CenterAnchor/Info/Score/QuestComplete/Label_JadeNum").GetComponent<UILabel>();
		_spriteQuestRiceIcon = UIObject.transform.Find("CenterAnchor/Info/Score/QuestComplete/Sprite_JadeIcon").GetComponent<UISprite>();
		_spriteQuestBlackBg = UIObject.transform.Find("CenterAnchor/Info/Score/QuestComplete/Sprite_BlackBg").GetComponent<UISprite>();

		_gridRewardUnit = UIObject.transform.Find("CenterAnchor/Info/Score/QuestComplete/QuestRewardUnitControl/QuestRewardUnitGrid").GetComponent<UIGrid>();

		// Unity's Destroy runs at the end of the frame, so childCount does not drop during this
		// loop and indexing by i reaches every child. SetActive(false) hides each child at once.
		for( int i = 0; i < _gridRewardUnit.transform.childCount; ++i )
		{
			Transform child = _gridRewardUnit.transform.GetChild( i );
			if( null == child )
			{
				continue;
			}

			child.gameObject.SetActive(false);
			GameObject.Destroy(child.gameObject);
		}
		
		string strPath = string.Format( "Interface/{0}", CONTENT_NAME_REWARD_UNIT );

		// If the slot prefab cannot be loaded, no reward slots are created, and QuestRewardSetUI
		// then finds nothing to fill.
		UnityEngine.Object obj = (UnityEngine.Object)Load_Non_Instantiate( strPath, "UI Root (2D)" );
		if (null == obj)
		{
			return;
		}
		
		// Creates MAX_REWARD_UNIT slots numbered from 1, and these numbers become the keys of
		// _rewardUnitCtrlList.
		for (int i = 1; i <= MAX_REWARD_UNIT; ++i )
		{
			GameObject goRewardUnit = GameObject.Instantiate( obj ) as GameObject;
			if (null == goRewardUnit)
			{
				continue;
			}
			
			goRewardUnit.transform.parent = _gridRewardUnit.transform;
			
			Vector3 vPos = Vector3.zero;
			// A z scale of 0 flattens the slot on the UI plane.
			Vector3 vScale = new Vector3( 1.0f, 1.0f, 0.0f );
			
			// Slots are laid out left to right one cell apart. With a cellWidth of 80 the four
			// slots sit at x = 0, 80, 160 and 240.
			vPos.x = _gridRewardUnit.cellWidth * ( i - 1 );
			
			goRewardUnit.transform.localPosition = vPos;
			goRewardUnit.transform.localScale = vScale;
			
			// The D2 format pads the number, giving names such as QuestRewardUnit_01 …
			// QuestRewardUnit_04.
			goRewardUnit.name =  string.Format( "{0}_{1:D2}", CONTENT_NAME_REWARD_UNIT, i );
			
			RewardUnitCtrl rewardUnitCtrl = new RewardUnitCtrl();
			rewardUnitCtrl._goRewardUnit = goRewardUnit;
			
			BindControl( goRewardUnit.transform, ref rewardUnitCtrl._labelCount, "Label_count" );
			BindControl( goRewardUnit.transform, ref rewardUnitCtrl._labelLevel, "Label_Level" );
			BindControl( goRewardUnit.transform, ref rewardUnitCtrl._spriteFace, "Sprite_Face" );
			BindControl( goRewardUnit.transform, ref rewardUnitCtrl._labelUsePopulation, "Label_usepopulation" );
			
			// The guard leaves an existing key alone, so a second build keeps the first control
			// set for that number.
			if( false == _rewardUnitCtrlList.ContainsKey( i ) )
			{
				_rewardUnitCtrlList.Add( i, rewardUnitCtrl );
			}
		}
	}

	private void SetControlGetScore()
	{
		_labelScoreBlue = UIObject.transform.Find("CenterAnchor/Info/Score/GetScore/Label_Score_Blue").GetComponent<UILabel>();
		_labelScoreRed = UIObject.transform.Find("CenterAnchor/Info/Score/GetScore/Label_Score_Red").GetComponent<UILabel>();
        _spriteRiceIcon = UIObject.transform.Find("CenterAnchor/Info/Score/GetScore/Sprite_TierIcon").GetComponent<UISprite>();
        _spriteBlackBg = UIObject.transform.Find("CenterAnchor/Info/Score/GetScore/Sprite_BlackBg").GetComponent<UISprite>();
    }

    private void SetControlGetRice()
    {
        _transBonus = UIObject.transform.Find("CenterAnchor/Info/Rice/Bonus");
        _labelRiceBonus = UIObject.transform.Find("CenterAnchor/Info/Rice/Bonus/TierBonus/Label_RiceNum").GetComponent<UILabel>();
        m_Trans_EventGold = UIObject.transform.Find("CenterAnchor/Info/Rice/Bonus/EventGold");
        m_Label_GoldNum = UIObject.transform.Find("CenterAnchor/Info/Rice/Bonus/EventGold/Label_GoldNum").GetComponent<UILabel>();
		_labelRice = UIObject.transform.Find("CenterAnchor/Info/Rice/GerRice/Label_Rice").GetComponent<UILabel>();

        _labelGetRiceTitleGetAll = UIObject.transform.Find("CenterAnchor/Info/Rice/ReviewText/Label_GetRiceTitle_GetAll").GetComponent<UILabel>();
        _labelGetRiceTitleGetEnough = UIObject.transform.Find("CenterAnchor/Info/Rice/ReviewText/Label_GetRiceTitle_GetEnough").GetComponent<UILabel>();
        _labelGetRiceTitleGetHalf = UIObject.transform.Find("CenterAnchor/Info/Rice/ReviewText/Label_GetRiceTitle_GetHalf").GetComponent<UILabel>();
        _labelGetRiceTitleGetSmall = UIObject.transform.Find("CenterAnchor/Info/Rice/ReviewText/Label_GetRiceTitle_GetSmall").GetComponent<UILabel>();
        _labelGetRiceTitleLack = UIObject.transform.Find("CenterAnchor/Info/Rice/ReviewText/Label_GetRiceTitle_Lack").GetComponent<UILabel>();
    }

	private void SetControlUsedResources()
    {
		_labelUsedRice = UIObject.transform.Find("CenterAnchor/Info/UsedUnit/UsedResources/RiceNum/Label_UsedRice").GetComponent<UILabel>();
		_labelDropNumText = UIObject.transform.Find("CenterAnchor/Info/UsedUnit/UsedResources/DropNum/DropNumText").GetComponent<UILabel>();
    }

    private void SetControlUsedUnit()
    {
		_TransRoot_UsedUnit = UIObject.transform.Find("CenterAnchor/Info/UsedUnit");
		_gridUsedUnit = UIObject.transform.Find("CenterAnchor/Info/UsedUnit/DragPanel_Used/UsedUnitGrid").GetComponent<UIGrid>();
        _spriteShowMore = UIObject.transform.Find("CenterAnchor/Info/UsedUnit/Sprite_ShowMore").GetComponent<UISprite>();

        _TransRoot_Booty = UIObject.transform.Find("CenterAnchor/Info/Booty");
        _gridBooty = UIObject.transform.Find("CenterAnchor/Info/Booty/DragPanel_Booty/BootyGrid").GetComponent<UIGrid>();

        Trans_TapUsedUnit = UIObject.transform.Find("CenterAnchor/Info/TabGrid/Label_UsedUnitTitle");
        _toggle_UsedUnit = UIObject.transform.Find("CenterAnchor/Info/TabGrid/Label_UsedUnitTitle/Sprite_bg").GetComponent<UIToggle>();
        _btn_UsedUnit = UIObject.transform.Find("CenterAnchor/Info/TabGrid/Label_UsedUnitTitle/Sprite_bg").GetComponent<UIButtonEx>();
        Trans_TabBooty = UIObject.transform.Find("CenterAnchor/Info/TabGrid/Label_BootyTitle");
        _toggle_Booty = UIObject.transform.Find("CenterAnchor/Info/TabGrid/Label_BootyTitle/Sprite_bg").GetComponent<UIToggle>();
        _btn_Booty = UIObject.transform.Find("CenterAnchor/Info/TabGrid/Label_BootyTitle/Sprite_bg").GetComponent<UIButtonEx>();

        // Tab buttons switch between the used-unit panel and the booty panel.
        BindEvent(_btn_UsedUnit, OnClickUsedUnit);
        BindEvent(_btn_Booty, OnClickBooty);

        // Old children are cleared before the new slot pool is built under the same grid.
        DeleteControlUsedUnitList();
		SetControlUsedUnitList();
        SetControlBootyList();

        // 출전 유닛들이 잘 보이도록 사이즈 조절
		_gridUsedUnit.cellHeight = 65.0f;
        // In NGUI's UIGrid a maxPerLine of 0 means no wrapping, so all slots stay on one row.
        _gridUsedUnit.maxPerLine = USED_UNIT_MAX_PER_LINE;
	}

    private void DeleteControlUsedUnitList()
    {
		// Destroy is deferred to the end of the frame, so the index loop still visits every child.
		// Deactivation hides each child immediately.
		for( int i = 0; i < _gridUsedUnit.transform.childCount; ++i )
		{
			Transform child = _gridUsedUnit.transform.GetChild( i );
			if( null == child )
			{
				continue;
			}
			
			child.gameObject.SetActive(false);
			GameObject.Destroy(child.gameObject);
		}
    }

	/// <summary>
	/// Clones TransChild a_nCopyCount times as siblings with the same name and scale. Clones of an
	/// inactive object start inactive.
	/// </summary>
	private void Copy_Grid_GameObject(Transform TransChild, int a_nCopyCount)
	{
		// Each clone is placed at the end of the parent's child list, so the template stays at
		// index 0.
		for (int i = 0; i < a_nCopyCount; i++)
		{
			GameObject go = GameObject.Instantiate(TransChild.gameObject) as GameObject;			

			go.transform.parent = TransChild.parent;
			go.transform.localScale = TransChild.localScale;
			go.name = TransChild.name;
		}
	}

    private void SetControlUsedUnitList()
    {
		string strPath = string.Format( "Interface/{0}", CONTENT_NAME_USED_UNIT );

		UnityEngine.Object obj = (UnityEngine.Object)Load_Non_Instantiate( strPath, "UI Root (2D)" );
		if (null == obj)
		{
			return;
		}

		BaseTable.NrUnitInfoType unitInfoType;
		// 1vs1 and any unlisted battle type read the NORMAL_1 unit table, and 2vs2 reads NORMAL_2.
		// The same mapping is repeated in every method that looks up unit info.
		switch (BattleRoomViewer.BattleType)
		{
		case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
		default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		}

		// Slot counter starting at 1, shared by the unit loop and the item loop, so item slots
		// continue the row after the unit slots.
		int nDistributeCount = 1;
		foreach (int kind in NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(unitInfoType))
		{
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitInfoType);
			if( null == unitInfo )
			{
				continue;
			}
			
			// Only unit kinds whose Type is 1, 2 or 4 get a slot.
			if (1 != unitInfo.Type && 4 != unitInfo.Type && 2 != unitInfo.Type)
			{
				continue;
			}
			
			int sort = unitInfo.sortnum;
			
			// Kinds with a sortnum of zero or less are left out of the result list.
			if( 0 >= sort )
			{
				continue;
			}

			GameObject goUsedUnit = GameObject.Instantiate(obj) as GameObject;
			if (null == goUsedUnit)
			{
				continue;
			}

			goUsedUnit.transform.parent = _gridUsedUnit.transform;
			goUsedUnit.transform.localScale = _gridUsedUnit.transform.localScale;

			Vector3 vPos = Vector3.zero;

		    // Slot n sits at x = cellWidth × (n − 1). For example, with cellWidth 70 the third
		    // slot is at x = 140.
		    vPos.x = _gridUsedUnit.cellWidth * ( nDistributeCount - 1 );

		    goUsedUnit.transform.localPosition = vPos;

			goUsedUnit.name =  string.Format( "{0}_{1:D2}", CONTENT_NAME_USED_UNIT, nDistributeCount );
		    
			UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
			usedUnitCtrl._goUsedUnit = goUsedUnit;
			
			BindControl( goUsedUnit.transform, ref usedUnitCtrl._labelCount, "Label_count" );
			BindControl( goUsedUnit.transform, ref usedUnitCtrl._labelLevel, "Label_Level" );
			BindControl( goUsedUnit.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face" );
			BindControl( goUsedUnit.transform, ref usedUnitCtrl.Label_UsePopulationNum, "Label_UsePopulationNum" );

            BindControl(goUsedUnit.transform, ref usedUnitCtrl.Label_Exp, "Label_Exp");
            BindControl(goUsedUnit.transform, ref usedUnitCtrl._spriteSupport, "Sprite_Support");
            BindControl(goUsedUnit.transform, ref usedUnitCtrl.Trans_Background_Exp, "Background_Exp");
            BindControl(goUsedUnit.transform, ref usedUnitCtrl.ProgressBar_Exp, "Foreground_Exp");

			_usedUnitCtrlList.Add( usedUnitCtrl );

            nDistributeCount++;
		}
		
		// A second pass gives each item kind with a positive SORT a slot after the unit slots.
		foreach (int kind in NrTSingleton<BaseTable.TableItem>.Instance.GetItemKinds())
		{
			BaseTable.NrItemInfo iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind);
			if( null == iteminfo )
			{
				continue;
			}

			GameObject goUsedUnit = GameObject.Instantiate(obj) as GameObject;
			if (null == goUsedUnit)
			{
				continue;
			}
			
			int sort = iteminfo.SORT;
			
			if (0 >= sort)
			{
				continue;
			}
			
			goUsedUnit.transform.parent = _gridUsedUnit.transform;
			goUsedUnit.transform.localScale = _gridUsedUnit.transform.localScale;
			
			Vector3 vPos = Vector3.zero;
			
			vPos.x = _gridUsedUnit.cellWidth * ( nDistributeCount - 1 );
			
			goUsedUnit.transform.localPosition = vPos;
			
			goUsedUnit.name =  string.Format( "{0}_{1:D2}", CONTENT_NAME_USED_UNIT, nDistributeCount );
			
			UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
			usedUnitCtrl._goUsedUnit = goUsedUnit;
			
        // Item slots bind only count, level and face. Their population, experience, support and
        // progress fields stay null.
        BindControl( goUsedUnit.transform, ref usedUnitCtrl._labelCount, "Label_count" );
        BindControl( goUsedUnit.transform, ref usedUnitCtrl._labelLevel, "Label_Level" );
        BindControl( goUsedUnit.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face" );
			
			_usedUnitCtrlList.Add( usedUnitCtrl );
			
			nDistributeCount++;
		}
    }

    private void SetControlBootyList()
    {
        // The first child of the booty grid is the template for the slots.
        Transform enableBootytrans = _gridBooty.transform.GetChild(0);
        if (enableBootytrans == null)
        {
            NDebug.LogError("Transform is null",new object[0]);
            return;
        }

        // The template is hidden before copying, so every slot starts hidden and becomes visible
        // only when SetUIBooty fills it.
        enableBootytrans.gameObject.SetActive(false);

        // Number of booty slots. Prisoner, horse and item rewards together fill these in order.
        int _BootayMax = 5;

        Copy_Grid_GameObject(enableBootytrans, _BootayMax);
        
        // Takes the first five children, starting with the template at index 0, and names them
        // Booty_01 … Booty_05.
        for(int i = 0; i < _BootayMax; ++i)
        {
            GameObject goUsedUnit = _gridBooty.transform.GetChild(i).gameObject;
            if (null == goUsedUnit)
            {
                continue;
            }

            goUsedUnit.name = string.Format("{0}_{1:D2}", "Booty", i+1);

            BootyCtrl BootyCtrl = new BootyCtrl();
            BootyCtrl._goUsedUnit = goUsedUnit;

            BindControl(goUsedUnit.transform, ref BootyCtrl._labelCount, "Label_count");
            BindControl(goUsedUnit.transform, ref BootyCtrl._spriteFace, "Sprite_Face");

            _BootyCtrlList.Add(BootyCtrl);
        }


        // Removes the grid child named BootyList.
        Transform Booty_transform = NkUtil.GetChildNoRecursive(_gridBooty.transform , "BootyList");
        GameObject.Destroy(Booty_transform.gameObject);
    }

    private void DeleteControlSupportUnitList()
    {
        for (int i = 0; i < _gridSupportUnit.transform.childCount; ++i)
        {
            Transform child = _gridSupportUnit.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            child.gameObject.SetActive(false);
            GameObject.Destroy(child.gameObject);
        }
    }

    private void SetControlCloseButton()
    {
        _buttonClose = UIObject.transform.Find("CenterAnchor/Info/CloseButton/CloseButton").GetComponent<UIButton>();
        _labelClose = UIObject.transform.Find("CenterAnchor/Info/CloseButton/CloseButton/Label").GetComponent<UILabel>();
        _buttonReplay = UIObject.transform.Find("CenterAnchor/Info/CloseButton/ReplayButton").GetComponent<UIButton>();
        _labelReplay = UIObject.transform.Find("CenterAnchor/Info/CloseButton/ReplayButton/Label").GetComponent<UILabel>();
    }
    #endregion
    public override void Update()
    {
        // Runs once ShowCloseButton has scheduled the count and at least one second of real time
        // has passed, in either direction of the clock difference.
        if (isQuestfailResourceOutput == true && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= 1)
        {
            // Outside simulator integration the rice target comes from BattleRoom.AccrueCoin.
            // Inside it, the target is read from the simulator's battle room.
            if (GlobalFunc.IsSimulatorIntegration() == false)
            {
                NrTSingleton<CountingNumeric>.Instance.Add(_labelDestroy, _uiInfo.DestroyRate, 0, "{0}");
                NrTSingleton<CountingNumeric>.Instance.Add(_labelRice, NrTSingleton<BattleRoom>.Instance.AccrueCoin, 0, "{0}");
                isQuestfailResourceOutput = false;
                _StartTime = 0;
            }
            else
            {
                // If there is no simulator battle room, nothing is counted, but the flag and start
                // time are still cleared so this branch does not run again.
                int AccrueCoin = 0;
                if (SimBattleStage.battleRoom != null)
                {
                    SimBattleStage.battleRoom.GetAccrueCoin(ref AccrueCoin);
                    NrTSingleton<CountingNumeric>.Instance.Add(_labelDestroy, _uiInfo.DestroyRate, 0, "{0}");
                    NrTSingleton<CountingNumeric>.Instance.Add(_labelRice, AccrueCoin, 0, "{0}");
                }

                isQuestfailResourceOutput = false;
                _StartTime = 0;
            }
        }

        // Animates the experience bars only while SetGeneralExpUpdate(true) is in effect and at
        // least one bar is still pending.
        if(m_ProgressExpInfoList.Count > 0 && m_bGeneralExpUpdate == true)
        {            
            // The loop runs backwards so removing entry i does not shift the entries not yet
            // visited.
            for(int i = m_ProgressExpInfoList.Count - 1; i >= 0; i--)
            {
                // The list holds struct copies, but ProgressBar is a reference, so this changes
                // the real bar. A target of 0.35 is reached in 35 frames of 0.01.
                m_ProgressExpInfoList[i].ProgressBar.value += GENERAL_EXP_UPDATE_INCREASE;

                // A finished bar leaves the list, and when the last one goes, the gate flag
                // switches itself off.
                if(m_ProgressExpInfoList[i].ProgressBar.value >= m_ProgressExpInfoList[i].fMaxExp)
                {
                    m_ProgressExpInfoList.Remove(m_ProgressExpInfoList[i]);

                    if (m_ProgressExpInfoList.Count == 0)
                    {
                        SetGeneralExpUpdate(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selects the used-unit tab first. For a quest it fills the reward panel and runs the reveal
    /// chain, then spawns the win or lose effect.
    /// </summary>
    public override void Open()
    {
        base.Open();

        _toggle_UsedUnit.value = true;
        // instantTween makes the toggle take its state without a transition.
        _toggle_UsedUnit.instantTween = true;

        if (_uiInfo != null && _uiInfo.IsQuest == true)
        {
            ShowQuestComplete();
        }

        OpenEffectRender();
    }

    public override void Close()
    {
        base.Close();

        // The effect is parented outside this form, so it has to be destroyed on its own when the
        // form closes.
        GameObject.Destroy(m_OpenEffect);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public bool IsShow()
    {
        // A form whose UIObject has not been created counts as not shown.
        if (null == UIObject)
        {
            return false;
        }

        return UIObject.activeInHierarchy;
    }

	#region Control Functions
	/// <summary>
	/// Hides the sections and buttons that the Show* chain turns on one by one, so a new result
	/// starts from an empty panel.
	/// </summary>
	public void ResetAndInitValue()
	{
		_transDestroyRate.gameObject.SetActive(false);
		_transGetScore.gameObject.SetActive(false);
		_transGetRice.gameObject.SetActive(false);
		_transUsedResources.gameObject.SetActive(false);
		_transUsedUnit.gameObject.SetActive(false);

		_buttonClose.gameObject.SetActive(false);
		_buttonReplay.gameObject.SetActive(false);

        _transMissionText.gameObject.SetActive(false);

		_labelDestroy.gameObject.SetActive(false);
		_labelDestroyPercent.gameObject.SetActive(false);

	}

	/// <summary>
	/// Closes AttackMainDlg first, then fills every section from uiInfo and starts the reveal
	/// chain. A null uiInfo leaves the panel unchanged.
	/// </summary>
	public void SetAndActionUI(UIInfo uiInfo = null)
	{
		UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);

		SetUI(uiInfo);
		ShowUI();
	}

	private void SetUI(UIInfo uiInfo)
	{
		if( null == uiInfo )
		{
			return;
		}

        _uiInfo = uiInfo;

        // Win rule: outside a quest, a DestroyRate of 50 or more wins (50 wins, 49 loses); in a
        // quest only IsComplete counts.
        bool isWin = false;

        if (_uiInfo.IsQuest == false)
        {
            isWin = (_uiInfo.DestroyRate >= 50) ? true : false;
        }
        else
        {
            isWin = uiInfo.IsComplete;
        }

        // The win or lose sound plays only below a DestroyRate of 100.
        if (uiInfo.DestroyRate < 100 )
        {
            AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, isWin ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE);
        }
        
        _isWin = isWin;

        // Each SetUI* method fills one section from _uiInfo without showing it. Visibility is left
        // to the Show* chain.
        SetUIDestroyRate();
        SetUIGetScore();
        SetUIGetRice();
        SetUIGetBonus();
        SetUIUsedResource();
        SetUIUsedUnit();
        SetUIBooty();
        SetUIQuestComplete();
    }

    /// <summary>
    /// Switches the win and lose roots and animators. Each clip plays only if its animator's object
    /// is active in the hierarchy.
    /// </summary>
    private void SetUIEffect(bool isWin)
    {
        if (isWin == true)
        {
            _transResultWin.gameObject.SetActive(true);
            _transResultLose.gameObject.SetActive(false);

            _aniWin.gameObject.SetActive(true);
            _aniLose.gameObject.SetActive(false);

            if (_aniWin.gameObject.activeInHierarchy == true)
            {
                _aniWin.Play("eff_ui_resultvictory", 0);
            }

            if (_aniDrum.gameObject.activeInHierarchy == true)
            {
                _aniDrum.Play("win", 0);
            }
        }
        else
        {
            _transResultWin.gameObject.SetActive(false);
            _transResultLose.gameObject.SetActive(true);

            _aniWin.gameObject.SetActive(false);
            _aniLose.gameObject.SetActive(true);

            if (_aniWin.gameObject.activeInHierarchy == true)
            {
                _aniWin.Play("eff_ui_resultlose", 0);
            }

            if (_aniDrum.gameObject.activeInHierarchy == true)
            {
                _aniDrum.Play("lose", 0);
            }
        }
    }

	private void SetUIDestroyRate()
	{
		// Resets the destroy label. ShowDestroyPercent writes the final value later.
		_labelDestroy.text = "0";

        NDebug.Log("Init SetUIDestroyRate()");
	}

	private void SetUIGetScore()
	{
		if( null == _uiInfo )
		{
			return;
		}

		bool isVictory = false;
        bool isErr = false;
        bool isDraw = false;

        // Outside a quest, three bands all count as victory for the banner: 100 and above, 70–99
        // and 50–69. For example, 65 sets isDraw and SetBattleResult(true); 40 sets none of them
        // and shows defeat.
        if (_uiInfo.IsQuest == false)
        {
            if(_uiInfo.DestroyRate >= 100)
            {
                isVictory = true;
            }
            else if (_uiInfo.DestroyRate >= 70)
            {
                isErr = true;
            }
            else if(_uiInfo.DestroyRate >= 50)
            {
                isDraw = true;
            }
        }
        else 
        {
            if (_uiInfo.DestroyRate >= 100)
            {
                isVictory = true;
            }
        }

        //set the result
        {
            if (_uiInfo.IsQuest == true)
            {
                // For a quest the banner follows IsComplete alone, whatever the destroy rate.
                SetBattleResult(_uiInfo.IsComplete);
            }
            else
            {
                SetBattleResult(isVictory || isErr || isDraw);
            }
        }

        _labelScoreBlue.gameObject.SetActive((0 <= _uiInfo.GetScore));
        _labelScoreRed.gameObject.SetActive((0 > _uiInfo.GetScore));

		// N0 adds the current culture's group separators. A score of 1200 shows "+1,200" on the
		// blue label, and −300 shows "-300" on the red label.
		int fullAmount = _uiInfo.GetScore;

		_labelScoreBlue.text = string.Format( "+{0:N0}", fullAmount );
		_labelScoreRed.text = string.Format("{0:N0}", fullAmount);

        // A score of zero or less also turns off IsShowScore.
        if(0 >= _uiInfo.GetScore )
		{
			_uiInfo.IsShowScore = false;
		}
		
        // These calls override the two above: outside a quest, blue shows for a positive score and
        // red for zero or a negative score; in a quest both stay hidden.
        _labelScoreBlue.gameObject.SetActive(false == _uiInfo.IsQuest && 0 < fullAmount);
        _labelScoreRed.gameObject.SetActive(false == _uiInfo.IsQuest && false == (0 < fullAmount));

        _spriteRiceIcon.gameObject.SetActive(false == _uiInfo.IsQuest);
        _spriteBlackBg.gameObject.SetActive(false == _uiInfo.IsQuest);

        // The tier icon comes from the ranking group table for the player's Plunder_Grade.
        _spriteRiceIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon( NrTSingleton<CUser>.Instance.Plunder_Grade );

		// The quest score block and its parts are shown only for quests, the opposite of the plain
		// score labels above.
		_transGetQuestScore.gameObject.SetActive(_uiInfo.IsQuest);

		_labelQuestScoreJade.gameObject.SetActive(_uiInfo.IsQuest);
		_spriteQuestRiceIcon.gameObject.SetActive(_uiInfo.IsQuest);
		_spriteQuestBlackBg.gameObject.SetActive(_uiInfo.IsQuest);
    }

    private void SetUIGetRice()
    {
		if( null == _uiInfo )
		{
			return;
		}

		bool bGetRiceTitle_ALL = false;
		bool bGetRiceTitle_ENOUGH = false;
		bool bGetRiceTitle_HALF = false;
		bool bGetRiceTitle_SMALL = false;
		bool bGetRiceTitle_LACK = false;

		// A TotalRice of zero or less skips the division and falls straight to the lack title.
		if (_uiInfo.TotalRice > 0)
		{
			float fRatio = (float)_uiInfo.GetRice / (float)_uiInfo.TotalRice;
			
			// The bands use strict greater-than. 45 of 100 gives 0.45 and the half title; exactly
			// 0.9 falls to the enough title; 20 of 100 gives 0.2 and the lack title.
			if (fRatio > 0.9f)
			{
				bGetRiceTitle_ALL = true;
			}
			else if (fRatio > 0.6f)
			{
				bGetRiceTitle_ENOUGH = true;
			}
			else if (fRatio > 0.4f)
			{
				bGetRiceTitle_HALF = true;
			}
			else if (fRatio > 0.2f)
			{
				bGetRiceTitle_SMALL = true;
			}
			else
			{
				bGetRiceTitle_LACK = true;
			}
		}
		else
		{
			bGetRiceTitle_LACK = true;
		}

        // Exactly one of the five title labels ends up active.
        _labelGetRiceTitleGetAll.gameObject.SetActive(bGetRiceTitle_ALL);
        _labelGetRiceTitleGetEnough.gameObject.SetActive(bGetRiceTitle_ENOUGH);
        _labelGetRiceTitleGetHalf.gameObject.SetActive(bGetRiceTitle_HALF);
        _labelGetRiceTitleGetSmall.gameObject.SetActive(bGetRiceTitle_SMALL);
        _labelGetRiceTitleLack.gameObject.SetActive(bGetRiceTitle_LACK);

		_labelRice.text = string.Format( "{0:N0}", _uiInfo.GetRice );

    }

	/// <summary>
	/// Shows either the victory sprite or the defeat sprite, never both.
	/// </summary>
	private void SetBattleResult(bool bVictory)
	{		
		_spriteBattleResultVictory.gameObject.SetActive(bVictory);
		_spriteBattleResultDefeat.gameObject.SetActive(false == bVictory);
	}

    private void SetUIGetBonus()
    {
        if (_uiInfo == null)
        {
            return;
        }

        int bonusValue = 0;

        // No bonus in quests, in conquest battles or at a DestroyRate of 50 or less. A rate of
        // exactly 50 counts as a win in SetUI but earns no bonus here.
        if (_uiInfo.IsQuest == true || _uiInfo.IsConquest == true || _uiInfo.DestroyRate <= 50)
        {
            bonusValue = 0;
        }
        else
        {
            int userGrade = NrTSingleton<CUser>.Instance.Plunder_Grade;
            NrRankingGroupInfo rankingGroupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(userGrade);

            // A grade with no ranking row keeps the bonus at zero.
            if (rankingGroupInfo != null)
            {
                bonusValue = rankingGroupInfo.bonus_rice;
            }
        }

        _labelRiceBonus.text = string.Format("+{0:N0}", bonusValue);
        // The bonus block is shown only for a positive bonus.
        _transBonus.gameObject.SetActive((0 < bonusValue));
    }

	private void SetUIUsedResource()
	{
		if( null == _uiInfo )
		{
			return;
		}

		int nDropNum = 0;
		
		BaseTable.NrUnitInfoType unitInfoType;
		switch (BattleRoomViewer.BattleType)
		{
		case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
		default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		}

		// A null UsedUnitData is treated as an empty list, and null entries are skipped.
		foreach( UsedUnitData data in _uiInfo.UsedUnitData ?? new List<UsedUnitData>() )
		{
			if( null == data )
			{
				continue;
			}

			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data._unitKind, data._unitLevel, unitInfoType);
			if (null == unitInfo)
			{
				continue;
			}
			
			// Only units of Type 1 or 4 add to the rice spent. For example, 3 units with a
			// MakeCostRice of 50 add 150.
			if (1 == unitInfo.Type || 4 == unitInfo.Type)
			{
				nDropNum += ( (int)unitInfo.MakeCostRice * data._unitCnt );
			}
		}

		_labelUsedRice.text = string.Format("{0:N0}", nDropNum);
	}

    private void BootyUIAcitve(bool a_bIsActive)
    {
        Trans_TapUsedUnit.gameObject.SetActive(a_bIsActive);
        Trans_TabBooty.gameObject.SetActive(a_bIsActive);
    }

    private void SetUIBooty()
    {
        if (_uiInfo == null)
        {
            return;
        }

        // With booty turned off, both tab headers are hidden.
        if (_uiInfo.IsShowBooty == false)
        {
            BootyUIAcitve(false);
            return;
        }

        // The tabs are also hidden when there are no prisoners, no horses and no items to show.
        if(_uiInfo.UpdatePrisonerNum  <= 0 
            && _uiInfo.UpdateHorseNum <= 0
            && (null == _uiInfo.ItemInfo || _uiInfo.ItemInfo.Count <=0) )
        {
            BootyUIAcitve(false);
            return;
        }

        BootyUIAcitve(true);

        // Next free booty slot. Prisoners take slot 0 when present, then horses, then each item in
        // list order.
        int nCount = 0;

        if ( _uiInfo.UpdatePrisonerNum > 0 )
        { 
            //포로 POT 보상
            _BootyCtrlList[nCount]._goUsedUnit.SetActive(true);
            _BootyCtrlList[nCount]._labelCount.text = string.Format("{0}", _uiInfo.UpdatePrisonerNum);
            _BootyCtrlList[nCount]._spriteFace.spriteName = "Icon_prisoner";
            ++nCount;
        }
        if (_uiInfo.UpdateHorseNum > 0)
        {
            //말.아이템 보상
            _BootyCtrlList[nCount]._goUsedUnit.SetActive(true);
            _BootyCtrlList[nCount]._labelCount.text = string.Format("{0}", _uiInfo.UpdateHorseNum);

            BaseTable.NrItemInfo data = NrTSingleton<BaseTable.TableItem>.Instance.Get(56); // 56번 말 아이템
            if (data != null)
            {
                _BootyCtrlList[nCount]._spriteFace.spriteName = data.ITEM_IMAGE;
            }

            ++nCount;
        }

        // Each item takes one slot. An item kind missing from the table keeps the slot's previous
        // icon but still shows the count.
        if (null != _uiInfo.ItemInfo)
        {
            for (int i = 0; i < _uiInfo.ItemInfo.Count; i++)
            {
                PROTOCOL.COMMON.ITEM_INFO data = _uiInfo.ItemInfo[i];
                _BootyCtrlList[nCount]._goUsedUnit.SetActive(true);
                _BootyCtrlList[nCount]._labelCount.text= string.Format("{0}", data.ItemNum);
                BaseTable.NrItemInfo Data = NrTSingleton<BaseTable.TableItem>.Instance.Get(data.ItemKind);
                if (Data != null)
                {
                    _BootyCtrlList[nCount]._spriteFace.spriteName = Data.ITEM_IMAGE;
                }
                ++nCount;
            }
        }
    }

	private void SetUIUsedUnit()
	{
		if( null == _uiInfo )
		{
			return;
		}
		
		int nUnitCount = 0;
		int nItemCount = 0;
		
		int nDistributeCount = 0;
		
		UsedUnitCtrl usedUnitCtrl = null;
		int nDropNum = 0;

		// Slots are filled only when both lists are present. Otherwise every slot is hidden below,
		// and the drop count shows 0.
		if (null != _uiInfo.UsedUnitData && null != _uiInfo.UsedItemData)
		{
			// Both lists are sorted in place into table order (sortnum for units, SORT at level 1
			// for items) before being laid into the slots.
			_uiInfo.UsedUnitData.Sort(SortUnitKind);
			_uiInfo.UsedItemData.Sort(SortItemKind);
			
			BaseTable.NrUnitInfoType unitInfoType;
			switch (BattleRoomViewer.BattleType)
			{
			case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
			case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
			default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
			}
			
			// Unit entries fill the slot list from index 0. The loop stops early when the slots
			// run out.
			while (nUnitCount < _uiInfo.UsedUnitData.Count)
			{
				// nDistributeCount is the next slot to fill. Running past the list gives null and
				// ends the loop.
				usedUnitCtrl = (nDistributeCount < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[nDistributeCount] : null;
				if (null == usedUnitCtrl)
				{
					break;
				}

				usedUnitCtrl._goUsedUnit.gameObject.SetActive(true);
				
				UsedUnitData data = _uiInfo.UsedUnitData[nUnitCount];
				
				// The data index always advances, while the slot index advances only on success at
				// the end of the else branch.
				nUnitCount += 1;
				
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data._unitKind, data._unitLevel, unitInfoType);
				
				int nUnitCnt = data._unitCnt;
				
				// When the face sprite or the unit info is missing, the error is logged and the
				// slot is not advanced, so the next unit entry writes into this same activated
				// slot.
				if (null == usedUnitCtrl._spriteFace)
				{
					NDebug.LogError("usedUnitCtrl._spriteFace is null.");
				}
				else if (null == unitInfo)
				{
					NDebug.LogError("unitInfo is null. kind:{0}/level:{1}",
					                data._unitKind, data._unitLevel);
				}
				else
				{
					usedUnitCtrl._labelCount.text = string.Format( "{0:N0}", nUnitCnt);
					usedUnitCtrl._labelLevel.text = string.Format( "Lv.{0:N0}", data._unitLevel );
					usedUnitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain",
					                                                    NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data._unitKind, unitInfoType).Code);

	                // The support mark shows only for entries whose _unitType is 1.
	                usedUnitCtrl._spriteSupport.gameObject.SetActive(1 == data._unitType);

					// The population count is shown only for units with a nonzero Space.
					if (0 != unitInfo.Space)
					{
						usedUnitCtrl.Label_UsePopulationNum.text = unitInfo.Space.ToString();
						usedUnitCtrl.Label_UsePopulationNum.gameObject.SetActive(true);
					}
					else
					{
						usedUnitCtrl.Label_UsePopulationNum.gameObject.SetActive(false);
					}

	                usedUnitCtrl.Label_Exp.text = string.Format("+{0:N0}", data._unitExpAdd);
	                usedUnitCtrl.Label_Exp.gameObject.SetActive((0 < data._unitExpAdd));

	                usedUnitCtrl.Trans_Background_Exp.gameObject.SetActive(data._unitExpAdd > 0);
	                usedUnitCtrl.ProgressBar_Exp.gameObject.SetActive(data._unitExpAdd > 0);

	                // Units that gained experience get an animated bar queued. The bar starts at 0
	                // and Update raises it to fMaxExp.
	                if (data._unitExpAdd > 0)
	                {
	                    tProgressExpInfo tInfo;

	                    tInfo = new tProgressExpInfo();
	                    tInfo.ProgressBar = usedUnitCtrl.ProgressBar_Exp;
	                    CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(data._unitKind);

	                    if (unitGroup == null)
	                    {
	                        // A unit with no territory group returns from SetUIUsedUnit as a
	                        // whole, not just from this entry.
	                        return;
	                    }

	                    // Target fill = (current exp + gained exp) / exp needed for this level.
	                    // For example, (40 + 30) / 200 = 0.35.
	                    tInfo.fMaxExp = (float)(unitGroup.exp + data._unitExpAdd) / (float)NrTSingleton<TableGeneralExp>.Instance.GetExp(data._unitLevel);

	                    AddProgressExpList(tInfo);

	                    usedUnitCtrl.ProgressBar_Exp.value = 0;
	                }

					// Population used: Space × count. For example, Space 2 with 5 units adds 10 to
					// the drop number.
					nDropNum += unitInfo.Space * nUnitCnt;
					
					nDistributeCount += 1;
				}
			}
			
			// Items continue in the slots after the units and use the same slot counter.
			while (nItemCount < _uiInfo.UsedItemData.Count)
			{
				usedUnitCtrl = (nDistributeCount < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[nDistributeCount] : null;
				if (null == usedUnitCtrl)
				{
					break;
				}

				usedUnitCtrl._goUsedUnit.SetActive(true);
				
				UsedItemData data = _uiInfo.UsedItemData[nItemCount];
				
				nItemCount += 1;
				
				BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(data.itemkind, data.itemlevel);
				
				usedUnitCtrl._labelCount.text = string.Format( "{0:N0}", data.itemnum );
				usedUnitCtrl._labelLevel.text = string.Format( "Lv.{0:N0}", data.itemlevel );
				usedUnitCtrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;

                // Item entries hide the unit-only parts of the slot.
                usedUnitCtrl.Label_UsePopulationNum.gameObject.SetActive(false);
                usedUnitCtrl.Label_Exp.gameObject.SetActive(false);
                usedUnitCtrl._spriteSupport.gameObject.SetActive(false);
				
				nDistributeCount += 1;
			}	
		}

		// Every slot not filled above is hidden, so slots left over from a previous result do not
		// stay visible.
		while( nDistributeCount < _usedUnitCtrlList.Count )
		{
			usedUnitCtrl = _usedUnitCtrlList[nDistributeCount];
			usedUnitCtrl._goUsedUnit.SetActive(false);
			nDistributeCount += 1;
		}

		_labelDropNumText.text = string.Format("{0:N0}", nDropNum);
		
		bool bEnableShowMore = false;
		
		// The show-more sprite appears once at least one unit or item entry has been consumed.
		if (0 < nItemCount + nUnitCount)
		{
			bEnableShowMore = true;
		}
		
		_spriteShowMore.gameObject.SetActive(bEnableShowMore);
    }

    private int SortUnitKind(UsedUnitData unit1, UsedUnitData unit2)
    {
		BaseTable.NrUnitInfoType unitInfoType;
		switch (BattleRoomViewer.BattleType)
		{
		case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
		default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		}

        BaseTable.NrUnitInfo unit1Info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1._unitKind, unitInfoType);
        BaseTable.NrUnitInfo unit2Info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2._unitKind, unitInfoType);
        // Ascending by sortnum through subtraction. Sortnums 3 and 7 give −4, so the first unit
        // comes first.
        return unit1Info.sortnum - unit2Info.sortnum;
    }

    private int SortSupportUnitKind(SupportUnitData unit1, SupportUnitData unit2)
    {
		BaseTable.NrUnitInfoType unitInfoType;
		switch (BattleRoomViewer.BattleType)
		{
		case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
		default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		}

        BaseTable.NrUnitInfo unit1Info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1._unitKind, unitInfoType);
        BaseTable.NrUnitInfo unit2Info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2._unitKind, unitInfoType);
        return unit1Info.sortnum - unit2Info.sortnum;
    }

    private int SortItemKind(UsedItemData item1, UsedItemData item2)
    {
        // Item order always uses the level 1 table row's SORT, whatever the item's own level.
        BaseTable.NrItemInfo item1Info = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.itemkind, 1);
        BaseTable.NrItemInfo item2Info = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.itemkind, 1);
        return item1Info.SORT - item2Info.SORT;
    }

    /// <summary>
    /// Fills the support unit slots the same way SetUIUsedUnit fills unit slots, sorted by sortnum,
    /// then hides the unused slots.
    /// </summary>
    private void SetUISupportUI()
    {
        int nUnitCount = 0;
        
        int nDistributeCount = 0;

        SupportUnitCtrl supportUnitCtrl = null;
        
        if (null != _uiInfo.SupportUnitData)
        {
            _uiInfo.SupportUnitData.Sort(SortSupportUnitKind);

            // The support title shows only when at least one support entry exists.
            _labelSupportUnitTitle.gameObject.SetActive(0 < _uiInfo.SupportUnitData.Count);
               
	        BaseTable.NrUnitInfoType unitInfoType;
	        switch (BattleRoomViewer.BattleType)
	        {
	        case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
	        case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
	        default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
	        }

            while (nUnitCount < _uiInfo.SupportUnitData.Count)
            {
                // Stops filling when the support slots run out, even if entries remain.
                supportUnitCtrl = (nDistributeCount < _supportCtrlList.Count) ? _supportCtrlList[nDistributeCount] : null;
                if (null == supportUnitCtrl)
                {
                    break;
                }

                supportUnitCtrl._goSupportUnit.SetActive(true);
                
                SupportUnitData data = _uiInfo.SupportUnitData[nUnitCount];
                
                nUnitCount += 1;
                
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data._unitKind, data._unitLevel, unitInfoType);
                
                int nUnitCnt = data._unitCnt;
                
                if (null == supportUnitCtrl._spriteFace)
                {
                    NDebug.LogError("supportUnitCtrl._spritFace is null.");
                }
                
                if (null == unitInfo)
                {
                    NDebug.LogError("unitInfo is null. kind:{0}/level:{1}",
                                    data._unitKind, data._unitLevel);
                }
                
                supportUnitCtrl._labelCount.text = string.Format("{0:N0}", nUnitCnt);
                supportUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", data._unitLevel);
                supportUnitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain",
                                                                       NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data._unitKind, unitInfoType).Code);
                
                nDistributeCount += 1;
            }
        }        
        else
        {
            _labelSupportUnitTitle.gameObject.SetActive(false);
        }

        // 출전 unit 아닌 부분은 비활성화
        while (nDistributeCount < _supportCtrlList.Count)
        {
            supportUnitCtrl = _supportCtrlList[nDistributeCount];
            supportUnitCtrl._goSupportUnit.SetActive(false);
            nDistributeCount += 1
                ;
        }
    }

    private void SetUIQuestComplete()
    {  
    }
    #endregion

    #region Transition UI
    /// <summary>
    /// Starts the reveal chain unless the caller asked for the quest complete panel. In that case
    /// Open starts it through ShowQuestComplete.
    /// </summary>
    private void ShowUI()
	{
		if( null == _uiInfo )
		{
			return;
		}

        // 대미지 시작
        if (_uiInfo.IsShowQuestCompleteUI == false)
        {
            ShowDestroyRate();
        }
    }

    private void ShowQuestComplete()
    {
        if (_uiInfo == null)
        {
            return;
        }

        // The quest reward panel is filled before the reveal chain runs.
        QuestRewardSetUI(_uiInfo.IsComplete, _uiInfo.RewardData, _uiInfo.Cash, _uiInfo.RuneKind, _uiInfo.RuneLevel);
        ShowDestroyRate();
    }

	private void ShowDestroyRate()
	{
        bool bMissionComplete = true;

		// Outside a quest the destroy rate block follows IsShowDestroyRate. In a quest the mission
		// text replaces it and shows complete or failed.
		if( false == _uiInfo.IsQuest )
		{
			_transDestroyRate.gameObject.SetActive( _uiInfo.IsShowDestroyRate );
			_transMissionText.gameObject.SetActive( false );
		}
		else 
		{
			_transDestroyRate.gameObject.SetActive( false );
			_transMissionText.gameObject.SetActive( true );
			_labelMissionComplete.gameObject.SetActive(bMissionComplete == _uiInfo.IsComplete);
			_labelMissionFailed.gameObject.SetActive( false == _uiInfo.IsComplete );
		}

		// Both branches end in ShowGetScore. The destroy percent is written only when it is to be
		// shown.
		if( false == _uiInfo.IsShowDestroyRate )
		{
			ShowGetScore();
		}
		else
		{
			ShowDestroyRateTitle();
		}
    }

    private void ShowDestroyRateTitle()
    {
        ShowDestroyPercent();
    }

	private void QuestRewardSetUI(bool isComplete, Dictionary<int, RewardData> rewardData, int cash, int rune_kind, int rune_level)
	{
        BaseTable.NrItemBasicInfo basicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(rune_kind, rune_level);

        // A rune whose basic info is found replaces the score block with the rune block.
        bool bUseRune = (basicInfo != null) ? true : false;

        _transScore.gameObject.SetActive(!bUseRune);
        _transRune.gameObject.SetActive(bUseRune);

        if (bUseRune)
        {
            // 룬 정보 출력
            sprite_rune.spriteName = basicInfo.icon_sprite;
            sprite_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(rune_kind, rune_level);
            label_rune_name.text = ValtaNix.NTextManager.Instance.GetText(basicInfo.text_type_name, basicInfo.text_key_name);

            BaseTable.NrRuneDetailInfo runeDetailInfo = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(rune_kind, rune_level);
            // The grade label comes from the rune's detail row and then its compose row for that
            // grade.
            BaseTable.NrRuneComposeInfo runeComposeInfo = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(runeDetailInfo.grade);
            label_rune_roma_grade.text = ValtaNix.NTextManager.Instance.GetText("item", runeComposeInfo.grade_text_key);
        }

        _labelQuestScoreJade.text = string.Format("{0:N0}", cash);
        // The jade count is shown only for a positive cash reward.
        _labelQuestScoreJade.gameObject.SetActive((0 < cash));

		BaseTable.NrUnitInfoType unitInfoType;
		switch (BattleRoomViewer.BattleType)
		{
		case Simulator.SimBattleRoom.eBattleType.BATTLE_1VS1: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		case Simulator.SimBattleRoom.eBattleType.BATTLE_2VS2: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_2; break;
		default: unitInfoType = BaseTable.NrUnitInfoType.NORMAL_1; break;
		}

		// Index of the next reward to place. It advances only when a slot is filled, so the keys
		// must run 0, 1, 2 …; with keys 0 and 1 the first two slots are filled and the other two
		// hidden.
		int nDistributeCount = 0;

        foreach (RewardUnitCtrl rewardUnitCtrl in _rewardUnitCtrlList.Values)
        {
            if (null == rewardUnitCtrl)
            {
                continue;
            }

            if (true == rewardData.ContainsKey(nDistributeCount))
            {
                rewardUnitCtrl._goRewardUnit.SetActive(true);

                if ((int)RewardData.RewardType.Unit == (int)rewardData[nDistributeCount]._Type)
                {
                    rewardUnitCtrl._labelCount.text = string.Format("{0:N0}", rewardData[nDistributeCount]._Count);
                    
                    int nUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(rewardData[nDistributeCount]._Kind);
                    rewardUnitCtrl._labelLevel.text = string.Format("Lv.{0:N0}", nUnitLevel);

                    BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardData[nDistributeCount]._Kind, unitInfoType);
                    if (null != unitInfo)
                    {
                        string tempstring = string.Format("Pot_{0}_attackMain", unitInfo.Code);
                     
                        rewardUnitCtrl._spriteFace.spriteName = tempstring;
                        rewardUnitCtrl._labelUsePopulation.text = string.Format("{0:N0}", unitInfo.Space);

                        var isGeneral = NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(rewardData[nDistributeCount]._Kind, unitInfoType);
                        // The population label shows only for units that are not generals.
                        bool isUntraind = isGeneral ? false : true;

                        rewardUnitCtrl._labelUsePopulation.gameObject.SetActive(isUntraind);
                    }
                }
                else
                {
                    rewardUnitCtrl._labelCount.text = string.Format("{0:N0}", rewardData[nDistributeCount]._Count);
                    // Item rewards hide the level label.
                    rewardUnitCtrl._labelLevel.gameObject.SetActive(false);

                    BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(rewardData[nDistributeCount]._Kind);
                    if (null != itemInfo)
                    {
                        rewardUnitCtrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;
                        rewardUnitCtrl._labelUsePopulation.gameObject.SetActive(false);
                    }
                }

                nDistributeCount += 1;
            }
            else
            {
                // A slot with no matching reward key is hidden. Once a key is missing, the same
                // index is checked for every remaining slot, so all of them are hidden.
                rewardUnitCtrl._goRewardUnit.SetActive(false);
            }
        }
	}

	private void ShowDestroyPercent( )
	{
        int destroyRateFrom = 0;
        // Without a UIInfo the shown percentage is 0.
        int destroyRateTo = _uiInfo != null ? _uiInfo.DestroyRate : 0;

        NDebug.Log(string.Format("destroyRateFrom = {0}, destroyRateTo = {1}", destroyRateFrom, destroyRateTo));

        _labelDestroy.text = string.Format("{0:N0}", destroyRateTo);
        _labelDestroy.gameObject.SetActive(true);
        _labelDestroyPercent.gameObject.SetActive(true);

        ShowGetScore();
    }

    /// <summary>
    /// Reveals the score block and moves on to the rice section.
    /// </summary>
    private void ShowGetScore()
    {
        _transGetScore.gameObject.SetActive(true);

        ShowGetRice();
    }

	private void ShowGetRice( )
	{
        // The rice block follows IsShowGetRice. The event gold line is shown only for a positive
        // RiceBuff, so 1500 shows "+1,500".
        _transGetRice.gameObject.SetActive(_uiInfo.IsShowGetRice);
        m_Trans_EventGold.gameObject.SetActive(_uiInfo.RiceBuff > 0);

        if (_uiInfo.RiceBuff > 0)
        {
            m_Label_GoldNum.text = string.Format("+{0}", _uiInfo.RiceBuff.ToString("n0"));
        }
        
        ShowUsedResources();

        // With the rice block hidden, ShowCloseButton is also called here, after ShowUsedResources
        // has already reached it through the chain.
        if (!_uiInfo.IsShowGetRice)
        {
            ShowCloseButton();
        }		
    }

    /// <summary>
    /// Reveals used resources, then used units, then the buttons, one straight after another in the
    /// same call.
    /// </summary>
    private void ShowUsedResources()
    {
		_transUsedResources.gameObject.SetActive(true);

        ShowUsedResourcesDelay();
    }

    private void ShowUsedResourcesDelay()
    {
        _transUsedResources.gameObject.SetActive(true);
        ShowUsedUnitAndSupportUnit();
    }

    private void ShowUsedUnitAndSupportUnit()
    {
		_transUsedUnit.gameObject.SetActive(true);
        ShowCloseButton();
    }

    private void ShowCloseButton()
    {
        // Schedules the delayed resource count for a quest that did not fully succeed. Outside the
        // simulator this is judged by BreakPercent below 100, inside it by IsComplete.
        if (GlobalFunc.IsSimulatorIntegration() == false)
        {
            if (_uiInfo.IsQuest == true && NrTSingleton<BattleRoom>.Instance.BreakPercent() < 100)
            {
                isQuestfailResourceOutput = true;
                _StartTime = Time.realtimeSinceStartup;
            }
        }
        else
        {
            if (SimBattleStage.battleRoom != null)
            {
                int teamID = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);
                // Progress is scaled to a percentage with Math.Round, which rounds halves to even
                // by default, so 0.125 gives 12.
                int breakPercent = (int)Math.Round(SimBattleStage.battleRoom.GetBreakProgress(teamID)*100);
                NDebug.LogWarning("RESULTDESTRUCT {0}", breakPercent);
                if (_uiInfo.IsQuest == true && _uiInfo.IsComplete == false)
                {
                    isQuestfailResourceOutput = true;
                    _StartTime = Time.realtimeSinceStartup;
                }
            }
        }

        {//리퀘스트 실패 했고 리퀘스트 성공하지 못했다면 리트라이 버튼이 보인다.
            // Replay appears only for a failed quest while IsRetry allows it, and it carries the
            // cached retry caption.
            if (_uiInfo.IsQuest == true && _uiInfo.IsComplete == false && IsRetry() == true)
            {
                _buttonReplay.gameObject.SetActive(true);
                _labelReplay.text = _strRetry;
            }
            else
            {
                _buttonReplay.gameObject.SetActive(false);
            }
        }

        _buttonClose.gameObject.SetActive(true);
        _labelClose.text = _strGoTerritory;
    }

    #endregion

    #region Button Functions
    public void OnClickClose()
    {
        Close();
        // Leaves the result screen and moves the stage with 1 for a quest battle and 0 otherwise.
        int questMode = _uiInfo.IsQuest ? 1 : 0;      
        GlobalFunc.MoveStage(questMode);
    }

    public void OnClickUsedUnit()
    {
        // Does nothing while the used-unit tab's toggle already reports selected.
        if (_toggle_UsedUnit.value == true)
        {
            return;
        }

        // Shows the used-unit panel and hides the booty panel. OnClickBooty does the reverse.
        _TransRoot_UsedUnit.gameObject.SetActive(true);
        _TransRoot_Booty.gameObject.SetActive(false);
    }

    public void OnClickBooty()
    {
        if (_toggle_Booty.value == true)
        {
            return;
        }
        _TransRoot_UsedUnit.gameObject.SetActive(false);
        _TransRoot_Booty.gameObject.SetActive(true);
    }

    public void OnClickRetry()
    {
        // Uses the same condition as the visibility of the replay button, so a click counts only
        // where a retry was offered.
        if (_uiInfo.IsQuest == true && _uiInfo.IsComplete == false && IsRetry() == true)
        {
            // QuestKind is split into package, group and quest parts before the quest is started
            // again.
            byte questPackageKind = QuestManager.ParseQuestPackageKind(_uiInfo.QuestKind);
            byte questGroupKind = QuestManager.ParseQuestGroupKind(_uiInfo.QuestKind);
            short questKind = QuestManager.ParseQuestKind(_uiInfo.QuestKind);

            NrTSingleton<QuestManager>.Instance.StratQuest(questPackageKind, questGroupKind, questKind);
        }

        // The open effect is removed whether or not the quest restarted.
        GameObject.Destroy(m_OpenEffect);
    }
    #endregion

    /// <summary>
    /// Loads the victory or lose effect prefab picked by _isWin and places it at the victory
    /// sprite's world position under the instant object root.
    /// </summary>
    private void OpenEffectRender()
    {
        string prefabPath = "Prefabs/Effects/";

        if (_isWin == true)
        {
            prefabPath += "eff_ui_victory";
        }
        else
        {
            prefabPath += "eff_ui_lose";
        }

        Vector3 pos = _spriteBattleResultVictory.transform.position;
        GameObject rootGo = InstantObjectManager.GetRoot();
        
        GameObject go = TsLoaderManager.Instance.Load_Object(prefabPath, TsLoadRequest.LoadType.None);

        m_OpenEffect = GameObject.Instantiate(go) as GameObject;
        m_OpenEffect.transform.parent = rootGo.transform;
        m_OpenEffect.transform.position = pos;

        m_OpenEffect.SetActive(true);

    }

    /// <summary>
    /// Turns the button's BoxCollider on or off to allow or block clicks, and sets the matching
    /// normal or disabled visual state.
    /// </summary>
    private void SetButtonDisable(UIButtonEx Button, bool bActive)
    {
        BoxCollider coll = Button.GetComponent<BoxCollider>();
        coll.enabled = bActive;

        if(bActive == true)
        {
            Button.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            Button.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    /// <summary>
    /// Retry is allowed only while the quest named by contents constant 50000 is not yet complete.
    /// If that row is missing, retry is not allowed.
    /// </summary>
    private bool IsRetry()
    {
        bool isRetry = false;

        NrContentsConstant constant = NrTSingleton<TableContentsConstant>.Instance.Get(50000);
        if (null != constant)
        {
            if (!NrTSingleton<QuestManager>.Instance.IsQuestComplete(constant.quest_num))
            {
                isRetry = true;
            }
        }

        return isRetry;
    }

    // 꼭 결과창이 나오고 나서 General EXP가 값이 변경 되어야 하므로 여러 함수를 거치며 정보를 셋팅한다.
    private void AddProgressExpList(tProgressExpInfo tInfo)
    {
        m_ProgressExpInfoList.Add(tInfo);
    }

    /// <summary>
    /// Update animates the bars only after this is called with true, and it calls this itself with
    /// false once every bar is done.
    /// </summary>
    public void SetGeneralExpUpdate(bool bUpdate)
    {
        m_bGeneralExpUpdate = bUpdate;
    }

    /// <summary>
    /// One pending bar and the fill value it animates toward. The bar reference is shared with the
    /// slot, so list copies still move the real bar.
    /// </summary>
    public struct tProgressExpInfo
    {
        public UIProgressBar    ProgressBar;
        public float            fMaxExp;
    }
}
