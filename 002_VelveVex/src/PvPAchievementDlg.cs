/*
 * Drives a PvP achievement dialog with three tabs: usemap rewards, normal-map rewards, and a
 * content list drawn from two achievement tables. BindUIControls must run before BindUIEvents,
 * because SetControl_Common fills dic_MapCategory and binds the grids that the later setup steps
 * and the event bindings read. Open sorts the content rows, shows the custom tab and refreshes all
 * three tab badges. Each tab switch through Active_Category rebuilds the custom and normal lists
 * and refreshes the content rows in their existing order. Reward buttons send a request packet,
 * and the public OnComplete methods take a result and patch the shown row and the shared per-tab
 * counters in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;

public class PvPAchievementDlg : UIForm
{
    /// <summary>
    /// Prefab-settings key passed to PrefabControlSettings when SetControl_Common unloads and
    /// reloads the contents grid.
    /// </summary>
    private const string UI_NAME = "QuestAchievement_New3";

    //UI 저장용 딕셔너리
    private Dictionary<E_SelectType, UICategoryInfo> dic_MapCategory = new Dictionary<E_SelectType, UICategoryInfo>();
    
    //정렬용 list
    private List<OrderInfo> comingsoonList = new List<OrderInfo>();
    /// <summary>
    /// Entries whose rate is below 1 and that are neither coming soon nor all complete; sorted by
    /// rate, highest first.
    /// </summary>
    private List<OrderInfo> notyetList = new List<OrderInfo>();
    /// <summary>
    /// Entries whose step rate is at least 1. They are drawn first, and each one that gets a row
    /// adds one to Curr_Contents_AchieveCompleteCnt.
    /// </summary>
    private List<OrderInfo> completedList = new List<OrderInfo>();
    /// <summary>
    /// Entries that report IsAllComplete; they are drawn after every other bucket.
    /// </summary>
    private List<OrderInfo> allCompletedList = new List<OrderInfo>();

    //미리읽기 UI 리스트
    private List<ContentItem> _contentItemList = new List<ContentItem>();

    //도전과제 달성횟수
    private UILabel _labelCompleteRate;
    
    //컨텐츠 리스트
    private UIScrollView _scrollView;
    /// <summary>
    /// Parent of the ContentNN rows; its cellHeight sets each row's y position in
    /// SetControl_Contents.
    /// </summary>
    private UIGrid _grid;
    /// <summary>
    /// Stays false until the first SetData call ends, so the opening sort does not reset the scroll
    /// view while later sorted refreshes do.
    /// </summary>
    private bool _isOpened = false;

    #region Contents 갯수
    //도전과제_컨텐츠 Max치.
    private int Max_Contents_AchieveCount = 0;

    //도전과제_컨텐츠 CurrCount
    private int Curr_Contents_AchieveCount = 0;

    //도전과제_컨텐츠 CompleteCount
    private int Curr_Contents_AchieveCompleteCnt = 0;
    #endregion //Contents 갯수

    #region Custom 비 전용 맵 분류 전투 전용 UI
    //전용맵 플레이 전투 스크롤뷰
    private UIScrollView ScrollView_CustomAchieve = null;
    
    //전용맵 플레이 전투 그리드
    private UIGrid Grid_CustomAchieve = null;

    //전용맵 플레이 전투_UI 리스트
    private List<CommonAchieve_UI> m_listCustomAchieve_UI = new List<CommonAchieve_UI>();

    //전용맵 플레이 전투_Info 리스트
    private List<CommonAchieve_Info> m_listCustomAchieve_Info = new List<CommonAchieve_Info>();
    #endregion

    #region Custom 전용맵 갯수
    //전용맵 도전과제 Max치
    private int Max_Usemap_AchieveCount = 0;

    //전용맵 도전과제 CurrCount
    private int Curr_Usemap_AchieveCount = 0;

    //전용맵 도전과제 CompleteCount
    private int Curr_Usemap_AchieveCompleteCnt = 0;

    //중복 클릭 방지용 체크
    private bool ClickCheck = false;
    #endregion //Custom 전용맵 갯수

    #region Normal 비 전용 맵 전투 UI

    //일반맵 분류 전투 UI _ 스크롤 뷰
    private UIScrollView ScrollView_NormalAchieve = null;
    
    //일반맵 분류 전투 UI_ 그리드
    private UIGrid Grid_NormalAchieve = null;

    //일반맵 분류 전투_UI 리스트
    private List<CommonAchieve_UI> m_listNormalAchieve_UI = new List<CommonAchieve_UI>();

    //일반맵 분류 전투UI_Info 리스트
    private List<CommonAchieve_Info> m_listNormalAchieve_Info = new List<CommonAchieve_Info>();
    #endregion

    #region Normal 갯수
    //도전과제 Max치
    private int Max_Map_AchieveCount = 0;

    //일반맵 도전과제 CurrCount
    private int Curr_Map_AchieveCount = 0;

    //일반맵 도전과제 CompleteCount
    private int Curr_Map_AchieveCompleteCnt = 0;
    #endregion


    //정렬 타입
    public enum E_SORT_TYPE
    {
        /// <summary>
        /// SortByType orders these values highest first, so claimable rows (4) come before nearly
        /// done (3), unfinished (2) and claimed (1) rows.
        /// </summary>
        E_NONE = 0,

        E_COMPLETE = 1,
        E_NOT_COMPLETE = 2,
        E_SOON_ACHIEVEMENT = 3, //80% 이상 달성
        E_CAN_RECIEVE_ACHIEVEMENT = 4,
    }
    
    //선택된 도전과제 타입.
    public enum E_SelectType
    {
        /// <summary>
        /// Values 1 to 3 are the dic_MapCategory keys. Active_Category walks from E_NONE up to
        /// E_MAX and skips E_NONE, so a new tab must sit before E_MAX and needs its own dictionary
        /// entry.
        /// </summary>
        E_NONE = 0,
        E_CUSTOM,	    //비전욜맵 분류 전투
        E_NORMAL,	    //일반맵분류 전투
        E_CONTENTS,	    //컨텐츠
        E_MAX
    }

    /// <summary>
    /// Order matters here. SetControl_Common creates the dic_MapCategory entries and binds _grid
    /// and both achievement grids, and the three setup calls that follow read them.
    /// </summary>
    public override void BindUIControls()
    {
        SetControl_Common();
        SetControl_Contents();
        SetControl_Custom();
        SetControl_Normal();
    }

    /// <summary>
    /// Each category checkbox button gets its tab handler. This relies on BindUIControls having
    /// filled dic_MapCategory first, because indexing a missing key throws.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(dic_MapCategory[E_SelectType.E_CONTENTS].Btn_Category, OnClick_Contents);
        BindEvent(dic_MapCategory[E_SelectType.E_CUSTOM].Btn_Category, OnClick_Custom);
        BindEvent(dic_MapCategory[E_SelectType.E_NORMAL].Btn_Category, OnClick_NormalBattle);
    }

    public override void Init()
    {
    }

    /// <summary>
    /// 도전과제 공통부분 컨트롤 설정 함수
    /// </summary>
    private void SetControl_Common()
    {
        //Grid
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "PVP_AchievementGrid_Contents");
        // The grid prefab is unloaded and then loaded again under UI_NAME before the grid controls
        // are bound below.
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "PVP_AchievementGrid_Contents", string.Empty, true);

        BindControl(UIObject.transform, ref _labelCompleteRate, "Label_CompleteRate", 0);

        BindControl(UIObject.transform, ref _scrollView, "DragPanel_Contents");
        BindControl(UIObject.transform, ref _grid, "PVP_AchievementGrid_Contents");

        //Custom bind
        BindControl(UIObject.transform, ref ScrollView_CustomAchieve, "DragPanel_Custom");
        BindControl(UIObject.transform, ref Grid_CustomAchieve, "PVP_AchievementGrid_Custom");

        //Normal bind
        BindControl(UIObject.transform, ref ScrollView_NormalAchieve, "DragPanel_NormalBattle");
        BindControl(UIObject.transform, ref Grid_NormalAchieve, "PVP_AchievementGrid_NormalBattle");

        #region 체크박스 UI 바인드
        // Dictionary.Add throws on a key that is already present, so this setup can run only once
        // per instance.
        dic_MapCategory.Add(E_SelectType.E_CONTENTS, new UICategoryInfo());
        dic_MapCategory.Add(E_SelectType.E_CUSTOM, new UICategoryInfo());
        dic_MapCategory.Add(E_SelectType.E_NORMAL, new UICategoryInfo());

        // Trans_Root is the drag panel that Active_Category shows or hides for each tab.
        dic_MapCategory[E_SelectType.E_CONTENTS].Trans_Root = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Contents");
        dic_MapCategory[E_SelectType.E_CUSTOM].Trans_Root = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Custom");
        dic_MapCategory[E_SelectType.E_NORMAL].Trans_Root = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_NormalBattle");

        // The button and the toggle come from the same checkbox object. The OnClick handlers read
        // the toggle's value to drop repeat clicks.
        BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CONTENTS].Btn_Category, "Checkbox_Contents");
        BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CONTENTS].Toggle_Category, "Checkbox_Contents");
        // The Available child is the tab's badge. It starts hidden, and Set_UpdateAchieve shows it
        // with a count once anything can be claimed.
        dic_MapCategory[E_SelectType.E_CONTENTS].Trans_UpdateAchieve = NkUtil.GetChildNoRecursive(dic_MapCategory[E_SelectType.E_CONTENTS].Btn_Category.transform, "Available");
        BindControl(dic_MapCategory[E_SelectType.E_CONTENTS].Trans_UpdateAchieve, ref dic_MapCategory[E_SelectType.E_CONTENTS].Label_UpdateAchieve, "Label_Complete");
        dic_MapCategory[E_SelectType.E_CONTENTS].Trans_UpdateAchieve.gameObject.SetActive(false);

        BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CUSTOM].Btn_Category, "Checkbox_Custom");
        BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CUSTOM].Toggle_Category, "Checkbox_Custom");
        dic_MapCategory[E_SelectType.E_CUSTOM].Trans_UpdateAchieve = NkUtil.GetChildNoRecursive(dic_MapCategory[E_SelectType.E_CUSTOM].Btn_Category.transform, "Available");
        BindControl(dic_MapCategory[E_SelectType.E_CUSTOM].Trans_UpdateAchieve, ref dic_MapCategory[E_SelectType.E_CUSTOM].Label_UpdateAchieve, "Label_Complete");
        dic_MapCategory[E_SelectType.E_CUSTOM].Trans_UpdateAchieve.gameObject.SetActive(false);

        BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_NORMAL].Btn_Category, "Checkbox_NormalBattle");
        BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_NORMAL].Toggle_Category, "Checkbox_NormalBattle");
        dic_MapCategory[E_SelectType.E_NORMAL].Trans_UpdateAchieve = NkUtil.GetChildNoRecursive(dic_MapCategory[E_SelectType.E_NORMAL].Btn_Category.transform, "Available");
        BindControl(dic_MapCategory[E_SelectType.E_NORMAL].Trans_UpdateAchieve, ref dic_MapCategory[E_SelectType.E_NORMAL].Label_UpdateAchieve, "Label_Complete");
        dic_MapCategory[E_SelectType.E_NORMAL].Trans_UpdateAchieve.gameObject.SetActive(false);
        #endregion

    }

    // 테이블정보에 따라 컨텐츠 개수만큼 미리 생성함
    public void SetControl_Contents()
    {
        // Requires scene objects named UIEventAchievement and, further below, UIEventCommon. Their
        // first MonoBehaviour receives the reward and close clicks.
        GameObject eventAchievementObj = GameObject.Find("UIEventAchievement");
        MonoBehaviour eventAchievement = eventAchievementObj.GetComponent<MonoBehaviour>();

        _contentItemList.Clear();
        // The slot count is the sum of both tables' kinds, which includes kinds 2, 5 and 17 that
        // SetData never draws. Names are one-based: i = 1 looks for Content01 and i = 12 for
        // Content12. A child missing from the grid is skipped, so the list index and i can drift
        // apart, while the y position still uses i.
        int count = NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Count
            + NrTSingleton<TableAchievementInfo>.Instance.GetList().Count;
        for (int i = 1; i <= count; ++i)
        {
            //name
            string name = string.Format("Content{0:D2}", i);
            Transform origChild = NkUtil.GetChildNoRecursive(_grid.transform, name);
            if (null == origChild)
            {
                continue;
            }

            ContentItem contentItem = new ContentItem();
            contentItem._go = origChild.gameObject;

            // Places row i at minus cellHeight times (i - 1). Example: with cellHeight 100, the third
            // row gets y = -200.
            float _posY = -_grid.cellHeight * (i - 1);
            Vector3 pos = contentItem._go.transform.localPosition;
            pos.y = _posY;
            contentItem._go.transform.localPosition = pos;

            //타이틀
            BindControl(origChild, ref contentItem._labelTitle, "Label_Title");

            //별(5개)
            Transform tfmStar = NkUtil.GetChildNoRecursive(origChild, "Star");
            // Five star sprites, Sprite_1 to Sprite_5, are stored in order. SetDataItem reads them
            // as indices 0 to 4, two steps per star.
            Transform tfmGridStar = NkUtil.GetChildNoRecursive(tfmStar, "Grid");

            contentItem._sprSpriteList.Clear();
            for (int j = 1; j <= 5; ++j)
            {
                UISprite sprite = null;
                string spriteName = string.Format("Sprite_{0}", j);
                BindControl(tfmGridStar, ref sprite, spriteName);
                contentItem._sprSpriteList.Add(sprite);
            }

            //달성조건
            BindControl(origChild, ref contentItem._labelStatus, "Label_Status");

            //진행도
            Transform tfmGauge = NkUtil.GetChildNoRecursive(origChild, "Gauge");
            BindControl(tfmGauge, ref contentItem._labelMount, "Label_Mount");
            BindControl(tfmGauge, ref contentItem._sliderProgressBar, "ProgressBar");

            //보상 캐쉬
            BindControl(origChild, ref contentItem._sprCash, "Sprite (jade)");
            BindControl(origChild, ref contentItem._labelRewardCash, "Label_RewardCash");

            //준비중
            Transform tfmTextBoxApproach = NkUtil.GetChildNoRecursive(origChild, "TextBox_Approach");
            contentItem._goApproach = tfmTextBoxApproach.gameObject;

            //최대치
            BindControl(origChild, ref contentItem._labelMax, "Label_Max");

            //보상받기
            BindControl(origChild, ref contentItem._btnRewardGet, "RewardGet_Button");
            // A button that carries UIButtonMessage is pointed at the UIEventAchievement object.
            // Otherwise an onClick delegate calls OnClickRewardGet on that object's MonoBehaviour.
            // Either way the click goes to that object, together with the 'kind,type' string that
            // SetDataItem stores in the button data.
            UIButtonMessage msg = contentItem._btnRewardGet.GetComponent<UIButtonMessage>();
            if (null != msg)
            {
                msg.target = GameObject.Find("UIEventAchievement");
            }
            else
            {
                contentItem._btnRewardGet.onClick.Add(new EventDelegate(eventAchievement, "OnClickRewardGet"));
            }
            _contentItemList.Add(contentItem);
        }

        GameObject go = GameObject.Find("UIEventCommon");
        MonoBehaviour commonDelegator = go.GetComponent<MonoBehaviour>();

        // The close button is found under the Win child and calls OnClickClose on the
        // UIEventCommon object.
        Transform tfmWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        UIButton btnClose = null;
        BindControl(tfmWin, ref btnClose, "CloseButton");
        btnClose.onClick.Add(new EventDelegate(commonDelegator, "OnClickClose"));
    }
    
    public override void Open()
    {
        base.Open();
        // On the first open this sorts and fills the content rows without resetting the scroll
        // view, since _isOpened is still false; later opens also reset it. Active_Category then
        // refreshes all three tabs again without sorting. The three Set_UpdateAchieve calls turn
        // the counters it rebuilt into tab badges.
        SetData(true);

        Active_Category((int)E_SelectType.E_CUSTOM);
        Set_UpdateAchieve(E_SelectType.E_CUSTOM);
        Set_UpdateAchieve(E_SelectType.E_NORMAL);
        Set_UpdateAchieve(E_SelectType.E_CONTENTS);
    }

    //카테고리 별, 표시할 UI정보 갱신
    public void Active_Category(int e_type)
    {
        // Walks keys 1 to 3 and shows only the chosen tab's root. For example, e_type 2 shows
        // DragPanel_NormalBattle and hides the other two panels.
        for( int i = 0; i < (int)E_SelectType.E_MAX; ++i)
        {
            if( i == (int)E_SelectType.E_NONE )
            {
                continue;
            }

            bool bActive = false;
            if( i == e_type)
            {
                bActive = true;
            }

			dic_MapCategory[(E_SelectType)i].Trans_Root.gameObject.SetActive(bActive);
        }

        // Marks the chosen toggle, so the OnClick handlers treat a later click on it as a repeat.
        dic_MapCategory[(E_SelectType)e_type].Toggle_Category.value = true;

        // All three tabs are refreshed on every switch, not just the chosen one, and this also
        // recomputes every counter the switch below reads. SetData(false) keeps the last sort
        // order, so content rows do not jump.
        Update_CustomUI();
        Update_NormalUI();
        SetData(false);


        // Writes the chosen tab's claimed/total ratio into the shared completion label.
        switch((E_SelectType)e_type)
        {
            case E_SelectType.E_CUSTOM:
                Set_Total_Achievement(Curr_Usemap_AchieveCount, Max_Usemap_AchieveCount);
                break;
            case E_SelectType.E_NORMAL:
                Set_Total_Achievement(Curr_Map_AchieveCount, Max_Map_AchieveCount);
                break;
            case E_SelectType.E_CONTENTS:
                Set_Total_Achievement(Curr_Contents_AchieveCount, Max_Contents_AchieveCount);
                break;
        }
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

    public void Set_Total_Achievement(int CurrCount, int TotalCount)
    {
        // The int cast truncates the percent toward zero: CurrCount 7 and TotalCount 30 give
        // 23.33, shown as 23%. The [-] tag is NGUI's colour reset, which ends any colour the label
        // text starts with.
        int percent = (int)( ( ((float)CurrCount) / ((float)TotalCount) )*100f );

        _labelCompleteRate.text = string.Format("{0:N0}%[-] ({1:N0}/{2:N0})", percent, CurrCount, TotalCount );
    }

    public void SetData(bool isSort)
    {
        // Shorthand for a refresh that highlights no achievement (targetKind 0).
        SetData(isSort, 0);
    }

    // targetKind: 해당 업적ID(kind 이 효과를 표시할 target kind) 
    public void SetData(bool isSort, int targetKind)
    {
        // Recounts the claimable content rows by default.
        SetData(isSort, targetKind, true);
    }

    /// <summary>
    /// Recomputes the contents totals and can optionally re-bucket and sort every kind. It then
    /// writes the buckets into the prebuilt rows in this order: completed, coming soon, not yet,
    /// all complete. With isSort false the previous buckets and order are reused, so nothing is
    /// drawn until at least one sorted call has run.
    /// </summary>
    public void SetData(bool isSort, int targetKind, bool isRefreshCount)
    {
        //pvpachievement
        Dictionary<int, Dictionary<byte, NrPvPAchievementInfo>> pvpInfoList = NrTSingleton<TablePvPAchievementInfo>.Instance.GetList();

        // Each kind is worth 10 steps. With 4 PvP kinds the maximum is 40, and steps 3, 10, 0 and
        // 5 give a current count of 18.
        int eachCount1 = 10;
        int keyCount1 = pvpInfoList.Count;
        int maxCount1 = eachCount1 * keyCount1;

        int currCount1 = 0;
        foreach (int key in pvpInfoList.Keys)
        {
            byte step = NrTSingleton<CPvPAchievement>.Instance.GetStep(key);
            currCount1 += step;
        }

        //achievement
        Dictionary<int, Dictionary<byte, NrAchievementInfo>> infoList = NrTSingleton<TableAchievementInfo>.Instance.GetList();

        int eachCount2 = 10;
        int keyCount2 = infoList.Count;
        int maxCount2 = eachCount2 * keyCount2;

        int currCount2 = 0;
        foreach (int key in infoList.Keys)
        {
            // Kinds 2, 5 and 17 are left out of both totals here and again in the sort pass
            // below, so the count and the listed rows agree.
            if (key == 2 || key == 5 || key == 17)
            {
                // Each skipped kind also removes its 10 steps from the maximum. For example, 20
                // kinds that include the three skipped ones give 200 - 30 = 170.
                maxCount2 -= eachCount2;
                continue;
            }

            byte step = NrTSingleton<CAchievement>.Instance.GetStep(key);
            currCount2 += step;
        }

        Max_Contents_AchieveCount = maxCount1 + maxCount2;

        Curr_Contents_AchieveCount = currCount1 + currCount2;

        // When set, the claimable counter restarts at 0 and is rebuilt below, one for each
        // completedList entry that gets a row.
        if (isRefreshCount)
        {
            Curr_Contents_AchieveCompleteCnt = 0;
        }

        if (isSort)
        {
            comingsoonList.Clear();
            notyetList.Clear();
            completedList.Clear();
			allCompletedList.Clear();

            // Bucket priority: a rate of at least 1 wins over coming soon, coming soon wins over
            // all complete, and everything else is not yet.
            foreach (int key in NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Keys)
            {
                OrderInfo orderInfo = new OrderInfo();

                orderInfo.kind = key;
                orderInfo.isComingSoon = NrTSingleton<CPvPAchievement>.Instance.IsComingSoon(key);
                orderInfo.rate = NrTSingleton<CPvPAchievement>.Instance.GetStepRate(key);
                orderInfo.order = NrTSingleton<CPvPAchievement>.Instance.GetOrder(key);
                orderInfo.isAllComplete = NrTSingleton<CPvPAchievement>.Instance.IsAllComplete(key);
                orderInfo.type = 1; // PvP 업적

                if (1f <= orderInfo.rate)
                {
                    completedList.Add(orderInfo);
                }
                else if (orderInfo.isComingSoon)
                {
                    comingsoonList.Add(orderInfo);
                }
                else if(orderInfo.isAllComplete)
                {
                    allCompletedList.Add(orderInfo);
                }
                else
                {
                    notyetList.Add(orderInfo);
                }
            }

            // Same bucketing for the domain table, tagged type 2, skipping the kinds left out of
            // the totals above.
            foreach (int key in NrTSingleton<TableAchievementInfo>.Instance.GetList().Keys)
            {
                if (key == 2 || key == 5 || key == 17)
                {
                    continue;
                }

                OrderInfo orderInfo = new OrderInfo();

                orderInfo.kind = key;
                orderInfo.isComingSoon = NrTSingleton<CAchievement>.Instance.IsComingSoon(key);
                orderInfo.rate = NrTSingleton<CAchievement>.Instance.GetStepRate(key);
                orderInfo.order = NrTSingleton<CAchievement>.Instance.GetOrder(key);
                orderInfo.isAllComplete = NrTSingleton<CAchievement>.Instance.IsAllComplete(key);
                orderInfo.type = 2; // 도메인 업적

                if (1f <= orderInfo.rate)
                {
                    completedList.Add(orderInfo);
                }
                else if (orderInfo.isComingSoon)
                {
                    comingsoonList.Add(orderInfo);
                }
                else if (orderInfo.isAllComplete)
                {
                    allCompletedList.Add(orderInfo);
                }
                else
                {
                    notyetList.Add(orderInfo);
                }
            }

            // List.Sort is not stable, so entries with equal order may swap places between sorts.
            completedList.Sort(SortByOrder);
            comingsoonList.Sort(SortByOrder);
            // notyetList puts the highest rate first and breaks ties by ascending order; the other
            // three buckets sort by order alone.
            notyetList.Sort(SortByRate);
            allCompletedList.Sort(SortByOrder);
        }

        // nIndex walks the prebuilt rows across all four buckets. Each loop stops once the rows
        // run out, so entries past _contentItemList.Count are not shown.
        int nIndex = 0;

        foreach (OrderInfo info in completedList)
        {
            if (nIndex >= _contentItemList.Count)
            {
                break;
            }
            if (info.type == 1)
            {
                // info.rate holds the rate seen at the last sort or refresh. A different current
                // rate means progress since then and arms the star effect. Storing the new rate
                // stops the effect from firing again until the rate changes once more.
                float currRate = NrTSingleton<CPvPAchievement>.Instance.GetStepRate(info.kind);
                bool bShowEffect = (info.rate != currRate);
                SetDataItem(_contentItemList[nIndex], info.kind, targetKind, info.type, bShowEffect);

                info.rate = currRate;
            }

            if (info.type == 2)
            {
                float currRate = NrTSingleton<CAchievement>.Instance.GetStepRate(info.kind);
                bool bShowEffect = (info.rate != currRate);
                SetDataItemDomain(_contentItemList[nIndex], info.kind, targetKind, info.type, bShowEffect);

                info.rate = currRate;
            }

            nIndex++;

            if (isRefreshCount)
            {
                Curr_Contents_AchieveCompleteCnt++;
            }
        }

        foreach (OrderInfo info in comingsoonList)
        {
            if (nIndex >= _contentItemList.Count)
            {
                break;
            }

            if (info.type == 1)
            {
                // Coming-soon rows pass isComingSoon true, which shows the TextBox_Approach box on
                // the row.
                SetDataItem(_contentItemList[nIndex], info.kind, targetKind, info.type, false, true);
            }

            if (info.type == 2)
            {
                SetDataItemDomain(_contentItemList[nIndex], info.kind, targetKind, info.type, false, true);
            }

            nIndex++;
        }

        foreach (OrderInfo info in notyetList)
        {
            if (nIndex >= _contentItemList.Count)
            {
                break;
            }

            if (info.type == 1)
            {
                SetDataItem(_contentItemList[nIndex], info.kind, targetKind, info.type, false);
            }

            if (info.type == 2)
            {
                SetDataItemDomain(_contentItemList[nIndex], info.kind, targetKind, info.type, false);
            }

            nIndex++;
        }

		foreach (OrderInfo info in allCompletedList)
		{
			if (nIndex >= _contentItemList.Count)
			{
				break;
			}
			
			if (info.type == 1)
			{
				SetDataItem(_contentItemList[nIndex], info.kind, targetKind, info.type, false);
			}
			
			if (info.type == 2)
			{
				SetDataItemDomain(_contentItemList[nIndex], info.kind, targetKind, info.type, false);
			}
			
			nIndex++;
		}

        // The scroll view jumps back to the start only on a sorted refresh after the first one.
        if (_isOpened && isSort)
        {
            _scrollView.ResetPosition();
        }

        _isOpened = true;
    }

    public void OnComplete_ContentsAchieve()
    {
        // Lowers the claimable content count after a content reward is taken. It is clamped at 0
        // so an extra call cannot drive the badge negative, and the badge is refreshed through the
        // overload that takes an explicit count.
        Curr_Contents_AchieveCompleteCnt--;
        if (Curr_Contents_AchieveCompleteCnt < 0)
        {
            Curr_Contents_AchieveCompleteCnt = 0;
        }
        
        // MessageBox_TopLeft UI 깜빡이로 인한 예외처리
        Set_UpdateAchieve(E_SelectType.E_CONTENTS, Curr_Contents_AchieveCompleteCnt);
    }

    /// <summary>
    /// isShowEffect : 1개라도 오픈 조건이 달성되면, 달성처리된 업적에 대해 이펙트를 보여줌.
    ///                # 즉, 각 업적ID 에 대해서 단계(0~9) 당 한번씩만 보여줌.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="kind"></param>
    /// <param name="targetKind"></param>
    /// <param name="isShowEffect"></param>
    private void SetDataItem(ContentItem item, int kind, int targetKind, byte infoType, bool isShowEffect, bool isComingSoon = false)
    {
        // Fills one prebuilt row for a PvP table kind. The step from CPvPAchievement, or 0 when
        // there is no entry, selects the current table row and the next one. At the last step the
        // next row falls back to the current one.
        item._labelTitle.text = NrTSingleton<CPvPAchievement>.Instance.GetTitle(kind);

        CPvPAchievementInfo achieveInfo = NrTSingleton<CPvPAchievement>.Instance.Get(kind);
        byte currStep = (achieveInfo == null) ? (byte)0 : achieveInfo.Step;

        NrPvPAchievementInfo info = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, currStep);
        NrPvPAchievementInfo nextInfo = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, (byte)(currStep + 1));
        if (null == nextInfo)
        {
            nextInfo = info;
        }

        // Each star covers two steps. Step 7 gives 7 / 2 = 3 full stars (indices 0 to 2), a half
        // star at index 3 because 7 % 2 = 1, and one empty star, leaving showStarEffect at 3, the
        // last lit star. Step 0 lights no star and leaves it at -1, so no effect plays.
        int showStarEffect = -1;
        for (int i = 0; i < 5; ++i)
        {
            string spriteName = string.Empty;
            if (i < currStep / 2)
            {
                spriteName = "Icon_Star";
                showStarEffect = i;
            }
            else if (currStep / 2 == i && 0 < currStep % 2)
            {
                spriteName = "Icon_Star_Half";
                showStarEffect = i;
            }
            else
            {
                spriteName = "Icon_Star_Empty";
            }

            item._sprSpriteList[i].spriteName = spriteName;
            if (null != item._goEffectPrefab)
            {
                item._goEffectPrefab.SetActive(false);
            }
        }

        // The effect plays only for the highlighted kind from the PvP table, only when SetData saw
        // its rate change, and only if at least one star is lit.
        if (kind == targetKind && infoType == 1 &&
            isShowEffect && 0 <= showStarEffect)
        {
            ShowStarEffect(item, showStarEffect);
        }


        // A step of 10 or more counts as finished. The reward, status, gauge, cash, button and
        // stars are then hidden, and only Label_Max is shown.
        int rewardCash = (currStep < 10) ? nextInfo.RewardCash : 0;
        bool isActiveNow = (currStep < 10) ? true : false;

        //UI_SET
        string ret = string.Empty;
        // The next step's status text has its param token replaced by the goal, formatted with
        // group separators and a colour reset; for example, 1500 becomes 1,500[-]. An empty status
        // text leaves the label empty.
        if (false == string.IsNullOrEmpty(nextInfo.StatusText))
        {
            string paramText = string.Format("{0:N0}[-]", nextInfo.Param);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ret, nextInfo.StatusText, "param", paramText);
        }

        item._labelStatus.text = ret;
        item._labelStatus.gameObject.SetActive(isActiveNow);

        int currParam = NrTSingleton<CPvPAchievement>.Instance.GetParam(kind);
        int maxMount = NrTSingleton<CPvPAchievement>.Instance.GetMaxMount(kind);

        item._labelMount.text = string.Format("{0:N0}[-] / {1:N0}[-]", currParam, maxMount);
        item._labelMount.gameObject.SetActive(isActiveNow);

        item._sliderProgressBar.value = NrTSingleton<CPvPAchievement>.Instance.GetStepRate(kind);
        item._sliderProgressBar.gameObject.SetActive(isActiveNow);

        item._sprCash.gameObject.SetActive(isActiveNow);

        item._labelRewardCash.text = string.Format("{0:N0}[-]", rewardCash);
        item._labelRewardCash.gameObject.SetActive(isActiveNow);

        item._goApproach.SetActive(isComingSoon);

        item._labelMax.gameObject.SetActive(!isActiveNow);

        // The button data is the text 'kind,infoType', for example '12,1' for PvP kind 12. This is
        // the value the reward click receives.
        item._btnRewardGet.data = string.Format("{0},{1}", kind, infoType);

        // The button is enabled only when the current count has reached the step goal and the kind
        // is not finished. For example, 30 of 30 enables it and 29 of 30 does not.
        bool isEnabled = maxMount <= currParam ? true : false;

        if (isActiveNow && isEnabled)
        {
            item._btnRewardGet.isEnabled = true;
        }
        else
        {
            item._btnRewardGet.isEnabled = false;
        }

        foreach (UISprite sprite in item._sprSpriteList)
        {
            if (null == sprite)
            {
                continue;
            }
            sprite.gameObject.SetActive(isActiveNow);
        }
    }

    /// <summary>
    /// 도메인에서 관리하는 업적
    /// </summary>
    /// <param name="item"></param>
    /// <param name="kind"></param>
    /// <param name="targetKind"></param>
    /// <param name="infoType"></param>
    /// <param name="isShowEffect"></param>
    /// <param name="isComingSoon"></param>
    private void SetDataItemDomain(ContentItem item, int kind, int targetKind, byte infoType, bool isShowEffect, bool isComingSoon = false)
    {
        // Mirror of SetDataItem for CAchievement and TableAchievementInfo. The star math, the
        // step-10 cutoff and the button rules are the same, but the effect needs infoType 2
        // instead of 1.
        item._labelTitle.text = NrTSingleton<CAchievement>.Instance.GetTitle(kind);

        CAchievementInfo achieveInfo = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte currStep = (achieveInfo == null) ? (byte)0 : achieveInfo.Step;

        NrAchievementInfo info = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, currStep);
        NrAchievementInfo nextInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(currStep + 1));
        if (null == nextInfo)
        {
            nextInfo = info;
        }

        int showStarEffect = -1;
        for (int i = 0; i < 5; ++i)
        {
            string spriteName = string.Empty;
            if (i < currStep / 2)
            {
                spriteName = "Icon_Star";
                showStarEffect = i;
            }
            else if (currStep / 2 == i && 0 < currStep % 2)
            {
                spriteName = "Icon_Star_Half";
                showStarEffect = i;
            }
            else
            {
                spriteName = "Icon_Star_Empty";
            }

            item._sprSpriteList[i].spriteName = spriteName;
            if (null != item._goEffectPrefab)
            {
                item._goEffectPrefab.SetActive(false);
            }
        }

        // Only type 2 rows light the effect here, so a PvP kind and a domain kind that share the
        // targetKind number do not both flash.
        if (kind == targetKind && infoType == 2 &&
            isShowEffect && 0 <= showStarEffect)
        {
            ShowStarEffect(item, showStarEffect);
        }


        int rewardCash = (currStep < 10) ? nextInfo.RewardCash : 0;
        bool isActiveNow = (currStep < 10) ? true : false;

        //UI_SET
        string ret = string.Empty;
        if (false == string.IsNullOrEmpty(nextInfo.StatusText))
        {
            string paramText = string.Format("{0:N0}[-]", nextInfo.Param);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ret, nextInfo.StatusText, "param", paramText);
        }

        item._labelStatus.text = ret;
        item._labelStatus.gameObject.SetActive(isActiveNow);

        int currParam = NrTSingleton<CAchievement>.Instance.GetParam(kind);
        int maxMount = NrTSingleton<CAchievement>.Instance.GetMaxMount(kind);

        item._labelMount.text = string.Format("{0:N0}[-] / {1:N0}[-]", currParam, maxMount);
        item._labelMount.gameObject.SetActive(isActiveNow);

        item._sliderProgressBar.value = NrTSingleton<CAchievement>.Instance.GetStepRate(kind);
        item._sliderProgressBar.gameObject.SetActive(isActiveNow);

        item._sprCash.gameObject.SetActive(isActiveNow);

        item._labelRewardCash.text = string.Format("{0:N0}[-]", rewardCash);
        item._labelRewardCash.gameObject.SetActive(isActiveNow);

        item._goApproach.SetActive(isComingSoon);

        item._labelMax.gameObject.SetActive(!isActiveNow);

        item._btnRewardGet.data = string.Format("{0},{1}", kind, infoType);

        bool isEnabled = maxMount <= currParam ? true : false;

        if (isActiveNow && isEnabled)
        {
            item._btnRewardGet.isEnabled = true;
        }
        else
        {
            item._btnRewardGet.isEnabled = false;
        }

        foreach (UISprite sprite in item._sprSpriteList)
        {
            if (null == sprite)
            {
                continue;
            }
            sprite.gameObject.SetActive(isActiveNow);
        }
    }

    private void ShowStarEffect(ContentItem item, int index)
    {
        // Each row gets one effect object, created on first use and then reused. It is switched
        // off first so that showing it again restarts it.
        if (null != item._goEffectPrefab)
        {
            item._goEffectPrefab.SetActive(false);
        }
        
        // 이펙트 없으면 생성
        {
            if (null == item._goEffectPrefab)
            {
                string filePath = "Prefabs/Effects/eff_ui_questachievement";
                UnityEngine.Object old_obj = TsLoaderManager.Instance.Load_Object(filePath);
                if (null == old_obj)
                {
                    // If the load fails, the effect and its sound are skipped; the caller has
                    // already set the star sprites.
                    return;
                }
                item._goEffectPrefab = UnityEngine.Object.Instantiate(old_obj) as GameObject;
            }
        }

        if (null == item._goEffectPrefab)
        {
            return;
        }

        // The effect is parented to the chosen star, and its local y is half the star's width, for
        // example 20 for a 40-pixel-wide star. Its x and z are taken from the star's world
        // position.
        Vector3 pos = item._sprSpriteList[index].transform.position;
        pos.y = item._sprSpriteList[index].width * 0.5f;

        item._goEffectPrefab.transform.parent = item._sprSpriteList[index].transform;
        item._goEffectPrefab.transform.localPosition = pos;
        item._goEffectPrefab.SetActive(true);

        // The completion sound plays on the dialog's object each time an effect is shown.
        AudioManager.Instance.PlayUI(this.UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP);
    }

    /// <summary>
    /// Sorts ascending by order: orders 3, 1, 2 come out as 1, 2, 3. Equal orders compare as 0.
    /// </summary>
    private int SortByOrder(OrderInfo info1, OrderInfo info2)
    {
        if (info1.order < info2.order)
        {
            return -1;
        }
        else if (info1.order == info2.order)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Rates sort highest first, so 0.7 comes before 0.4. Equal rates fall back to ascending order,
    /// and every other case, including a lower rate, returns 1.
    /// </summary>
    private int SortByRate(OrderInfo info1, OrderInfo info2)
    {
        if (info1.rate > info2.rate)
        {
            return -1;
        }
        else if (info1.rate == info2.rate)
        {
            if (info1.order < info2.order)
            {
                return -1;
            }
            else if (info1.order == info2.order)
            {
                return 0;
            }
        }

        return 1;
    }

    /// <summary>
    /// Test-and-set guard: the first call returns false and sets ClickCheck, and every later call
    /// returns true until Set_Click_Check(false) clears it.
    /// </summary>
    public bool Get_IsAlreadyClick()
    {
        if(ClickCheck == true)
        {
            return true;
        }
        ClickCheck = true;
        return false;
    }

    public void Set_Click_Check(bool a_bValue)
    {
        ClickCheck = a_bValue;
    }

    #region ( 비전용맵 분류 전투 ) CUSTOM 
    //전용맵 플레이 전투 컨트롤 설정
    private void SetControl_Custom()
    {
        // 총 갯수 탐색.
        Max_Usemap_AchieveCount = NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetListCount() * 3;
        
        //최초1회 복사 하기
        if (Grid_CustomAchieve.transform.childCount != 0)
        {
            // Each usemap gets three reward slots, so the first grid child is cloned that many
            // times. Max_Usemap_AchieveCount is also the denominator of the custom tab's
            // completion rate, so it counts maps that Get_List_CustomAchieve_Info later filters
            // out.
            Transform TransChild = Grid_CustomAchieve.transform.GetChild(0);
            Copy_Grid_GameObject(TransChild, Max_Usemap_AchieveCount);
        }

        // count is the running child index across maps and reward slots: map 0 uses children 0 to
        // 2, and map 1 uses children 3 to 5. Child 0 is the template itself, so the template
        // becomes the first row.
        int count = 0;


        for (int i = 0; i < NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetListCount(); ++i)
        {
            for (int j = 0; j < 3; j++)
            {
                Transform origChild = Grid_CustomAchieve.transform.GetChild(count);
                if (null == origChild)
                {
                    continue;
                }

                origChild.gameObject.SetActive(true);
                string name = string.Format("Custom");

                origChild.gameObject.name = name;


                CommonAchieve_UI uiInfo = new CommonAchieve_UI();

                uiInfo.GameObj_Root = origChild.gameObject;

                //타이틀
                BindControl(origChild, ref uiInfo.Label_Title, "Label_Title");

                //별
                Transform tfmStar = NkUtil.GetChildNoRecursive(origChild, "Star");
                Transform tfmGridStar = NkUtil.GetChildNoRecursive(tfmStar, "Grid");

                // Only the third child of the star grid (index 2) is kept as the row's single
                // star; every other star is hidden.
                for (int k = 0; k < tfmGridStar.childCount; ++k)
                {
                    if (2 == k)
                    {
                        uiInfo.Sprite_Star = tfmGridStar.GetChild(k).GetComponent<UISprite>();
                    }
                    else
                    {
                        tfmGridStar.GetChild(k).gameObject.SetActive(false);
                    }
                }


                //달성조건
                BindControl(origChild, ref uiInfo.Label_Status, "Label_Status");

                //진행도
                Transform tfmGauge = NkUtil.GetChildNoRecursive(origChild, "Gauge");
                BindControl(tfmGauge, ref uiInfo.Label_Mount, "Label_Mount");
                BindControl(tfmGauge, ref uiInfo.Slider_Achieve, "ProgressBar");

                //보상받기
                BindControl(origChild, ref uiInfo.Btn_Reward, "RewardGet_Button");
                // Unlike the content rows, the reward sprite, reward label and disabled overlay
                // sit under the reward button.
                BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Sprite_Cash, "Sprite (jade)");
                BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Label_Reward, "Label_RewardCash");
                uiInfo.Trans_DisableObj = NkUtil.GetChildNoRecursive(uiInfo.Btn_Reward.transform, "Sprite_DisabledBg");

                //준비중
                Transform tfmTextBoxApproach = NkUtil.GetChildNoRecursive(origChild, "TextBox_Approach");
                uiInfo.GameObj_Approch = tfmTextBoxApproach.gameObject;

                //최대치
                BindControl(origChild, ref uiInfo.Label_Max, "Label_Max");
                // The max label and its background start hidden; Update_CustomUI shows them for
                // claimed rewards.
                uiInfo.Label_Max.gameObject.SetActive(false);
                
                uiInfo.Trans_Max = NkUtil.GetChildNoRecursive(uiInfo.Label_Max.transform, "Label_MaxBg");
                    uiInfo.Trans_Max.gameObject.SetActive(false);

                //이벤트 바인드
                BindEvent(uiInfo.Btn_Reward, OnClick_Reward);

                // Row order in m_listCustomAchieve_UI follows child order, and Update_CustomUI
                // fills the rows by index.
                m_listCustomAchieve_UI.Add(uiInfo);
                ++count;
            }
        }

        // The child with this name is removed from the grid. Unity destroys it at the end of the
        // frame, so it still counts as a child until then.
        Transform resetObj = NkUtil.GetChildNoRecursive(Grid_CustomAchieve.transform, "pvp_Achievement_Custom2");
        UnityEngine.Object.Destroy(resetObj.gameObject);
    }


    //전용맵 플레이 전투 개별 도전과제 보상 요청
    private void OnClick_Reward()
    {
        // Both custom and normal rows call this. The clicked button's data is the
        // CommonAchieve_Info object stored by Update_CustomUI or Update_NormalUI.
        Send_Get_Reward((CommonAchieve_Info)((UIButtonEx)UIButton.current).data);
    }


    private void Send_Get_Reward(CommonAchieve_Info data)
    {
        if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(2)) //버튼 클릭 중복방지
        {
            return;
        }

		// A row that is not ready to be claimed shows system text 485 instead of sending a
		// request.
		if( data.IsCanReward == false )
		{
            GlobalFunc.SetSystemMessageTextKey("system", 485);
            return;
		}

        // The packet carries the map kind, the battle type (4 for usemap rows, the reward type for
        // normal rows), the reward slot, the current value and the row index. The OnComplete
        // reward methods take that row index to find the row they update.
        PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ packet = new PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ();
        packet.i32UsemapKind = data.MapKind;
        packet.byBattleType = (byte)data.BattleType;
        packet.byRewardType = (byte)data.RewardIndex;
        packet.i32CurrValue = data.CurrValue;
        packet.i32UIIndex = data.UIIndex;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ, packet);
    }
    

    //전용맵 리스트 정보.
    private List<CommonAchieve_Info> Get_List_CustomAchieve_Info()
    {
        // Both custom counters restart at 0 and are rebuilt in the loop: claimable rewards raise
        // the badge count, and claimed ones raise the completed count.
        Curr_Usemap_AchieveCompleteCnt = 0;
        Curr_Usemap_AchieveCount = 0;

        // 전용맵 분류 전투 UI를 위해 "전용맵 리스트"를 가져옴.
        int iDataIndex = 0;
        
        m_listCustomAchieve_Info.Clear();

        foreach (BaseTable.NrTableUsemapControl usemapTemp in NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetList())
        {
            for (int iRewardIndex = 0; iRewardIndex < 3; iRewardIndex++)
            {
                // The PvP map entry is looked up by usemap kind plus 1000000. The lookup runs
                // inside the slot loop, so a missing entry logs three warnings and drops all three
                // slots.
                BaseTable.NrPvpMapInfo usemapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(usemapTemp.usemapKind + 1000000);

                if (usemapInfo == null)
                {
                    NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", usemapTemp.usemapKind + 1000000);
                    continue;
                }

                //전용맵 Draw.
                if (usemapInfo.maptype == 3)
                {
                    if (NrTSingleton<LobbyTutorial>.Instance.IsHideRtsMap(usemapInfo.mapkind)) // 운영측 요청으로 미리 Open 하지 않기로 변경.
                    {
                        continue;
                    }

                    // 실제 데이터 저장.
                    CommonAchieve_Info info = new CommonAchieve_Info();
                    // Usemap entries always carry battle type 4, which is sent in the reward
                    // packet.
                    info.BattleType = 4;
                    // DataIndex counts only the entries that pass the map-type-3 and hidden-map
                    // checks, so it gives the tie-break order within a sort group.
                    info.DataIndex = iDataIndex;
                    info.MapKind = usemapTemp.usemapKind;
                    info.RewardIndex = iRewardIndex;
                    info.IsAchievement = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_Achieve(usemapTemp.usemapKind, iRewardIndex);
                    info.IsCompleteReward = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_Reward(usemapTemp.usemapKind, (byte)iRewardIndex);
                    // Claimable means achieved but not yet claimed.
                    info.IsCanReward = info.IsAchievement && !(info.IsCompleteReward);

                    float maxValue = usemapTemp.reward_Value[iRewardIndex];
                    info.CurrValue = NrTSingleton<UsemapAchieveManager>.Instance.Get_CurrentAchieve_Value(usemapTemp.usemapKind, iRewardIndex);

                    if (info.IsCanReward) // 보상받을 수 있는 업적
                    {
                        info.SortType = (int)E_SORT_TYPE.E_CAN_RECIEVE_ACHIEVEMENT;
                        Curr_Usemap_AchieveCompleteCnt++;
                    }
                    else if (info.IsCompleteReward) // 완료한 업적.
                    {
                        info.SortType = (int)E_SORT_TYPE.E_COMPLETE;
                        Curr_Usemap_AchieveCount++;
                    }
                    else    // 미완료 업적.
                    {
                        // Unclaimed rows that reach 80% of the goal count as nearly done: 40 of 50
                        // gives 0.8 and counts, while 39 of 50 gives 0.78 and does not. A goal of
                        // 0 or less divides by 1 instead.
                        float rate = info.CurrValue / (maxValue <= 0 ? 1 : maxValue);
                        if (rate >= 0.8f)
                        {
                            info.SortType = (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT;
                        }
                        else
                        {
                            info.SortType = (int)E_SORT_TYPE.E_NOT_COMPLETE;
                        }
                    }

                    m_listCustomAchieve_Info.Add(info);
                    ++iDataIndex;
                }                
            }
        }

        // After sorting, claimable rows come first, then nearly done, not complete and claimed
        // rows, each group in DataIndex order.
        m_listCustomAchieve_Info.Sort(SortByType);

        return m_listCustomAchieve_Info;
    }

    //전용맵의 도전과제를 보여주기 위한 UI.
    public void Update_CustomUI()
    {
        // The returned list is the shared m_listCustomAchieve_Info, cleared, rebuilt and sorted on
        // each call.
        List<CommonAchieve_Info> m_listTempCustomAchieve_Info = Get_List_CustomAchieve_Info();

        for (int i = 0; i < m_listCustomAchieve_UI.Count; ++i)
        {
            CommonAchieve_UI uiInfo = m_listCustomAchieve_UI[i];
            // Rows past the end of the data are hidden. Rows are reused in sorted order, so a
            // row's content changes when the sort changes.
            if (i >= m_listTempCustomAchieve_Info.Count)
            {
                // 정보가 없으면 비활성화.
                uiInfo.GameObj_Root.SetActive(false);
            }
            else
            {
                CommonAchieve_Info info = m_listTempCustomAchieve_Info[i];
                // UIIndex records which row shows this entry, so a reward result can find the row
                // by index.
                info.UIIndex = i;

                uiInfo.GameObj_Root.SetActive(true);
                uiInfo.Btn_Reward.data = info;

                BaseTable.NrTableUsemapControl usemapTemp = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(info.MapKind);

                //테이블 정보 체크.
                if (usemapTemp == null)
                {
                    NDebug.LogError("NrTableUsemapControl is null - kind {0}", info.MapKind);
                    continue;
                }

                // The goal, texts and rewards come from the usemap control row for this slot, and
                // the current value is read again from UsemapAchieveManager.
                int _RewardLangID = usemapTemp.reward_Lang_ID[info.RewardIndex];
                int _RawardValue = usemapTemp.reward_Value[info.RewardIndex];
                int _CurrentValue = NrTSingleton<UsemapAchieveManager>.Instance.Get_CurrentAchieve_Value(info.MapKind, info.RewardIndex);
                int _RewardCash = usemapTemp.reward_Cash[info.RewardIndex];
                int _RewarExploit = usemapTemp.reward_Exploit[info.RewardIndex];
                
                uiInfo.Label_Title.text = NTextManager.Instance.GetText("usemap", usemapTemp.title_lang_id);


                // 보상내용 체크.
                string _LangText = string.Empty;
                string _ExplainText = string.Empty;
                _LangText = NTextManager.Instance.GetText("UseMap", _RewardLangID);

                // info 에 해당하는 정보로 텍스트 정보 만들기.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _ExplainText, _LangText, "param", _RawardValue);

                //UI_SET
                string ret = string.Empty;
                ret = _ExplainText;

                uiInfo.Label_Status.text = ret;

                //UI_SET
                string _SpriteName = info.IsCompleteReward ? "Icon_Star" : "Icon_Star_Empty";
                uiInfo.Sprite_Star.spriteName = _SpriteName;
                uiInfo.Sprite_Star.gameObject.SetActive(true);

                if (uiInfo.GameObj_Effect != null)
                {
                    uiInfo.GameObj_Effect.SetActive(false);
                }

                // A nonzero cash reward shows the jade icon and the cash amount. Otherwise the
                // exploit amount is shown with the PvP score icon and a different interface text.
                bool bIsCash = _RewardCash != 0;
                uiInfo.Sprite_Cash.gameObject.SetActive(true);
                uiInfo.Sprite_Cash.spriteName = bIsCash ? "Icon_Jade" : "Icon_Score_PVP";
                int _tempValue = (bIsCash ? _RewardCash : _RewarExploit);
                int _tempTextIndex = (bIsCash ? 2117 : 2116);
                uiInfo.Label_Reward.text = string.Format("{0}{1:N0}[-]", NTextManager.Instance.GetText("interface", _tempTextIndex), _tempValue);

                uiInfo.Label_Mount.text = string.Format("{0:N0}[-] / {1:N0}[-]", _CurrentValue, _RawardValue);

                // Progress is capped at 1: 120 of 100 gives a full bar, and 30 of 100 gives 0.3.
                float _ProgressBar = Mathf.Min ( _CurrentValue / (float)_RawardValue , 1.0f);
                uiInfo.Slider_Achieve.value = _ProgressBar;
                
                bool isComingSoon = info.SortType == (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT;
                uiInfo.GameObj_Approch.SetActive(isComingSoon);

                uiInfo.Label_Max.gameObject.SetActive(info.IsCompleteReward);
                uiInfo.Trans_Max.gameObject.SetActive(info.IsCompleteReward);

                // Only claimable rows can be clicked; every other row shows the disabled overlay.
                uiInfo.Btn_Reward.isEnabled = info.IsCanReward;
                uiInfo.Trans_DisableObj.gameObject.SetActive(!info.IsCanReward);
            }
        }

        // The grid and scroll view are repositioned on every call, so each refresh returns the
        // list to its start.
        Grid_CustomAchieve.Reposition();
        ScrollView_CustomAchieve.ResetPosition();
    }
    //Sorting
    private int SortByType(CommonAchieve_Info info1, CommonAchieve_Info info2)
    {
        // Higher SortType comes first (4 before 1). Equal types fall back to ascending DataIndex,
        // and every other case returns 1.
        if (info1.SortType > info2.SortType)
        {
            return -1;
        }
        else if (info1.SortType == info2.SortType)
        {
            if (info1.DataIndex < info2.DataIndex)
            {
                return -1;
            }
            else if (info1.DataIndex == info2.DataIndex)
            {
                return 0;
            }
        }

        return 1;
    }

    //그리드 항목 복사
    private void Copy_Grid_GameObject(Transform TransChild, int a_nCopyCount)
    {
        // Clones go under the template's parent and keep its scale and name. Resetting the name
        // drops the suffix Unity adds to instantiated objects.
        for (int i = 0; i < a_nCopyCount; ++i)
        {
            GameObject copyObj = UnityEngine.Object.Instantiate(TransChild.gameObject) as GameObject;
            copyObj.transform.parent = TransChild.parent;
            copyObj.transform.localScale = TransChild.localScale;
            copyObj.name = TransChild.name;
        }
    }

    //카테고리 클릭
    private void OnClick_Custom()
    {
        // A toggle that is already on means this tab is showing, so the click is logged and
        // dropped. The two handlers below use the same check.
        if (dic_MapCategory[E_SelectType.E_CUSTOM].Toggle_Category.value)
        {
            NDebug.Log("중복클릭");
            return;
        }

        Active_Category((int)E_SelectType.E_CUSTOM);
    }

    private void OnClick_NormalBattle()
    {
        if (dic_MapCategory[E_SelectType.E_NORMAL].Toggle_Category.value)
        {
            NDebug.Log("중복클릭");
            return;
        }

        Active_Category((int)E_SelectType.E_NORMAL);
    }

    private void OnClick_Contents()
    {
        if (dic_MapCategory[E_SelectType.E_CONTENTS].Toggle_Category.value)
        {
            NDebug.Log("중복클릭");
            return;
        }

        Active_Category((int)E_SelectType.E_CONTENTS);
    }

    //도전과제 보상결과
    public void OnComplete_Usemap_Reward(int UIIndex)
    {
		NDebug.Log("UIIndex : {0}", UIIndex );

        //UI 갱신
        CommonAchieve_UI uiInfo = m_listCustomAchieve_UI[UIIndex];

        // The row is updated in place without re-sorting. Its info is flagged as claimed and the
        // button is disabled, so the list order stays as it is until the next Update_CustomUI.
        CommonAchieve_Info info = (CommonAchieve_Info)(uiInfo.Btn_Reward.data);
        info.IsCanReward = false;
        info.IsCompleteReward = true;

        uiInfo.Btn_Reward.data = info;
        uiInfo.Btn_Reward.isEnabled = false;
        uiInfo.Trans_DisableObj.gameObject.SetActive(true);
        uiInfo.Label_Max.gameObject.SetActive(true);

        // The claimed count goes up and the total label is rewritten with the custom ratio; for
        // example, 5 of 30 becomes 6 of 30 and shows 20%.
        ++Curr_Usemap_AchieveCount;

        Set_Total_Achievement(Curr_Usemap_AchieveCount, Max_Usemap_AchieveCount);

        // The claimable count drops by one, clamped at 0, and the custom badge is refreshed from
        // it.
        --Curr_Usemap_AchieveCompleteCnt;
        if (Curr_Usemap_AchieveCompleteCnt <= 0)
        {
            Curr_Usemap_AchieveCompleteCnt = 0;
        }
        Set_UpdateAchieve(E_SelectType.E_CUSTOM);

        ShowStarEffect(uiInfo);
    }
    //도전과제_UI
    public void Set_UpdateAchieve(E_SelectType E_type)
    {
        // Only the three tab types have counters and dictionary entries. E_NONE or E_MAX would
        // give a count of 0 and then fail the dictionary lookup.
        int nCount = 0; 

        switch(E_type)
        {
            case E_SelectType.E_CONTENTS:
                nCount = Curr_Contents_AchieveCompleteCnt;
                break;
            case E_SelectType.E_CUSTOM:
                nCount = Curr_Usemap_AchieveCompleteCnt;
                break;
            case E_SelectType.E_NORMAL:
                nCount = Curr_Map_AchieveCompleteCnt;
                break;
        }
        
        Set_UpdateAchieve(E_type, nCount);
    }

    public void Set_UpdateAchieve(E_SelectType E_type, int a_nCount)
    {
        int nCount = a_nCount;
        // The badge shows only for a positive count, and its label uses group separators, so 1200
        // shows as 1,200.
        bool bActive = (nCount > 0) ? true : false;
        dic_MapCategory[E_type].Trans_UpdateAchieve.gameObject.SetActive(bActive);
        dic_MapCategory[E_type].Label_UpdateAchieve.text = string.Format("{0:N0}", nCount);
    }

    //도전과제 별이펙트
    private void ShowStarEffect(CommonAchieve_UI uiInfo)
    {
        // Works like the content-row effect, except that the star is also forced to the full
        // sprite here.
        if (uiInfo.GameObj_Effect != null)
        {
            uiInfo.GameObj_Effect.SetActive(false);
        }
        else
        {
            // 이펙트 없으면 생성
            string filePath = "Prefabs/Effects/eff_ui_questachievement";
            UnityEngine.Object old_obj = TsLoaderManager.Instance.Load_Object(filePath);
            if (null == old_obj)
            {
                return;
            }

            uiInfo.GameObj_Effect = UnityEngine.Object.Instantiate(old_obj) as GameObject;
            if (uiInfo.GameObj_Effect == null)
            {
                return;
            }
        }

        uiInfo.Sprite_Star.spriteName = "Icon_Star";

        // Same placement as the content effect: the effect is parented to the star, and its local
        // y is half the star's width.
        Vector3 pos = uiInfo.Sprite_Star.transform.position;
        pos.y = uiInfo.Sprite_Star.width * 0.5f;

        uiInfo.GameObj_Effect.transform.parent = uiInfo.Sprite_Star.transform;
        uiInfo.GameObj_Effect.transform.localPosition = pos;
        uiInfo.GameObj_Effect.SetActive(true);

        AudioManager.Instance.PlayUI(this.UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP);

    }
    #endregion




    #region ( 일반맵 분류 전투 ) Normal
    
    //일반맵 플레이 전투 컨트롤 설정
    private void SetControl_Normal()
    {
        // The row count comes from TablePvpBattleReward.GetCount with the same value 2 that
        // Get_List_NormalAchieve_Info filters on, and the first grid child is cloned that many
        // times.
        Max_Map_AchieveCount = NrTSingleton<TablePvpBattleReward>.Instance.GetCount(2);
        //최초1회 복사 하기
        if (Grid_NormalAchieve.transform.childCount != 0)
        {
            Transform TransChild = Grid_NormalAchieve.transform.GetChild(0);
            Copy_Grid_GameObject(TransChild, Max_Map_AchieveCount);
        }
                
        // Rows are taken from children 0 to Max_Map_AchieveCount - 1, starting with the template
        // itself.
        for (int i = 0; i < Max_Map_AchieveCount; ++i)
        {

            Transform origChild = Grid_NormalAchieve.transform.GetChild(i);
            if (null == origChild)
            {
                continue;
            }

            origChild.gameObject.SetActive(true);
            string name = string.Format("Normal");

            origChild.gameObject.name = name;


            CommonAchieve_UI uiInfo = new CommonAchieve_UI();

            uiInfo.GameObj_Root = origChild.gameObject;

            //타이틀
            BindControl(origChild, ref uiInfo.Label_Title, "Label_Title");

            //별
            Transform tfmStar = NkUtil.GetChildNoRecursive(origChild, "Star");
            Transform tfmGridStar = NkUtil.GetChildNoRecursive(tfmStar, "Grid");

            // Same single-star setup as the custom rows: the child at index 2 is kept and the
            // others are hidden.
            for (int j = 0; j < tfmGridStar.childCount; ++j)
            {
                if (2 == j)
                {
                    uiInfo.Sprite_Star = tfmGridStar.GetChild(j).GetComponent<UISprite>();
                }
                else
                {
                    tfmGridStar.GetChild(j).gameObject.SetActive(false);
                }
            }

            

            //달성조건
            BindControl(origChild, ref uiInfo.Label_Status, "Label_Status");

            //진행도
            Transform tfmGauge = NkUtil.GetChildNoRecursive(origChild, "Gauge");
            BindControl(tfmGauge, ref uiInfo.Label_Mount, "Label_Mount");
            BindControl(tfmGauge, ref uiInfo.Slider_Achieve, "ProgressBar");

            //보상받기
            BindControl(origChild, ref uiInfo.Btn_Reward, "RewardGet_Button");
            BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Sprite_Cash, "Sprite (jade)");
            BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Label_Reward, "Label_RewardCash");
            uiInfo.Trans_DisableObj = NkUtil.GetChildNoRecursive(uiInfo.Btn_Reward.transform, "Sprite_DisabledBg");

            //준비중
            Transform tfmTextBoxApproach = NkUtil.GetChildNoRecursive(origChild, "TextBox_Approach");
            uiInfo.GameObj_Approch = tfmTextBoxApproach.gameObject;

            //최대치
            BindControl(origChild, ref uiInfo.Label_Max, "Label_Max");
            uiInfo.Label_Max.gameObject.SetActive(false);

            uiInfo.Trans_Max = NkUtil.GetChildNoRecursive(uiInfo.Label_Max.transform, "Label_MaxBg");
            uiInfo.Trans_Max.gameObject.SetActive(false);

            //이벤트 바인드
            BindEvent(uiInfo.Btn_Reward, OnClick_Reward);

            m_listNormalAchieve_UI.Add(uiInfo);
        }

        // The child with this name is removed at the end of the frame.
        Transform resetObj = NkUtil.GetChildNoRecursive(Grid_NormalAchieve.transform, "pvp_Achievement_NormalBattle2");
        UnityEngine.Object.Destroy(resetObj.gameObject);
    }

    //일반맵 리스트 정보.
    private List<CommonAchieve_Info> Get_List_NormalAchieve_Info()
    {
        // Counters restart at 0 and are rebuilt as in the custom list: claimable rows raise the
        // badge count, and claimed rows raise the completed count.
        Curr_Map_AchieveCompleteCnt = 0;
        Curr_Map_AchieveCount = 0;

        // 일반맵 리스트 분류 전투 UI를 위해 "일반맵 리스트"를 가져옴.
        int iDataIndex = 0;

        m_listNormalAchieve_Info.Clear();

        foreach ( KeyValuePair<string, NrTablePvpBattleReward> iter in NrTSingleton<TablePvpBattleReward>.Instance.GetDictionary())
        {
            string[] temp = iter.Key.Split('.'); //[0]: map_kind [1]:locale_value [2]: reward_type

            // int.Parse throws on a segment that is not a number, and a key with fewer than three
            // parts throws on temp[2]. For example, key 101.0.2 gives map 101 and reward type 2,
            // and only reward type 2 is kept.
            int map_Kind = int.Parse(temp[0]);
            int Reward_Type = int.Parse(temp[2]);

            if (Reward_Type != 2)
            {
                continue;
            }

            BaseTable.NrPvpMapInfo usemapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(map_Kind);

            if (usemapInfo == null)
            {
                NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", map_Kind);
                continue;
            }
            
            // 실제 데이터 저장.
            CommonAchieve_Info info = new CommonAchieve_Info();
            // BattleType takes the key's reward type and RewardIndex takes the row's reward_type
            // field. Update_NormalUI uses both, together with MapKind, to find the same table row
            // again.
            info.BattleType = (int)Reward_Type;
            info.DataIndex = iDataIndex;
            info.MapKind = map_Kind;
            info.RewardIndex = iter.Value.reward_type;
            info.RewardValueType = iter.Value.reward_value_type;

            info.IsAchievement = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Is_Complete_Achieve(map_Kind, iter.Value.reward_type, Reward_Type);
            info.IsCompleteReward = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Is_Complete_Reward(map_Kind, iter.Value.reward_type, Reward_Type);
            info.IsCanReward = info.IsAchievement && !(info.IsCompleteReward);

            float maxValue = iter.Value.reward_value;
            info.CurrValue = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Get_CurrAchiveValue(map_Kind, Reward_Type, iter.Value.reward_value_type);

            if (info.IsCanReward) // 보상받을 수 있는 업적
            {
                info.SortType = (int)E_SORT_TYPE.E_CAN_RECIEVE_ACHIEVEMENT;
                Curr_Map_AchieveCompleteCnt++;
            }
            else if (info.IsCompleteReward) // 완료한 업적.
            {
                info.SortType = (int)E_SORT_TYPE.E_COMPLETE;
                Curr_Map_AchieveCount++;
            }
            else    // 미완료 업적.
            {
                // Same 80% nearly-done rule and divide-by-1 guard as the custom list.
                float rate = info.CurrValue / (maxValue <= 0 ? 1 : maxValue);
                if (rate >= 0.8f)
                {
                    info.SortType = (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT;
                }
                else
                {
                    info.SortType = (int)E_SORT_TYPE.E_NOT_COMPLETE;
                }
            }

            m_listNormalAchieve_Info.Add(info);
            ++iDataIndex;
            
        }

        m_listNormalAchieve_Info.Sort(SortByType);

        return m_listNormalAchieve_Info;
    }

    //일반맵의 도전과제를 보여주기 위한 UI.
    public void Update_NormalUI()
    {
        // The returned list is the shared m_listNormalAchieve_Info, rebuilt and sorted on each
        // call, and rows are filled by index as in Update_CustomUI.
        List <CommonAchieve_Info> m_listTempNormalAchieve_Info = Get_List_NormalAchieve_Info();
        
        for (int i = 0; i < m_listNormalAchieve_UI.Count; ++i)
        {
            CommonAchieve_UI uiInfo = m_listNormalAchieve_UI[i];
            if (i >= m_listTempNormalAchieve_Info.Count)
            {
                // 정보가 없으면 비활성화.
                uiInfo.GameObj_Root.SetActive(false);
            }
            else
            {
                CommonAchieve_Info info = m_listTempNormalAchieve_Info[i];
                info.UIIndex = i;

                uiInfo.GameObj_Root.SetActive(true);
                uiInfo.Btn_Reward.data = info;

                // The reward row is found again by map kind, reward index and battle type.
                NrTablePvpBattleReward usemapTemp = NrTSingleton<TablePvpBattleReward>.Instance.Get(info.MapKind, info.RewardIndex, info.BattleType);

                //테이블 정보 체크.
                if (usemapTemp == null)
                {
                    NDebug.LogError("NrTableUsemapControl is null - kind {0}", info.MapKind);
                    continue;
                }
                
                int Achieve_Value = usemapTemp.reward_value;
                int _CurrentValue = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Get_CurrAchiveValue(info.MapKind, info.BattleType, info.RewardValueType);
                int _RewardCash = usemapTemp.reward_cash;
                int _RewarExploit = usemapTemp.reward_exploit;
                                
                BaseTable.NrPvpMapInfo map_Info = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(info.MapKind);

                if (map_Info == null)
                {
                    NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", info.MapKind);
                }
                else
                {
                    uiInfo.Label_Title.text = NTextManager.Instance.GetText(map_Info.title_type, map_Info.title_idx);

                    // 보상내용 체크.
                    string _LangText = string.Empty;
                    string _ExplainText = string.Empty;
                    _LangText = NTextManager.Instance.GetText(usemapTemp.reward_lang_type, usemapTemp.reward_lang_id);

                    // info 에 해당하는 정보로 텍스트 정보 만들기.
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _ExplainText, _LangText, "param", Achieve_Value);

                    //UI_SET
                    string ret = string.Empty;
                    ret = _ExplainText;

                    uiInfo.Label_Status.text = ret;

                    //UI_SET
                    string _SpriteName = info.IsCompleteReward ? "Icon_Star" : "Icon_Star_Empty";
                    uiInfo.Sprite_Star.spriteName = _SpriteName;
                    uiInfo.Sprite_Star.gameObject.SetActive(true);

                    if (uiInfo.GameObj_Effect != null)
                    {
                        uiInfo.GameObj_Effect.SetActive(false);
                    }

                    bool bIsCash = _RewardCash != 0;
                    uiInfo.Sprite_Cash.gameObject.SetActive(true);
                    uiInfo.Sprite_Cash.spriteName = bIsCash ? "Icon_Jade" : "Icon_Score_PVP";
                    int _tempValue = (bIsCash ? _RewardCash : _RewarExploit);
                    int _tempTextIndex = (bIsCash ? 2117 : 2116);
                    uiInfo.Label_Reward.text = string.Format("{0}{1:N0}[-]", NTextManager.Instance.GetText("interface", _tempTextIndex), _tempValue);

                    uiInfo.Label_Mount.text = string.Format("{0:N0}[-] / {1:N0}[-]", _CurrentValue, Achieve_Value);

                    // Capped at 1 as in the custom list, so a value past the goal shows a full
                    // bar.
                    float _ProgressBar = Mathf.Min(_CurrentValue / (float)Achieve_Value, 1.0f);
                    uiInfo.Slider_Achieve.value = _ProgressBar;

                    bool isComingSoon = info.SortType == (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT;
                    uiInfo.GameObj_Approch.SetActive(isComingSoon);

                    uiInfo.Label_Max.gameObject.SetActive(info.IsCompleteReward);
                    uiInfo.Trans_Max.gameObject.SetActive(info.IsCompleteReward);

                    uiInfo.Btn_Reward.isEnabled = info.IsCanReward;
                    uiInfo.Trans_DisableObj.gameObject.SetActive(!info.IsCanReward);
                }
            }
        }

        Grid_NormalAchieve.Reposition();
        ScrollView_NormalAchieve.ResetPosition();
    }

    public void OnComplete_Normal_Reward( int UIIndex )
    {
        NDebug.Log("UIIndex : {0}", UIIndex);

        // Same in-place update as OnComplete_Usemap_Reward, but using the normal counters, the
        // normal total and the normal badge.
        CommonAchieve_UI uiInfo = m_listNormalAchieve_UI[UIIndex];

        CommonAchieve_Info info = (CommonAchieve_Info)(uiInfo.Btn_Reward.data);
        info.IsCanReward = false;
        info.IsCompleteReward = true;

        uiInfo.Btn_Reward.data = info;
        uiInfo.Btn_Reward.isEnabled = false;
        uiInfo.Trans_DisableObj.gameObject.SetActive(true);
        uiInfo.Label_Max.gameObject.SetActive(true);

        ++Curr_Map_AchieveCount;

        Set_Total_Achievement(Curr_Map_AchieveCount, Max_Map_AchieveCount);

        --Curr_Map_AchieveCompleteCnt;
        if (Curr_Map_AchieveCompleteCnt <= 0)
        {
            Curr_Map_AchieveCompleteCnt = 0;
        }
        Set_UpdateAchieve(E_SelectType.E_NORMAL);

        ShowStarEffect(uiInfo);
    }

    #endregion

    #region 카테고리 내용.
	/// <summary>
	/// Controls for one tab, kept in dic_MapCategory: the checkbox used as both toggle and button,
	/// the drag panel shown for the tab, and the badge transform with its count label.
	/// </summary>
	private class UICategoryInfo
	{
		public UIToggle				Toggle_Category;
		public UIButtonEx			Btn_Category;
        public UILabel              Label_Title;
        public Transform            Trans_Root;

        public Transform            Trans_UpdateAchieve;
        public UILabel              Label_UpdateAchieve;
	}
    #endregion
    #region 도전과제 정렬 용 데이터
    /// <summary>
    /// One content entry for sorting. Type 1 is a TablePvPAchievementInfo kind and type 2 a
    /// TableAchievementInfo kind. The rate is rewritten for completed entries so SetData can tell
    /// when it changes.
    /// </summary>
    public class OrderInfo
    {
        public int kind;
        public bool isComingSoon;
        public float rate;
        public int order;
        public bool isAllComplete;
        public byte type;
    }
    #endregion
    #region 미리읽기 UI 리스트용 구조체
    /// <summary>
    /// Controls of one prebuilt content row. _sprSpriteList holds the five stars in order, and
    /// ShowStarEffect creates _goEffectPrefab on first use.
    /// </summary>
    public class ContentItem
    {
        public GameObject _go;
        public UILabel _labelTitle;
        public List<UISprite> _sprSpriteList = new List<UISprite>();
        public UILabel _labelStatus;
        public UILabel _labelMount;
        public UISlider _sliderProgressBar;
        public UISprite _sprCash;
        public UILabel _labelRewardCash;
        public GameObject _goApproach;
        public UILabel _labelMax;
        public UIButtonEx _btnRewardGet;

        //콘텐츠 별 이펙트
        public GameObject _goEffectPrefab;
    }
    #endregion

    #region 데이타 구조체
    //도전과제 공통 UI 구조체
    private class CommonAchieve_UI
    {
        /// <summary>
        /// Hidden by Update_CustomUI or Update_NormalUI when no entry is left for this row.
        /// </summary>
        public GameObject GameObj_Root;


        public UILabel Label_Title;

        public UILabel Label_Status; // 내용

        public UILabel Label_Mount;
        /// <summary>
        /// Third star of the row's star grid, the only one left visible.
        /// </summary>
        public UISprite Sprite_Star;
        public UISlider Slider_Achieve;

        public UISprite Sprite_Cash;
        public UILabel Label_Reward;

        public GameObject GameObj_Approch;

        public UILabel Label_Max;
        public Transform Trans_Max;
        public UIButtonEx Btn_Reward;

        /// <summary>
        /// Overlay shown whenever the reward cannot be claimed.
        /// </summary>
        public Transform Trans_DisableObj;

        /// <summary>
        /// 도전과제 이펙트 START !!!!!!!!!!!
        /// 별이미지에 같이 달려서 나와야함. 
        /// </summary>
        public GameObject GameObj_Effect;
        /// <summary>
        /// 도전과제 이펙트 END !!!!!!!!!!!!!!!!
        /// </summary>
    }

	//공통 데이터.
	public class CommonAchieve_Info
	{
		/// <summary>
		/// 4 for usemap entries, or the key's reward type for normal entries; sent as byBattleType.
		/// </summary>
		public int BattleType;
		/// <summary>
		/// Holds an E_SORT_TYPE value as an int, so that SortByType can compare entries.
		/// </summary>
		public int SortType;
		/// <summary>
		/// The entry's position before sorting, used to break ties inside a sort group.
		/// </summary>
		public int DataIndex;
		/// <summary>
		/// Index of the row that shows this entry; sent in the packet and used by the OnComplete
		/// reward methods.
		/// </summary>
		public int UIIndex; 
		public int MapKind;
		/// <summary>
		/// Slot 0 to 2 for usemap entries, or the table row's reward_type for normal ones.
		/// </summary>
		public int RewardIndex; 
		public int RewardValueType; 
		/// <summary>
		/// Progress read when the list was built; the rows themselves show a freshly read value.
		/// </summary>
		public int CurrValue; 
		public bool IsAchievement; 
		public bool IsCompleteReward; 
		/// <summary>
		/// True only when the achievement is met and its reward has not yet been claimed.
		/// </summary>
		public bool IsCanReward;
	}
    #endregion    

}
