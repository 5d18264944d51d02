/*
 * Shows a dialog for a change in the player's plunder ranking, with either a rising or a falling
 * layout. BindUIControls caches each row's labels, sprites and medal markers in a table indexed by
 * panel (before/after) and row slot, and it hooks the form animation's end callback. Callers must
 * set the form type and the previous and current rank before Open. Open fills the player's row
 * with the previous rank and fills neighbouring rows from RankingManager around each rank. When
 * the animation ends, the player's row switches to the current rank, and Update closes the dialog
 * five real-time seconds later unless OK closes it first.
 */
using UnityEngine;

public class RankingChangeDlg : UIForm
{
    /// <summary>
    /// Seconds of real time, measured with Time.realtimeSinceStartup, between AnimationEnd and the
    /// automatic Close in Update.
    /// </summary>
    private const float CLOSE_FORME_TICK = 5.0f;
    

    /// <summary>
    /// Selects which layout Open fills. FT_UP and FT_DOWN each call a different pair of grid
    /// fillers, while FT_NONE and FT_MAX fill only the player's row.
    /// </summary>
    public enum eFormType
    {
        FT_NONE = 0,

        FT_UP,
        FT_DOWN,

        FT_MAX
    }

    /// <summary>
    /// First index of m_tUserInfo. T_AFTER rows come from Panel_After plus the MyRanking row, and
    /// T_BEFORE rows come from Panel_Before.
    /// </summary>
    public enum eType
    {
        T_AFTER = 0,
        T_BEFORE,

        T_MAX
    }

    /// <summary>
    /// Second index of m_tUserInfo. UT_MY is bound only for T_AFTER, so [T_BEFORE, UT_MY] stays a
    /// default struct whose fields are null.
    /// </summary>
    public enum eUserType
    {
        UT_MY = 0,
        UT_OTHER_1,
        UT_OTHER_2,
        UT_OTHER_3,

        UT_MAX
    }

    private UIButton        m_BtnOK;

    private eFormType       m_eFormType;
    private UIGrid          m_AfterGrid;
    private UIGrid          m_BeforeGrid;

    /// <summary>
    /// Both ranks must be set through SetPreRank and SetCurRank before Open runs. Open reads the
    /// previous rank, and AnimationEnd reads the current rank.
    /// </summary>
    private int             m_iPreRank;
    private int             m_iCurRank;

    /// <summary>
    /// AnimationEnd sets the flag and Update clears it after closing. The tick holds the real time
    /// at which the flag was set.
    /// </summary>
    private bool            m_bEndAnimation;
    private float           m_fStartCloseTick;

    /// <summary>
    /// Controls for one row. Trans_Ranking_1 to 3 are markers, and at most one is active: the one
    /// matching the shown rank, with all three hidden for ranks above 3. Trans_Root is set only for
    /// grid rows, not for MyRanking.
    /// </summary>
    public struct tUserInfo
    {
        public Transform    Trans_Root;

        public UILabel      LabelRanking;
        public UILabel      LabelName;
        public UISprite     SpriteUserScoreIcon;
        public UISprite     SpritePort;

        public Transform    Trans_Ranking_1;
        public Transform    Trans_Ranking_2;
        public Transform    Trans_Ranking_3;
    }

    /// <summary>
    /// A 2 x 4 table: T_MAX by UT_MAX.
    /// </summary>
    private tUserInfo[,]    m_tUserInfo = new tUserInfo[(int)eType.T_MAX, (int)eUserType.UT_MAX];

    public static string FORM_NAME_UP   = "RankingChange_Up";
    public static string FORM_NAME_DOWN = "RankingChange_Down";

    public override void BindUIControls()
    {
        base.BindUIControls();

        // The end callback drives both the rank swap and the timed close. Without it, Update never
        // closes the dialog and only OK does.
        EPAnimation epAni = UIObject.GetComponent<EPAnimation>();
        epAni.SetEndCallback(AnimationEnd);

        BindControl( UIObject.transform, ref m_BtnOK, "Button_OK", 0 );

        // MyRanking is stored at [T_AFTER, UT_MY] and is shared by both layouts. Its rank text
        // changes from the previous to the current rank at AnimationEnd.
        Transform tranMyRanking = UIObject.transform.FindChild("MyRanking");
        tUserInfo tMyInfo = new tUserInfo();
        BindControl( tranMyRanking, ref tMyInfo.LabelName, "Label_UserName", 0 ); 
        BindControl( tranMyRanking.FindChild("Ranking"), ref tMyInfo.LabelRanking , "Label_Ranking", 0 );
        BindControl( tranMyRanking.FindChild("ScoreIcon"), ref tMyInfo.SpriteUserScoreIcon, "Sprite_UserScoreIcon", 0 );
        BindControl( tranMyRanking.FindChild("Port"), ref tMyInfo.SpritePort, "Sprite_Port", 0 );

        BindControl( tranMyRanking, ref tMyInfo.Trans_Ranking_1, "Ranking1", 0 );
        BindControl( tranMyRanking, ref tMyInfo.Trans_Ranking_2, "Ranking2", 0 );
        BindControl( tranMyRanking, ref tMyInfo.Trans_Ranking_3, "Ranking3", 0 );

        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY] = tMyInfo;

        Transform tranAfterInfo = UIObject.transform.FindChild("Panel_After");
        Transform tranAfterGrid = tranAfterInfo.FindChild("RankingChangeGrid");
        m_AfterGrid = tranAfterGrid.GetComponent<UIGrid>();

        // Since UT_OTHER_3 is 3, i runs 0, 1, 2, which binds children Other1 to Other3 into slots
        // UT_OTHER_1 to UT_OTHER_3.
        for(int i = 0; i < (int)eUserType.UT_OTHER_3; i++ )
        {
            tUserInfo tOtherInfo = new tUserInfo();
            tOtherInfo.Trans_Root = tranAfterGrid.FindChild( string.Format( "Other{0}", i + 1 ) );

            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.LabelName, "Label_UserName", 0 ); 
            BindControl( tOtherInfo.Trans_Root.FindChild("Ranking"), ref tOtherInfo.LabelRanking , "Label_Ranking", 0 );
            BindControl( tOtherInfo.Trans_Root.FindChild("ScoreIcon"), ref tOtherInfo.SpriteUserScoreIcon, "Sprite_UserScoreIcon", 0 );
            BindControl( tOtherInfo.Trans_Root.FindChild("Port"), ref tOtherInfo.SpritePort, "Sprite_Port", 0 );

            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.Trans_Ranking_1, "Ranking1", 0 );
            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.Trans_Ranking_2, "Ranking2", 0 );
            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.Trans_Ranking_3, "Ranking3", 0 );

            m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_OTHER_1 + i] = tOtherInfo;
        }

        // Binds the same three rows for the Panel_Before grid into the T_BEFORE row of the table.
        Transform tranBeforeInfo = UIObject.transform.FindChild("Panel_Before");
        Transform tranBeforeGrid = tranBeforeInfo.FindChild("RankingChangeGrid");
        m_BeforeGrid = tranBeforeGrid.GetComponent<UIGrid>();

        for(int i = 0; i < (int)eUserType.UT_OTHER_3; i++ )
        {
            tUserInfo tOtherInfo = new tUserInfo();
            tOtherInfo.Trans_Root = tranBeforeGrid.FindChild( string.Format( "Other{0}", i + 1 ) );

            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.LabelName, "Label_UserName", 0 ); 
            BindControl( tOtherInfo.Trans_Root.FindChild("Ranking"), ref tOtherInfo.LabelRanking , "Label_Ranking", 0 );
            BindControl( tOtherInfo.Trans_Root.FindChild("ScoreIcon"), ref tOtherInfo.SpriteUserScoreIcon, "Sprite_UserScoreIcon", 0 );
            BindControl( tOtherInfo.Trans_Root.FindChild("Port"), ref tOtherInfo.SpritePort, "Sprite_Port", 0 );

            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.Trans_Ranking_1, "Ranking1", 0 );
            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.Trans_Ranking_2, "Ranking2", 0 );
            BindControl( tOtherInfo.Trans_Root, ref tOtherInfo.Trans_Ranking_3, "Ranking3", 0 );

            m_tUserInfo[(int)eType.T_BEFORE, (int)eUserType.UT_OTHER_1 + i] = tOtherInfo;
        }
    }
       
    public override void BindUIEvents()
    {
        base.BindUIEvents();

        // OK closes at once. Otherwise Update closes the dialog after the timer, and both paths go
        // through Close.
        BindEvent( m_BtnOK, Close );
    }

    public override void Open()
    {
        base.Open();

        // At open the player's row shows the previous rank. The current rank appears only when
        // AnimationEnd fires.
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].LabelName.text                        = NrTSingleton<CUser>.Instance.CharName;
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].SpriteUserScoreIcon.spriteName        = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].LabelRanking.text                     = GetRankText(m_iPreRank);

        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_1.gameObject.SetActive( m_iPreRank == 1 );
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_2.gameObject.SetActive( m_iPreRank == 2 );
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_3.gameObject.SetActive( m_iPreRank == 3 );

        // There is no default case, so any other form type leaves both grids as bound.
        switch( m_eFormType )
        {
            case eFormType.FT_UP:
                Open_UP();
                break;

            case eFormType.FT_DOWN:
                Close_DOWN();
                break;
        }
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Update()
    {
        if(m_bEndAnimation == true)
        {
            // Uses real time, so changes to Time.timeScale do not delay the close. For example, if
            // armed at 100.0, Close runs on the first frame where the real time reaches 105.0.
            if( Time.realtimeSinceStartup - m_fStartCloseTick >= CLOSE_FORME_TICK )
            {
                Close();

                // Clearing the flag stops Close from being called again on every later frame.
                m_bEndAnimation = false;
                m_fStartCloseTick = 0.0f;
            }
        }
    }

    #region private function

    /// <summary>
    /// Rising layout: the before grid shows the two ranks just above the old rank, and the after
    /// grid shows the two just below the new rank. For 10 to 5, the before grid shows 8 and 9 in
    /// OTHER_1 and OTHER_2, and the after grid shows 6 and 7 in OTHER_2 and OTHER_3.
    /// </summary>
    private void Open_UP()
    {
        InstantObjectManager.Make("Prefabs/Effects/eff_ui_RankingChange_Up", transform.position, 6.0f, null);
        AudioManager.Instance.PlayUI(UIObject, "ETC/ui_sfx_RankingChange_up", AudioManager.ePlayType.NONE);

        RankingeSetting_Down(m_iPreRank, RankingChangeDlg.eType.T_BEFORE, m_BeforeGrid);
        RankingSetting_UP(m_iCurRank, eType.T_AFTER, m_AfterGrid);
    }

    /// <summary>
    /// Falling layout, the mirror of Open_UP. For 5 to 10, the before grid shows 6 and 7 in OTHER_2
    /// and OTHER_3, and the after grid shows 8 and 9 in OTHER_1 and OTHER_2.
    /// </summary>
    private void Close_DOWN()
    {
        InstantObjectManager.Make("Prefabs/Effects/eff_ui_RankingChange_Down", transform.position, 6.0f, null);
        AudioManager.Instance.PlayUI(UIObject, "ETC/ui_sfx_RankingChange_Down", AudioManager.ePlayType.NONE);

        RankingSetting_UP(m_iPreRank, eType.T_BEFORE, m_BeforeGrid);
        RankingeSetting_Down(m_iCurRank, eType.T_AFTER, m_AfterGrid);
    }

    /// <summary>
    /// Fills OTHER_2 with the entry at iRank + 1 and OTHER_3 with iRank + 2, and a null lookup
    /// hides that row. OTHER_1 is not touched, so its active state stays as the prefab or an
    /// earlier call left it.
    /// </summary>
    private void RankingSetting_UP(int iRank, eType type, UIGrid grid)
    {
        var pPlunderRankingInfo_1 = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank + 1);
        m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(pPlunderRankingInfo_1 != null);
        
        if(pPlunderRankingInfo_1 != null)
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelName.text                        = TKString.NEWString(pPlunderRankingInfo_1.szNickName);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].SpriteUserScoreIcon.spriteName        = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(pPlunderRankingInfo_1.i32Grade);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelRanking.text                     = GetRankText(iRank + 1);

            // For iRank 1, OTHER_2 gets the rank-2 marker and OTHER_3 gets the rank-3 marker. For
            // iRank 3 or higher, both rows show no marker.
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_1.gameObject.SetActive( iRank + 1 == 1 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_2.gameObject.SetActive( iRank + 1 == 2 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_3.gameObject.SetActive( iRank + 1 == 3 );
        }
        else
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(false);
        }

        var pPlunderRankingInfo_2 = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank + 2);
        m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Root.gameObject.SetActive(pPlunderRankingInfo_2 != null);

        if(pPlunderRankingInfo_2 != null)
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].LabelName.text                        = TKString.NEWString(pPlunderRankingInfo_2.szNickName);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].SpriteUserScoreIcon.spriteName        = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(pPlunderRankingInfo_2.i32Grade);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].LabelRanking.text                     = GetRankText(iRank + 2);

            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Ranking_1.gameObject.SetActive( iRank + 2 == 1 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Ranking_2.gameObject.SetActive( iRank + 2 == 2 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Ranking_3.gameObject.SetActive( iRank + 2 == 3 );
        }
        else
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Root.gameObject.SetActive(false);
        }

        // Called after visibility is set so the grid lays out the rows that are now active.
        grid.Reposition();
    }

    /// <summary>
    /// Fills OTHER_1 with the entry at iRank - 2 and OTHER_2 with iRank - 1, and leaves OTHER_3
    /// untouched. For iRank 1 or 2, the lookups ask for rank 0 or below, and those rows show only
    /// if RankingManager returns a non-null entry.
    /// </summary>
    private void RankingeSetting_Down(int iRank, eType type, UIGrid grid)
    {
        var pPlunderRankingInfo_1 = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank - 2);
        m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Root.gameObject.SetActive(pPlunderRankingInfo_1 != null);

        if(pPlunderRankingInfo_1 != null)
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].LabelName.text                        = TKString.NEWString(pPlunderRankingInfo_1.szNickName);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].SpriteUserScoreIcon.spriteName        = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(pPlunderRankingInfo_1.i32Grade);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].LabelRanking.text                     = GetRankText(iRank - 2);

            // For iRank 4, OTHER_1 shows rank 2 with the rank-2 marker and OTHER_2 shows rank 3
            // with the rank-3 marker.
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Ranking_1.gameObject.SetActive( iRank - 2 == 1 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Ranking_2.gameObject.SetActive( iRank - 2 == 2 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Ranking_3.gameObject.SetActive( iRank - 2 == 3 );
        }
        else
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Root.gameObject.SetActive(false);
        }

        var pPlunderRankingInfo_2 = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank - 1);
        m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(pPlunderRankingInfo_2 != null);

        if(pPlunderRankingInfo_2 != null)
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelName.text                        = TKString.NEWString(pPlunderRankingInfo_2.szNickName);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].SpriteUserScoreIcon.spriteName        = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(pPlunderRankingInfo_2.i32Grade);
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelRanking.text                     = GetRankText(iRank - 1);

            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_1.gameObject.SetActive( iRank - 1 == 1 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_2.gameObject.SetActive( iRank - 1 == 2 );
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_3.gameObject.SetActive( iRank - 1 == 3 );
        }
        else
        {
            m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(false);
        }

        grid.Reposition();
    }

    #endregion

    #region public function

    /// <summary>
    /// Must be called before Open. The parameter name eType hides the nested enum of the same name
    /// inside this method.
    /// </summary>
    public void SetFormType(eFormType eType)
    {
        m_eFormType = eType;
    }

    /// <summary>
    /// Registered as the EPAnimation end callback. It swaps the player's row to the current rank
    /// and marker, then arms the close timer that Update checks.
    /// </summary>
    public void AnimationEnd()
    {
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].LabelRanking.text = GetRankText(m_iCurRank);

        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_1.gameObject.SetActive( m_iCurRank == 1 );
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_2.gameObject.SetActive( m_iCurRank == 2 );
        m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_3.gameObject.SetActive( m_iCurRank == 3 );


        m_bEndAnimation = true;
        m_fStartCloseTick = Time.realtimeSinceStartup;
    }

    public void SetPreRank(int iPreRank)
    {
        m_iPreRank = iPreRank;
    }

    public void SetCurRank(int iCurRank)
    {
        m_iCurRank = iCurRank;
    }

    /// <summary>
    /// Loads the format text and replaces its "param" placeholder with the rank formatted as "n0":
    /// group separators, no decimals, current culture. For example, 12345 becomes "12,345" under
    /// en-US. strText starts empty and is filled through the ref argument.
    /// </summary>
    public string GetRankText(int iRank)
    {
        string strFormat = ValtaNix.NTextManager.Instance.GetText("Interface", 1975);
        string strText = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strText, strFormat, "param", iRank.ToString("n0") );
        return strText;
    }

    #endregion
}
