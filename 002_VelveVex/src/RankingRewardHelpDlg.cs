/*
 * Builds and fills a three-tab help dialog about ranking rewards for two ranking types, the PVP
 * grade ranking and the world ranking. BindUIControls finds the tab buttons and panels. It then
 * clones a template row once per reward-table entry for the user's current grade, and once per
 * tier 1 to 7. It stores wrappers for those clones in dictionaries keyed by ranking type or tier
 * number, and destroys each template. Open shows the first tab, then Update_MyRewardInfo and
 * Update_TierRewardInfo write gold, exploit, rank ranges and grade icons into the stored rows,
 * using the reward tables and the ranking manager. Tab clicks only switch the visible panel and
 * reset scroll positions at the end of the frame.
 */
using BaseTable;
using ValtaNix;
using PROTOCOL.COMMON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankingRewardHelpDlg : UIForm
{
    /// <summary>
    /// Number of tiers; tier rows are built and filled for tier numbers 1 through MAX_RANK_COUNT
    /// inclusive, so tiers 1..7.
    /// </summary>
    public const int MAX_RANK_COUNT = 7;
    public static string UI_NAME = "Ranking_Reward_Info";

    /// <summary>
    /// Values are used directly as indexes into m_tTabInfo; E_TT_NONE keeps slot 0 unused and
    /// E_TT_MAX (4) sizes the array.
    /// </summary>
    private enum eTabType
    {
        E_TT_NONE                   = 0,
        E_TT_RANKING_REWARD_INFO    = 1,
        E_TT_MY_REWARD_INFO         = 2,
        E_TT_GRADE_REWARD_INFO      = 3,

        E_TT_MAX,
    }

    /// <summary>
    /// Because this is a struct, its fields are set through the array element itself, as
    /// BindUIControls does; assigning to a local copy would leave m_tTabInfo unchanged.
    /// </summary>
    private struct tTabInfo
    {
        public Transform Trans_Root;                // 탭의 루트 오브젝트

        public UIButtonEx   Button_Tab;             // 버튼
        public UIToggle     Toggle_Tab;             // 토글
    }

    /// <summary>
    /// Wrapper for one cloned row on the my-reward tab: the rank range label, gold and exploit
    /// labels, and the mark shown on the row holding the user's own reward.
    /// </summary>
    private class cMyRewardInfoUI
    {
        public Transform    Trans_Root;
        public UILabel      Label_RankInfo;
        public UILabel      Label_GoldInfo;
        public UILabel      Label_ExploitInfo;

        public Transform    Trans_MyRankReward;

        /// <summary>
        /// Trans_Parent is the cloned row itself; both reward labels share the child name
        /// Label_RewardInfo, so they are told apart only by their parent node, Exploit_Reward or
        /// Resource_Reward.
        /// </summary>
        public cMyRewardInfoUI(Transform Trans_Parent)
        {
            this.Trans_Root = Trans_Parent;

            RankingRewardHelpDlg.BindControl( Trans_Parent, ref Label_RankInfo, "Label_Rank" );

            Transform Trans_Rewards = null;

            Trans_Rewards   = NkUtil.GetChildNoRecursive( Trans_Parent, "Exploit_Reward" );
            BindControl( Trans_Rewards, ref Label_ExploitInfo, "Label_RewardInfo" );
           
            Trans_Rewards   = NkUtil.GetChildNoRecursive( Trans_Parent, "Resource_Reward" );
            BindControl( Trans_Rewards, ref Label_GoldInfo, "Label_RewardInfo" );


            Trans_MyRankReward = NkUtil.GetChildNoRecursive( Trans_Parent, "Sprite_Mark" );
        }

        /// <summary>
        /// A single rank shows as one number, a span as a range: (3, 3) gives "3", (11, 20) gives
        /// "11 ~ 20".
        /// </summary>
        public void SetRank(int min, int max)
        {
            string strRank = string.Empty;

            if ( min == max )
            {
                strRank = string.Format("{0}", min);
            }
            else
            {
                strRank = string.Format("{0} ~ {1}", min, max);
            }

            Label_RankInfo.text = strRank;
        }
    }
    
    // 변수
    private UISprite    Sprite_PVPGrade;
    private UISprite    Sprite_RealmGrade;

    private UILabel     Label_PVPGrade;
    private UILabel     Label_RealmGrade;

    private Transform   Trans_PVPNoMydata;
    private Transform   Trans_RealmNoMydata;

    private UIScrollView    ScrollView_AllPVPRewardInfo;
    private UIScrollView    ScrollView_AllRealmRewardInfo;

    private UIScrollView    ScrollView_MyPVPRewardInfo;
    private UIScrollView    ScrollView_MyRealmRewardInfo;

    private UIGrid      Grid_MyPVPRewardInfo;
    private UIGrid      Grid_MyRealmRewardInfo;

    private UIButton    Btn_Close;
    
    /// <summary>
    /// Indexed by eTabType cast to int; slot 0 (E_TT_NONE) is never bound and is skipped by
    /// Active_Category.
    /// </summary>
    private tTabInfo[]                                  m_tTabInfo = new tTabInfo[(int)eTabType.E_TT_MAX];
    /// <summary>
    /// Rows per ranking type in creation order; Update_Data pairs the i-th row with the i-th reward
    /// entry after sorting by sort_num.
    /// </summary>
    private Dictionary<byte, List<cMyRewardInfoUI>>     m_dicMyRewardInfo = new Dictionary<byte, List<cMyRewardInfoUI>>();
    /// <summary>
    /// Tier number (1..7) to PVP tier row; adding a tier again replaces the stored wrapper instead
    /// of duplicating it.
    /// </summary>
    private Dictionary<int, cPVP_TierInfoUI>            m_dicPVPTierInfo = new Dictionary<int, cPVP_TierInfoUI>();
    /// <summary>
    /// Tier number (1..7) to world-ranking tier row, filled the same way as the PVP dictionary.
    /// </summary>
    private Dictionary<int, cRealm_TierInfoUI>          m_dicRealmTierInfo = new Dictionary<int, cRealm_TierInfoUI>();

    /// <summary>
    /// Builds all row objects once. How many my-reward rows exist depends on the user's grades at
    /// this moment; later updates only refill these rows and never add or remove any.
    /// </summary>
    public override void BindUIControls()
    {
        Transform Trans_Windown = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
        BindControl( Trans_Windown, ref Btn_Close, "CloseButton" );

        Transform Trans_Checkbox = NkUtil.GetChildNoRecursive(this.UIObject.transform, "CheckBox");
        // Button and toggle are bound from the same node name, so each tab checkbox supplies both
        // its click event and its checked state.
        BindControl( Trans_Checkbox, ref m_tTabInfo[(int)eTabType.E_TT_RANKING_REWARD_INFO].Button_Tab,     "Checkbox_RankingRewardInfo" );
        BindControl( Trans_Checkbox, ref m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Button_Tab,          "Checkbox_MyRewardInfo" );
        BindControl( Trans_Checkbox, ref m_tTabInfo[(int)eTabType.E_TT_GRADE_REWARD_INFO].Button_Tab,       "Checkbox_RewardInfo" );

        BindControl( Trans_Checkbox, ref m_tTabInfo[(int)eTabType.E_TT_RANKING_REWARD_INFO].Toggle_Tab,     "Checkbox_RankingRewardInfo" );
        BindControl( Trans_Checkbox, ref m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Toggle_Tab,          "Checkbox_MyRewardInfo" );
        BindControl( Trans_Checkbox, ref m_tTabInfo[(int)eTabType.E_TT_GRADE_REWARD_INFO].Toggle_Tab,       "Checkbox_RewardInfo" );

        Transform Trans_DragPanel = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel");
        // One content panel per tab under DragPanel; Active_Category shows exactly one of these
        // roots.
        m_tTabInfo[(int)eTabType.E_TT_RANKING_REWARD_INFO].Trans_Root    = NkUtil.GetChildNoRecursive( Trans_DragPanel, "Panel_RankingRewardInfo" );
        m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Trans_Root         = NkUtil.GetChildNoRecursive( Trans_DragPanel, "Panel_MyRewardInfo" );
        m_tTabInfo[(int)eTabType.E_TT_GRADE_REWARD_INFO].Trans_Root      = NkUtil.GetChildNoRecursive( Trans_DragPanel, "Panel_AllRewardInfo" );

        #region 내 보상 정보
        Transform Trans_MyRewardInfo = NkUtil.GetChildNoRecursive(m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Trans_Root, "DragPanel_MyRewardInfo");
        ScrollView_MyPVPRewardInfo  = Trans_MyRewardInfo.GetComponent<UIScrollView>();
        // The scroll view component sits on the DragPanel node itself, while the rows live under
        // its RewardGrid child, which is passed on to be cloned into.
        BindControl(ScrollView_MyPVPRewardInfo.transform, ref Grid_MyPVPRewardInfo, "RewardGrid");
        // 내 보상 정보 - 공략
        SetCtrl_MyRewardInfo(Grid_MyPVPRewardInfo.transform, (byte)eRANKING_TYPE.E_RT_PVP_GRADE, NrTSingleton<CUser>.Instance.Grade );

        Transform Trans_MyRewardInfo_2 = NkUtil.GetChildNoRecursive(m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Trans_Root, "DragPanel_MyRewardInfo_2");
        ScrollView_MyRealmRewardInfo    = Trans_MyRewardInfo_2.GetComponent<UIScrollView>();
        BindControl(ScrollView_MyRealmRewardInfo.transform, ref Grid_MyRealmRewardInfo, "RewardGrid");
        // 내 보상 정보 - 국가대항전
        SetCtrl_MyRewardInfo(Grid_MyRealmRewardInfo.transform, (byte)eRANKING_TYPE.E_RT_WORLD, NrTSingleton<CUser>.Instance.Plunder_Grade );

        Transform Trans_Grade               = NkUtil.GetChildNoRecursive( m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Trans_Root, "Title_Grade" );
        Transform Trans_PVPGrade            = NkUtil.GetChildNoRecursive( Trans_Grade, "StrategyGrade" );
        Transform Trans_RealmGrade          = NkUtil.GetChildNoRecursive( Trans_Grade, "RealmGrade" );
        BindControl( Trans_PVPGrade, ref Sprite_PVPGrade, "Sprite_Grade" ); 
        BindControl( Trans_PVPGrade, ref Label_PVPGrade, "Label_Grade" ); 
        BindControl( Trans_RealmGrade, ref Sprite_RealmGrade, "Sprite_Grade" ); 
        BindControl( Trans_RealmGrade, ref Label_RealmGrade, "Label_Grade" ); 

        // Backgrounds shown when the ranking manager has no record for that type;
        // Set_GradeTitleData toggles them.
        Trans_PVPNoMydata   = NkUtil.GetChildNoRecursive(m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Trans_Root, "Sprite_Strategy_bg");
        Trans_RealmNoMydata = NkUtil.GetChildNoRecursive(m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Trans_Root, "Sprite_Realm_bg");
        #endregion //#region 내 보상 정보


        #region 티어별 보상 정보
        // Tier tab: the PVP tier rows are created first, then the world-ranking tier rows from a
        // second grid built the same way.
        Transform Trans_AllRewardInfo = NkUtil.GetChildNoRecursive( m_tTabInfo[(int)eTabType.E_TT_GRADE_REWARD_INFO].Trans_Root, "DragPanel_Strategy_Reward" );
        ScrollView_AllPVPRewardInfo = Trans_AllRewardInfo.GetComponent<UIScrollView>();
        
        // 티얼별 보상 정보 - 공략
        Transform Trans_RewardInfoGrid = NkUtil.GetChildNoRecursive(Trans_AllRewardInfo, "RewardInfoGrid");        
        SetCtrl_TierRewardInfo(Trans_RewardInfoGrid, (byte)eRANKING_TYPE.E_RT_PVP_GRADE);


        Transform Trans_RealMReward = NkUtil.GetChildNoRecursive( m_tTabInfo[(int)eTabType.E_TT_GRADE_REWARD_INFO].Trans_Root, "DragPanel_Realm_Reward" );
        ScrollView_AllRealmRewardInfo = Trans_RealMReward.GetComponent<UIScrollView>();
        
        // 티어별 보상 정보 - 국가대항전
        Transform Trans_RewardInfoGrid2 = NkUtil.GetChildNoRecursive(Trans_RealMReward, "RewardInfoGrid");
        SetCtrl_TierRewardInfo(Trans_RewardInfoGrid2, (byte)eRANKING_TYPE.E_RT_WORLD);


        #endregion //#region 티어별 보상 정보
    }

    /// <summary>
    /// Clones the RewardInfo template seven times, once per tier 1..7, and hands each clone to the
    /// wrapper for that tier. It then destroys the template so only the clones remain. A rank type
    /// other than PVP grade or world still makes seven clones but registers none of them.
    /// </summary>
    public void SetCtrl_TierRewardInfo(Transform Trans_Parent, byte a_byRankType )
    {
        Transform Trans_RewardInfo = NkUtil.GetChildNoRecursive(Trans_Parent, "RewardInfo");

        for ( int i = 1; i < MAX_RANK_COUNT + 1; ++i )
        {
            Transform Trans_Object = CopyObject(Trans_RewardInfo);            

            if ( a_byRankType == (byte)eRANKING_TYPE.E_RT_PVP_GRADE )
            {
                Add_PVPTierInfo( Trans_Object, i );
            }
            else if ( a_byRankType == (byte)eRANKING_TYPE.E_RT_WORLD )
            {
                Add_RealmTierInfo( Trans_Object, i );
            }
        }
        Destroy(Trans_RewardInfo.gameObject);
    }

    /// <summary>
    /// Both branches build a fresh wrapper over the clone; if the tier already exists, the newer
    /// clone's wrapper replaces the old one.
    /// </summary>
    public void Add_PVPTierInfo(Transform Trans_Parent, int TierType)
    {
        if ( false == m_dicPVPTierInfo.ContainsKey(TierType) )
        {
            cPVP_TierInfoUI pvpTierInfo = new cPVP_TierInfoUI( Trans_Parent );
            m_dicPVPTierInfo.Add(TierType, pvpTierInfo);
        }
        else
        {
            cPVP_TierInfoUI pvpTierInfo = new cPVP_TierInfoUI(Trans_Parent);
            m_dicPVPTierInfo[TierType] = pvpTierInfo;
        }
    }

    /// <summary>
    /// Builds a world-ranking tier wrapper over the clone and stores it under its tier number,
    /// either adding a new entry or overwriting an existing one.
    /// </summary>
    public void Add_RealmTierInfo(Transform Trans_Parent, int TierType)
    {
        if ( false == m_dicPVPTierInfo.ContainsKey(TierType) )
        {
            cRealm_TierInfoUI realmTierInfo = new cRealm_TierInfoUI( Trans_Parent );
            m_dicRealmTierInfo.Add(TierType, realmTierInfo);
        }
        else
        {
            cRealm_TierInfoUI realmTierInfo = new cRealm_TierInfoUI(Trans_Parent);
            m_dicRealmTierInfo[TierType] = realmTierInfo;
        }
    }

    /// <summary>
    /// Creates one row per reward-table entry for this type and grade. PVP grade 0 is looked up as
    /// table id 1, e.g. Grade 0 gives id 1; a world grade of 0 stays 0. A count of 0 makes no
    /// clones, still destroys the template, and leaves no list for the type, so Update_Data then
    /// fills no rows.
    /// </summary>
    public void SetCtrl_MyRewardInfo( Transform Trans_Parent, byte a_byRankType, int Grade )
    {
        int RankGradeTableId = Grade;
        if ( a_byRankType == (byte)eRANKING_TYPE.E_RT_PVP_GRADE && Grade == 0 )
        {
            RankGradeTableId = 1;
        }

        Transform Trans_RewardInfo = NkUtil.GetChildNoRecursive(Trans_Parent, "RewardList");        

        // Must use the same table id as Update_Data, because rows there are paired with entries by
        // index.
        int iCount = NrTSingleton<BaseTable.TableDailyRankingReward>.Instance.Get_ListCount( a_byRankType, RankGradeTableId );
        for ( int i = 0; i < iCount; ++i )
        {
            Transform Trans_Object = CopyObject(Trans_RewardInfo);
            Add_MyRewardInfo( Trans_Object, a_byRankType );
        }
        Destroy(Trans_RewardInfo.gameObject);
    }

    /// <summary>
    /// The first row for a type creates its list; later rows append, so list order follows clone
    /// order.
    /// </summary>
    public void Add_MyRewardInfo(Transform Trans_Parent, byte RankType)
    {
        if ( false == m_dicMyRewardInfo.ContainsKey(RankType) )
        {
            List<cMyRewardInfoUI> pvpRewardInfoList = new List<cMyRewardInfoUI>();
            cMyRewardInfoUI PVP_Ranking_Info = new cMyRewardInfoUI(Trans_Parent);
            pvpRewardInfoList.Add(PVP_Ranking_Info);
            m_dicMyRewardInfo.Add(RankType, pvpRewardInfoList);
        }
        else
        {
            cMyRewardInfoUI PVP_Ranking_Info = new cMyRewardInfoUI(Trans_Parent);
            m_dicMyRewardInfo[RankType].Add(PVP_Ranking_Info);
        }
    }

    /// <summary>
    /// Instantiate adds a "(Clone)" suffix and setting transform.parent preserves world scale,
    /// which can change local scale, so name and local scale are copied back from the template. The
    /// clone ends up as a sibling of the template under the same grid.
    /// </summary>
    private Transform CopyObject(Transform Trans_Target)
    {
        GameObject tempObject = (GameObject)GameObject.Instantiate(Trans_Target.gameObject);
        tempObject.transform.parent = Trans_Target.parent;
        tempObject.transform.localScale = Trans_Target.localScale;
        tempObject.name = Trans_Target.name;
        return tempObject.transform;
    }

    /// <summary>
    /// Uses controls bound in BindUIControls; the tab toggles themselves get no handler here, only
    /// the buttons.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent( Btn_Close, Close );

        BindEvent( m_tTabInfo[(int)eTabType.E_TT_RANKING_REWARD_INFO].Button_Tab,    OnClick_Tab_RankingRewardInfo );
        BindEvent( m_tTabInfo[(int)eTabType.E_TT_MY_REWARD_INFO].Button_Tab,         OnClick_Tab_MyRewardInfo );
        BindEvent( m_tTabInfo[(int)eTabType.E_TT_GRADE_REWARD_INFO].Button_Tab,      OnClick_Tab_GradeRewardInfo );        
    }

    /// <summary>
    /// Opening always lands on the ranking reward tab and refreshes both data tabs, so the hidden
    /// tabs already hold current values when switched to.
    /// </summary>
    public override void Open()
    {
        base.Open();

        Active_Category( (int)eTabType.E_TT_RANKING_REWARD_INFO );
        Update_MyRewardInfo();
        Update_TierRewardInfo();
    }

    #region 카테고리 변경 이벤트
    public void OnClick_Tab_RankingRewardInfo()
    {
        Active_Category( (int)eTabType.E_TT_RANKING_REWARD_INFO );
    }

    /// <summary>
    /// Switching tabs does not refresh data; the scroll views are reset at the end of the frame,
    /// after the newly activated panel is visible.
    /// </summary>
    public void OnClick_Tab_MyRewardInfo()
    {
        Active_Category( (int)eTabType.E_TT_MY_REWARD_INFO );

        StartCoroutine( Reset_Position_MyRewardInfo() );
    }

    /// <summary>
    /// Same as the my-reward tab, but resets the two tier scroll views instead.
    /// </summary>
    public void OnClick_Tab_GradeRewardInfo()
    {
        Active_Category( (int)eTabType.E_TT_GRADE_REWARD_INFO );

        StartCoroutine( Reset_Position_AllRewardInfo() );
    }
    #endregion //#region 카테고리 변경 이벤트



    #region 내 보상 정보 업데이트
    /// <summary>
    /// Refills the existing rows from the current grades; the number of rows is whatever
    /// BindUIControls created.
    /// </summary>
    public void Update_MyRewardInfo()
    {
        // eRANKING_TYPE 를 따른다.
        Update_Data( (byte)eRANKING_TYPE.E_RT_PVP_GRADE, NrTSingleton<CUser>.Instance.Grade ); // 전략 정보 설정
        Update_Data( (byte)eRANKING_TYPE.E_RT_WORLD, NrTSingleton<CUser>.Instance.Plunder_Grade ); // 국가대항전 정보 설정

        StartCoroutine( Reset_Position_MyRewardInfo() );
    }

    /// <summary>
    /// Waits until the end of the frame so the reset runs after this frame's activation and text
    /// changes, then moves both scroll views back to their start.
    /// </summary>
    IEnumerator Reset_Position_MyRewardInfo()
    {
        yield return new WaitForEndOfFrame();

        ScrollView_MyPVPRewardInfo.ResetPosition();
        ScrollView_MyRealmRewardInfo.ResetPosition();
    }

    IEnumerator Reset_Position_AllRewardInfo()
    {
        yield return new WaitForEndOfFrame();

        ScrollView_AllPVPRewardInfo.ResetPosition();
        ScrollView_AllRealmRewardInfo.ResetPosition();
    }

    /// <summary>
    /// Fills the grade title and the rows for one ranking type. The title uses the manager's record
    /// when there is one, the rows always use the user's CUser grade, and the one row matching the
    /// record's reward entry gets the mark.
    /// </summary>
    public void Update_Data( byte a_byRankType, int Grade )
    {
        int RankGradeTableId = Grade;
        if ( a_byRankType == (byte)eRANKING_TYPE.E_RT_PVP_GRADE && Grade == 0 )
        {
            RankGradeTableId = 1;
        }

        // A null result means the user has no ranking record for this type.
        RANKING_REWARD_INFO rankingRewardInfo = NrTSingleton<RankingRewardManager>.Instance.GetData(a_byRankType);        

        NrDailyRankingRewardInfo receivedRankingRewardInfo = null;
        bool IsExistMyData = (null != rankingRewardInfo) ? true : false;
        if ( true == IsExistMyData )
        {
            Set_GradeTitleData(a_byRankType, rankingRewardInfo.i32Grade, IsExistMyData);
            // The record's type, grade and rank pick the single reward entry the user earned; it
            // is used only to decide which row shows the mark.
            receivedRankingRewardInfo = NrTSingleton<TableDailyRankingReward>.Instance.Get(rankingRewardInfo.byRankType, rankingRewardInfo.i32Grade, rankingRewardInfo.i32Rank);
        }
        else
        {
            // Without a record the title shows the user's grade, with PVP 0 shown as 1, and the
            // no-data background is turned on.
            Set_GradeTitleData(a_byRankType, RankGradeTableId, IsExistMyData);
        }
        // The list comes from the user's current grade through RankGradeTableId, not from the
        // record's grade.
        List<NrDailyRankingRewardInfo> rankingRewardList = NrTSingleton<TableDailyRankingReward>.Instance.Get_ListInfo(a_byRankType, RankGradeTableId);
        if ( null == rankingRewardList )
        {
            return;
        }
        // Ascending sort_num order so the entries line up by index with the rows created earlier.
        rankingRewardList.Sort(Sort_RankingRewardInfo);

        // A type that had no entries at bind time has no rows, so nothing is written for it.
        if ( true == m_dicMyRewardInfo.ContainsKey(a_byRankType) )
        {
            List<cMyRewardInfoUI> rankingRewardInfoList = m_dicMyRewardInfo[a_byRankType];
            for (int i = 0; i < rankingRewardInfoList.Count; ++i)
            {
                bool IsEanbleMarkInfo = false;
                if (null != receivedRankingRewardInfo)
                {
                    // A row is marked only when both grade and sort_num equal those of the
                    // received entry; with no record, no row is marked.
                    IsEanbleMarkInfo = (receivedRankingRewardInfo.grade == rankingRewardList[i].grade && receivedRankingRewardInfo.sort_num == rankingRewardList[i].sort_num ) ? true : false;
                }
                // 마크가 활성화 되있으면 내 순서
                rankingRewardInfoList[i].Trans_MyRankReward.gameObject.SetActive(IsEanbleMarkInfo);
                rankingRewardInfoList[i].Label_GoldInfo.text     = rankingRewardList[i].reward_gold.ToString();
                rankingRewardInfoList[i].Label_ExploitInfo.text  = rankingRewardList[i].reward_exploit.ToString();
                rankingRewardInfoList[i].SetRank( rankingRewardList[i].min_ranking, rankingRewardList[i].max_ranking );
            }
        }
    }

    /// <summary>
    /// PVP titles use the GlobalFunc icon and text, world titles use the ranking group table and
    /// RankingManager; other types change nothing. The no-data background is visible exactly when
    /// IsExistMyData is false.
    /// </summary>
    public void Set_GradeTitleData(byte a_byRankType, int Grade, bool IsExistMyData)
    {
        if ( (byte)eRANKING_TYPE.E_RT_PVP_GRADE == a_byRankType )
        {
            Sprite_PVPGrade.spriteName = GlobalFunc.GetPVPGradeIconText(Grade);
            Label_PVPGrade.text = GlobalFunc.GetPVPGradeText(Grade);
            Trans_PVPNoMydata.gameObject.SetActive( !IsExistMyData );
        }
        else if ( (byte)eRANKING_TYPE.E_RT_WORLD == a_byRankType )
        {
            Sprite_RealmGrade.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(Grade);
            Label_RealmGrade.text = NrTSingleton<RankingManager>.Instance.GetRankingName( Grade );
            Trans_RealmNoMydata.gameObject.SetActive( !IsExistMyData );
        }
    }
    #endregion //#region 내 보상 정보 업데이트


    #region 티어별 보상 정보 업데이트
    /// <summary>
    /// Refreshes both tier grids and then resets their scroll positions at the end of the frame.
    /// </summary>
    public void Update_TierRewardInfo()
    {
        // eRANKING_TYPE 를 따른다.
        Update_TierRewardInfo( (byte)eRANKING_TYPE.E_RT_PVP_GRADE); // 전략 정보 설정
        Update_TierRewardInfo( (byte)eRANKING_TYPE.E_RT_WORLD); // 국가대항전 정보 설정

        StartCoroutine( Reset_Position_AllRewardInfo() );
    }
    /// <summary>
    /// For each tier 1..7, fetches that tier's entries, sorts them by grade ascending, fills the
    /// tier's five grade slots and marks the user's tier. A tier whose list is null is logged and
    /// left as it was; a tier with no wrapper is skipped.
    /// </summary>
    public void Update_TierRewardInfo(byte a_byRankType)
    {
        // Compared against tier numbers 1..7; any value outside that range marks no tier.
        int iMyTier = NrTSingleton<RankingRewardManager>.Instance.Get_MyTier(a_byRankType);
        for (int i = 1; i < MAX_RANK_COUNT  + 1; ++i)
        {
            List<NrDailyRankingRewardInfo> Arrange_RankingRewardInfo = NrTSingleton<TableDailyRankingReward>.Instance.Get_TierListInfo(a_byRankType, i);
            if (null == Arrange_RankingRewardInfo)
            {
                NDebug.LogError("list TierInfo is null");
                continue;
            }
            Arrange_RankingRewardInfo.Sort(Sort_RankingRewardInfo_Grade);

            cTierInfoUI TierInfoUI = Get_TierInfo(a_byRankType, i);
            if ( null == TierInfoUI )
	        {
                continue;
	        }

            bool IsMyTire = (i == iMyTier) ? true : false;
            TierInfoUI.Trans_Mark.gameObject.SetActive( IsMyTire );
            // After the sort, entry 0 has the lowest grade, and its grade selects the tier title
            // text.
            TierInfoUI.Label_Tier.text = Get_TierText( a_byRankType, Arrange_RankingRewardInfo[0].grade );

            // Slots past the entry count are hidden, e.g. 3 entries fill slots 0..2 and hide 3 and
            // 4; entries beyond the fifth are not shown.
            for ( int j = 0; j < cTierInfoUI.MAX_GRADE_COUNT; ++j )
            {
                bool IsExist = ( j < Arrange_RankingRewardInfo.Count ) ? true : false;
                TierInfoUI.TierStatUI[j].Set_Root_Active(IsExist);

                if ( true == IsExist )
                {
                    string strSpritleName = Get_GradeSpriteName(a_byRankType, Arrange_RankingRewardInfo[j].grade);
                    TierInfoUI.TierStatUI[j].Set_Data(strSpritleName, Arrange_RankingRewardInfo[j].reward_gold, Arrange_RankingRewardInfo[j].reward_exploit);
                }
            }
        }
    }
    #endregion //#region 티어별 보상 정보 업데이트

    #region 티어 정보 GET SET
    /// <summary>
    /// Shared base for tier rows: the title label, the my-tier mark and five grade slots. The
    /// subclasses pick the Strategy or Realm child and call SetCtrl_Status to build the slots.
    /// </summary>
    public class cTierInfoUI
    {
        public const int MAX_GRADE_COUNT = 5;
        public Transform        Trans_Root;
        public UILabel          Label_Tier;
        public Transform        Trans_Mark;        

        /// <summary>
        /// Elements stay null until SetCtrl_Status runs.
        /// </summary>
        public cStatusInfoUI[]  TierStatUI = new cStatusInfoUI[MAX_GRADE_COUNT];

        public cTierInfoUI(Transform Trans_Parent)
        {
            Trans_Root = Trans_Parent;                        
        }

        /// <summary>
        /// Slot k is built from the child named Grade{k+1}, e.g. k = 0 reads "Grade1" and k = 4
        /// reads "Grade5".
        /// </summary>
        public void SetCtrl_Status( Transform Trans_Child )
        {
            for ( int k = 0; k < cTierInfoUI.MAX_GRADE_COUNT; ++k )
            {
                string strName = string.Format("Grade{0}", k + 1);
                Transform Trans_Grade = NkUtil.GetChildNoRecursive(Trans_Child, strName);

                cStatusInfoUI statusInfo = new cStatusInfoUI(Trans_Grade);
                TierStatUI[k] = statusInfo;
            }
        }

        /// <summary>
        /// One grade slot inside a tier row: grade icon, gold and exploit labels.
        /// </summary>
        public class cStatusInfoUI
        {
            public Transform Trans_Root;

            public UISprite Sprite_Grade;
            public UILabel Label_GoldInfo;
            public UILabel Label_ExploitInfo;

            public cStatusInfoUI(Transform Trans_Parent)
            {
                // The root that Set_Root_Active toggles is the RewardList child, so the Grade node
                // itself stays active when a slot is hidden.
                Trans_Root = NkUtil.GetChildNoRecursive( Trans_Parent, "RewardList" );                

                Transform Trans_InfoOthers = NkUtil.GetChildNoRecursive( Trans_Root, "GradeInfo" );
                BindControl( Trans_InfoOthers, ref Sprite_Grade,    "Sprite_Grade" );

                Transform Trans_Rewards = NkUtil.GetChildNoRecursive( Trans_Root, "Exploit_Reward" );
                BindControl( Trans_Rewards, ref Label_ExploitInfo, "Label_RewardInfo" );
               
                Trans_Rewards   = NkUtil.GetChildNoRecursive( Trans_Root, "Resource_Reward" );
                BindControl( Trans_Rewards, ref Label_GoldInfo, "Label_RewardInfo" );

            }

            public void Set_Root_Active(bool IsActive)
            {
                Trans_Root.gameObject.SetActive(IsActive);
            }

            public void Set_Data(string a_strSpriteName, int a_nGold, int a_nExploit)
            {
                Sprite_Grade.spriteName     = a_strSpriteName;
                Label_GoldInfo.text         = a_nGold.ToString();
                Label_ExploitInfo.text      = a_nExploit.ToString();
            }
        }        
    }

   
    /// <summary>
    /// PVP tier row; its title, mark and slots are all found under the Strategy child of the cloned
    /// row.
    /// </summary>
    public class cPVP_TierInfoUI : cTierInfoUI
    {
        public cPVP_TierInfoUI(Transform Trans_Parent) : base(Trans_Parent)
        {
            Transform Trans_PVP_Grade = NkUtil.GetChildNoRecursive( Trans_Parent, "Strategy" );
            BindControl( Trans_PVP_Grade, ref Label_Tier,"Label_Title");
            Trans_Mark = NkUtil.GetChildNoRecursive(Trans_PVP_Grade, "Sprite_Mark");

            Transform Trans_Status = NkUtil.GetChildNoRecursive( Trans_PVP_Grade, "Status" );
            SetCtrl_Status( Trans_Status );
        }        
    }
    
    /// <summary>
    /// World-ranking tier row; its title, mark and slots are found under the Realm child of the
    /// cloned row.
    /// </summary>
    public class cRealm_TierInfoUI : cTierInfoUI
    {
        public cRealm_TierInfoUI(Transform Trans_Parent) : base(Trans_Parent)
        {
            Transform Trans_Realm_Grade = NkUtil.GetChildNoRecursive( Trans_Parent, "Realm" );
            BindControl( Trans_Realm_Grade, ref Label_Tier, "Label_Title");
            Trans_Mark = NkUtil.GetChildNoRecursive(Trans_Realm_Grade, "Sprite_Mark");

            Transform Trans_Status = NkUtil.GetChildNoRecursive( Trans_Realm_Grade, "Status" );
            SetCtrl_Status( Trans_Status );
            
        }
    }

    /// <summary>
    /// Returns null for an unknown tier or rank type; Update_TierRewardInfo skips such tiers.
    /// </summary>
    public cTierInfoUI Get_TierInfo(byte a_byRankType, int a_nTier)
    {
        if ((byte)eRANKING_TYPE.E_RT_PVP_GRADE == a_byRankType)
        {
            if ( false == m_dicPVPTierInfo.ContainsKey(a_nTier) )
            {
                return null;
            }
            return m_dicPVPTierInfo[a_nTier];
        }
        else if ((byte)eRANKING_TYPE.E_RT_WORLD == a_byRankType)
        {
            if ( false == m_dicRealmTierInfo.ContainsKey(a_nTier) )
            {
                return null;
            }
            return m_dicRealmTierInfo[a_nTier];
        }
        return null;
    }

    /// <summary>
    /// Both types read their text from the "pvp" category using the table row's tier_text_key; the
    /// result is empty when no row exists or the type is neither PVP nor world.
    /// </summary>
    public string Get_TierText( byte a_byRankType, int a_nGrade )
    {
        string strTierText = string.Empty;        
        if ( (byte)eRANKING_TYPE.E_RT_PVP_GRADE == a_byRankType )
        {
            NrPvPMMR pvpTierInfo = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(a_nGrade);            
            if ( null != pvpTierInfo )
            {
                strTierText = NTextManager.Instance.GetText( "pvp", pvpTierInfo.tier_text_key );
            }
        }
        else if ((byte)eRANKING_TYPE.E_RT_WORLD == a_byRankType )
        {
            NrRankingGroupInfo realmTierInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(a_nGrade);
            if ( null != realmTierInfo )
            {
                strTierText = NTextManager.Instance.GetText( "pvp", realmTierInfo.tier_text_key );
            }
        }
        return strTierText;
    }

    /// <summary>
    /// Same icon sources as Set_GradeTitleData; returns an empty name for any other type.
    /// </summary>
    public string Get_GradeSpriteName( byte a_byRankType, int a_nGrade )
    {
        string strGradeSpriteName = string.Empty;
        if ( (byte)eRANKING_TYPE.E_RT_PVP_GRADE == a_byRankType )
        {
            strGradeSpriteName = GlobalFunc.GetPVPGradeIconText(a_nGrade);
        }
        else if ((byte)eRANKING_TYPE.E_RT_WORLD == a_byRankType )
        {  
            strGradeSpriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(a_nGrade);
        }
        return strGradeSpriteName;
    }
    #endregion //#region 티어 정보 GET SET


    #region Sort

    /// <summary>
    /// Ascending comparator on sort_num, e.g. 3, 1, 2 sorts to 1, 2, 3. Ties return 0, and
    /// List.Sort is not stable, so tied entries may come in any order.
    /// </summary>
    public int Sort_RankingRewardInfo(NrDailyRankingRewardInfo info1, NrDailyRankingRewardInfo info2)
    {
        if (info1.sort_num > info2.sort_num)
        {
            return 1;
        }

        if (info1.sort_num == info2.sort_num)
        {
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Ascending comparator on grade, used for the tier lists; ties return 0, like
    /// Sort_RankingRewardInfo.
    /// </summary>
    public int Sort_RankingRewardInfo_Grade(NrDailyRankingRewardInfo info1, NrDailyRankingRewardInfo info2)
    {
        if (info1.grade > info2.grade)
        {
            return 1;
        }

        if (info1.grade == info2.grade)
        {
            return 0;
        }

        return -1;
    }
    #endregion //#region Sort

    /// <summary>
    /// Shows only the panel of the given tab and hides the others, skipping slot 0, which has no
    /// bound objects; it then checks that tab's toggle. Valid arguments are 1 to 3.
    /// </summary>
    private void Active_Category(int a_nTabType)
    {
        for (int i = 0; i < (int)eTabType.E_TT_MAX; ++i)
        {
            if (i == (int)eTabType.E_TT_NONE)
            {
                continue;
            }

            bool isVisible = (a_nTabType == i) ? true : false;
            m_tTabInfo[i].Trans_Root.gameObject.SetActive(isVisible);
        }

        m_tTabInfo[a_nTabType].Toggle_Tab.value = true;
    }
}
