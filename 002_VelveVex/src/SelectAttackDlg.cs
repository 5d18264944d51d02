/*
 * Drives the stage-select dialog with three activities (story quest, conquest and attack) and
 * shows the rewards of the story quest in progress. BindUIControls wires the widgets and builds
 * MAX_CONTENT reward slots. Open then runs InitData to pick the current quest and publish it as
 * QuestManager.SelectedQuest, ShowData to fill labels and slots from that quest,
 * update_conquest_state, and Check_UnLockContents. Update refreshes the conquest countdown and
 * cash cost at most once per second. When a locked activity becomes available, an unlock effect, a
 * camera shake and a server flag request run, and m_bOnEffectStart blocks most button handlers
 * until that sequence ends.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using PROTOCOL.GAME;
using System.Runtime.Serialization.Formatters.Binary;
using Teldetec.Framework.Stage;
using ValtaNix;
using BaseTable;
using PROTOCOL;
using Quest;
using System.Linq;

/// <summary>
/// Dialog state is rebuilt on every Open, except the cached quest list and the selected position,
/// which persist between opens.
/// </summary>
public class SelectAttackDlg : UIForm
{
	//  ---------------------------------------------------------------------
	//  의미 : UI 바인딩 상수.
	//  ---------------------------------------------------------------------
	private const string			UI_CONTENT_NAME							= "QuestRewardUnit";

    //  ---------------------------------------------------------------------
    //  의미 : UI  바인딩 변수.
    //  ---------------------------------------------------------------------
    private UIButtonEx              _buttonStory                            = null;
    private UIButtonEx              _buttonAttack                           = null;
    private UILabel                 _labelAmountAttack                      = null;
    private UILabel                 _labelPopulationNum                     = null;
    private UILabel                 _labelInformation                       = null;
    private UIButton                _buttonClose                            = null;
    private UIButtonEx              _buttonMap                              = null;
    
    /// <summary>
    /// Cached quest codes in 'package.group.quest.attribute' form. InitData fills the list only
    /// while it is empty, so later opens reuse it.
    /// </summary>
    private List< string >          _QuestGroupLine                         = new List<string>();
    private string                  _strGroupKey                            = string.Empty;
    /// <summary>
    /// Position in _QuestGroupLine of the quest shown. It keeps its earlier value when InitData
    /// finds no new candidate, and ShowData displays it plus one as the chapter number.
    /// </summary>
    private int                     _inGoingQuestIndex                      = 0;
    /// <summary>
    /// Quest resolved from the selection. ShowData and OnClickStory read it, and UpdateCoolTime
    /// does nothing past its throttle while it is null.
    /// </summary>
    private Quest.Quest             _quest                                  = null;

    // 스테이지 번호, 스테이지 이름
    private UILabel                 _labelChapterNum						= null;
    private UILabel					_labelChapterTitle						= null;
	
	//  보상 아이콘.
	private UILabel					_labelRiceNumber						= null;
    private UILabel                 _labelCashNumber                        = null;
    private GameObject              _goRewardUnitControl                    = null;
    /// <summary>
    /// Number of reward slots built in BindUIControls, and the highest key used in
    /// _rewardUnitInfoList.
    /// </summary>
    private int                     MAX_CONTENT                             = 3;

    //  ---------------------------------------------------------------------
    //  의미 : UI 보상 유닛 정보 구조체.
    //  ---------------------------------------------------------------------
    public class RewardUnitInfo
	{
		//  보상 유닛 객체.
		public GameObject							_go;
		//  보상 유닛 수량.
		public UILabel								_labelRewardUnitCnt;
		//  보상 유닛 이미지.
		public UISprite 							_spriteRewardUnitFace;
		//  보상 유닛 수준.
		public UILabel								_labelRewardUnitLevel;
		//  보상 유닛 점령치.
		public UILabel								_labelRewardUnitPopulation;
	}
	
	//  보상 유닛 정보 리스트.
    private SortedDictionary< int, RewardUnitInfo >		_rewardUnitInfoList			= new SortedDictionary< int, RewardUnitInfo >();
	//  문자열 빌더.
    private StringBuilder									_stringBuilder				= new StringBuilder();
	
    //  ---------------------------------------------------------------------
    //  의미 : UI 갱신 타이머.
    //  ---------------------------------------------------------------------
    DateTime lastUpdated;

	//  --------------------------------------------------
	// 의미 : 정복
	// --------------------------------------------------
	private GameObject conquestInfo_ing = null;
	/// <summary>
	/// Shown only while the conquest worker reports that it cannot start; see
	/// update_conquest_state.
	/// </summary>
	private UILabel _label_conquestText = null;
	private UILabel _label_conquestIngNum = null;

	/// <summary>
	/// Panel shown while no conquest is in progress. It holds the countdown, the cash cost and the
	/// cash-start button.
	/// </summary>
	private GameObject conquestInfo_wait = null;
	private UILabel _label_nextTime = null;
	private UILabel _label_CashAmount = null;
	private UIButtonEx btn_conquest = null;
	private UIButtonEx btn_conquestWait = null;
	/// <summary>
	/// Collider of the conquest button, enabled and disabled together with btn_conquest.enabled.
	/// </summary>
	private BoxCollider boxcol_conquest = null;

	/// <summary>
	/// Effect instance from the latest unlock sequence. ShakeCameraEffect shakes it along with the
	/// dialog root.
	/// </summary>
	private GameObject			m_EffectObj					= null;
	/// <summary>
	/// Set from Set_Unlock_Effect until Coroutine_SendUnLock clears it. While it is true, the click
	/// handlers that check it and Close return at once.
	/// </summary>
	private bool				m_bOnEffectStart			= false;	

	/// <summary>
	/// Lock overlays for the conquest (middle) and attack (right) columns. Their Sprite_BG buttons
	/// run the open-limit check when clicked.
	/// </summary>
	private Transform	Trans_Middle_Lock = null;
	private UIButtonEx	Btn_Middle_Lock   = null;
	private Transform	Trans_Right_Lock  = null;
	private UIButtonEx	Btn_Right_Lock    = null;

	private UIButtonEx	m_Btn_LeftHelp    = null;
	private UIButtonEx	m_Btn_MiddleHelp  = null;
	private UIButtonEx	m_Btn_RightHelp   = null;

	/// <summary>
	/// ShowData shows only one of these two groups: the rune group when a rune row is found, the
	/// cash group otherwise.
	/// </summary>
	private Transform transCash = null;
	private Transform transRune = null;
	
	private UILabel label_rune_name = null;
	private UISprite sprite_rune = null;
	private UISprite sprite_atb = null;
	private UILabel label_rune_roma_grade = null;
	

    //  ---------------------------------------------------------------------
    //  의미 : UI 바인딩.
    //  설명 : NGUI 위젯과 스크립트에서 선언한 변수를 연결.
    //  ---------------------------------------------------------------------
    public override void BindUIControls()
    {
        //  -------------------------------------------
        //  의미 : 스테이지 전장 스토리 버튼 설정
        //  -------------------------------------------

        Transform _trans							= null;
        // Binds the left column: story and map buttons, chapter labels and the reward panel.
        // Controls under the optional Rice, Cash and Rune nodes are bound only when the node
        // exists.
        _trans									    = NkUtil.GetChildNoRecursive( UIObject.transform, "LEFT" );
        Transform trans_Practice                    = NkUtil.GetChildNoRecursive(_trans, "Button_Practice");

        // bindcontrol
        UIForm.BindControl(trans_Practice, ref _buttonStory, "Button_Practice");
        UIForm.BindControl(trans_Practice, ref _buttonMap, "Button_Map");

        Transform transQuestSelected                = NkUtil.GetChildNoRecursive(trans_Practice, "Quest_Selected");

        UIForm.BindControl(transQuestSelected, ref _labelChapterNum, "Label_ChapterNum");
        UIForm.BindControl(transQuestSelected, ref _labelChapterTitle, "Label_ChapterTitle");

        Transform transReward						= NkUtil.GetChildNoRecursive( transQuestSelected, "Reward" );
		// The reward panel is forced active here; ShowData later toggles only its sub-groups.
		transReward.gameObject.SetActive( true );
		
		//  쌀.
		Transform transRice							= NkUtil.GetChildNoRecursive( transReward, "Rice" );
		if( null != transRice ){
			UIForm.BindControl(transRice, ref _labelRiceNumber, "Label_RiceNumber" );
		}

		//  원더리움.
		transCash = NkUtil.GetChildNoRecursive( transReward, "Cash" );
		if( null != transCash ){
			UIForm.BindControl(transCash, ref _labelCashNumber, "Label_CashNumber" );
		}

		//  룬.
		transRune = NkUtil.GetChildNoRecursive( transReward, "Rune" );
		if( null != transRune ){
			UIForm.BindControl(transRune, ref label_rune_name, "Label_RuneName" );
			UIForm.BindControl(transRune, ref sprite_rune, "Sprite_Rune" );
			UIForm.BindControl(transRune, ref sprite_atb, "Sprite_ATB" );
			UIForm.BindControl(transRune, ref label_rune_roma_grade, "Label_Text" );
		}

		
		Transform transRewardUnit = NkUtil.GetChildNoRecursive(transReward, UI_CONTENT_NAME);
		// The whole slot panel, which ShowData shows or hides as one unit.
		_goRewardUnitControl = transRewardUnit.gameObject;
		
		UIGrid _gridRewardUnit = null;
		UIForm.BindControl(transRewardUnit, ref _gridRewardUnit, "QuestRewardUnitGrid");
		
		// Removes any slots placed in the grid prefab so that only the clones made below remain.
		// Destroy removes objects only at the end of the frame, so childCount stays stable during
		// the loop, and SetActive(false) hides each child at once.
		for( int inIndex = 0; inIndex < _gridRewardUnit.transform.childCount; ++inIndex )
		{
			Transform transChild = _gridRewardUnit.transform.GetChild( inIndex );
			if( null == transChild )
				continue;
			
			transChild.gameObject.SetActive( false );			
			GameObject.Destroy( transChild.gameObject );
		}
		
		string _strResPath											= string.Format( "Interface/{0}", UI_CONTENT_NAME );
		
		// Loads the slot prefab once; the loop below clones it MAX_CONTENT times.
		UnityEngine.Object _obj										= Load_Non_Instantiate( _strResPath, "UI Root (2D)" );
		
		// Slots are keyed from 1. With a grid cellWidth of 120, slot 1 sits at x 0, slot 2 at 120
		// and slot 3 at 240. They are named QuestRewardUnit01 to QuestRewardUnit03.
		for (int i = 1; i <= MAX_CONTENT; i++)
		{
			GameObject unit = GameObject.Instantiate( _obj ) as GameObject;
			if( null == unit )
				continue;

			unit.transform.parent									= _gridRewardUnit.transform;
			unit.transform.localScale								= _gridRewardUnit.transform.localScale;
			Vector3 pos												= Vector3.zero;
			pos.x													= _gridRewardUnit.cellWidth * (i-1);
			unit.transform.localPosition							= pos;
			unit.name												= string.Format( "{0}{1:D2}", UI_CONTENT_NAME, i );

			RewardUnitInfo item										= new RewardUnitInfo();
			item._go												= unit;
			
			UIForm.BindControl(unit.transform, ref item._labelRewardUnitCnt, "Label_count");
			UIForm.BindControl(unit.transform, ref item._spriteRewardUnitFace, "Sprite_Face");
			UIForm.BindControl(unit.transform, ref item._labelRewardUnitLevel, "Label_Level");
			UIForm.BindControl(unit.transform, ref item._labelRewardUnitPopulation, "Label_usepopulation");
			
			// The level label is hidden in every slot, and ShowData never sets it.
			item._labelRewardUnitLevel.gameObject.SetActive( false );
			
			// Replaces any entry left from an earlier bind, so each key points at the newest
			// clone.
			if( _rewardUnitInfoList.ContainsKey( i ) )
				_rewardUnitInfoList.Remove( i );

			_rewardUnitInfoList.Add( i, item );
		}
		
		//  ---------------------------------------
        //  의미 : CENTER
        //  ---------------------------------------
        Transform transCneter                    = NkUtil.GetChildNoRecursive(UIObject.transform, "MIDDLE");

		// 레벨 제한
		Trans_Middle_Lock = NkUtil.GetChildNoRecursive( transCneter, "Panel_Lock" );
		UIForm.BindControl(Trans_Middle_Lock, ref Btn_Middle_Lock, "Sprite_BG");


        // 전장 정복
        // Button_Conquest   Button_Conquest2

        UIForm.BindControl(transCneter, ref btn_conquest, "Button_Conquest");
        UIForm.BindEvent(btn_conquest, OnClickConquestStart);
        // The collider is kept so that update_conquest_state and UpdateCoolTime can toggle it
        // together with the button.
        boxcol_conquest = btn_conquest.transform.GetComponent<BoxCollider>();

		// The conquest button hosts both states: ConquestInfo for a running conquest, and
		// ConquestInfo2 for waiting, with its own cash-start button bound to OnClickCashStart.
		conquestInfo_ing = NkUtil.GetChildNoRecursive(btn_conquest.transform, "ConquestInfo").gameObject;
		UIForm.BindControl(conquestInfo_ing.transform, ref _label_conquestText, "Label_ConquestText");
		UIForm.BindControl(conquestInfo_ing.transform, ref _label_conquestIngNum, "Label_ConquestIngNum");


		conquestInfo_wait = NkUtil.GetChildNoRecursive(btn_conquest.transform, "ConquestInfo2").gameObject;
		UIForm.BindControl(conquestInfo_wait.transform, ref btn_conquestWait, "Button_Conquest2");
		UIForm.BindEvent(btn_conquestWait, OnClickCashStart);

		Transform transNextAvailableTime = NkUtil.GetChildNoRecursive(conquestInfo_wait.transform, "NextAvailableTime");
		UIForm.BindControl(transNextAvailableTime, ref _label_nextTime, "Label_NextTime");
		UIForm.BindControl(transNextAvailableTime, ref _label_CashAmount, "Label_Amount");

        //  ---------------------------------------
        //  의미 : RIGHT
        //  ---------------------------------------
        Transform trans										= NkUtil.GetChildNoRecursive( UIObject.transform, "RIGHT" );
        if( null != trans )
        {
            // Binds the attack button with its rice-cost label, the population and information
            // labels, and the right lock overlay.
            UIForm.BindControl(trans, ref _buttonAttack, "Button_RealAttack");
            UIForm.BindControl(_buttonAttack.transform, ref _labelAmountAttack, "Label_Amount");
            UIForm.BindControl(trans, ref _labelPopulationNum, "Label_PopulationNum");
            UIForm.BindControl(trans, ref _labelInformation, "Label_Information");

			// 레벨 제한
			Trans_Right_Lock = NkUtil.GetChildNoRecursive( trans, "Panel_Lock" );
			UIForm.BindControl(Trans_Right_Lock, ref Btn_Right_Lock, "Sprite_BG");
        }

        //  -------------------------------------------
        //  의미 : 창닫기 버튼 설정
        //  설명 : Button_Close
        //  -------------------------------------------

        Transform transWin										= NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
        if( null != transWin )
		{
            UIForm.BindControl(transWin, ref _buttonClose, "CloseButton");
        }
    }

    //  ---------------------------------------------------------------------
    //  의미 : UI 이벤트 바인딩.
    //  ---------------------------------------------------------------------
    public override void BindUIEvents()
    {
		// The lock-overlay handlers bound below do not check m_bOnEffectStart, so they still
		// respond during the unlock effect.
		UIForm.BindEvent( _buttonMap, OnClickMap );
        UIForm.BindEvent(_buttonStory, OnClickStory);
        UIForm.BindEvent(_buttonAttack, OnClickAttack);
        UIForm.BindEvent(_buttonClose, Close);

		// 레벨 제한
		UIForm.BindEvent( Btn_Middle_Lock, OnClickLock_Conquest );
		UIForm.BindEvent( Btn_Right_Lock, OnClickLock_Attack );

		// 미션 화살표 제거
		UIForm.BindEvent(_buttonMap, OnHideSiegeMissionArrow);
		// OnHideSiegeMissionArrow is bound to the same controls as well, so a press on any of them
		// can clear the siege mission arrows.
		UIForm.BindEvent(_buttonStory, OnHideSiegeMissionArrow);
		UIForm.BindEvent(_buttonAttack, OnHideSiegeMissionArrow);
		UIForm.BindEvent(_buttonClose, OnHideSiegeMissionArrow);
		UIForm.BindEvent(Btn_Middle_Lock, OnHideSiegeMissionArrow);
		UIForm.BindEvent(Btn_Right_Lock, OnHideSiegeMissionArrow);
		UIForm.BindEvent(btn_conquest, OnHideSiegeMissionArrow);
		UIForm.BindEvent(btn_conquestWait, OnHideSiegeMissionArrow);
    }

    //  ---------------------------------------------------------------------
    //  의미 : UI 오픈 초기화.
    //  설명 : 외부 이용자가 본 UI를 열기 전 초기화를 수행.
    //  ---------------------------------------------------------------------
    public override void OpenInitialize()
    {
        base.OpenInitialize();
    }

    //  ---------------------------------------------------------------------
    //  의미 : UI 오픈.
    //  ---------------------------------------------------------------------
    public override void Open()
    {
        base.Open();

        // Order matters: InitData sets _quest and _inGoingQuestIndex, which ShowData reads.
        InitData();
        ShowData();

		update_conquest_state();

		// MinValue lets the next UpdateCoolTime pass its one-second throttle at once.
		lastUpdated = DateTime.MinValue;

		// Runs last. It clears m_bOnEffectStart and may start the unlock sequence.
		Check_UnLockContents();
    }

	/// <summary>
	/// Sets both conquest panels from the worker state. Open calls it once; after that,
	/// UpdateCoolTime handles only the not-in-progress case.
	/// </summary>
	public void update_conquest_state()
	{
		// 진행중이 아니라면 시작 가능 파트를 표시해준다.
		conquestInfo_ing.SetActive(NrTSingleton<ConquestWorker>.Instance.isConquestInProess());
		// The button and its collider are enabled only while a conquest is in progress. Otherwise
		// the wait panel with the cash-start button takes over.
		btn_conquest.enabled = NrTSingleton<ConquestWorker>.Instance.isConquestInProess();
		boxcol_conquest.enabled = NrTSingleton<ConquestWorker>.Instance.isConquestInProess();
		
		conquestInfo_wait.SetActive(!NrTSingleton<ConquestWorker>.Instance.isConquestInProess());
		// The conquest text label shows when the worker reports that it cannot start.
		_label_conquestText.gameObject.SetActive(!NrTSingleton<ConquestWorker>.Instance.CanStart());

		// Shows the completed count against a fixed total of 7.
		_label_conquestIngNum.text = string.Format("{0}/{1}", NrTSingleton<ConquestWorker>.Instance.GetCompleteCount(), 7);
	}

    //  ---------------------------------------------------------------------
    //  의미 : UI 갱신.
    //  ---------------------------------------------------------------------
    public override void Update()
    {
        UpdateCoolTime();
    }

    private void UpdateCoolTime()
    {
        
        // Throttles to one pass per second by comparing millisecond counts. For example, a last
        // run at 10,000 ms skips every frame until now reaches 11,000.
        long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        long last = lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;
        if (now < last + 1000) return;
        lastUpdated = DateTime.Now;


		if (_quest == null)
			return;

		// While a conquest runs, the panels set by update_conquest_state stay as they are.
		if (NrTSingleton<ConquestWorker>.Instance.isConquestInProess())
		{
			return;
		}

		// Once starting is allowed, it swaps from the wait panel to the start panel. The wait
		// labels are left untouched.
		if( NrTSingleton<ConquestWorker>.Instance.CanStart() )
		{
			conquestInfo_ing.SetActive(true);
			btn_conquest.enabled = true;
			boxcol_conquest.enabled = true;

			conquestInfo_wait.SetActive(false);
		}
		else
		{
			long lRemainTime = 0;
			// Otherwise it refreshes the countdown and the cash cost, both taken from the same
			// lRemainTime.
			NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref lRemainTime);
			_label_nextTime.text = PublicMethod.ConvertTimeDigitString(lRemainTime);
			_label_CashAmount.text = string.Format("{0:N0}", GlobalFunc.GetCostZemFromBuild(lRemainTime));
		}
    }
    //  ---------------------------------------------------------------------
    //  의미 : 데이터 초기화.
    //  ---------------------------------------------------------------------
    private void InitData()
    {


        // 중복 로드 방지
        if (_QuestGroupLine.Count <= 0)
        {
            // Builds the quest list only when the cache is empty. In the BATTLE scene only RTS
            // campaign packages count, elsewhere only siege packages. Group 0 and non-positive
            // quest kinds are skipped.
            for (int inIndex = 0; inIndex < NrTSingleton<QuestManager>.Instance.GetPackageCount(); ++inIndex)
            {
                byte inQuestPackageKind = NrTSingleton<QuestManager>.Instance.GetPackageKindByIndex(inIndex);

                if (Scene.CurScene == Scene.Type.BATTLE)
                {
                    if (false == NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(inQuestPackageKind))
                        continue;
                }
                else
                {
                    if (false == NrTSingleton<QuestManager>.Instance.IsSIEGE(inQuestPackageKind))
                        continue;
                }
                                

                QuestPackage questPackage = NrTSingleton<QuestManager>.Instance.GetPackage(inQuestPackageKind);

                if (null == questPackage)
                    continue;

                for ( int inGoupIndex = 0; inGoupIndex < questPackage.GetQuestGroupCount(); ++inGoupIndex )
                {
                    byte inQuestGroupKind = questPackage.GetQuestGroupKindByIndex(inGoupIndex);

                    {
                        // 0번 그룹은 제외
                        if (inQuestGroupKind <= 0) continue;
                    }

                    QuestGroup questGroup = NrTSingleton<QuestManager>.Instance.GetGroup(inQuestPackageKind, inQuestGroupKind);

                    if (null == questGroup)
                        continue;

                    for (int inQuestIndex = 0; inQuestIndex < questGroup.GetQuestCount(); ++inQuestIndex)
                    {
                        Int16 inQuestKind = questGroup.GetQuestKindByIndex(inQuestIndex);

                        if (0 < inQuestKind)
                        {
                            byte attribute = 0;
                            if (inQuestIndex == 0) attribute = 1;
                            if (inQuestIndex == questGroup.GetQuestCount() - 1) attribute = 2;

                            _QuestGroupLine.Add(string.Format("{0:000}.{1:00}.{2:000}.{3}", inQuestPackageKind, inQuestGroupKind, inQuestKind, attribute));
                        }

                    }
                }
            }
        }

        int index = 0;
        int QuestCount = 0;
        bool IsLastComplete = true;
        int position = -1;

        // Walks the cached codes, skipping any that fail to parse or don't resolve to a titled
        // quest, and tracks completion of the ones kept.
        foreach (string strCode in _QuestGroupLine)
        {
            ++position;

            if (string.IsNullOrEmpty(strCode))
                continue;

            byte inPackageKind  = QuestManager.ParseQuestPackageKind(strCode);
            byte inGroupKind    = QuestManager.ParseQuestGroupKind(strCode);
            Int16 inQuestKind   = QuestManager.ParseQuestKind(strCode);
            
            if (0 >= inPackageKind || 0 >= inGroupKind || 0 >= inQuestKind)
                continue;

            QuestPackage questPackage = NrTSingleton<QuestManager>.Instance.GetPackage(inPackageKind);

            if (null == questPackage)
                   continue;

            QuestGroup questGroup = questPackage.GetGroup(inGroupKind);

            if (null == questGroup)
                continue;

            Quest.Quest quest = questGroup.GetQuest(inQuestKind);
            
            if (null == quest)
                continue;

            if (string.IsNullOrEmpty(quest.GetTitle()))
                continue;

            // _inGoingQuestIndex becomes the position of an unfinished quest that comes first or
            // whose preceding kept entry was complete, and each later such quest overwrites it.
            // With nothing skipped, states complete, complete, open, open end at 2, and complete,
            // open, complete, open end at 3. If every kept quest is complete, the index keeps its
            // earlier value.
            if (false == NrTSingleton<QuestManager>.Instance.IsComplete(inPackageKind, inGroupKind, inQuestKind))
            {
                if ( IsLastComplete )
                {
                    _inGoingQuestIndex = position;
                }

                IsLastComplete = false;
            }
            else
            {
                IsLastComplete = true;
                ++QuestCount;
            }

            // index counts only entries that passed every filter above, so it can differ from the
            // position in _QuestGroupLine, which is what the selection stores.
            ++index;
        }

        // Codes use dots, not commas, so splitting this key yields the code and the position.
        _strGroupKey = string.Format("{0},{1}", _QuestGroupLine[_inGoingQuestIndex], _inGoingQuestIndex);

        string[] strKeyValue = _strGroupKey.Split(',');

        if (2 != strKeyValue.Length)
            return;

        byte nPackageKind   = QuestManager.ParseQuestPackageKind(strKeyValue[0]);
        byte nGroupKind     = QuestManager.ParseQuestGroupKind(strKeyValue[0]);
        short nQuestKind    = QuestManager.ParseQuestKind(strKeyValue[0]);

        // Publishes the chosen code as QuestManager.SelectedQuest. Close and OnClickConquestMap
        // later move it to PrevSelectedQuest.
        _quest = NrTSingleton<QuestManager>.Instance.GetQuest(nPackageKind, nGroupKind, nQuestKind);
        NrTSingleton<QuestManager>.Instance.SelectedQuest = strKeyValue[0];
    }

    //  ---------------------------------------------------------------------
    //  의미 : 데이터 출력.
    //  ---------------------------------------------------------------------
    private void ShowData()
    {
		//  ------------------------------------
		//  의미 : 현재 모집 병력수 출력.
		//  ------------------------------------
		Int32 nCurPopulation							= NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.eSOLIDER_POPULATION);
        // Shows current against maximum population capacity, for example '1,200[-]/5,000[-]',
        // where [-] is NGUI's colour-reset tag.
        Int64 nMaxPopulation							= NrTSingleton<CTerritory>.Instance.GetMaxSoldier(  GameDef.eSOLIDER_TYPE.eSOLIDER_POPULATION );

        _labelPopulationNum.text							= String.Format("{0:N0}[-]/{1:N0}[-]",  nCurPopulation, nMaxPopulation);

		//  ------------------------------------
		//  의미 : 설명 스트링 지정.
		//  ------------------------------------
		_labelInformation.text							= NTextManager.Instance.GetText( "Interface", "1157", string.Empty );


        // 쌀 갱신
        NrSearchCostInfo info = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());


        // The attack rice cost comes from the search-cost row for the palace level. With no row,
        // the label keeps its previous text.
        if (info != null)
        {
            _labelAmountAttack.text = string.Format("{0:N0}", info.REQUIRERICE);
        }
        
        string _strTitle = string.Empty;
		string _strTemp = NTextManager.Instance.GetText( "Interface", "1671", string.Empty );
        // The chapter number is the list position plus one, so position 0 reads as chapter 1.
        // Positions count skipped entries too.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _strTitle, _strTemp, "param", _inGoingQuestIndex + 1);
		_labelChapterNum.text = _strTitle;

        _labelChapterTitle.text = _quest.GetTitle();

        // Net rice is the reward minus the taken rice, clamped at zero. Reward 500 with take 800
        // gives 0; reward 800 with take 300 gives 500.
        int nRewardRice = _quest.RewardRice - _quest.TakeRice;
        nRewardRice = (nRewardRice >= 0) ? nRewardRice : 0;

        int nCash = 0;
        int nRuneID = 0;
        int nRuneLevel = 0;

        // Cash is summed over every cash reward, but only for an unfinished quest; a completed
        // quest shows 0.
        if (!_quest.IsComplete())
        {
            Quest.QuestReward[] rewards = _quest.FindReward(Quest.QuestReward.QUESTREWARD.CASH);
            foreach (Quest.QuestReward reward in rewards)
            {
                nCash += int.Parse(reward.Param1);
            }
        }

        {
            // Rune rewards are read whether or not the quest is complete. With several, the last
            // one wins.
            Quest.QuestReward[] rewards = _quest.FindReward(Quest.QuestReward.QUESTREWARD.RUNE);
            foreach (Quest.QuestReward reward in rewards)
            {
                nRuneID = int.Parse(reward.Param1);
                nRuneLevel = int.Parse(reward.Param2);
            }
        }
        


		//  쌀.
        _stringBuilder.Length = 0;
        _stringBuilder.AppendFormat("{0:N0}[-]", nRewardRice);
        _labelRiceNumber.text = _stringBuilder.ToString();

        //  원더리움
        _stringBuilder.Length = 0;
        _stringBuilder.AppendFormat("{0:N0}[-]", nCash);
        _labelCashNumber.text = _stringBuilder.ToString();

        //  룬
        NrItemBasicInfo rune = NrTSingleton<TableItemBasicInfo>.Instance.Get(nRuneID, nRuneLevel);
        
        // A rune row found for the id and level replaces the cash group; otherwise the cash group
        // is shown.
        bool bShowRune = (rune != null);
        transCash.gameObject.SetActive(bShowRune == false);
        transRune.gameObject.SetActive(bShowRune);


        if (bShowRune)
        {
            sprite_rune.spriteName = rune.icon_sprite;
            sprite_atb.spriteName = NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(nRuneID, nRuneLevel);
            label_rune_name.text = NTextManager.Instance.GetText(rune.text_type_name, rune.text_key_name);

            NrRuneDetailInfo detail = NrTSingleton<TableRuneDetailInfo>.Instance.Get(nRuneID, nRuneLevel);
            // The grade text comes from the compose-table entry for the grade in the rune's detail
            // row.
            NrRuneComposeInfo compose = NrTSingleton<TableRuneCompose>.Instance.Get(detail.grade);
            label_rune_roma_grade.text = NTextManager.Instance.GetText("item", compose.grade_text_key);
            
        }



        // Slots fill with units first and then items, in one shared 1-based sequence. The whole
        // slot panel is hidden when the quest is complete or has neither kind of reward.
        Quest.QuestReward[] units = _quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
        Quest.QuestReward[] items = _quest.FindReward(Quest.QuestReward.QUESTREWARD.ITEM);
		
		if( 0 < units.Length || 0 < items.Length ){
			if( !_quest.IsComplete() )
			{
				int index = 1;

				//  -------------------------------
				//  의미 : 유닛 정보 처리.
				//  -------------------------------
				foreach (Quest.QuestReward arg in units)
				{
					// Slots are keyed 1 to MAX_CONTENT; index starts at 1 and stops once it passes
					// MAX_CONTENT, so at most MAX_CONTENT rewards are shown.
					if (index > MAX_CONTENT)
						break;

					// The icon sprite name is built from the unit code in Param1, and Param2 is
					// shown as the count.
					string resIconName											= string.Format( "Pot_{0}_attackMain", arg.Param1 );
					string resUnitCnt											= arg.Param2;
					
					if( _rewardUnitInfoList.ContainsKey( index ) )
					{
						_rewardUnitInfoList[ index ]._spriteRewardUnitFace.spriteName		= resIconName;
						_rewardUnitInfoList[ index ]._labelRewardUnitCnt.text				= resUnitCnt;

						//  병종별 인구수.
						Int32 nUnitKind													= NrTSingleton< TableUnitInfo >.Instance.FindKindByCode( arg.Param1, NrUnitInfoType.eFIXED );
						NrUnitInfo _info												= NrTSingleton< TableUnitInfo >.Instance.Get( nUnitKind, NrUnitInfoType.eFIXED );
						if( null != _info )
						{
							_rewardUnitInfoList[ index ]._labelRewardUnitPopulation.text		= String.Format("{0:N0}", _info.Space);
							// The population space is hidden for attack-type units and shown for
							// every other type.
							_rewardUnitInfoList[ index ]._labelRewardUnitPopulation.gameObject.SetActive( !(_info.Type == (int)GameDef.eSOLIDER_TYPE.eSOLIDER_ATTACK ) );
						}
						
						//  보상 유닛 정보 객체 활성화.
						_rewardUnitInfoList[ index ]._go.SetActive( true );
					}

					++index;
				}

				//  -------------------------------
				//  의미 : 아이템 정보 처리.
				//  -------------------------------
				foreach (Quest.QuestReward arg in items)
				{
					if (index > MAX_CONTENT)
						break;

					//  의미 : 병종별 아이템 요구정보 출력.
					int nItemCode						= NrTSingleton< TableItem >.Instance.FindKindByCode( arg.Param1 );
					NrItemInfo _itemInfo				= NrTSingleton< TableItem >.Instance.Get( nItemCode );
					// An unknown item is skipped without using a slot, so the next item takes the
					// same index.
					if( null == _itemInfo )
						continue;

					string strIconName					= _itemInfo.ITEM_IMAGE.ToLower();
					string resUnitCnt					= arg.Param2;
					
					if( _rewardUnitInfoList.ContainsKey( index ) )
					{
						_rewardUnitInfoList[ index ]._spriteRewardUnitFace.spriteName = strIconName;
						_rewardUnitInfoList[ index ]._labelRewardUnitCnt.text = resUnitCnt;
						_rewardUnitInfoList[ index ]._labelRewardUnitPopulation.gameObject.SetActive( false );
						_rewardUnitInfoList[ index ]._go.SetActive( true );
					}

					++index;
				}


				// Hides the slots from the first unused index through MAX_CONTENT. For example,
				// one unit and one item leave index at 3, so only slot 3 is hidden.
				for( int ab = index; ab <= MAX_CONTENT; ++ab )
				{
					if( _rewardUnitInfoList.ContainsKey( ab ) )
						_rewardUnitInfoList[ ab ]._go.SetActive( false );
				}

				_goRewardUnitControl.gameObject.SetActive( true );
			}
			else
			{
				_goRewardUnitControl.gameObject.SetActive( false );
			}
		}else{
			_goRewardUnitControl.gameObject.SetActive( false );
		}

    }

	void OnClickConquestMap()
	{
		// After the effect guard and the availability check, moves the selected quest into
		// PrevSelectedQuest, clears the selection and opens the conquest dialog.
		if (m_bOnEffectStart) return;

		if ( !NrTSingleton<ConquestWorker>.Instance.checkAvailableConquest() ) return;

		NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;

        UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)").Open();
	}

	void OnClickConquestStart()
	{
		if (m_bOnEffectStart) return;

		// Hands the start to the conquest worker; this handler is bound to btn_conquest in
		// BindUIControls.
		NrTSingleton< ConquestWorker >.Instance.onclick_conquest_start();
	}
	
	void OnClickCashStart()
	{
		if (m_bOnEffectStart) return;

		// Hands the press of the wait panel's button to the worker's cash-start handler.
		NrTSingleton< ConquestWorker >.Instance.onclick_conquest_cash_start();
	}

	void OnClickMap()
	{
		if (m_bOnEffectStart) return;

		//  전장 정복에서는 다른 것을 실행해야 한다.
		if ( Scene.CurScene != Scene.Type.SIEGE ) return;

		// Only the SIEGE scene opens the story map; in any other scene the press does nothing.
		NrTSingleton<QuestManager>.Instance.onclick_story_map(QuestManager.eQuestType.QT_SIEGE);
	}

    //  ---------------------------------------------------------------------
    //  의미 : 스토리 버튼을 누를경우.
    //  설명 : 스토리 진행위치로 카메라를 포커싱.
    //  ---------------------------------------------------------------------
    private void OnClickStory()
    {
		if (m_bOnEffectStart){
			NDebug.Log( "---- SelectAttackDlg.OnClickStory() : m_bOnEffectStart is true." );
			return;
		}

		// Plays the button sound, then starts the quest InitData chose, using its package, group
		// and kind.
		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_TRAINING_BUTTON", AudioManager.ePlayType.OVERLAP );
        NrTSingleton<QuestManager>.Instance.StratQuest(_quest.PackageKind, _quest.GroupKind, _quest.Kind);
    }

	void OnClickLock_Conquest()
	{
		// Called without the false argument that the checks in Check_ConQuest and Check_Attack
		// pass.
		NrTSingleton<QuestManager>.Instance.Check_Limit_Open( 40000 );
	}

	void OnClickLock_Attack()
	{
		NrTSingleton<QuestManager>.Instance.Check_Limit_Open( 30000 );
	}

    //  ---------------------------------------------------------------------
    //  의미 : 공격 버튼을 누를경우.
    //  ---------------------------------------------------------------------
    private void OnClickAttack()
    {
		if (m_bOnEffectStart) return;

		// Hands deployment to the territory singleton. The rice cost shown on this button is set
		// in ShowData.
		NrTSingleton<CTerritory>.Instance.onclick_deployme();
	}


    //  ---------------------------------------------------------------------
    //  의미 : 창 닫기.
    //  ---------------------------------------------------------------------
    public override void Close()
    {

		// Close is refused during the unlock effect, so the dialog stays open until
		// Coroutine_SendUnLock clears the flag.
		if (m_bOnEffectStart) return;

		
		// Outside the tutorial, the selection is saved to PrevSelectedQuest and cleared before the
		// base close.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
		{
			NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
			NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		}

        base.Close();

		
    }


	// 컨텐츠 언락 기능들..
	//
	// LeftTop이 다른 컨텐츠에 의해서 가려지지 않도록..
	// LeftTop(Story, Conquest, Attack)


	public void Check_UnLockContents()
	{
		// Clears the effect flag first so each Open starts unblocked, then checks the conquest and
		// attack columns.
		m_bOnEffectStart = false;

		Check_ConQuest();
		Check_Attack();
	}

	public void Check_ConQuest()
	{
		// The overlay is shown first. It stays if the open-limit check fails, is hidden at once if
		// the action flag is already set, and otherwise is removed by the unlock sequence.
		Trans_Middle_Lock.gameObject.SetActive( true );
		if (NrTSingleton<QuestManager>.Instance.Check_Limit_Open(40000, false) == false) return;

		int nActionFlag = (int)PROTOCOL.ActionFlag.CONQUEST_MODE;
		bool UnLock = NrTSingleton<CUser>.Instance.GetActionFlag(nActionFlag);
		if (UnLock == true){
			// Active
			Trans_Middle_Lock.gameObject.SetActive( false );
			return;
		}
		//  Start Effect.
		Set_Unlock_Effect(Trans_Middle_Lock, nActionFlag, 3.0f);
	}
	public void Check_Attack()
	{
		Trans_Right_Lock.gameObject.SetActive( true );
		if (NrTSingleton<QuestManager>.Instance.Check_Limit_Open(30000, false) == false) return;

		int nActionFlag = (int)PROTOCOL.ActionFlag.WARZONE_COCCUPATION;
		bool UnLock = NrTSingleton<CUser>.Instance.GetActionFlag(nActionFlag);
		if (UnLock == true){
			// Active
			Trans_Right_Lock.gameObject.SetActive( false );
			return;
		}
		// The attack effect spawns 0.097 world units right of its overlay, while the conquest
		// effect uses the overlay's own position.
		Vector3 vec = new Vector3(Trans_Right_Lock.position.x + .097f, Trans_Right_Lock.position.y, 0);
		Set_Unlock_Effect(Trans_Right_Lock, nActionFlag, 3.0f, vec);
	}

	/// <summary>
	/// Passes Vector3.zero, which the full overload treats as no position override.
	/// </summary>
	private void Set_Unlock_Effect(Transform Trans_Root, int a_nActionFlag, float a_fTime)
		{ Set_Unlock_Effect(Trans_Root, a_nActionFlag, a_fTime, Vector3.zero); }

	/// <summary>
	/// Marks the effect as running, spawns the unlock effect under the instant-object root, plays
	/// the unlock sound, and starts the shake and send coroutines together. a_fTime is passed only
	/// to InstantObjectManager.Make.
	/// </summary>
	private void Set_Unlock_Effect(Transform Trans_Root, int a_nActionFlag, float a_fTime, Vector3 a_vPos)
	{
		m_bOnEffectStart = true;

		//  Effect Start.
		string strRes = "Prefabs/Effects/eff_ui_selectattack_unlock";
		Vector3 vPos = Trans_Root.position;
		// Vector3.zero means no override, so the root's own position is used.
		if (a_vPos != Vector3.zero) vPos = a_vPos;

		GameObject root = InstantObjectManager.GetRoot();
		m_EffectObj = InstantObjectManager.Make(strRes, vPos, a_fTime, root);
		m_EffectObj.transform.parent = root.transform;

		//  Sound.
		AudioManager.Instance.PlayUI( UIObject, "ETC/UI_SFX_MENU_MODE_UNLOCK", AudioManager.ePlayType.OVERLAP );

		//  Camera Shake.
		StartCoroutine(Coroutine_CameraShake());
		StartCoroutine(Coroutine_SendUnLock(a_nActionFlag, 2.0f, Trans_Root));
	}

	/// <summary>
	/// Timeline from the effect start: the overlay is hidden at 2.0 seconds, the flag is cleared at
	/// 3.2 seconds, and then the request to set the action flag is sent.
	/// </summary>
	IEnumerator Coroutine_SendUnLock(int a_nActionFlag, float a_fTime, Transform Trans_Active)
	{
		//  Wait.
		yield return new WaitForSeconds( a_fTime );
		Trans_Active.gameObject.SetActive( false );

		//  UnLock.
		yield return new WaitForSeconds(1.2f);
		m_bOnEffectStart = false;

		//  Send Server.
		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ REQ = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		REQ.actionFlag = a_nActionFlag;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, REQ );
	}

	/// <summary>
	/// Shakes weakly (0.02) for 2.3 seconds, then at 1.8 seconds adds a strong 0.3 shake for 0.5
	/// seconds, which overlaps the end of the first.
	/// </summary>
	IEnumerator Coroutine_CameraShake()
	{
		ShakeCameraEffect(0.020f, 2.3f);
		yield return new WaitForSeconds(1.8f);
		ShakeCameraEffect(0.3f, 0.5f);
	}
	private void ShakeCameraEffect(float radious, float time)
	{
		// Shakes the dialog root and the current effect object by the same amount on all three
		// axes.
		iTween.ShakePosition(UIObject, new Vector3(radious, radious, radious), time);
		iTween.ShakePosition(m_EffectObj, new Vector3(radious, radious, radious), time);
	}

	private void OnClickHelp_Lefet()
	{
		// Opens the shared help dialog on the siege training topic; the middle and right handlers
		// do the same for conquest and plunder.
		ContentsHelpDlg ContentsHelp = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)");
		if (ContentsHelp != null) ContentsHelp.SetInfo (ContentsHelpDlg.eContentsKind.CK_SIEGE_TRAINING);
		
	}
	private void OnClickHelp_Middle()
	{
		ContentsHelpDlg ContentsHelp = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)");
		if (ContentsHelp != null) ContentsHelp.SetInfo (ContentsHelpDlg.eContentsKind.CK_SIEGE_CONQUEST);
	}
	private void OnClickHelp_Right()
	{
		ContentsHelpDlg ContentsHelp = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)");
		if (ContentsHelp != null) ContentsHelp.SetInfo (ContentsHelpDlg.eContentsKind.CK_SIEGE_PLUNDER);
	}

	private void OnHideSiegeMissionArrow()
	{
		// Hides the arrows of both the siege mission and the random siege mission.
		NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
		NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
	}
}
