/*
 * Shows the PvP battle result screen: destroy rate, score, rice gained, rice spent, and the units
 * and items used. SetControl binds every widget by child name under UIObject and builds one
 * reusable row per eligible unit kind and item kind from the tables. SetAndActionUI stores a
 * UIInfo in team slots 0 and 1, and ShowUI then fills the labels through UpdateUI. ShowUI also
 * starts a tween chain whose onFinished callbacks reveal the panels one after another and end by
 * showing the close button. All the fill and show methods read _uiInfo[selectteam], so a callback
 * that runs later uses whatever team selectteam holds at that moment.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

//----------------------------------------------------------------------------------
// BaseTable::NrUnitInfo.Type(1,4),  +  BaseTable::NrItemInfo
//
// 1. BaseTable::NrUnitInfo.Type 별로 분리 나누기
// 2. BaseTable::NrUnitInfo.sortnum or BaseTable::NrItemInfo.Sort 로 정렬하기
//
//----------------------------------------------------------------------------------

public class PvpBattleResultDlg : UIForm
{
    //----------------------------------------------------------------------------------
    public class UIInfo
    {
        /// <summary>
        /// Destroy percentage. Above 50 it picks the win sound and allows bonus rice. SetUIGetScore
        /// turns it into a title tier at 100, 70 and 50.
        /// </summary>
        public int DestroyRate;
        /// <summary>
        /// The sign of the score picks the blue label (zero or more, shown with "+") or the red
        /// one. ShowUI forces the lose title when it is negative.
        /// </summary>
        public int GetScore;
        /// <summary>
        /// Compared with TotalRice to pick the rice title, and reduced by the rice cost of used
        /// units to decide profit, same or loss.
        /// </summary>
        public int GetRice;
        public int TotalRice;
        public int GetTree;
        public int TotalTree;
        /// <summary>
        /// SetUIUsedUnit sorts this list in place. SetUIUsedResource reads its Count without a null
        /// check, so it must be assigned before ShowUI.
        /// </summary>
        public List<UsedUnitData> UsedUnitData;
        public List<UsedItemData> UsedItemData;
        /// <summary>
        /// When false, ShowDestroyRate hides the destroy panel and goes straight to the score step,
        /// so no count-up animation plays.
        /// </summary>
        public bool IsShowDestroyRate;
        /// <summary>
        /// Gates the score labels, the rice icon and the black background. The score panel itself
        /// still slides in.
        /// </summary>
        public bool IsShowScore;
        /// <summary>
        /// When false, the rice panel stays inactive and ShowGetRice shows the close button at
        /// once.
        /// </summary>
        public bool IsShowGetRice;
        public bool IsShowGetTree;
        public bool IsShowUsedResource;
        public bool IsShowUsedUnit;
        /// <summary>
        /// Quest battles never get bonus rice, whatever the destroy rate.
        /// </summary>
        public bool IsQuest = false;
        /// <summary>
        /// When true, ShowUI opens QuestCompleteDlg before running the usual destroy-rate sequence.
        /// </summary>
        public bool IsShowQuestCompleteUI = false;
        /// <summary>
        /// IsComplete, RewardUnitData and Cash are passed unchanged to QuestCompleteDlg.SetUI.
        /// </summary>
        public bool IsComplete = false;
        public Dictionary<int, RewardData> RewardUnitData;
        /// <summary>
        /// When null, SetUISupportUI hides the support title and every support row.
        /// </summary>
        public List<SupportUnitData> SupportUnitData;
        public int Cash;
		public int Star;

        public byte IsWinner = 0;

        /// <summary>
        /// Read by ShowUI only when the score is not negative and WinnerTeam is not 100. 1 gives
        /// Minimum, 2 Victory, 3 Perfect, and any other value Minimum.
        /// </summary>
        public byte WinnerStep = 0;
    }
    
    //----------------------------------------------------------------------------------
    public class UsedUnitCtrl
    {
        /// <summary>
        /// Widgets of one instantiated row in the used grid, bound by child name. Unit rows and
        /// item rows share this type and the same prefab.
        /// </summary>
        public GameObject _goUsedUnit;
        public UILabel _labelCount;
        public UILabel _labelLevel;
                public UISprite _spriteFace;
    }
    
    //----------------------------------------------------------------------------------
    public class SupportUnitCtrl
    {
        /// <summary>
        /// Widgets of one support-unit row, read by SetUISupportUI the same way as used-unit rows.
        /// </summary>
        public GameObject _goSupportUnit;
        public UILabel _labelCount;
        public UILabel _labelLevel;
                public UISprite _spriteFace;
    }
    
    //----------------------------------------------------------------------------------
    private const string CONTENT_NAME_USED_UNIT = "BattleResultUsedUnitList";

    /// <summary>
    /// Start delay of the destroy-rate title's scale pop only.
    /// </summary>
    private const float DELAY = 0.3f;
    /// <summary>
    /// Duration of the destroy-rate title's scale and alpha tweens.
    /// </summary>
    private const float DURATION3 = 0.3f;
    /// <summary>
    /// Duration of every panel slide, the hold step and the unit fades.
    /// </summary>
    private const float DURATION2 = 0.2f;
    
    // 파괴율
    private Transform _transDestroyRate;
    
    // 점수(별)
    private Transform _transGetScore;

    // 획득한 쌀
    private Transform _transGetRice;

    // 사용한 자원
    private Transform _transUsedResources;

    // 소모 유닛
    private Transform _transUsedUnit;

    // 지원 유닛
    private Transform _transSupportUnit;

    private UILabel _labelDestroy;
    // %
    private UILabel _labelDestroyPercent;
    
    // 공격 완료!
    private UILabel _labelDestroyRateTitle;
    
    // 경기 패배
    private UILabel _labelGetScoreTitleLose;
    
    private UILabel _labelGetScoreTitleMinimum;
    
    // 최고 승리
    private UILabel _labelGetScoreTitlePerfect;
    
    // 경기 승리
    private UILabel _labelGetScoreTitleVictory;
    
    private UILabel _labelScoreBlue;
    
    private UILabel _labelScoreRed;

    private UILabel _labelScoreText;

    // 쌀 Icon
    private UISprite _spriteRiceIcon;
    
    private UISprite _spriteBlackBg;
    
    
    private Transform _transBonus;
    
    private UILabel _labelRiceBonus;
    

    // 남김없이 획득!
    private UILabel _labelGetRiceTitleGetAll;
    
    // 충분한 식사
    private UILabel _labelGetRiceTitleGetEnough;
    
    // 배고파도 먹을건 있다
    private UILabel _labelGetRiceTitleGetHalf;
    
    // 배 조금 나왔다
    private UILabel _labelGetRiceTitleGetSmall;
    
    // 배 쫄쫄
    private UILabel _labelGetRiceTitleLack;
    
    private UILabel _labelRice;
    
    // 순이익 획득
    private UILabel _labelUsedResourceTitleGetProfit;
    
    // 변동 없음
    private UILabel _labelUsedResourceTitleGetSame;
    
    // 손실
    private UILabel _labelUsedResourceTitleLoss;

    // 소모한 쌀
    private UILabel _labelUsedRice;



    private UIScrollView _scrollViewUsedUnit;
    
    private UIGrid _gridUsedUnit;

    /// <summary>
    /// Rebuilt on every SetControl. Its order matches the x order of the rows: units first, then
    /// items.
    /// </summary>
    private List<UsedUnitCtrl> _usedUnitCtrlList = new List<UsedUnitCtrl>();


    private UIScrollView _scrollViewSupportUnit;
    
    private UIGrid _gridSupportUnit;
    
    // 지원 유닛
    private UILabel _labelSupportUnitTitle;

    private List<SupportUnitCtrl> _supportCtrlList = new List<SupportUnitCtrl>();



    // 닫기
    private UIButton _buttonClose;



    //----------------------------------------------------------------------------------
    private int selectteam = 0;
    // UIInfo 
    private UIInfo[] _uiInfo = new UIInfo[5];



    /// <summary>
    /// 승리한 팀!
    /// </summary>
    private byte winnerteam = 0;
    /// <summary>
    /// The value 100 makes ShowUI show the lose title no matter what WinnerStep holds.
    /// </summary>
    public byte WinnerTeam
    {
        get { return winnerteam; }
        set { winnerteam = value;  }
    }

    //----------------------------------------------------------------------------------
    public override void BindUIControls()
    {
    }
    
    //----------------------------------------------------------------------------------
    public override void BindUIEvents()
    {
    }

    //----------------------------------------------------------------------------------
    public override void Init()
    {
    }
        
    //----------------------------------------------------------------------------------
    public override void SetControl()
    {
        // SetControlTransform must run first: each later binder returns early when its panel
        // transform is null and leaves its fields unbound.
        SetControlTransform();
        SetControlDestroyRate();
        SetControlGetScore();
        SetControlGetRice();
        SetControlUsedResources();
        SetControlUsedUnit();
        SetControlSupportUnit();
        SetControlCloseButton();
    }
    
    //----------------------------------------------------------------------------------
    private void SetControlTransform()
    {
        _transDestroyRate = NkUtil.GetChildNoRecursive(UIObject.transform, "1DestroyRate");
        _transGetScore = NkUtil.GetChildNoRecursive(UIObject.transform, "2GetScore");
        _transGetRice = NkUtil.GetChildNoRecursive(UIObject.transform, "3GetRice");
        _transUsedResources = NkUtil.GetChildNoRecursive(UIObject.transform, "4UsedResources");
        _transUsedUnit = NkUtil.GetChildNoRecursive(UIObject.transform, "5UsedUnit");
        _transSupportUnit = NkUtil.GetChildNoRecursive(UIObject.transform, "6SupportUnit");
    }
    
    //----------------------------------------------------------------------------------
    private void SetControlDestroyRate()
    {
        if (null == _transDestroyRate)
            return;

        // BindControl fills the ref field from the named child of the given transform.
        BindControl(_transDestroyRate, ref _labelDestroy, "Label_Destroy");
        BindControl(_transDestroyRate, ref _labelDestroyPercent, "Label_Destroy_Percent");
        BindControl(_transDestroyRate, ref _labelDestroyRateTitle, "Label_DestroyRateTitle");
    }
    
    //----------------------------------------------------------------------------------
    private void SetControlGetScore()
    {
        if (null == _transGetScore)
            return;

        BindControl(_transGetScore, ref _labelGetScoreTitleLose, "Label_GetScoreTitle_Lose");
        BindControl(_transGetScore, ref _labelGetScoreTitleMinimum, "Label_GetScoreTitle_Minimum");
        BindControl(_transGetScore, ref _labelGetScoreTitlePerfect, "Label_GetScoreTitle_Perfect");
        BindControl(_transGetScore, ref _labelGetScoreTitleVictory, "Label_GetScoreTitle_Victory");
        BindControl(_transGetScore, ref _labelScoreBlue, "Label_Score_Blue");
        BindControl(_transGetScore, ref _labelScoreRed, "Label_Score_Red");
        BindControl(_transGetScore, ref _labelScoreText, "Label_ScoreText");
        BindControl(_transGetScore, ref _spriteRiceIcon, "UsedRiceIcon");
        BindControl(_transGetScore, ref _spriteBlackBg, "Sprite_BlackBg");
    }
    
    //----------------------------------------------------------------------------------
    private void SetControlGetRice()
    {
        if (null == _transGetRice)
            return;
        
        // The bonus label sits under a Bonus child so that SetUIGetBonus and ShowGetRice can
        // toggle the whole group through _transBonus.
        _transBonus = NkUtil.GetChildNoRecursive(_transGetRice, "Bonus");
        
        BindControl(_transBonus, ref _labelRiceBonus, "Label_RiceBonus");
        BindControl(_transGetRice, ref _labelGetRiceTitleGetAll, "Label_GetRiceTitle_GetAll");
        BindControl(_transGetRice, ref _labelGetRiceTitleGetEnough, "Label_GetRiceTitle_GetEnough");
        BindControl(_transGetRice, ref _labelGetRiceTitleGetHalf, "Label_GetRiceTitle_GetHalf");
        BindControl(_transGetRice, ref _labelGetRiceTitleGetSmall, "Label_GetRiceTitle_GetSmall");
        BindControl(_transGetRice, ref _labelGetRiceTitleLack, "Label_GetRiceTitle_Lack");
        BindControl(_transGetRice, ref _labelRice, "Label_Rice");
    }

    //----------------------------------------------------------------------------------
    private void SetControlUsedResources()
    {
        if (null == _transUsedResources)
            return;
        
        BindControl(_transUsedResources, ref _labelUsedResourceTitleGetProfit, "Label_UsedReourcesTitle_GetProfit");
        BindControl(_transUsedResources, ref _labelUsedResourceTitleGetSame, "Label_UsedReourcesTitle_GetSame");
        BindControl(_transUsedResources, ref _labelUsedResourceTitleLoss, "Label_UsedReourcesTitle_Loss");
        BindControl(_transUsedResources, ref _labelUsedRice, "Label_UsedRice");
    }

    //----------------------------------------------------------------------------------
    private void SetControlUsedUnit()
    {
        if (null == _transUsedUnit)
            return;
        
        BindControl(_transUsedUnit, ref _scrollViewUsedUnit, "DragPanel");
        BindControl(_transUsedUnit, ref _gridUsedUnit, "UsedUnitGrid");

        // Deleting before building keeps repeated SetControl calls from stacking duplicate rows in
        // the grid.
        DeleteControlUsedUnitList();
        SetControlUsedUnitList();
    }

    //----------------------------------------------------------------------------------
    private void DeleteControlUsedUnitList()
    {
        _usedUnitCtrlList.Clear();
        // Object.Destroy is deferred to the end of the frame, so childCount does not drop during
        // the loop and index i reaches every child. SetActive(false) hides each one immediately.
        for (int i = 0; i < _gridUsedUnit.transform.childCount; ++i)
        {
            Transform child = _gridUsedUnit.transform.GetChild(i);
            if (null == child)
                continue;
            child.gameObject.SetActive(false);
            // _usedUnitCtrlList was cleared above, so only the list built afterwards refers to
            // live objects.
            Object.Destroy(child.gameObject);
        }
    }
    
    //----------------------------------------------------------------------------------
    private void SetControlUsedUnitList()
    {
		{
			// The row prefab is loaded once and cloned for every unit and item row.
			string keyPathName = string.Format("Interface/{0}", CONTENT_NAME_USED_UNIT);
			
			// 인터페이스 가져오기
			UnityEngine.Object go = Load_Non_Instantiate(keyPathName);
			// If the prefab fails to load, no rows are built and SetUIUsedUnit has nothing to
			// fill.
			if (null == go)
				return;

            //
            // 유닛
            //
            int index = 1;
            foreach (int unitKind in NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.LIVE))
            {
                NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrUnitInfoType.LIVE);
                if (null == unitInfo)
                    continue;
                // Only unit types 1, 2 and 4 with a positive sortnum get a row. The number of rows
                // depends on the tables, not on the battle.
                if (unitInfo.Type != 1 && unitInfo.Type != 4 && unitInfo.Type != 2)
                    continue;
                int sortnum = unitInfo.sortnum;
                if (0 >= sortnum)
                    continue;
    
                GameObject goUsedUnit = Instantiate(go) as GameObject;
                if (null == goUsedUnit)
                    continue;
                
                // Parent first, then copy the grid's scale and set x by hand. The rows are placed
                // directly rather than by the grid's own layout.
                goUsedUnit.transform.parent = _gridUsedUnit.transform;
                goUsedUnit.transform.localScale = _gridUsedUnit.transform.localScale;
                Vector3 pos = Vector3.zero;
                pos.x = _gridUsedUnit.cellWidth * (index - 1);
                goUsedUnit.transform.localPosition = pos;
                
                goUsedUnit.name = string.Format("{0}_{1:D2}", CONTENT_NAME_USED_UNIT, index);
                
                UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
                usedUnitCtrl._goUsedUnit = goUsedUnit;
                BindControl(goUsedUnit.transform, ref usedUnitCtrl._labelCount, "Label_count");
                BindControl(goUsedUnit.transform, ref usedUnitCtrl._labelLevel, "Label_Level");
                                BindControl(goUsedUnit.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face");

                _usedUnitCtrlList.Add(usedUnitCtrl);
                ++index;
            }

            //
            // 아이템
            //
            foreach(int itemkind in NrTSingleton<TableItem>.Instance.GetItemKinds())
            {
	            NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(itemkind);
	            if (null == itemInfo)
	                continue;

				GameObject goUsedUnit = Instantiate(go) as GameObject;
				if (null == goUsedUnit)
                    continue;
				// Item rows are kept only when SORT is positive, mirroring the sortnum filter for
				// units.
				int sortnum= itemInfo.SORT;
				if (0 >= sortnum)
					continue;
                
				goUsedUnit.transform.parent = _gridUsedUnit.transform;
				goUsedUnit.transform.localScale = _gridUsedUnit.transform.localScale;
				Vector3 pos = Vector3.zero;
				pos.x = _gridUsedUnit.cellWidth * (index - 1);
				goUsedUnit.transform.localPosition = pos;
                
				goUsedUnit.name = string.Format("{0}_{1:D2}", CONTENT_NAME_USED_UNIT, index);
                
				UsedUnitCtrl usedUnitCtrl = new UsedUnitCtrl();
				usedUnitCtrl._goUsedUnit = goUsedUnit;
				BindControl(goUsedUnit.transform, ref usedUnitCtrl._labelCount, "Label_count");
				BindControl(goUsedUnit.transform, ref usedUnitCtrl._labelLevel, "Label_Level");
				BindControl(goUsedUnit.transform, ref usedUnitCtrl._spriteFace, "Sprite_Face");
                
				_usedUnitCtrlList.Add(usedUnitCtrl);
				++index;
            }
        }
    }

    //----------------------------------------------------------------------------------
    private void SetControlSupportUnit()
    {
        if (null == _transSupportUnit)
            return;
        
        BindControl(_transSupportUnit, ref _scrollViewSupportUnit, "DragPanel");
        BindControl(_transSupportUnit, ref _gridSupportUnit, "SupportUnitGrid");
        BindControl(_transSupportUnit, ref _labelSupportUnitTitle, "Label_SupportUnitTitle");
        
        // Only clears old children. Unlike the used-unit grid, nothing is instantiated here.
        DeleteControlSupportUnitList();
    }
    
    //----------------------------------------------------------------------------------
    private void DeleteControlSupportUnitList()
    {
        // Same deferred-destroy loop as DeleteControlUsedUnitList, so every child is visited.
        for (int i = 0; i < _gridSupportUnit.transform.childCount; ++i)
        {
            Transform child = _gridSupportUnit.transform.GetChild(i);
            if (null == child)
                continue;
            child.gameObject.SetActive(false);
            Object.Destroy(child.gameObject);
        }
    }

    //----------------------------------------------------------------------------------
    private void SetControlCloseButton()
    {
        if (null == UIObject)
            return;
        
        BindControl(UIObject.transform, ref _buttonClose, "CloseButton");
    }

	public override void Update()
	{

	}
    //----------------------------------------------------------------------------------
    public override void Open()
    {
        base.Open();
        
        // ResetAndInitValue uses the bound transforms and labels without null checks, so
        // SetControl must have bound them before Open.
        ResetAndInitValue();

        // Any open quest dialogue is closed so it does not overlap the result screen.
        UIFormManager.Instance.CloseUIForm<QuestTalkDlg>();
    }
    
    //----------------------------------------------------------------------------------
    public override void Close()
    {
        base.Close();
    }
    
    //----------------------------------------------------------------------------------
    public override void Hide()
    {
        base.Hide();
    }
    
    //----------------------------------------------------------------------------------
    public override void Show()
    {
        base.Show();
        
        HideQuestTalk();
    }
    
    //----------------------------------------------------------------------------------
    public bool IsShow()
    {
        if (null == UIObject)
            return false;
        
        // activeInHierarchy is false if UIObject or any parent is inactive, not only when UIObject
        // itself is off.
        return UIObject.activeInHierarchy;
    }

    //----------------------------------------------------------------------------------
    private void HideQuestTalk()
    {
        // Constructing the action and calling Init is all this method does. The effect lies in
        // PvPAction_QuestTalkHide.Init.
        PvPAction_QuestTalkHide act = new PvPAction_QuestTalkHide();
        act.Init();
    }
    
    //----------------------------------------------------------------------------------
    private void ResetAndInitValue()
    {
        // Every panel and the close button start hidden so the show chain can reveal them in
        // order.
        _transDestroyRate.gameObject.SetActive(false);
        _transGetScore.gameObject.SetActive(false);
        _transGetRice.gameObject.SetActive(false);
        _transUsedResources.gameObject.SetActive(false);
        _transUsedUnit.gameObject.SetActive(false);
        _transSupportUnit.gameObject.SetActive(false);
        _buttonClose.gameObject.SetActive(false);
        
        _labelDestroyRateTitle.gameObject.SetActive(false);
        _labelDestroy.gameObject.SetActive(false);
        _labelDestroyPercent.gameObject.SetActive(false);
		
		selectteam = 0;
    }

    //----------------------------------------------------------------------------------
    public void SetAndActionUI(UIInfo uiInfo = null)
    {
        // The main UI is closed while the result is showing, if it is currently open.
        MainDlg main = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9");
        if(null != main && main.IsShow())
        {
            main.Close();
        }

        // Both calls store the same object, so slots 0 and 1 refer to one UIInfo, and each call
        // plays the result sound.
        SetUI(uiInfo, true);
        SetUI(uiInfo, false);
        // ShowUI(1) runs right after ShowUI(0) and rebuilds the same tweens, so the surviving
        // chain runs with selectteam equal to 1.
        ShowUI(0);
        ShowUI(1);
    }

    //----------------------------------------------------------------------------------
    #region SetUI
    //----------------------------------------------------------------------------------
    public void SetUI(UIInfo uiInfo, bool IsMyTeam)
    {
        // A null info leaves the slot unchanged and plays no sound.
        if (null == uiInfo)
            return;

        int iTeamIndex = 0;
		if (IsMyTeam)
		{
			iTeamIndex = 0;
		}
		else
		{
			iTeamIndex = 1;
		}
		
		selectteam = iTeamIndex;
        _uiInfo[selectteam] = uiInfo;
		
        // Strictly greater than 50: a destroy rate of 51 plays the win sound, and 50 plays the
        // lose sound.
        AudioManager.Instance.PlayUI( MainCameraController.FollowTarget
                                    , ( 50 < _uiInfo[ selectteam].DestroyRate) ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE"
                                    , AudioManager.ePlayType.FORCE );
    }

    //----------------------------------------------------------------------------------
    private void UpdateUI()
    {
        // Every SetUI step reads _uiInfo[selectteam], so ShowUI sets selectteam and checks the
        // slot for null before calling this.
        SetUIDestroyRate();
        SetUIGetScore();
        SetUIGetRice();
        SetUIGetBonus();
        SetUIUsedResource();
        SetUIUsedUnit();
        SetUISupportUI();
        SetUIQuestComplete();
    }
    
    //----------------------------------------------------------------------------------
    private void SetUIDestroyRate()
    {
        // No null check here, unlike the later steps. It relies on ShowUI having rejected a null
        // slot.
        _labelDestroy.text = _uiInfo[selectteam].DestroyRate + "%";
    }
    
    //----------------------------------------------------------------------------------
    private void SetUIGetScore()
    {
        if (null == _uiInfo[selectteam])
            return;
        
        bool IsPerfect = false;
        bool IsVictory = false;
        bool IsMinimum = false;
        bool IsLoss = false;

		// Tiers are checked top down. 100 gives Perfect, 85 gives Victory and 55 gives Minimum. At
		// 30, a positive score still gives Minimum; otherwise it is Loss. ShowUI then replaces
		// these flags.
		if (_uiInfo[ selectteam].DestroyRate >= 100)
		{
			IsPerfect = true;
		}
		else if (_uiInfo[ selectteam].DestroyRate >= 70)
		{
			IsVictory = true;
		}
		else if (_uiInfo[ selectteam].DestroyRate >= 50)
		{
			IsMinimum = true;
		}
		else if(_uiInfo[selectteam].GetScore>0)
		{
			IsMinimum = true;
		}
		else if (WinnerTeam == 100)
		{			
			IsLoss = true;
		}
		else
		{
			IsLoss = true;
		}

        _labelGetScoreTitlePerfect.gameObject.SetActive(IsPerfect);
        _labelGetScoreTitleVictory.gameObject.SetActive(IsVictory);
        _labelGetScoreTitleMinimum.gameObject.SetActive(IsMinimum);
        _labelGetScoreTitleLose.gameObject.SetActive(IsLoss);
        
        // These first toggles are overwritten below once IsShowScore is taken into account.
        _labelScoreBlue.gameObject.SetActive(0 <= _uiInfo[ selectteam].GetScore);
        _labelScoreRed.gameObject.SetActive(0 > _uiInfo[ selectteam].GetScore);
        
        // The red label gets no prefix because N0 formatting of a negative number already carries
        // the minus sign, e.g. -1200 becomes "-1,200" in an en-style culture.
        _labelScoreBlue.text = "+" + _uiInfo[ selectteam].GetScore.ToString("N0");
        _labelScoreRed.text = _uiInfo[ selectteam].GetScore.ToString("N0");
        string apend = (0 <= _uiInfo[ selectteam].GetScore) ? "획득" : "손실";
        _labelScoreText.text = apend + "!";
        _labelScoreText.gameObject.SetActive(true);
        
        // 점수
        _labelScoreBlue.gameObject.SetActive((_uiInfo[selectteam].IsShowScore && !(0> _uiInfo[selectteam].GetScore)));
        _labelScoreRed.gameObject.SetActive((_uiInfo[selectteam].IsShowScore && 0 > _uiInfo[selectteam].GetScore));
        _labelScoreText.gameObject.SetActive(_uiInfo[ selectteam].IsShowScore);
        _spriteRiceIcon.gameObject.SetActive(_uiInfo[ selectteam].IsShowScore);
        _spriteBlackBg.gameObject.SetActive(_uiInfo[ selectteam].IsShowScore);


    }

    //----------------------------------------------------------------------------------
    private void SetUIGetRice()
    {
        if (null == _uiInfo[selectteam])
            return;
        
        bool IsGetAll = false;
        bool IsGetEnough = false;
        bool IsGetHalf = false;
        bool IsGetSmall = false;
        bool IsLack = false;
        
        // A TotalRice of zero or less skips the division and falls to Lack.
        if (0 < _uiInfo[selectteam].TotalRice)
        {
            float percent = (float)_uiInfo[selectteam].GetRice / (float)_uiInfo[selectteam].TotalRice;
            // All bounds are strict. For example, 450 / 1000 = 0.45 gives GetHalf, while exactly
            // 0.9 gives GetEnough, not GetAll.
            if (0.9f < percent)
            {
                IsGetAll = true;
            }
            else if (0.6f < percent)
            {
                IsGetEnough = true;
            }
            else if (0.4f < percent)
            {
                IsGetHalf = true;
            }
            else if (0.2f < percent)
            {
                IsGetSmall = true;
            }
            else
            {
                IsLack = true;
            }
        }
        else
        {
            IsLack = true;
        }

        _labelGetRiceTitleGetAll.gameObject.SetActive(IsGetAll);
        _labelGetRiceTitleGetEnough.gameObject.SetActive(IsGetEnough);
        _labelGetRiceTitleGetHalf.gameObject.SetActive(IsGetHalf);
        _labelGetRiceTitleGetSmall.gameObject.SetActive(IsGetSmall);
        _labelGetRiceTitleLack.gameObject.SetActive(IsLack);

        _labelRice.text = _uiInfo[selectteam].GetRice.ToString("N0");
    }

    //----------------------------------------------------------------------------------
    private void SetUIGetBonus()
    {
        if (null == _uiInfo[selectteam])
            return;
        
        int nBonusRice = 0;

        // No bonus for quests or a destroy rate of 50 or less. Otherwise the bonus comes from the
        // ranking row for the user's Plunder_Grade, and a missing row leaves it at 0.
        if (_uiInfo[selectteam].IsQuest || 50 >= _uiInfo[selectteam].DestroyRate)
        {
            nBonusRice = 0;
        }
        else
        {
            int nPlunderGrade = NrTSingleton<CUser>.Instance.Plunder_Grade;
            NrRankingGroupInfo rankingInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(nPlunderGrade);
            if (null != rankingInfo)
                nBonusRice = rankingInfo.bonus_rice;
        }
        
        _labelRiceBonus.text = "+" + nBonusRice.ToString("N0");
        // The group is hidden when the bonus is 0. ShowGetRice hides it again when the rice panel
        // slides in.
        _transBonus.gameObject.SetActive(0 < nBonusRice);
    }
    
    //----------------------------------------------------------------------------------
    private void SetUIUsedResource()
    {
        if (null == _uiInfo[selectteam])
            return;
        
        int nTotalUsedRice = 0;
        // Cost is MakeCostRice times count, looked up by kind and level. For example, 30 rice
        // times 5 units adds 150. Entries that are null or missing from the table are skipped.
        for (int i = 0; i < _uiInfo[selectteam].UsedUnitData.Count; ++i)
        {
            UsedUnitData usedunit = _uiInfo[selectteam].UsedUnitData[i];
            if (null == usedunit)
                continue;

            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(usedunit._unitKind, usedunit._unitLevel, NrUnitInfoType.LIVE);
            if (null == unitInfo)
                continue;

            // Only types 1 and 4 add rice cost. Type 2 units get a row but cost nothing here.
            if (unitInfo.Type == 1 || unitInfo.Type == 4)
				nTotalUsedRice += ((int)unitInfo.MakeCostRice*usedunit._unitCnt);
        }

        bool IsProfit = false;
        bool IsSame = false;
        bool IsLoss = false;
        
        int profit = _uiInfo[selectteam].GetRice - nTotalUsedRice;
        // With GetRice 1000 and a cost of 800, profit is 200 and the result is Profit. A cost of
        // exactly 1000 gives Same, and anything higher gives Loss.
        if (0 <= nTotalUsedRice && 0 < profit)
        {
            IsProfit = true;
        }
        else if (0 <= nTotalUsedRice && 0 == profit)
        {
            IsSame = true;
        }
        else
        {
            IsLoss = true;
        }

        _labelUsedResourceTitleGetProfit.gameObject.SetActive(IsProfit);
        _labelUsedResourceTitleGetSame.gameObject.SetActive(IsSame);
        _labelUsedResourceTitleLoss.gameObject.SetActive(IsLoss);
        
        _labelUsedRice.text = nTotalUsedRice.ToString("N0");
    }
    
    //----------------------------------------------------------------------------------
    private void SetUIUsedUnit()
    {
        if (null == _uiInfo[selectteam])
            return;
		
		// indexList walks the rows, while indexUnit and indexItem walk the two data lists. Units
		// fill the first rows, items the next ones, and the remaining rows are hidden.
		int indexUnit = 0;
		int indexItem = 0;
		int indexList = 0;
		UsedUnitCtrl usedUnitCtrl = null;
		
 		// If either list is null, the whole fill is skipped and the trailing loop hides every row
 		// from index 0.
 		if(null!=_uiInfo[selectteam].UsedUnitData && null!=_uiInfo[selectteam].UsedItemData )
 		{
 			// Sorting in place reorders the caller's lists by table sortnum and SORT. List.Sort is
 			// not stable, so entries with equal keys may swap.
 			_uiInfo[selectteam].UsedUnitData.Sort(SortUnitKind);
 			_uiInfo[selectteam].UsedItemData.Sort(SortItemKind);
			
            // Ends when indexList passes the last row. Every branch advances indexList, so the
            // loop always terminates.
            while (null != (usedUnitCtrl = ( indexList < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[indexList] : null))
            {
 				if (indexUnit < _uiInfo[selectteam].UsedUnitData.Count)
 				{
 					usedUnitCtrl._goUsedUnit.gameObject.SetActive(true);
    
 					UsedUnitData usedunit = _uiInfo[selectteam].UsedUnitData[indexUnit];
 					++indexUnit;
    
 					NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(usedunit._unitKind, usedunit._unitLevel, NrUnitInfoType.LIVE);
 					int cnt = usedunit._unitCnt;
    
 					if (null == usedUnitCtrl._spriteFace)
 						NDebug.LogError("usedUnitCtrl._spriteFace is null.");
 					// Missing data is only logged. The lines below still run with whatever the
 					// lookups returned.
 					if (null == unitInfo)
 						NDebug.LogError("unitInfo is null. kind:{0}/level:{1}", usedunit._unitKind, usedunit._unitLevel);
 					
                    usedUnitCtrl._labelCount.text = cnt.ToString("N0");
                    usedUnitCtrl._labelLevel.text = "Lv." + usedunit._unitLevel.ToString("N0");
                    // The face sprite name is built from the unit's Code, looked up by kind alone
                    // without the level.
                    usedUnitCtrl._spriteFace.spriteName = "Pot_" + NrTSingleton<TableUnitInfo>.Instance.Get(usedunit._unitKind, NrUnitInfoType.LIVE).Code + "_attackMain";
 					++indexList;
 				}
				else if(indexItem < _uiInfo[selectteam].UsedItemData.Count)
 				{
 					usedUnitCtrl._goUsedUnit.gameObject.SetActive(true);
    
 					UsedItemData itemdata = _uiInfo[selectteam].UsedItemData[indexItem];
 					++indexItem;
    
 					NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(itemdata.itemkind, itemdata.itemlevel);
					
                    usedUnitCtrl._labelCount.text = itemdata.itemnum.ToString("N0");
                    usedUnitCtrl._labelLevel.text = "Lv." + itemdata.itemlevel.ToString("N0");
                    // The item sprite comes straight from the table's ITEM_IMAGE for this kind and
                    // level.
                    usedUnitCtrl._spriteFace.spriteName = itemInfo.ITEM_IMAGE;
 					++indexList;
 				}
 				else
 				{
					usedUnitCtrl._goUsedUnit.gameObject.SetActive(false);
					++indexList;
 				}
            }
        }

        // This hides the rows left after the fill loop. It only does work when the fill block
        // above was skipped.
        while (null != (usedUnitCtrl = (indexList < _usedUnitCtrlList.Count) ? _usedUnitCtrlList[indexList] : null))
        {
            usedUnitCtrl._goUsedUnit.SetActive(false);
            ++indexList;
        }
    }

    /// <summary>
    /// Ascending order by sortnum. If either kind has no table entry, the pair counts as equal.
    /// </summary>
    private int SortUnitKind(UsedUnitData unit1,UsedUnitData unit2 )
	{
		NrUnitInfo unit1Info = NrTSingleton<TableUnitInfo>.Instance.Get(unit1._unitKind, NrUnitInfoType.LIVE);
		NrUnitInfo unit2Info = NrTSingleton<TableUnitInfo>.Instance.Get(unit2._unitKind, NrUnitInfoType.LIVE);
		if(null==unit1Info || null==unit2Info)
			return 0;
		else
			return unit1Info.sortnum-unit2Info.sortnum;
	}
	
    private int SortSupportUnitKind(SupportUnitData unit1,SupportUnitData unit2 )
	{
		NrUnitInfo unit1Info = NrTSingleton<TableUnitInfo>.Instance.Get(unit1._unitKind, NrUnitInfoType.LIVE);
		NrUnitInfo unit2Info = NrTSingleton<TableUnitInfo>.Instance.Get(unit2._unitKind, NrUnitInfoType.LIVE);
		if(null==unit1Info || null==unit2Info)
			return 0;
		else
			return unit1Info.sortnum-unit2Info.sortnum;
	}

	private int SortItemKind(UsedItemData item1, UsedItemData item2)
	{
		// Items are ordered by the SORT of their level-1 table entry, whatever level was actually
		// used.
		NrItemInfo item1Info = NrTSingleton<TableItem>.Instance.Get(item1.itemkind,1);
		NrItemInfo item2Info = NrTSingleton<TableItem>.Instance.Get(item2.itemkind,1);
		if(null==item1Info || null==item2Info)
			return 0;
		else
			return item1Info.SORT-item2Info.SORT;
		
	} 
    //----------------------------------------------------------------------------------
    private void SetUISupportUI()
    {
		// Same three-cursor pattern as SetUIUsedUnit, but there is only one data list.
		int indexUnit = 0;
		int indexList = 0;
		SupportUnitCtrl supportUnitCtrl = null;
		
		if(null!=_uiInfo[selectteam].SupportUnitData)
		{
			_uiInfo[selectteam].SupportUnitData.Sort(SortSupportUnitKind);
		
			// The title shows whenever the list is non-null, even when it is empty.
			_labelSupportUnitTitle.gameObject.SetActive(true);
			while (null != (supportUnitCtrl = (indexList < _supportCtrlList.Count) ? _supportCtrlList[indexList] : null))
            {
				if (indexUnit < _uiInfo[selectteam].SupportUnitData.Count)
				{
					supportUnitCtrl._goSupportUnit.SetActive(true);

					SupportUnitData usedunit = _uiInfo[selectteam].SupportUnitData[indexUnit];
					++indexUnit;

					NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(usedunit._unitKind, usedunit._unitLevel, NrUnitInfoType.LIVE);
					int cnt = usedunit._unitCnt;

					if (null == supportUnitCtrl._spriteFace)
						NDebug.LogError("supportUnitCtrl._spritFace is null.");
					if (null == unitInfo)
						NDebug.LogError("unitInfo is null. kind:{0}/level:{1}", usedunit._unitKind, usedunit._unitLevel);
					
                    supportUnitCtrl._labelCount.text = cnt.ToString("N0");
                    supportUnitCtrl._labelLevel.text = "Lv." + usedunit._unitLevel.ToString("N0"); 
                    supportUnitCtrl._spriteFace.spriteName = "Pot_" + NrTSingleton<TableUnitInfo>.Instance.Get(usedunit._unitKind, NrUnitInfoType.LIVE).Code + "_attackMain";

					++indexList;
					
				}
				else
				{
					supportUnitCtrl._goSupportUnit.gameObject.SetActive(false);
					++indexList;
				}
            }
		}
		else
		{
			_labelSupportUnitTitle.gameObject.SetActive(false);
		}

        while (null != (supportUnitCtrl = (indexList < _supportCtrlList.Count) ? _supportCtrlList[indexList] : null))
        {
            supportUnitCtrl._goSupportUnit.SetActive(false);
            ++indexList;
        }

    }
    
    //----------------------------------------------------------------------------------
    private void SetUIQuestComplete()
    {
    }
    #endregion

    //----------------------------------------------------------------------------------
    #region ShowUI
    //----------------------------------------------------------------------------------
    public void ShowUI(int Team)
    {
        // Setting selectteam here decides which slot every later fill and tween callback reads.
        selectteam = Team;
        if (null == _uiInfo[selectteam])
            return;

        UpdateUI();

        // Overrides the tier flags from SetUIGetScore: a negative score or WinnerTeam 100 means
        // Lose; otherwise WinnerStep picks the title.
        _labelGetScoreTitleLose.gameObject.SetActive(false);
        _labelGetScoreTitleMinimum.gameObject.SetActive(false);
        _labelGetScoreTitlePerfect.gameObject.SetActive(false);
        _labelGetScoreTitleVictory.gameObject.SetActive(false);
        if (_uiInfo[ selectteam].GetScore < 0 || WinnerTeam == 100)
        {
            _labelGetScoreTitleLose.gameObject.SetActive(true);
        }
        else
        {
            switch (_uiInfo[selectteam].WinnerStep)
            {
                case 1:
                    _labelGetScoreTitleMinimum.gameObject.SetActive(true);
                    break;
                case 2:
                    _labelGetScoreTitleVictory.gameObject.SetActive(true);
                    break;
                case 3:
                    _labelGetScoreTitlePerfect.gameObject.SetActive(true);
                    break;
                default:
                    _labelGetScoreTitleMinimum.gameObject.SetActive(true);
                    break;
            }
        }

        // Both branches end in ShowDestroyRate. The quest branch first opens the quest-complete
        // dialog.
        if (false == _uiInfo[selectteam].IsShowQuestCompleteUI)
        {
            ShowDestroyRate();
        }
        else
        {
            ShowQuestComplete();
        }
        
        HideQuestTalk();
    }
    
    //----------------------------------------------------------------------------------
    private void ShowQuestComplete()
    {
        if (null == _uiInfo[selectteam])
            return;

        // The dialog is opened by prefab name. If it fails to open, the reward step is skipped and
        // the chain continues.
        QuestCompleteDlg dlg = UIFormManager.Instance.OpenUIForm<QuestCompleteDlg>("QuestComplete_New2");
        if (null != dlg)
        {
            dlg.SetUI(_uiInfo[selectteam].IsComplete, _uiInfo[selectteam].RewardUnitData, _uiInfo[selectteam].Cash);
        }
        
        ShowDestroyRate();
    }
    
    //----------------------------------------------------------------------------------
    private void ShowDestroyRate()
    {
        // The panel shows or hides to match the flag. Either way the chain continues, directly to
        // the score step or through the title animation.
        _transDestroyRate.gameObject.SetActive(_uiInfo[selectteam].IsShowDestroyRate);
        
        if (false == _uiInfo[selectteam].IsShowDestroyRate)
        {
            ShowGetScore();
            
            return;
        }
        
        ShowDestroyRateTitle();
    }

    //----------------------------------------------------------------------------------
    private void ShowDestroyRateTitle()
    {
        _labelDestroyRateTitle.gameObject.SetActive(true);

        // Each show step copies the curve from any existing tween, destroys that tween and adds a
        // fresh one. Replays then restart from the start values, and old onFinished callbacks do
        // not pile up.
        AnimationCurve curve = null;

        // scale
        TweenScale scalePop = _labelDestroyRateTitle.GetComponent<TweenScale>();
        if(null != scalePop)
        {
            curve = scalePop.animationCurve;
            DestroyImmediate(scalePop);
        }

        // The title pops from six times its size down to normal after DELAY, ignoring time scale
        // so it still plays while the game is paused.
        scalePop = _labelDestroyRateTitle.gameObject.AddComponent<TweenScale>();
        
        if (null != scalePop)
        {
            scalePop.delay = DELAY;

            scalePop.animationCurve = curve;

            scalePop.from.x = 6;
            scalePop.from.y = 6;
            scalePop.from.z = 6;

            scalePop.to.x = 1;
            scalePop.to.x = 1;
            scalePop.to.x = 1;

            scalePop.style = (UITweener.Style.Once);
            scalePop.duration = DURATION3;
            scalePop.ignoreTimeScale = true;
            
            scalePop.enabled = true;
        }

        // alpha
        TweenAlpha alphaHide = _labelDestroyRateTitle.GetComponent<TweenAlpha>();
        if(null != alphaHide)
        {
            curve = alphaHide.animationCurve;
            DestroyImmediate(alphaHide);
        }

        alphaHide = _labelDestroyRateTitle.gameObject.AddComponent<TweenAlpha>();
        
        if (null != alphaHide)
        {
            alphaHide.animationCurve = curve;

            alphaHide.from = 0;
            alphaHide.to = 1;

            alphaHide.style = (UITweener.Style.Once);
            alphaHide.duration = DURATION3;
            alphaHide.ignoreTimeScale = true;

            // The final true registers the callback as one-shot, so ShowDestroyPercent runs once,
            // when the fade-in ends.
            EventDelegate.Add(alphaHide.onFinished, ShowDestroyPercent, true);
            
            alphaHide.enabled = true;
        }

    }
    
    //----------------------------------------------------------------------------------
    private void ShowDestroyPercent()
    {
        int from = 0;
        // CountingNumeric counts the label up from 0 to the destroy rate. "[-]" in the format
        // closes an NGUI colour tag.
        int to = (null != _uiInfo[selectteam])? _uiInfo[selectteam].DestroyRate : 0;
        string textFormat = "{0:N0}[-]";
        NrTSingleton<CountingNumeric>.Instance.Add(_labelDestroy, from, to, textFormat, true);
        
        _labelDestroy.gameObject.SetActive(true);
        _labelDestroyPercent.gameObject.SetActive(true);
        
        // The score step starts right away rather than waiting for the count-up to finish.
        ShowGetScore();
    }
    
    //----------------------------------------------------------------------------------
    private void ShowGetScore()
    {
        // The score panel always slides in. IsShowScore only controls the widgets inside it.
        _transGetScore.gameObject.SetActive(true);

        AnimationCurve curve = null;

        TweenPosition show = _transGetScore.GetComponent<TweenPosition>();
        if(null != show)
        {
            curve = show.animationCurve;
            DestroyImmediate(show);
        }
        
        show = _transGetScore.gameObject.AddComponent<TweenPosition>();
        if (null != show)
        {
            show.animationCurve = curve;

            // Slides in from x -790 to -171 at a fixed y over DURATION2, then calls ShowGetRice.
            show.from.x = -790;
            show.from.y = -18;
            show.from.z = 0;

            show.to.x = -171;
            show.to.y = -18;
            show.to.z = 0;
            
            show.style = (UITweener.Style.Once);
            show.duration = DURATION2;
            show.ignoreTimeScale = true;

                EventDelegate.Add(show.onFinished, ShowGetRice, true);
            show.enabled = true;
        }
    }

    //----------------------------------------------------------------------------------
    private void ShowGetRice()
    {
        _transGetRice.gameObject.SetActive(_uiInfo[selectteam].IsShowGetRice);
        // The bonus stays hidden for the whole chain, even when SetUIGetBonus enabled it.
        _transBonus.gameObject.SetActive(false);

        AnimationCurve curve = null;

        TweenPosition show = _transGetRice.GetComponent<TweenPosition>();
        if(null != show)
        {
            curve = show.animationCurve;
            DestroyImmediate(show);
        }
        
        show = _transGetRice.gameObject.AddComponent<TweenPosition>();
        if (null != show)
        {
            show.animationCurve = curve;

            show.from.x = -790;
            show.from.y = -18;
            show.from.z = 0;

            show.to.x = -171;
            show.to.y = -18;
            show.to.z = 0;
            
            show.style = (UITweener.Style.Once);
            show.duration = DURATION2;
            show.ignoreTimeScale = true;
            
                EventDelegate.Add(show.onFinished, ShowUsedResources, true);
            show.enabled = true;
        }
        
        // With no rice panel, the close button appears here so the player is not left waiting.
        if (false == _uiInfo[selectteam].IsShowGetRice)
        {
            ShowCloseButton();
        }
    }
    
    //----------------------------------------------------------------------------------
    private void ShowUsedResources()
    {
        _transUsedResources.gameObject.SetActive(true);


        AnimationCurve curve = null;

        TweenPosition show = _transUsedResources.GetComponent<TweenPosition>();
        if(null != show)
        {
            curve = show.animationCurve;
            DestroyImmediate(show);
        }
        
        show = _transUsedResources.gameObject.AddComponent<TweenPosition>();
        if (null != show)
        {
            show.animationCurve = curve;

            // Same slide as the score and rice panels, but on the lower row at y -56.
            show.from.x = -790;
            show.from.y = -56;
            show.from.z = 0;

            show.to.x = -171;
            show.to.y = -56;
            show.to.z = 0;
            
            show.style = (UITweener.Style.Once);
            show.duration = DURATION2;
            show.ignoreTimeScale = true;
            
            EventDelegate.Add(show.onFinished, ShowUsedResourcesDelay, true);
            
            show.enabled = true;
        }
    }
    
    //----------------------------------------------------------------------------------
    private void ShowUsedResourcesDelay()
    {
        _transUsedResources.gameObject.SetActive(true);

        AnimationCurve curve = null;
        TweenPosition show = _transUsedResources.GetComponent<TweenPosition>();
        if(null != show)
        {
            curve = show.animationCurve;
            DestroyImmediate(show);
        }
        
        show = _transUsedResources.gameObject.AddComponent<TweenPosition>();
        if (null != show)
        {
            show.animationCurve = curve;

            // from and to are equal, so this tween only holds the panel still for DURATION2 as a
            // pause before the unit lists appear.
            show.from.x = -171;
            show.from.y = -56;
            show.from.z = 0;

            show.to.x = -171;
            show.to.y = -56;
            show.to.z = 0;
            
            show.style = (UITweener.Style.Once);
            show.duration = DURATION2;
            show.ignoreTimeScale = true;
            
            EventDelegate.Add(show.onFinished, ShowUsedUnitAndSupportUnit, true);
            
            show.enabled = true;
        }
    }
    
    //----------------------------------------------------------------------------------
    private void ShowUsedUnitAndSupportUnit()
    {
        // Both lists fade in together from alpha 0 to 1. Only the support panel's fade triggers
        // the close button.
        _transUsedUnit.gameObject.SetActive(true);

		AnimationCurve curve2 = null;
        TweenAlpha alphaHide = _transUsedUnit.GetComponent<TweenAlpha>();
        if(null != alphaHide)
        {
            curve2 = alphaHide.animationCurve;
            DestroyImmediate(alphaHide);
        }

        alphaHide  = _transUsedUnit.gameObject.AddComponent<TweenAlpha>();
        if (null != alphaHide)
        {
			alphaHide.animationCurve = curve2;
            alphaHide.from = 0;
            alphaHide.to = 1;

            alphaHide.style = (UITweener.Style.Once);
            alphaHide.duration = DURATION2;
            alphaHide.ignoreTimeScale = true;
            
            alphaHide.enabled = true;
        }
        _transSupportUnit.gameObject.SetActive(true);
        
        TweenAlpha alphaShow = _transSupportUnit.GetComponent<TweenAlpha>();
        if(null != alphaShow)
        {
            curve2 = alphaShow.animationCurve;
            DestroyImmediate(alphaShow);
        }

        alphaShow = _transSupportUnit.gameObject.AddComponent<TweenAlpha>();
        if (null != alphaShow)
        {
			alphaShow.animationCurve = curve2;
            alphaShow.from = 0;
            alphaShow.to = 1;

            alphaShow.style = (UITweener.Style.Once);
            alphaShow.duration = DURATION2;
            alphaShow.ignoreTimeScale = true;
            
            EventDelegate.Add(alphaShow.onFinished, ShowCloseButton, true);
            
            alphaShow.enabled = true;
        }
    }
    
    //----------------------------------------------------------------------------------
    private void ShowCloseButton()
    {
        // Last step of the show chain. The close button only becomes visible here or in the early
        // exit of ShowGetRice.
        _buttonClose.gameObject.SetActive(true);
    }
    #endregion
}
