/*
 * Runs a guild window with tabs for a paged guild list, guild details, the member list and join
 * applicants, each drawn on UI rows bound once at start-up. A tab toggle calls switch_tab, which
 * shows one panel and usually sends a server request; the matching OnReceived_* handler then fills
 * the widgets and hides the loading spinner the request showed. The steps share state through
 * cur_tab, cur_page/max_page, selecting_guildID/selected_guildID, the static league-sort flag and
 * the search option. BindUIControls has to run before BindUIEvents, because the events attach to
 * the controls and row lists it fills. Portrait downloads come back through coroutine callbacks,
 * which find the row by ID and swap its placeholder sprite for a texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using ValtaNix;
using static GAME.NewGuildDefine;
using BaseTable;
using static GameDef;

//=====================================================================================
// GuildDlg
//=====================================================================================

public class GuildDlg : UIForm 
{

    /// <summary>
    /// Form name passed to the prefab settings loader when controls are bound; FORM_NAME4 returns
    /// the same value.
    /// </summary>
    public static string	UI_NAME = "Guild_New4";
    public static string	FORM_NAME4 { get { return UI_NAME; } }


	//--------------------------------------------------
	// Class : PageData
	public class PageData
	{
		/// <summary>
		/// Pager widgets shared by the guild list and the applicant list; the click handlers look
		/// at cur_tab to decide whether a page change asks the server or repaginates locally.
		/// </summary>
		public Transform			trans;
		public UIButton				btn_firstPage;
		public UIButton				btn_lastPage;
		public UIButton				btn_nextPage;
		public UIButton				btn_prevPage;
		public UILabel				lb_page;
	}

	//--------------------------------------------------
	// Class : GuildData
	public class GuildData
	{
		/// <summary>
		/// One guild list row. Each row holds two alternative layouts, an OtherGuild set and a
		/// MyGuild set, and OnReceived_GuildList shows exactly one of them depending on whether the
		/// row's guild is the player's own.
		/// </summary>
		public Transform			trans;
		public UILabel				lb_otherguild_membernum;
		public UILabel				lb_otherguild_ranking;
		public UILabel				lb_otherguild_score;
		public UILabel				lb_otherguild_score2;
		public UILabel				lb_otherguild_guildname;
		public UIButtonEx			btn_otherguild_info;	
		public Transform			trans_otherguild_recruit;
		public UISprite             sprite_otherguild_mark;
        /// <summary>
        /// Texture added at bind time on the same GameObject as the mark sprite; a downloaded mark
        /// is shown here while the sprite acts as the placeholder.
        /// </summary>
        public UITexture            texture_otherguild_mark;
		public Transform			trans_myguild;
		public UILabel				lb_myguild_membernum;
		public UILabel				lb_myguild_ranking;
		public UILabel				lb_myguild_score;
		public UILabel				lb_myguild_score2;
		public UILabel				lb_myguild_guildname;
		public UIButtonEx			btn_myguild_info;	
		public Transform			trans_myguild_recruit;
		public UISprite             sprite_myguild_mark;
		public UITexture            texture_myguild_mark;
        public UnityEngine.Transform trans_otherguild;
		/// <summary>
		/// Guild currently shown in this row, set from the list response; UpdateGuildListPortrait
		/// uses it to route a downloaded mark to the right row.
		/// </summary>
		public long					guildID;		
	}

	//--------------------------------------------------
	// Class : GuildListData
	public class GuildListData
	{
		public Transform			trans;
		public UIScrollView			sv_guildList;
		public UIGrid				grid_guildList;
		public UIButton				btn_searchGuild;
		public UIToggle				toggle_onlyRecruit;
		public UIButton				btn_onlyRecruit;
		/// <summary>
		/// Created with capacity for one page of rows; BindUIControls adds exactly
		/// GUILDLIST_NUM_PER_PAGE entries.
		/// </summary>
		public List<GuildData>		guildData = new List<GuildData>(GUILDLIST_NUM_PER_PAGE);
	}
	/// <summary>
	/// Number of pre-built guild rows, found by the names GuildList01 through GuildList06; one list
	/// response fills at most this many and hides the rest.
	/// </summary>
	private const int GUILDLIST_NUM_PER_PAGE = 6;

	//--------------------------------------------------
	// Class : GuldInfoData	
	public class GuldInfoData
	{
		/// <summary>
		/// Widgets of the guild detail panel, filled by OnReceived_GuildDetailInfo for whichever
		/// guild was requested, own or other.
		/// </summary>
		public Transform			trans;
		public UIButtonEx			btn_enterguild;
		public UIButtonEx			btn_push;
		public UILabel				lb_guildName;
		public UILabel				lb_bossName;
		public UILabel				lb_guildMemberNum;
		public UILabel				lb_guildRanking;
		public UILabel				lb_guildScore;
		public UILabel				lb_guildRanking2;
		public UILabel				lb_guildScore2;
		public UILabel				lb_seizeCastle;
		public UILabel				lb_seizeHistory;
		/// <summary>
		/// The notice and recruit texts are always shown; only their edit buttons and the recruit
		/// checkbox depend on the viewer being master of the displayed guild.
		/// </summary>
		public Transform			trans_notice;
		public UILabel				lb_notice;
		public UIButton				btn_editNotice;
		public Transform			trans_recruit;
		public UILabel				lb_recruit;
		public UIButton				btn_editRecruit;
		public UIToggle				toggle_recruit;
		public UIButton				btn_recruit;
        public UITexture            texture_guildMark;
        public UISprite             sprite_guildMark;
		public UIButtonEx			btn_ChangePic;
		public UIButtonEx			btn_Refresh;
		public UILabel				lb_level;
		public UILabel				lb_exp;
		public UISlider				sld_exp;
		public Transform			trans_maxLevel;
	}

	//--------------------------------------------------
	// Class : MemberData
	public class MemberData
	{
		/// <summary>
		/// Member row with a "mine" and an "other" layout, in the same way as the guild rows;
		/// UpdateMemberListPortrait picks the layout by comparing the row's user with the local
		/// player.
		/// </summary>
		public Transform			trans;
		public Transform			trans_other;
		public Transform			trans_other_onoff_on_bg;
		public Transform			trans_other_onoff_off_bg;
		public UILabel				lb_other_score;
		public UILabel				lb_other_score2;
		public UILabel				lb_other_name;
		public Transform			trans_other_ballon;
		public UILabel				lb_other_contrbution;
		public UILabel				lb_other_contrbution2;
		public UISprite				spr_other_boss;
		public UILabel				lb_other_position;
		public Transform			trans_other_news;
		public Transform			trans_other_news_available;
		public UILabel				lb_other_news_available;
		public UIButtonEx			btn_other_news;		
        public UISprite             sprite_other_user_mark;
		public UITexture            texture_other_user_mark;

		public Transform			trans_mine;		
		public Transform			trans_mine_onoff_on_bg;
		public Transform			trans_mine_onoff_off_bg;
		public UILabel				lb_mine_score;
		public UILabel				lb_mine_score2;
		public UILabel				lb_mine_name;
		public Transform			trans_mine_ballon;
		public UILabel				lb_mine_contrbution;
		public UILabel				lb_mine_contrbution2;
		public UISprite				spr_mine_boss;
		public UILabel				lb_mine_position;
		public Transform			trans_mine_news;
		public Transform			trans_mine_news_available;
		public UILabel				lb_mine_news_available;
		public UIButtonEx			btn_mine_news;
        public UISprite             sprite_mine_user_mark;
		public UITexture            texture_mine_user_mark;

		/// <summary>
		/// Person ID of the row's member, used to match downloaded portraits to rows.
		/// </summary>
		public long					userID;
	}

	//--------------------------------------------------
	// Class : MemberListData
	public class MemberListData
	{
		public Transform			trans;
		/// <summary>
		/// Member rows are drawn by a custom scrolling grid that is filled from a list of
		/// NewGuildMember objects instead of from pre-bound rows.
		/// </summary>
		public UIScrollViewEx		sv_memberList;
		public ScrollGrid.CustomGrid grid_memberList;
		public CGF_GuildDlg_MemberList m_cgf_memberlist;
		/// <summary>
		/// Row template found under the grid; it gets a CGF_GuildDlg_MemberList component and is
		/// switched off at bind time, then handed to the grid's Init.
		/// </summary>
		public GameObject m_interface_memberlist;
		/// <summary>
		/// False until the grid has been initialised once; after that, refreshMemberList clears the
		/// grid and inserts the freshly sorted members instead of calling Init again.
		/// </summary>
		public bool initORinsert;
		public List<MemberData>		MemberData = new List<MemberData>(MEMBERLIST_NUM_PER_PAGE);
	}
	/// <summary>
	/// Initial capacity of the member row list.
	/// </summary>
	private const int MEMBERLIST_NUM_PER_PAGE = 30;

	//--------------------------------------------------
	// Class : ApplicantData
	public class ApplicantData
	{
		/// <summary>
		/// One applicant row, with name, two grade labels and icons, approve/reject buttons and a
		/// face portrait.
		/// </summary>
		public Transform			trans;
		public UILabel				lb_name;
		public UILabel				lb_score;
		public UILabel				lb_score2;
		public UIButtonEx			btn_ok;
		public UIButtonEx			btn_reject;
        public UISprite             sprite_user_mark;
        public UITexture            texture_user_mark;

		public UISprite				spr_siezeIcon;
		public UISprite				spr_pvpIcon;

        /// <summary>
        /// Person ID of the applicant on this row; refreshApplicantList sets it and the portrait
        /// callback matches on it.
        /// </summary>
        public long userID;
		
	}

	//--------------------------------------------------
	// Class : ApplicantListData
	public class ApplicantListData
	{
		public Transform		trans;
		public UIScrollView		sv_applicantList;
		public UIGrid			grid_applicantList;
		public List<ApplicantData>	ApplicantData = new List<ApplicantData>(APPLICANTLIST_NUM_PER_PAGE);
	}
	/// <summary>
	/// Number of pre-built applicant rows, JoinMemberList01 through JoinMemberList10; the applicant
	/// list is paged locally in slices of this size.
	/// </summary>
	private const int APPLICANTLIST_NUM_PER_PAGE = 10;

    //-------------------------------------------------
    //Class : MemberManagerData
    public class MemberManagerData
    {
        public Transform			trans;
        public UILabel				lb_name;
        public UISprite				spr_boss;
        public UISprite				spr_medal;
        public UILabel				lb_position;
        public UILabel				lb_lastlogin;
        public UIButtonEx			btn_out;
        public UIButtonEx			btn_setpostion;
        public UISprite             spr_face;
        public UITexture         texture_face;

        public long								userID;

    }

    //-------------------------------------------------
    //Class : MemeberManagerListData
    public class MemeberManagerListData
    {
        public Transform					trans;
        public UIScrollViewEx				sv_memberManagerList;
        public ScrollGrid.CustomGrid		grid_memberManagerList;
		public CGF_GuildDlg_MemberManagerList m_cgf_membermanagerlist;
		public GameObject m_interface_membermanagerlist;
        public bool							initORinsert;
        public List<MemberManagerData>		memberManagerData = new List<MemberManagerData>(MEMBERMANAGERLIST_NUM_PER_PAGE);
    }
    private const int MEMBERMANAGERLIST_NUM_PER_PAGE = 30;


	/// <summary>
	/// Containers for each panel's widgets, allocated here and filled once by BindUIControls.
	/// </summary>
	private PageData			pageData = new PageData();
	private GuildListData		guildListData = new GuildListData();
	private GuldInfoData		guildInfoData = new GuldInfoData();
	private MemberListData		memberListData = new MemberListData();
	private ApplicantListData	applicantListData = new ApplicantListData();
	/// <summary>
	/// Grid that lays out the tab toggles; it is repositioned whenever toggles are shown or hidden
	/// so the visible tabs close up.
	/// </summary>
	private UIGrid				m_grid_toggle;
	private UIToggle			toggle_guildList;
	private UIToggle			toggle_info;
	private UIToggle			toggle_memberList;
	private UIToggle			toggle_Battle;
	private UIToggle			toggle_joinList;
	/// <summary>
	/// Marker shown on the applicant tab when the guild has no applicants; switch_tab_common hides
	/// it on every tab change, and refreshApplicantList shows it again.
	/// </summary>
	private Transform			trans_no_applicant;
	/// <summary>
	/// Badge on the member-list tab showing the unread news count; refreshNotice sets it.
	/// </summary>
	private Transform			trans_available_member;
	private UILabel				lb_available_member;
	private Transform			trans_available_applicant;
	private UILabel				lb_available_applicant;
	private UIButton			btn_CreateGuild;
    /// <summary>
    /// Button that flips between league-point and castle-point ranking; its two child icons are
    /// shown one at a time by Active_Refresh.
    /// </summary>
    private UIButtonEx          Btn_RankingRefresh;
    private Transform           Trans_RankingRefresh_PVP;
    private Transform           Trans_RankingRefresh_Castle;
	/// <summary>
	/// Tab shown at the moment; page buttons, member refreshes and the news/applicant handlers all
	/// check it before acting.
	/// </summary>
	private eGuildTab			cur_tab = eGuildTab.NONE;
	private UIButton			btn_close;

	/// <summary>
	/// Invoked once by CloseProcess and then cleared.
	/// </summary>
	public UIForm.CallBackClose	callBackCloseEvent;

	private long				selecting_guildID = 0;	// 제플레이어가 선택한 조회길드의 GuildID
	private long				selected_guildID = 0;	// 현재 보고있는 상세정보의 길드ID (쿼리 결과가 아직 도착하지 않았을 수도 있으므로 ReceivedInfo Index중에서 이걸로 할 수 없다)

	/// <summary>
	/// Zero-based page index shared by the guild list and the applicant list. For the guild list it
	/// comes from the server response; for applicants refreshApplicantList clamps it into range.
	/// </summary>
	private int					cur_page = 0;
	/// <summary>
	/// Total page count for the current paged tab; the label shows cur_page+1 over this value.
	/// </summary>
	private int					max_page = 0;

	private UIButtonEx			m_Btn_Help;

    /// <summary>
    /// Tabs of the window. NONE is the start value before the first switch_tab; GUILD_BATTLE has no
    /// panel and its toggle is always hidden by update_tab.
    /// </summary>
    public enum eGuildTab
    {
		NONE,
        GUILD_LIST,
        GUILD_INFO,
        MEMBER_LIST,
        GUILD_BATTLE,
		APPLICANT_LIST,
        MEMBER_MANAGER_LIST
    }

    /// <summary>
    /// Looks up every widget by child name and stores it in the panel containers. Rows are built in
    /// index order so that row i of each list matches slot i used by the fill and portrait code.
    /// </summary>
    public override void BindUIControls()
    {
        //자주 보여주면 없어지지 않는 Prefab으로 false
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "GuildListGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "JoinerListGrid");

        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "GuildListGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "JoinerListGrid", string.Empty, true);

		// pageData
		{
			// Child lookups use direct children only, so each block first finds its panel, then
			// goes one level down at a time.
			Transform	trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
			pageData.trans = trans;
			BindControl(trans, ref pageData.btn_firstPage,	"Button_FirstPage",		0);
			BindControl(trans, ref pageData.btn_lastPage,	"Button_LastPage",		0);
			BindControl(trans, ref pageData.btn_nextPage,	"Button_NextPage",		0);
			BindControl(trans, ref pageData.btn_prevPage,	"Button_PreviousPage",	0);
			BindControl(trans, ref pageData.lb_page,		"Label_Page",			0);
		}
		
		// guildListData
		{
			Transform	trans = NkUtil.GetChildNoRecursive(UIObject.transform, "GuildList");
            guildListData.trans = trans;
			BindControl(trans, ref guildListData.btn_searchGuild,	"Btn_SearchGuild",		0);
			BindControl(trans, ref guildListData.toggle_onlyRecruit,"Checkbox_Join",		0);
			// The only-recruit checkbox and its button are one GameObject; the button is fetched
			// from the toggle instead of by name.
			guildListData.btn_onlyRecruit = guildListData.toggle_onlyRecruit.GetComponent<UIButton>();
            BindControl(trans, ref Btn_RankingRefresh,             "Btn_RankingRefresh",    0);
            BindControl(Btn_RankingRefresh.transform, ref Trans_RankingRefresh_PVP,"Sprite_Icon_PVP",    0);
            BindControl(Btn_RankingRefresh.transform, ref Trans_RankingRefresh_Castle,"Sprite_Icon_Castle",    0);
            Transform	trans_grid_panel = NkUtil.GetChildNoRecursive(trans, "DragPanel_GuildList");
			guildListData.sv_guildList = trans_grid_panel.GetComponent<UIScrollView>();

            Transform trans_guild_list_grid = NkUtil.GetChildNoRecursive(trans_grid_panel, "GuildListGrid");
            trans_guild_list_grid.gameObject.SetActive(true);
            guildListData.grid_guildList = trans_guild_list_grid.GetComponent<UIGrid>();

			// Builds one GuildData per prefab row. For i = 0 the format gives "GuildList01", and
			// for i = 5 it gives "GuildList06".
			for (int i=0; i<GUILDLIST_NUM_PER_PAGE; ++i)
			{
				Transform	trans_guild = NkUtil.GetChildNoRecursive(trans_guild_list_grid, string.Format("GuildList{0:D2}", i+1));
				GuildData data = new GuildData();
				data.trans = trans_guild;
                Transform   trans_otherguild = null;
                Transform   trans_child = null;
                Transform   trans_mygulid = null;
                
                trans_otherguild                = NkUtil.GetChildNoRecursive(trans_guild, "OtherGuild");
                data.trans_otherguild = trans_otherguild;
                trans_child = NkUtil.GetChildNoRecursive(trans_otherguild, "MemeberNum");
                BindControl(trans_child, ref data.lb_otherguild_membernum, "Label_Num", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_otherguild, "GuildRanking");
                BindControl(trans_child, ref data.lb_otherguild_ranking, "Label_Ranking", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_otherguild, "ScoreInfo");
                BindControl(trans_child, ref data.lb_otherguild_score, "Label_Score", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_otherguild, "ScoreInfo2");
                BindControl(trans_child, ref data.lb_otherguild_score2, "Label_Score", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_otherguild, "GuildInfo");
                BindControl(trans_child, ref data.lb_otherguild_guildname, "Label_Name", 0);
                BindControl(trans_child, ref data.sprite_otherguild_mark, "Sprite_GuildMark", 0);

                // If the sprite exists, gets or adds a UITexture on the same object and copies
                // pivot, depth and size, so a downloaded mark lands exactly where the placeholder
                // sprite sits.
                if (null != data.sprite_otherguild_mark)
                {
                    data.texture_otherguild_mark = data.sprite_otherguild_mark.gameObject.GetComponent<UITexture>();
                    if (null == data.texture_otherguild_mark)
                    {
                        data.texture_otherguild_mark = data.sprite_otherguild_mark.gameObject.AddComponent<UITexture>();
                    }

                    data.texture_otherguild_mark.pivot = data.sprite_otherguild_mark.pivot;
					data.texture_otherguild_mark.depth = data.sprite_otherguild_mark.depth;
                    data.texture_otherguild_mark.SetDimensions(data.sprite_otherguild_mark.width, data.sprite_otherguild_mark.height);
                }

                BindControl(trans_otherguild, ref data.btn_otherguild_info, "Button_More", 0);
                data.trans_otherguild_recruit = NkUtil.GetChildNoRecursive(trans_otherguild, "Balloon");


                // The MyGuild half of the row is bound the same way as OtherGuild, so either
                // layout can be shown for any row.
                trans_mygulid = NkUtil.GetChildNoRecursive(trans_guild, "MyGuild");
                data.trans_myguild = trans_mygulid;
                trans_child = NkUtil.GetChildNoRecursive(trans_mygulid, "MemeberNum");
                BindControl(trans_child, ref data.lb_myguild_membernum, "Label_Num", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_mygulid, "GuildRanking");
                BindControl(trans_child, ref data.lb_myguild_ranking, "Label_Ranking", 0);			
                trans_child = NkUtil.GetChildNoRecursive(trans_mygulid, "ScoreInfo");
                BindControl(trans_child, ref data.lb_myguild_score, "Label_Score", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_mygulid, "ScoreInfo2");
                BindControl(trans_child, ref data.lb_myguild_score2, "Label_Score", 0);
                trans_child = NkUtil.GetChildNoRecursive(trans_mygulid, "GuildInfo");
                BindControl(trans_child, ref data.lb_myguild_guildname, "Label_Name", 0);
                BindControl(trans_child, ref data.sprite_myguild_mark, "Sprite_GuildMark", 0);

                if (null != data.sprite_myguild_mark)
                {
                    data.texture_myguild_mark = data.sprite_myguild_mark.gameObject.GetComponent<UITexture>();
                    if (null == data.texture_myguild_mark)
                    {
                        data.texture_myguild_mark = data.sprite_myguild_mark.gameObject.AddComponent<UITexture>();
                    }

                    data.texture_myguild_mark.pivot = data.sprite_myguild_mark.pivot;
					data.texture_myguild_mark.depth = data.sprite_myguild_mark.depth;
                    data.texture_myguild_mark.SetDimensions(data.sprite_myguild_mark.width, data.sprite_myguild_mark.height);
                }

				BindControl(trans_mygulid, ref data.btn_myguild_info, "Button_More", 0);
				data.trans_myguild_recruit = NkUtil.GetChildNoRecursive(trans_mygulid, "Balloon");	

				// Added in index order; OnReceived_GuildList fills entries from index 0 and hides
				// the tail.
				guildListData.guildData.Add(data);
			}					
		}

		// guildInfoData
		{
			Transform	trans = NkUtil.GetChildNoRecursive(UIObject.transform, "InfoDetail");
			guildInfoData.trans = trans;
			BindControl(trans, ref guildInfoData.btn_enterguild,	"btn_enter",	0);
			BindControl(trans, ref guildInfoData.btn_push,			"btn_Push",		0);
            Transform trans_child = null;
			trans_child = NkUtil.GetChildNoRecursive(trans, "Left");
            BindControl(trans_child, ref guildInfoData.lb_bossName,          "Label_bossName",         0);
			BindControl(trans_child, ref guildInfoData.lb_guildMemberNum,	 "Label_guildMemberNum",   0);
			BindControl(trans_child, ref guildInfoData.lb_guildRanking,		 "Label_guildRanking",     0);
			BindControl(trans_child, ref guildInfoData.lb_guildScore,		 "Label_guildScore",       0);
			BindControl(trans_child, ref guildInfoData.lb_guildRanking2,	 "Label_guildRanking2",    0);
			BindControl(trans_child, ref guildInfoData.lb_guildScore2,		 "Label_guildScore2",      0);
			BindControl(trans_child, ref guildInfoData.lb_seizeCastle,		 "Label_seizeCastle",      0);
			BindControl(trans_child, ref guildInfoData.lb_seizeHistory,	 "Label_seizeHistory",     0);
            BindControl(trans_child, ref guildInfoData.lb_guildName,         "Label_Name",             0);
			BindControl(trans_child, ref guildInfoData.sprite_guildMark,	 "Sprite_guildMark",       0);
            if (null != guildInfoData.sprite_guildMark)
            {
                guildInfoData.texture_guildMark = guildInfoData.sprite_guildMark.gameObject.GetComponent<UITexture>();
                if (null == guildInfoData.texture_guildMark)
                {
                    guildInfoData.texture_guildMark = guildInfoData.sprite_guildMark.gameObject.AddComponent<UITexture>();
                }

                guildInfoData.texture_guildMark.pivot = guildInfoData.sprite_guildMark.pivot;
				guildInfoData.texture_guildMark.depth = guildInfoData.sprite_guildMark.depth;
                guildInfoData.texture_guildMark.SetDimensions(guildInfoData.sprite_guildMark.width, guildInfoData.sprite_guildMark.height);
            }
			BindControl(trans_child, ref guildInfoData.btn_ChangePic,		 "btn_ChangePic",          0);
			BindControl(trans_child, ref guildInfoData.btn_Refresh,		 "Btn_Refresh",          0);
			BindControl(trans_child, ref guildInfoData.lb_level,			 "Label_lv",             0);

			// Rebinds trans_child to the "Lv" node under "Left" before binding the exp bar and
			// label; the "Right" lookup below starts again from the panel root.
			trans_child = NkUtil.GetChildNoRecursive(trans_child, "Lv");
			BindControl(trans_child, ref guildInfoData.sld_exp,				 "XpBar",                0);
			BindControl(trans_child, ref guildInfoData.lb_exp,				 "Label_exp",            0);
			guildInfoData.trans_maxLevel = NkUtil.GetChildNoRecursive(trans_child, "MaxLevel");

			trans_child = NkUtil.GetChildNoRecursive(trans, "Right");

			Transform trans_notice = NkUtil.GetChildNoRecursive(trans_child, "Guild_notice");
			BindControl(trans_notice, ref guildInfoData.btn_editNotice, "btn_editNotice", 0);
			Transform trans_notice_label = NkUtil.GetChildNoRecursive(trans_notice, "inputNotice");
			BindControl(trans_notice_label, ref guildInfoData.lb_notice, "Label_notice",   0);

			Transform trans_recruit = NkUtil.GetChildNoRecursive(trans_child, "Guild_Recruit");
			BindControl(trans_recruit, ref guildInfoData.btn_editRecruit, "btn_editRecruit", 0);
			BindControl(trans_recruit, ref guildInfoData.toggle_recruit,  "CheckboxBtn_recruit", 0);
			// The recruit checkbox's button is taken from the same GameObject as the toggle, as
			// with the only-recruit checkbox.
			guildInfoData.btn_recruit = guildInfoData.toggle_recruit.GetComponent<UIButtonEx>();
			Transform trans_recruit_label = NkUtil.GetChildNoRecursive(trans_recruit, "inputRecruit");
			BindControl(trans_recruit_label, ref guildInfoData.lb_recruit,"Label_recruit",   0);
		}

		// memberListData
		{
			Transform	trans = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_GuildMemberList");
            memberListData.trans = trans;
            memberListData.sv_memberList = trans.GetComponent<UIScrollViewEx>();

			Transform	trans_grid = NkUtil.GetChildNoRecursive(trans, "GuildMemberListGrid");
            memberListData.grid_memberList = trans_grid.GetComponent<ScrollGrid.CustomGrid>();

			// The member row template is switched off once its component is attached; the custom
			// grid creates the visible rows from it.
			memberListData.m_interface_memberlist = trans_grid.transform.FindChild("GuildMemberList_New2").gameObject;
			memberListData.m_cgf_memberlist = memberListData.m_interface_memberlist.AddComponent<CGF_GuildDlg_MemberList>();
			memberListData.m_interface_memberlist.SetActive(false);
		}

		// applicantListData
		{
			Transform	trans = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_JoinerList");
			applicantListData.trans = trans;
			applicantListData.sv_applicantList = trans.GetComponent<UIScrollView>();

			Transform	trans_grid = NkUtil.GetChildNoRecursive(trans, "JoinerListGrid");
			applicantListData.grid_applicantList = trans_grid.GetComponent<UIGrid>();

			// Builds the ten applicant rows; the same texture-over-sprite set-up as the guild
			// marks is applied to each face sprite.
			for (int i=0; i<APPLICANTLIST_NUM_PER_PAGE; ++i)
			{
				Transform	trans_app = NkUtil.GetChildNoRecursive(trans_grid, string.Format("JoinMemberList{0:D2}", i+1));
				ApplicantData data = new ApplicantData();
				data.trans = trans_app;


                Transform childTransform = null;
                childTransform = NkUtil.GetChildNoRecursive(trans_app, "Info");
                BindControl(childTransform, ref data.lb_name, "Label_Name", 0);

                childTransform = NkUtil.GetChildNoRecursive(trans_app, "ScoreInfo");
                BindControl(childTransform, ref data.lb_score, "Label_Score", 0);
                BindControl(childTransform, ref data.spr_siezeIcon, "Sprite_Icon_Score", 0);

                childTransform = NkUtil.GetChildNoRecursive(trans_app, "ScoreInfo2");
                BindControl(childTransform, ref data.lb_score2, "Label_Score2", 0);
                BindControl(childTransform, ref data.spr_pvpIcon, "Sprite_Icon_Score2", 0);


				BindControl(trans_app, ref data.btn_ok, "Btn_OK", 0);
				BindControl(trans_app, ref data.btn_reject, "Btn_Reject", 0);

                BindControl(trans_app, ref data.sprite_user_mark, "Sprite_Face", 0);
                if (null != data.sprite_user_mark)
                {
                    data.texture_user_mark = data.sprite_user_mark.gameObject.GetComponent<UITexture>();
                    if (null == data.texture_user_mark)
                    {
                        data.texture_user_mark = data.sprite_user_mark.gameObject.AddComponent<UITexture>();
                    }

                    data.texture_user_mark.pivot = data.sprite_user_mark.pivot;
					data.texture_user_mark.depth = data.sprite_user_mark.depth;
                    data.texture_user_mark.SetDimensions(data.sprite_user_mark.width, data.sprite_user_mark.height);
                }
                BindControl(trans_app, ref data.sprite_user_mark, "Sprite_Face", 0);

				applicantListData.ApplicantData.Add(data);
			}
		}
		

		// UI
		Transform	trans_checkbox = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");		
		// Tab toggles sit under CheckBox/Guild_grid; their badges and the no-applicant marker are
		// children of the toggles themselves.
		BindControl(trans_checkbox, ref m_grid_toggle, "Guild_grid", 0);
		BindControl(m_grid_toggle.transform, ref toggle_guildList,		"Checkbox_GuildList",	0);
		BindControl(m_grid_toggle.transform, ref toggle_info,			"Checkbox_Info",		0);
		BindControl(m_grid_toggle.transform, ref toggle_memberList,		"Checkbox_memberList",	0);
		BindControl(m_grid_toggle.transform, ref toggle_Battle,			"Checkbox_Battle",		0);
		BindControl(m_grid_toggle.transform, ref toggle_joinList,		"Checkbox_joinList",	0);
		trans_available_member	= NkUtil.GetChildNoRecursive(toggle_memberList.transform, "Available");
		BindControl(trans_available_member, ref lb_available_member,	"Label_Complete",		0);
		trans_available_applicant= NkUtil.GetChildNoRecursive(toggle_joinList.transform,"Available");
		BindControl(trans_available_applicant, ref lb_available_applicant,"Label_Complete",	0);
		trans_no_applicant		= NkUtil.GetChildNoRecursive(toggle_joinList.transform, "IfNoJoiner");
		Transform	trans_available_battle	= NkUtil.GetChildNoRecursive(toggle_Battle.transform,	"Available");
		// The battle tab's badge is hidden at bind time and nothing here shows it again.
		trans_available_battle.gameObject.SetActive(false);
				
		Transform	trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trans_win, ref btn_close, "Button_Close", 0);
		BindControl(UIObject.transform, ref btn_CreateGuild, "Btn_OpenGuild", 0);

		// The help button is reached by a path through Btn_Help, not through BindControl.
		m_Btn_Help = UIObject.transform.Find("Btn_Help/Sprite_Btn").GetComponent<UIButtonEx>();
    }

	/// <summary>
	/// Attaches click and toggle handlers to the controls bound by BindUIControls, so it relies on
	/// those fields and row lists already being filled.
	/// </summary>
	public override void BindUIEvents()
	{
		// UI
		BindEvent(toggle_guildList,			new EventDelegate.Callback(this.OnToggle_GuildList));
		BindEvent(toggle_info,				new EventDelegate.Callback(this.OnToggle_GuildInfo));
		BindEvent(toggle_memberList,		new EventDelegate.Callback(this.OnToggle_MemberList));
		BindEvent(toggle_Battle,			new EventDelegate.Callback(this.OnToggle_Battle));
		BindEvent(toggle_joinList,			new EventDelegate.Callback(this.OnToggle_ApplicantList));

		BindEvent(guildInfoData.btn_ChangePic,		 new EventDelegate.Callback(this.OnClickChangeGuildMark));
		BindEvent(guildInfoData.btn_Refresh,		 new EventDelegate.Callback(this.OnClickRefreshGuildMark));
		BindEvent(btn_CreateGuild,					 new EventDelegate.Callback(this.OnClick_CreateGuild));
		BindEvent(btn_close,						 new EventDelegate.Callback(this.OnClick_Close));
		BindEvent(guildInfoData.btn_enterguild,		 new EventDelegate.Callback(this.OnClick_EnterGuild));
		BindEvent(guildInfoData.btn_push,			new EventDelegate.Callback(this.OnClick_SendPush));
		BindEvent(guildListData.btn_searchGuild,	new EventDelegate.Callback(this.OnClick_SearchGuild));
		BindEvent(guildListData.toggle_onlyRecruit,	new EventDelegate.Callback(this.OnClick_OnlyRecruit));
		// Both layouts of every guild row go to the same handler, which reads the guild ID from
		// the clicked button's data.
		for (int i=0; i<guildListData.guildData.Count; ++i)
		{		
			BindEvent(guildListData.guildData[i].btn_myguild_info,		new EventDelegate.Callback(this.OnClick_GuildInfo));	
			BindEvent(guildListData.guildData[i].btn_otherguild_info,	new EventDelegate.Callback(this.OnClick_GuildInfo));	
		}

		// Approve and reject read the applicant's person ID from button data that
		// refreshApplicantList writes.
		for (int i=0; i<applicantListData.ApplicantData.Count; ++i)
		{
			BindEvent(applicantListData.ApplicantData[i].btn_ok,		new EventDelegate.Callback(this.OnClick_ApplicantApply));	
			BindEvent(applicantListData.ApplicantData[i].btn_reject,	new EventDelegate.Callback(this.OnClick_ApplicantReject));			
		}

		// Loops over the member row list; member rows are otherwise produced by the custom grid
		// from its template.
		for (int i=0; i<memberListData.MemberData.Count; ++i)
		{
		    BindEvent(memberListData.MemberData[i].btn_mine_news,	   new EventDelegate.Callback(this.OnClick_News));
		    BindEvent(memberListData.MemberData[i].btn_other_news,	   new EventDelegate.Callback(this.OnClick_News));
		}
		
		BindEvent(guildInfoData.btn_editNotice,		new EventDelegate.Callback(this.OnClick_EditNotice));
		BindEvent(guildInfoData.btn_editRecruit,	new EventDelegate.Callback(this.OnClick_EditRecruit));		

		BindEvent(pageData.btn_firstPage,	new EventDelegate.Callback(this.OnClick_FirstPage));	
		BindEvent(pageData.btn_lastPage,	new EventDelegate.Callback(this.OnClick_LastPage));	
		BindEvent(pageData.btn_nextPage,	new EventDelegate.Callback(this.OnClick_NextPage));	
		BindEvent(pageData.btn_prevPage,	new EventDelegate.Callback(this.OnClick_PrevPage));	

		BindEvent(guildInfoData.toggle_recruit, new EventDelegate.Callback(this.OnClick_Recruit));	

        BindEvent(Btn_RankingRefresh,           new EventDelegate.Callback(this.OnClickRankingRefresh));
		BindEvent(m_Btn_Help,					new EventDelegate.Callback(this.OnClickHelp));
	}

    /// <summary>
    /// Hides both tab badges after base set-up; they only reappear when refreshNotice finds a
    /// positive count.
    /// </summary>
    public  override	void	SetControl()
    {
		base.SetControl();
		
		trans_available_member.gameObject.SetActive(false);
		trans_available_applicant.gameObject.SetActive(false);
    }

	/// <summary>
	/// Fires the close callback at most once: it is cleared after the call, so a later close
	/// without a new assignment does nothing.
	/// </summary>
	public override void CloseProcess()
	{
		if (null != callBackCloseEvent )
		{
			callBackCloseEvent();
			callBackCloseEvent = null;
		}
	}

	//================================================================================
	// update_tab
	//================================================================================
	private void update_tab()
	{
		long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// A player in a guild sees every tab but battle. The applicant tab is shown only for
		// MASTER, TOP_MANAGER or MANAGER rank.
		if (guildid > 0) // 가입된 유저
		{
			toggle_guildList.gameObject.SetActive(true);
			toggle_info.gameObject.SetActive(true);
			toggle_memberList.gameObject.SetActive(true);
			toggle_Battle.gameObject.SetActive(true);

			// The player's own member record is looked up by UID; this branch reads its rank
			// straight away.
			NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
			eNEWGUILD_MEMBER_RANK myRank = member.GetRank();
			if (eNEWGUILD_MEMBER_RANK.MASTER == myRank || eNEWGUILD_MEMBER_RANK.TOP_MANAGER == myRank || eNEWGUILD_MEMBER_RANK.MANAGER == myRank)
			{
				toggle_joinList.gameObject.SetActive(true);
			}
			else
			{
				toggle_joinList.gameObject.SetActive(false);
			}

			// Making the own guild the one to view means switch_tab_guildinfo takes the own-guild
			// path and sends the info and detail requests for it.
			selecting_guildID = guildid;
			switch_tab(eGuildTab.GUILD_INFO);
			toggle_info.value = true;			
		}
		else	// 가입 안됐을때
		{
			toggle_guildList.gameObject.SetActive(true);
			// The info tab stays visible for a player without a guild only when a guild's details
			// have already been received.
			toggle_info.gameObject.SetActive(selected_guildID > 0);
			toggle_memberList.gameObject.SetActive(false);
			toggle_Battle.gameObject.SetActive(false);
			toggle_joinList.gameObject.SetActive(false);

			switch_tab(eGuildTab.GUILD_LIST);
			toggle_guildList.value = (selected_guildID > 0);
		}

		refreshGuildCreateButton();
        // Runs after both branches, so the battle toggle is hidden in every case.
        toggle_Battle.gameObject.SetActive(false);
		refreshNotice();
		// Repositions the toggle grid last, after every SetActive call, so hidden tabs leave no
		// gaps.
		m_grid_toggle.Reposition();
	}

	//================================================================================
	// Open
	//================================================================================
	public override void Open()
	{
		base.Open();

		OpenUpdate();
	}

	/// <summary>
	/// Resets the sort to league points, the search filter, the only-recruit box and both guild
	/// IDs, then rebuilds the tabs. The reset comes first because update_tab sends a list or detail
	/// request that reads these values.
	/// </summary>
	public void OpenUpdate()
	{
		// 초기화
        m_sortLeaguePoint = true;
        Active_Refresh(true);

        m_searchOption.clear();
		guildListData.toggle_onlyRecruit.value = false;
		selecting_guildID = 0;
		selected_guildID = 0;

		update_tab();

		if (eGuildTab.NONE == cur_tab)
		{
			if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
			{
				toggle_info.value = true;
			}
			else
			{
				toggle_guildList.value = true;
			}
		}

		// Clears the guild menu notice, since opening the window counts as seeing it.
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, false);
	}
    /// <summary>
    /// Static, so the sort choice is shared by every instance and can be set from outside through
    /// sortLeaguePoint; OpenUpdate sets it to true on each open.
    /// </summary>
    static bool m_sortLeaguePoint = false;
	public static void sortLeaguePoint(bool sortLeaguePoint)
    {
        m_sortLeaguePoint = sortLeaguePoint;
    }
	/// <summary>
	/// News count is capped at 99 for the badge, so 150 unread items show as "99"; the applicant
	/// count is shown uncapped. Each badge is hidden at zero.
	/// </summary>
	private void refreshNotice()
	{
		int newsNum = Math.Min(NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(), 99);
		int applicantNum = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();

		trans_available_member.gameObject.SetActive(newsNum > 0);
		trans_available_applicant.gameObject.SetActive(applicantNum > 0 );

		lb_available_member.text = newsNum.ToString();
		lb_available_applicant.text = applicantNum.ToString();
	}

	private void refreshGuildCreateButton()
	{
		// The create-guild button is shown only while the player's guild ID is exactly 0.
		btn_CreateGuild.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0);
	}

	/// <summary>
	/// Comparer for the member list. Members with unread news sort ahead of members without news.
	/// Next comes the higher numeric rank value. Last comes higher contribution: league
	/// contribution when m_sortLeaguePoint is set, otherwise plain contribution. Example: at equal
	/// rank with contributions 300 and 500, the result is 500 - 300 = 200 &gt; 0, so the 500 member
	/// comes first.
	/// </summary>
	private int _sort_members(NewGuildMember member1, NewGuildMember member2)
	{
		int news1 = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(member1.GetPersonID());
		int news2 = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(member2.GetPersonID());
			if (news1 > 0 && news2 == 0)
			{
				return -1;
			}

			if (news1 == 0 && news2 > 0)
			{
				return 1;
			}

		// Subtracting member1's rank from member2's gives descending order: a rank value of 3
		// sorts before 1 because the result is 1 - 3 = -2.
		if( member1.GetRank() != member2.GetRank() )
		{
			return (int)member2.GetRank() - (int)member1.GetRank();
		}

		int contribute1 = 0;
		int contribute2 = 0;
		if (m_sortLeaguePoint)
		{
			contribute1 = member1.GetContributeLP();
			contribute2 = member2.GetContributeLP();
		}
		else
		{
			contribute1 = member1.GetContribute();
			contribute2 = member2.GetContribute();
		}

		return contribute2 - contribute1;
	}

	/// <summary>
	/// Fills the applicant rows for one page from the guild manager's applicant list and returns
	/// early when the player has no guild. Grade labels come from the detail info cached in
	/// GuildDlgHelper, so the detail-info request must have been answered first.
	/// </summary>
	private void refreshApplicantList(int page)
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0)
		{
			return;
		}

		trans_no_applicant.gameObject.SetActive(0 == NrTSingleton<NewGuildManager>.Instance.GetApplicantCount());

		// Page count is a ceiling division with a minimum of one. Example: 23 applicants give
		// 23/10 = 2, remainder 3, so 3 pages; 0 applicants give 0, raised to 1, so the label reads
		// "1/1".
		max_page = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() / APPLICANTLIST_NUM_PER_PAGE;
		if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() % APPLICANTLIST_NUM_PER_PAGE > 0)
		{
			max_page++;
		}
		max_page = Math.Max(1, max_page);

		cur_page = page;
		// Clamps the requested page into 0..max_page-1; with 3 pages, a request for page 5 becomes
		// 2, and -1 becomes 0.
		cur_page = Math.Min(cur_page, max_page-1);
		cur_page = Math.Max(cur_page, 0);

		pageData.lb_page.text = string.Format("{0}/{1}", cur_page+1, max_page);

		// First applicant index of the page: page 2 with ten rows starts at index 20, so 23
		// applicants fill rows 0 to 2.
		int startIdx = cur_page * APPLICANTLIST_NUM_PER_PAGE;

		int i=0;
		// i counts filled rows and j walks the manager's applicants; the loop stops at ten rows or
		// when j runs past the applicant count.
		for (int j=startIdx; i<APPLICANTLIST_NUM_PER_PAGE; ++j)
		{
			if (j >= NrTSingleton<NewGuildManager>.Instance.GetApplicantCount())
			{
				break;
			}

			ApplicantData data = applicantListData.ApplicantData[i];
			NewGuildApplicant applicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromIndex(j);

			data.trans.gameObject.SetActive(true);

			data.userID = applicant.GetPersonID();

            NEWGUID_MEMBER_DETAIL_INFO detailinfo = NrTSingleton<GuildDlgHelper>.Instance.GetMemberDetailInfo(applicant.GetPersonID());
            // Looks up the PvP grade from the table by the applicant's cached pvpGrade, and uses
            // it for both the grade text and the icon.
            NrPvPMMR pvpgrade = NrTSingleton<TablePvPMMRInfo>.Instance.Get(detailinfo.pvpGrade);

            data.lb_score.text =  NrTSingleton<RankingManager>.Instance.GetRankingName(detailinfo.siezeGrade);
            data.lb_score2.text = NTextManager.Instance.GetText(pvpgrade.text_type, pvpgrade.text_key);
            data.spr_siezeIcon.spriteName =  NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(detailinfo.siezeGrade);
            data.spr_pvpIcon.spriteName = pvpgrade.spritename;
			
			// Both buttons carry the person ID, which the approve and reject handlers cast back to
			// long.
			data.btn_ok.data = applicant.GetPersonID();
			data.btn_reject.data = applicant.GetPersonID();

			data.lb_name.text = applicant.GetCharName();

			// Portrait downloads are skipped in the editor, so rows keep their placeholder sprite
			// there.
			if (!TsPlatform.IsEditor)
			{
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(applicant.GetPersonID(), DownloadApplicantListPortrait, UpdateApplicantListPortrait);
			}

			i++;
		}

		// Hides the rows left over after the last applicant; with 3 applicants on a page, rows 3
		// to 9 are hidden.
		for (; i<APPLICANTLIST_NUM_PER_PAGE; ++i)
		{
			applicantListData.ApplicantData[i].trans.gameObject.SetActive(false);
		}
		applicantListData.grid_applicantList.Reposition();

		// Repositions the grid and resets the scroll view after rows are toggled, so the list
		// starts at the top.
		applicantListData.sv_applicantList.ResetPosition();
	}

	/// <summary>
	/// Rebuilds the member grid from the guild manager's members, sorted by _sort_members. The
	/// first call initialises the grid with the row template; later calls empty it and insert the
	/// new list at position 0.
	/// </summary>
	private void refreshMemberList()
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0)
		{
			return;
		}
		if( memberListData.initORinsert )
		{
			// Removing every existing item before the insert keeps the grid from holding old
			// entries next to the new ones.
			memberListData.grid_memberList.RemoveRange( 0, memberListData.grid_memberList._dataManager._TotalDataCount );
		}

		List<NewGuildMember>	list_member = new List<NewGuildMember>();
		for (int i=0; i<NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); ++i)
		{
			list_member.Add( NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i) );
		}
		
		list_member.Sort(_sort_members);

		// The custom grid takes a list of object, so the sorted members are copied into one.
		List<object> memberlist = new List<object>();
		for (int j=0; j<list_member.Count; ++j)
		{
			memberlist.Add(list_member[j]);
		}
		
		if( !memberListData.initORinsert )
		{
			memberListData.grid_memberList.Init( memberlist,memberListData.m_interface_memberlist);
			memberListData.initORinsert = true;
		}
		else
		{
			memberListData.grid_memberList.InsertRange( 0, memberlist );
		}
	}

	/// <summary>
	/// Same rank-then-contribution order as _sort_members, without putting members with news first.
	/// </summary>
	private int _sort_members_for_membermanager(NewGuildMember member1, NewGuildMember member2)
	{
		if( member1.GetRank() != member2.GetRank() )
		{
			return (int)member2.GetRank() - (int)member1.GetRank();
		}

		int contribute1 = 0;
		int contribute2 = 0;
		if (m_sortLeaguePoint)
		{
			contribute1 = member1.GetContributeLP();
			contribute2 = member2.GetContributeLP();
		}
		else
		{
			contribute1 = member1.GetContribute();
			contribute2 = member2.GetContribute();
		}

		return contribute2 - contribute1;
	}

    /// <summary>
    /// Collects and sorts the guild's members by rank and contribution for the manager list;
    /// returns early when the player has no guild.
    /// </summary>
    private void refreshMemberManagerList()
    {
        if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0)
            return;

        List<NewGuildMember>	list_member = new List<NewGuildMember>();
        for (int i=0; i<NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); ++i)
        {	
            list_member.Add( NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i) );
        }
        list_member.Sort(_sort_members_for_membermanager);

        List<object> memberlist = new List<object>();
        for (int j=0; j<list_member.Count; ++j)
        {   
            memberlist.Add( list_member[j] );
        }
    }

    #region btn_event

	/// <summary>
	/// Opens the shared help form on the guild-info entry, if the form could be obtained.
	/// </summary>
	private void OnClickHelp()
	{
		ContentsHelpDlg dlg = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if( dlg != null)
		{
			dlg.SetInfo(ContentsHelpDlg.eContentsKind.CK_GUILD_INFO);
		}
	}

	private void OnClick_Close()
	{
		Close();
	}

	/// <summary>
	/// Clears the name filter and the only-recruit box before checking the toggle state, so they
	/// are reset both when this tab is switched on and when it is switched off.
	/// </summary>
	private void OnToggle_GuildList()
	{
		m_searchOption.clear();
		guildListData.toggle_onlyRecruit.value = false;

		// UIToggle fires on both on and off changes; only the newly active toggle switches tabs.
		if (false == UIToggle.current.value)
		{
			return;
		}
    
		switch_tab(eGuildTab.GUILD_LIST);
	}

	private void OnToggle_GuildInfo()
	{
		if (false == UIToggle.current.value)
		{
			return;
		}

		// 최초 - 자신의 길드가 없을 때에는 어쩔 수 없이 OnToggle_GuildInfo로 진입할 경우가 있다
		if (0 == selecting_guildID)
		{
			long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
			selecting_guildID = (0 == guildid) ? selected_guildID : guildid;
		}

		switch_tab(eGuildTab.GUILD_INFO);
	}

	private void OnToggle_MemberList()
	{
		if (false == UIToggle.current.value)
		{
			return;
		}

        switch_tab(eGuildTab.MEMBER_LIST);
	}

	private void OnToggle_Battle()
	{
		if (false == UIToggle.current.value)
		{
			return;
		}
		switch_tab(eGuildTab.GUILD_BATTLE);
	}

	private void OnToggle_ApplicantList()
	{
		if (false == UIToggle.current.value)
		{
			return;
		}

		switch_tab(eGuildTab.APPLICANT_LIST);
	}

    private void OnToggle_ManagerList()
    {
        if (false == UIToggle.current.value)
        {
            return;
        }

        switch_tab(eGuildTab.MEMBER_MANAGER_LIST);
    }

	private void OnClickChangeGuildMark()
	{
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo( GameDef.eOTPRequestType.GUILD_PORTRAIT);
	}

	private void OnClickRefreshGuildMark()
	{
		if (!TsPlatform.IsEditor)
		{
			long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
			NrTSingleton<PortraitManager>.Instance.RefreshGuildPortrait(guildID, DownloadGuildPortrait, UpdateGuildPortrait);
		}
	}

	/// <summary>
	/// Sends a guild update only when the toggle is on the player's own guild's details and its
	/// value differs from the manager's recruit flag. Setting the toggle to the value already held
	/// therefore sends nothing. The current guild message and recruit text are copied into the
	/// packet so only the recruit flag changes.
	/// </summary>
	private void OnClick_Recruit()
	{
		UIToggle uitoggle = UIToggle.current;

		if( NrTSingleton<NewGuildManager>.Instance.GetGuildID() != selected_guildID )
		{
			return;
		}
		if( uitoggle.value != NrTSingleton<NewGuildManager>.Instance.isRecruit() )
		{
			PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ sPacket = new PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ();
			TKString.StringChar( NrTSingleton<NewGuildManager>.Instance.GetGuildMessage(), ref sPacket.strGuildMessage );			
			sPacket.isRecruit = (uitoggle.value) ? (byte)1:(byte)0;
			TKString.StringChar( NrTSingleton<NewGuildManager>.Instance.GetRecruitMessage(), ref sPacket.szRecruitMessage );
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_UPDATE_REQ, sPacket );
		}		
	}

	private void OnClick_CreateGuild()
	{
		UIFormManager.Instance.OpenUIForm<GuildCreateDlg>("GuildOpen_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// Button data is the "guildID,name" string written when guild details arrive; the name is the
	/// text after the first comma. A zero ID or empty name stops the request.
	/// </summary>
	private void OnClick_EnterGuild()
	{
		string str_data = (string) (UIButton.current as UIButtonEx).data;
		string[] elements = str_data.Split(new char[]{','});
		long guildID = long.Parse(elements[0]);
		string guildName = elements[1];

		if( guildID == 0 || guildName == string.Empty )
		{
			return;
		}

		send_gs_newguild_applicant_info_req(guildID, guildName);
	}

	private void OnClick_Push()
	{
	}

	/// <summary>
	/// Opens the search form and registers OnGuildSearch, which stores the typed name and asks for
	/// page 0 with that filter.
	/// </summary>
	private void OnClick_SearchGuild()
	{
		GuildSearchDlg dlg = UIFormManager.Instance.OpenUIForm<GuildSearchDlg>("GuildSearch_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.set_guild_search_delegate(OnGuildSearch);
	}	
    private void OnGuildSearch(string guildName)
    {
		m_searchOption.guildName = guildName;
		send_gs_newguild_list_req(0);
    }

    private void OnClick_OnlyRecruit()
    {
		// Re-requests page 0 so the new only-recruit state, which send_gs_newguild_list_req reads
		// from the checkbox, takes effect.
		send_gs_newguild_list_req(0);
	}

	/// <summary>
	/// Shows a guild's details from a list row. When the info tab is hidden, it is shown first.
	/// Setting its value to true then fires OnToggle_GuildInfo, which switches to the info tab for
	/// selecting_guildID. repositionNow makes the toggle grid lay out the newly visible tab.
	/// </summary>
	private void OnClick_GuildInfo()
	{
		long guildid = (long) (UIButton.current as UIButtonEx).data;
		if (false == toggle_info.gameObject.activeInHierarchy)
		{
			if (toggle_info.value)
			{
				toggle_info.optionCanBeNone = true;
				// 껐다 키지 않으면
				// 해당 토글의 value가 이미 true라서
				// 이벤트가 다시 할당되지 않는다.
				toggle_info.value = false;
				toggle_info.optionCanBeNone = false;
			}
			toggle_info.gameObject.SetActive(true);
		}

		selecting_guildID = guildid;
		toggle_info.value = true;
		m_grid_toggle.repositionNow = true;
	}

	/// <summary>
	/// Approves an applicant only if they are still in the manager's applicant list and the guild
	/// can take another member. Otherwise a system message is shown and nothing is sent.
	/// </summary>
	private void OnClick_ApplicantApply()
	{
		long userid = (long) (UIButton.current as UIButtonEx).data;

		NewGuildApplicant	applicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(userid);
		if (null == applicant)
		{
			return;
		}
		
		if (false == NrTSingleton<NewGuildManager>.Instance.CanAddMember())
		{
			string msg = NTextManager.Instance.GetText("Notify", "189");
			GlobalFunc.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.EVENT_OCCUR, 0);
			return;
		}

		send_gs_newguild_member_join_req(userid, applicant.GetCharName(), true);
	}

	/// <summary>
	/// Sends a join response with approve false for an applicant still present in the manager's
	/// list.
	/// </summary>
	private void OnClick_ApplicantReject()
	{
		long userid = (long) (UIButton.current as UIButtonEx).data;

		NewGuildApplicant	applicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(userid);
		if (null == applicant)
		{
			return;
		}
		
		send_gs_newguild_member_join_req(userid, applicant.GetCharName(), false);
	}

	private void OnClick_OUT()
	{
		NewGuildMember	guildmember = (NewGuildMember) (UIButton.current as UIButtonEx).data;
		
		string title = NTextManager.Instance.GetText("Interface", "138");		
		string content = NTextManager.Instance.GetText("Interface","150");
		string formatContent = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatContent,	content, 
																			"Param",		guildmember.GetCharName() );
		
		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1, 
			this.on_dischage_member
			, null
			, title
			, formatContent
			, guildmember.GetPersonID().ToString() );
	}

    /// <summary>
    /// Flips between league-point and castle-point ranking, swaps the button icon and asks for the
    /// same page again, so the server returns it in the new order.
    /// </summary>
    private void OnClickRankingRefresh()
    {
        m_sortLeaguePoint = !m_sortLeaguePoint;
        Active_Refresh(m_sortLeaguePoint);
        send_gs_newguild_list_req((short)cur_page);
    }
	#endregion

	#region Callback_Msg

    /// <summary>
    /// Shows the PvP icon when true and the castle icon when false; the two are never both visible.
    /// </summary>
    private void Active_Refresh(bool a_bIsActive)
    {
        Trans_RankingRefresh_PVP.gameObject.SetActive(a_bIsActive);
        Trans_RankingRefresh_Castle.gameObject.SetActive(!a_bIsActive);
    }

	/// <summary>
	/// Message box confirm handler; the user data is the member's person ID as a decimal string,
	/// parsed back before building the discharge packet.
	/// </summary>
	private void on_dischage_member(string userdata)
	{
		long	personid = long.Parse(userdata);

		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ		sPacket = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ();
		sPacket.i64DischargePersonID = personid;

		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ, sPacket );		
	}

	#endregion







	#region btn_event
	private void OnClick_SetPosition()
	{
		NewGuildMember	guildmember = (NewGuildMember) (UIButton.current as UIButtonEx).data;
		
		GuildMemberSettingDlg	dlg = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting2",TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.SetGuildMember(guildmember);
	}

	/// <summary>
	/// Opens the shared board-write form in guild-notice mode; the recruit handler below opens the
	/// same form in recruit mode.
	/// </summary>
	private void OnClick_EditNotice()
	{
		BoardWriteDlg dlg = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.WriteType = BoardWriteDlg.eWriteType.GUILD_NOTICE;
	}

	private void OnClick_EditRecruit()
	{
		BoardWriteDlg dlg = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.WriteType = BoardWriteDlg.eWriteType.GUILD_RECRUIT;
	}

	/// <summary>
	/// Page buttons act only on the two paged tabs: the guild list asks the server for the page,
	/// while applicants are repaginated locally. Other tabs ignore them.
	/// </summary>
	private void OnClick_FirstPage()
	{
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req(0);
			break;

		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList(0);
			break;
		}
	}

	private void OnClick_LastPage()
	{
		// Last page index is max_page-1, floored at 0 so an empty count still gives page 0.
		int last_page = Math.Max(max_page-1,0);
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req((short)last_page);
			break;

		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList(last_page);
			break;
		}
	}

	private void OnClick_NextPage()
	{
		// Next page is capped at the last page: on page 2 of 3 (index 2) it stays at 2.
		int next_page = Math.Min(cur_page+1, max_page-1);
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req((short)next_page);
			break;

		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList(next_page);
			break;
		}	
	}

	private void OnClick_PrevPage()
	{
		// Previous page is floored at 0, so clicking it on the first page reloads page 0.
		int prev_page = Math.Max(cur_page-1, 0);
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req((short)prev_page);
			break;

		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList(prev_page);
			break;
		}
	}

	/// <summary>
	/// Opens the guild push form; the push button is shown only on the own guild's details at
	/// MANAGER rank or above.
	/// </summary>
	private void OnClick_SendPush()
	{
		UIFormManager.Instance.OpenUIForm<GuildSendPushDlg>("guild_sendpush", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// Opens the member news form for the member stored in the clicked button's data.
	/// </summary>
	private void OnClick_News()
	{
		NewGuildMember tmp_member = (NewGuildMember) (UIButton.current as UIButtonEx).data;

		GuildMemberNewsDlg dlg = UIFormManager.Instance.OpenUIForm<GuildMemberNewsDlg>("Guild_MemberNews2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != dlg)
		{
			dlg.setUser( tmp_member.GetPersonID(), tmp_member.GetCharName() );
		}
	}
	#endregion 



	//================================================================================
	// switch_tab
	//================================================================================
	void switch_tab( eGuildTab tab )
	{
		cur_tab = tab;

		switch_tab_common();

		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			switch_tab_guildlist();
			break;

		case eGuildTab.GUILD_INFO:
			switch_tab_guildinfo();
			break;

		case eGuildTab.GUILD_BATTLE:
			switch_tab_guildbattle();
			break;

		case eGuildTab.MEMBER_LIST:
			switch_tab_memberlist();
			break;

		case eGuildTab.APPLICANT_LIST:
			switch_tab_applicantlist();
			break;


        case eGuildTab.MEMBER_MANAGER_LIST:
            switch_tab_membermanagerlist();
            break;
		}
	}
	//================================================================================
	// switch_tab_common
	//================================================================================
	private void switch_tab_common()
	{
		guildListData.trans.gameObject.SetActive		( eGuildTab.GUILD_LIST == cur_tab );
		guildInfoData.trans.gameObject.SetActive		( eGuildTab.GUILD_INFO == cur_tab );
		memberListData.trans.gameObject.SetActive		( eGuildTab.MEMBER_LIST == cur_tab );
		applicantListData.trans.gameObject.SetActive	( eGuildTab.APPLICANT_LIST == cur_tab );

		// The pager is shown only on the guild list and applicant tabs, the two that page.
		bool show_page = ( (eGuildTab.GUILD_LIST == cur_tab || eGuildTab.APPLICANT_LIST == cur_tab ) );
		pageData.trans.gameObject.SetActive(show_page);
		// The no-applicant marker is hidden on every switch; refreshApplicantList shows it again
		// when the count is zero.
		trans_no_applicant.gameObject.SetActive(false);
	}

	//================================================================================
	// switch_tab_guildlist
	//================================================================================
	private void switch_tab_guildlist()
	{
		send_gs_newguild_list_req(0);
	}

	/// <summary>
	/// For the player's own guild, sends the general info request followed by the detail request.
	/// For any other guild, sends only the detail request for selecting_guildID.
	/// </summary>
	private void switch_tab_guildinfo()
	{
		long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (selecting_guildID == guildid)
		{
			send_gs_newguild_info_req();
		}
		else
		{
			send_gs_newguild_detailinfo_req(selecting_guildID);
		}
	}

	private void switch_tab_guildbattle()
	{
				
	}

	private void switch_tab_memberlist()
	{
		send_gs_newguild_members_detail_info_req(false);
	}

	/// <summary>
	/// With applicants present, fetches their detail info first; the response handler then
	/// refreshes the list, because the rows read grades from that data. With none, the empty list
	/// is drawn at once.
	/// </summary>
	private void switch_tab_applicantlist()
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount()>0)
		{
			send_gs_newguild_members_detail_info_req(true);
		}
		else
		{
			refreshApplicantList(0);
		}
	}

	/// <summary>
	/// The member manager tab has no server request; it rebuilds from the manager's current member
	/// data.
	/// </summary>
	private void switch_tab_membermanagerlist()
    {
        refreshMemberManagerList();
    }
	#region Receive_Info
	//================================================================================
	// Callback_Msg_Section
	//================================================================================

	public void OnReceived_GuildCreated()
	{
		update_tab();
	}

	/// <summary>
	/// Fills guild rows from a list response. One NEWGUILD_LIST_INFO is read from the packet per
	/// row, in order, up to i16GuildListNum. Example: 4 guilds fill rows 0 to 3 and hide rows 4 and
	/// 5.
	/// </summary>
	public void OnReceived_GuildList(GS_NEWGUILD_LIST_ACK ACK, NkDeserializePacket kDeserializePacket)
	{
		long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();

		// Page values come from the server, so the page buttons below compute neighbours from what
		// the server reported.
		cur_page = ACK.i16CurPageNum;
		max_page = ACK.i16MaxPageNum;

		pageData.lb_page.text = string.Format("{0}/{1}", cur_page+1, max_page);

		int i=0;
		for (i=0; i<GUILDLIST_NUM_PER_PAGE; ++i)
		{
			if (i >= ACK.i16GuildListNum)
			{
				break;
			}

			GuildData data = guildListData.guildData[i];
			NEWGUILD_LIST_INFO info = kDeserializePacket.GetPacket<NEWGUILD_LIST_INFO>();

			data.trans.gameObject.SetActive(true);

			data.guildID = info.i64GuildID;

			// Rows for other guilds use the OtherGuild layout; the player's own guild gets the
			// MyGuild layout, with the same fields filled.
			if (info.i64GuildID != guildid)
			{
				data.trans_myguild.gameObject.SetActive(false);
				data.trans_otherguild.gameObject.SetActive(true);

				// guild info
				data.lb_otherguild_guildname.text		= TKString.NEWString( info.strGuildName );
				data.lb_otherguild_membernum.text		= info.i16CurGuildNum.ToString();
                // The rank shown follows the sort mode: league rank when sorting by league points,
                // otherwise the regular rank. Both point totals are shown with thousands
                // separators, so 12345 becomes "12,345".
                data.lb_otherguild_ranking.text         = string.Format("{0}", m_sortLeaguePoint ? info.leagueRank : info.i16Rank);
                data.lb_otherguild_score.text           = string.Format("{0:N0}", info.i32Point);
                data.lb_otherguild_score2.text          = string.Format("{0:N0}", info.leaguePoint);
				// The info button carries the guild ID as a long, which OnClick_GuildInfo casts
				// back.
				data.btn_otherguild_info.data			= info.i64GuildID;

				data.trans_otherguild_recruit.gameObject.SetActive( info.isRecruit > 0);

				if (!TsPlatform.IsEditor)
				{
					NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(info.i64GuildID, DownloadGuildListPortrait, UpdateGuildListPortrait);
				}
			}
			else
			{
				data.trans_myguild.gameObject.SetActive(true);
				data.trans_otherguild.gameObject.SetActive(false);

				// guild info
				data.lb_myguild_guildname.text		= TKString.NEWString(info.strGuildName); 
				data.lb_myguild_membernum.text		= info.i16CurGuildNum.ToString();
                data.lb_myguild_ranking.text        = string.Format("{0}", m_sortLeaguePoint ? info.leagueRank : info.i16Rank);
                data.lb_myguild_score.text          = string.Format("{0:N0}", info.i32Point);
                data.lb_myguild_score2.text         = string.Format("{0:N0}", info.leaguePoint);
				data.btn_myguild_info.data			= info.i64GuildID;

				data.trans_myguild_recruit.gameObject.SetActive(info.isRecruit > 0);

                if (!TsPlatform.IsEditor)
                {
                    NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(info.i64GuildID, DownloadGuildListPortrait, UpdateGuildListPortrait);
                }
			}
		}

		for (; i<GUILDLIST_NUM_PER_PAGE; ++i)
		{
			guildListData.guildData[i].trans.gameObject.SetActive(false);
		}
		
		guildListData.grid_guildList.Reposition();

        guildListData.sv_guildList.ResetPosition();

		// Hides the spinner that send_gs_newguild_list_req showed.
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
	}


	/// <summary>
	/// Applies an updated notice, recruit flag and recruit text only while the displayed details
	/// belong to the player's own guild.
	/// </summary>
	public void OnReceived_GuildMessage( GS_NEWGUILD_UPDATE_ACK ACK )
	{
		if( selected_guildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID() ) return;

		guildInfoData.lb_notice.text				= TKString.NEWString(ACK.strGuildMessage); 
		guildInfoData.toggle_recruit.value			= ACK.isRecruit>0;
		guildInfoData.lb_recruit.text				= TKString.NEWString(ACK.szRecruitMessage); 
	}

	public void OnReceived_RecruitDisabled()
	{
		if( selected_guildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID() ) return;
		guildInfoData.toggle_recruit.value			= false;
	}

	/// <summary>
	/// Fills the detail panel and makes the answered guild the displayed one: selecting_guildID is
	/// cleared and selected_guildID is set. The badges are refreshed only when the guild is the
	/// player's own.
	/// </summary>
	public void OnReceived_GuildDetailInfo(GS_NEWGUILD_DETAILINFO_ACK ACK)
	{
		if (ACK.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
		{
			refreshNotice();
		}
		selecting_guildID = 0;
		selected_guildID = ACK.i64GuildID;

		guildInfoData.lb_level.text					= string.Format("Lv.{0}", ACK.i16Level);
		// At or above the table's max level, shows the max-level marker, hides the exp label and
		// fills the bar.
		if (ACK.i16Level >= NrTSingleton<TableGuildLevelInfo>.Instance.GetMaxLevel())
		{
			guildInfoData.trans_maxLevel.gameObject.SetActive(true);
			guildInfoData.lb_exp.gameObject.SetActive(false);
			guildInfoData.lb_exp.text					= NTextManager.Instance.GetText("Interface", "1847");
			guildInfoData.sld_exp.value					= 1;
		}
		else
		{
			guildInfoData.trans_maxLevel.gameObject.SetActive(false);
			guildInfoData.lb_exp.gameObject.SetActive(true);
			// Exp is shown relative to the current level's start. Example: with current level
			// TOTAL_EXP 1000, next level 1500 and guild exp 1200, the label reads "200/500" and
			// the bar is 200/500 = 0.4. A missing current-level entry counts as 0.
			NrGuildLevelInfo curlevelinfo		= NrTSingleton<TableGuildLevelInfo>.Instance.Get(ACK.i16Level);
			long insetMinExp = (curlevelinfo != null) ? curlevelinfo.TOTAL_EXP : 0;
			NrGuildLevelInfo nextlevelinfo		= NrTSingleton<TableGuildLevelInfo>.Instance.Get(ACK.i16Level+1);
			guildInfoData.lb_exp.text					= string.Format( "{0}/{1}", 
																		ACK.i64Exp-insetMinExp, 
																		nextlevelinfo.TOTAL_EXP-insetMinExp );
			guildInfoData.sld_exp.value					= (ACK.i64Exp-insetMinExp) 
																/ (float)(nextlevelinfo.TOTAL_EXP-insetMinExp);
		}
		guildInfoData.lb_guildName.text				= TKString.NEWString(ACK.strGuildName);
		guildInfoData.lb_bossName.text				= TKString.NEWString(ACK.strMasterName); 
		guildInfoData.lb_guildMemberNum.text		= string.Format("{0}/{1}", ACK.i16CurMemberNum, ACK.i16MaxMemberNum);

	    string GuildPointFormatText         = NTextManager.Instance.GetText("Interface","2150");
	    string GuildPvPRankingFormatText    = NTextManager.Instance.GetText("Interface", "2151");
	    string RankingFormatText            = string.Empty;

		// RankingFormatText is reused as the output of each ReplaceParam call, so each label is
		// assigned right after its own replacement.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref RankingFormatText,	GuildPointFormatText,
		                                                                        "guildpoint",    string.Format("{0:N0}", ACK.i32Point));
		guildInfoData.lb_guildScore.text        = RankingFormatText;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref RankingFormatText,	GuildPointFormatText,
																				"guildpoint",    string.Format("{0:N0}", ACK.leaguePoint));
		guildInfoData.lb_guildScore2.text       = RankingFormatText;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref RankingFormatText,	GuildPvPRankingFormatText,
		                                                                        "guildrank", string.Format("{0:N0}", ACK.i16Rank));
		guildInfoData.lb_guildRanking.text		= RankingFormatText;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref RankingFormatText, GuildPvPRankingFormatText,
																				"guildrank", string.Format("{0:N0}", ACK.leagueRanking));
		guildInfoData.lb_guildRanking2.text		= RankingFormatText;
		

		guildInfoData.lb_seizeCastle.text			= string.Empty;
		guildInfoData.lb_seizeHistory.text			= string.Empty;

		// Requests the mark for the guild now displayed; UpdateGuildPortrait applies it only if
		// that guild is still the one displayed.
		if (!TsPlatform.IsEditor)
		{
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(selected_guildID, DownloadGuildPortrait, UpdateGuildPortrait);
		}

		// 길드 가입하기 버튼
		guildInfoData.btn_enterguild.gameObject.SetActive( NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0 );
		// The join button is shown only to players without a guild. Its data packs "guildID,name",
		// which OnClick_EnterGuild splits on the first comma.
		guildInfoData.btn_enterguild.data			= string.Format("{0},{1}", ACK.i64GuildID, TKString.NEWString(ACK.strGuildName));

		// Push is offered only on the player's own guild, at MANAGER rank or above by numeric
		// comparison.
		bool isMyguild		= ACK.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		bool mayPushSend	= false;
		if( isMyguild )
		{
			NewGuildMember	myguildmember		= NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID( NrTSingleton<CUser>.Instance.UID );
			mayPushSend							= eNEWGUILD_MEMBER_RANK.MANAGER <= myguildmember.GetRank();	
		}

		guildInfoData.btn_push.gameObject.SetActive(mayPushSend); 

		// Editing the notice and recruit texts, and the recruit checkbox, is allowed only for the
		// MASTER of the displayed own guild.
		bool mayEditNoticeRecruit	= false;
		if( isMyguild )
		{
			NewGuildMember	myguildmember		= NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID( NrTSingleton<CUser>.Instance.UID );
			if (null != myguildmember)
			{
				mayEditNoticeRecruit			= eNEWGUILD_MEMBER_RANK.MASTER == myguildmember.GetRank() ? true:false;
			}
		}

		guildInfoData.btn_editNotice.gameObject.SetActive(mayEditNoticeRecruit);
		guildInfoData.btn_editRecruit.gameObject.SetActive(mayEditNoticeRecruit);
		guildInfoData.toggle_recruit.gameObject.SetActive(mayEditNoticeRecruit);
		guildInfoData.lb_notice.text				= TKString.NEWString(ACK.strGuildMessage);
		guildInfoData.lb_recruit.text				= TKString.NEWString(ACK.szRecruitMessage);

		// The checkbox value is set only when it is visible, so a hidden checkbox keeps its
		// previous state.
		if (mayEditNoticeRecruit)
		{
			guildInfoData.toggle_recruit.value			= ACK.isRecruit>0;
		}

		// 길드 마크바꾸기
		if (mayEditNoticeRecruit && NrTSingleton<NewGuildManager>.Instance.GetGuildID() == selected_guildID)	// 마스터이고 자신의 길드인가
		{
			guildInfoData.btn_ChangePic.gameObject.SetActive(true);
			guildInfoData.btn_Refresh.gameObject.SetActive(true);
		}
		else
		{
			guildInfoData.btn_ChangePic.gameObject.SetActive(false);
			guildInfoData.btn_Refresh.gameObject.SetActive(false);
		}
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
	}

	/// <summary>
	/// Handles the answer to a join attempt. If the player already belongs to that guild, a message
	/// is shown and nothing else happens. If the player belongs to another guild, or to none, a
	/// confirm box is shown whose user data is the target guild ID.
	/// </summary>
	public void OnReceived_ApplicantInfo(GS_NEWGUILD_APPLICANT_INFO_ACK ACK)
	{
		long	nowGuildID		= ACK.i64BeforeApplicantGuildID;
		string	nowGuildName	= TKString.NEWString(ACK.strBeforeApplicantGuildName);

		string	enterGuildName	= TKString.NEWString(ACK.applicantGuildName); 

		// 순서
		// 1. 자신이 이미 속한 길드인지 체크
		// 2. 다른 길드에 속했는지 체크
		// 3. 없는 길드

		string	formatMsg		= string.Empty;
		if (nowGuildID > 0)
		{
			if (nowGuildID == ACK.applicantGuildID)                             // 자신이 이미 속한 길드인지 체크
			{
				string rawMsg = NTextManager.Instance.GetText("System", "77");
				string msg = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg,	rawMsg, 
					"param", nowGuildName); 
				GlobalFunc.SetSystemMessage(msg, eSYSTEM_MESSAGE_TYPE.EVENT_OCCUR, 0);
				return;
			}

			// 다른 길드에 속했는지 체크
			string rawMsg1 = NTextManager.Instance.GetText("System", "78");
			string msg1 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg1,	rawMsg1, 
				"param", nowGuildName, 
				"param1", enterGuildName); 
			formatMsg = msg1;
		}
		else
		{
			// 없는 길드
			string rawMsg2 = NTextManager.Instance.GetText("System", "79");
			string msg2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg2, rawMsg2, "param", enterGuildName); 
			formatMsg = msg2;
		}

		NrTSingleton<MessageBox>.Instance.SetMessage
			( MessageBox.Type.MESSAGEBOX_TYPE1
			, on_enter_guild
			, null
			, string.Empty
			, formatMsg
			, ACK.applicantGuildID.ToString() );
	}

	/// <summary>
	/// Confirm handler of the join message box: parses the guild ID back from user data and sends
	/// the apply request unless it is 0.
	/// </summary>
	void on_enter_guild(string userdata)
	{
		long guildID = long.Parse(userdata);

		if (0 == guildID)
		{
			return;
		}

		send_gs_newguild_member_apply_req(guildID);
	}

	/// <summary>
	/// Rebuilds whichever member list is on screen after a discharge; other tabs pick up the change
	/// the next time they load.
	/// </summary>
	public void OnReceived_MemberDischarged()
	{
		if (cur_tab == eGuildTab.MEMBER_LIST)
        {
		    refreshMemberList();
        }
        else if(cur_tab == eGuildTab.MEMBER_MANAGER_LIST)
        {
            refreshMemberManagerList();
        }
	}

	/// <summary>
	/// Replaces the cached detail info with the ACK.Num entries read one by one from the packet,
	/// then redraws the member list or the first applicant page, whichever tab is active.
	/// </summary>
	public void OnReceived_MemberDetailInfo(GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK ACK, PROTOCOL.NkDeserializePacket kDeserializePacket )
	{
		NrTSingleton<GuildDlgHelper>.Instance.clear();
		for (int i=0; i<ACK.Num; ++i)
		{
			NEWGUID_MEMBER_DETAIL_INFO	info	= kDeserializePacket.GetPacket<NEWGUID_MEMBER_DETAIL_INFO>();
			NrTSingleton<GuildDlgHelper>.Instance.Add(info);		
		}

		if (cur_tab == eGuildTab.MEMBER_LIST)
		{
			refreshMemberList();
		}
		else if (cur_tab == eGuildTab.APPLICANT_LIST)
		{
			refreshApplicantList(0);
		}

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
	}

	/// <summary>
	/// Ignored outside the member-list tab. The news manager decides whether a news item was
	/// removed; only then are the badge and list redrawn.
	/// </summary>
	public void OnReceived_Member_News_Del( GS_NEWGUILD_MEMBER_NEWS_DEL_ACK ACK )
	{
		if (cur_tab != eGuildTab.MEMBER_LIST)
		{
			return;
		}

		if (NrTSingleton<NewGuildNewsManager>.Instance.OnNewsRemoved(ACK))
		{
			OnUnreadNewsCountChanged();
		}
	}

	/// <summary>
	/// Redraws the news badge and the member list, but only while the member-list tab is shown.
	/// </summary>
	public void OnUnreadNewsCountChanged()
	{
		if (cur_tab != eGuildTab.MEMBER_LIST)
		{
			return;
		}

		refreshNotice();
		refreshMemberList();
	}

	#endregion

	#region Portrait
	/// <summary>
	/// Download callback for the detail panel mark. It reads the guild ID from the URL and updates
	/// the panel even on error, so the placeholder sprite is shown. The texture is cached only on
	/// success.
	/// </summary>
	IEnumerator DownloadGuildPortrait(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		// 요청한 길드 이미지는 받아왔으니 디폴트 이미지로라도 표시는 하자
		UpdateGuildPortrait(guildID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}

		yield break;
	}

	/// <summary>
	/// A destroyed dialog compares equal to null under Unity's object equality, so a callback
	/// arriving after destruction returns here.
	/// </summary>
	void UpdateGuildPortrait(long guildID, Texture texture, bool error)
	{
		bool isClear = true;

		if (null == this)
		{
			return;
		}
        if (false == UIObject.activeInHierarchy)
        {
			// 이미지 다운로드 요청을 한 GuildDlg는 생명주기를 마친 상태임
			// 통과시키지 않으면 UITexture의 변경, 보이기가 수행되므로 차단
            return;
        }

		// isClear is always true, so the sprite is enabled exactly when there was an error and the
		// texture exactly when there was none; one of the two is visible.
		guildInfoData.texture_guildMark.enabled = !error;
		guildInfoData.sprite_guildMark.enabled = isClear == error;

		if (error)
		{
			return;
		}
		if (0 >= guildID)
		{
			return;
		}
		if (null == texture)
		{
			return;
		}

		// Drops a mark for a guild other than the one now displayed, for example a late response
		// for a guild the player has since left.
		if (guildID != selected_guildID)
		{
			return;
		}

		guildInfoData.texture_guildMark.mainTexture = texture;
	}


	/// <summary>
	/// Download callback for guild list marks; it has the same update-then-cache order as the
	/// detail-panel callback.
	/// </summary>
	IEnumerator DownloadGuildListPortrait(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		// 요청한 사람 이미지는 받아왔으니 디폴트 이미지로라도 표시는 하자
		UpdateGuildListPortrait(guildID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}

		yield break;
	}

    void UpdateGuildListPortrait(long guildID, Texture texture, bool error)
    {
		bool isClear = true;

        if (null == this)
        {
            return;
        }
        if (false == UIObject.activeInHierarchy)
        {
			// 이미지 다운로드 요청을 한 GuildDlg는 생명주기를 마친 상태임
			// 통과시키지 않으면 UITexture의 변경, 보이기가 수행되므로 차단
            return;
        }

		GuildData	tmp_guilddata = null;
		// Finds the slot that holds this guild. If no slot matches, tmp_guilddata ends up as the
		// last slot checked, so its guild ID is checked again below.
		for (int i=0; i<guildListData.guildData.Count; ++i)
		{
			tmp_guilddata = guildListData.guildData[i];

			if( null!=tmp_guilddata && guildID == tmp_guilddata.guildID )
			{
				break;
			}
		}

		if (null == tmp_guilddata || guildID != tmp_guilddata.guildID)
		{
			return;
		}

		UITexture tmp_texture;
		UISprite tmp_sprite = null;

		// Picks the MyGuild or OtherGuild widgets using the same own-guild test that
		// OnReceived_GuildList used to choose which layout to show.
		if (guildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
		{
			tmp_texture = tmp_guilddata.texture_myguild_mark;
		    tmp_sprite = tmp_guilddata.sprite_myguild_mark;
		}
		else
		{
			tmp_texture = tmp_guilddata.texture_otherguild_mark;
		    tmp_sprite = tmp_guilddata.sprite_otherguild_mark;
		}

        tmp_texture.enabled         = !error;
        tmp_sprite.enabled          = isClear == error;

		if (error)
		{
			return;
		}
		if (0>=guildID)
		{
			return;
		}
		if (null==texture)
		{
			return;
		}

		tmp_texture.mainTexture = texture;
    }

	/// <summary>
	/// Download callback for member portraits, keyed by the user ID parsed from the URL; the
	/// texture is cached only on success.
	/// </summary>
	IEnumerator DownloadMemberListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		// 요청한 사람 이미지는 받아왔으니 디폴트 이미지로라도 표시는 하자
		UpdateMemberListPortrait(userID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}

		yield break;
	}

    /// <summary>
    /// Finds the member row whose userID matches, picks the "mine" or "other" widgets by comparing
    /// with the local player's UID, then swaps sprite and texture as the guild mark callbacks do.
    /// </summary>
    void UpdateMemberListPortrait(long userID, Texture texture, bool error)
    {
		bool isClear = true;

        if (null == this)
        {
            return;
        }
        if (false == UIObject.activeInHierarchy)
        {
			// 이미지 다운로드 요청을 한 GuildDlg는 생명주기를 마친 상태임
			// 통과시키지 않으면 UITexture의 변경, 보이기가 수행되므로 차단
            return;
        }

		MemberData	tmp_member = null;
		for (int i=0; i<memberListData.MemberData.Count; ++i)
		{
			tmp_member = memberListData.MemberData[i];

			if( null!=tmp_member && userID == tmp_member.userID )
			{
				break;
			}
		}

		// The loop leaves tmp_member on the last row checked when nothing matches, so the ID is
		// compared again before any widget is touched.
		if (null == tmp_member || userID != tmp_member.userID)
		{
			return;
		}

		UITexture	tmp_texture=null;
		UISprite	tmp_sprite=null;
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			tmp_texture = tmp_member.texture_mine_user_mark;
		    tmp_sprite = tmp_member.sprite_mine_user_mark;
		}
		else
		{
			tmp_texture = tmp_member.texture_other_user_mark;
		    tmp_sprite = tmp_member.sprite_other_user_mark;
		}

        tmp_texture.enabled         = !error;
        tmp_sprite.enabled          = isClear == error;

		if (error)
		{
			return;
		}
		if (0>=userID)
		{
			return;
		}
		if (null==texture)
		{
			return;
		}

		tmp_texture.mainTexture = texture;
    }

	/// <summary>
	/// Download callback for applicant faces, registered by refreshApplicantList for each filled
	/// row.
	/// </summary>
	IEnumerator DownloadApplicantListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		UpdateApplicantListPortrait(userID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		yield break;
	}

	void UpdateApplicantListPortrait(long userID, Texture texture, bool error)
	{
		bool isClear = true;
		
		if (null == this)
		{
			return;
		}
		if (false == UIObject.activeInHierarchy)
		{
			// 이미지 다운로드 요청을 한 GuildDlg는 생명주기를 마친 상태임
			// 통과시키지 않으면 UITexture의 변경, 보이기가 수행되므로 차단
			return;
		}


		ApplicantData	tmp_member = null;
		for (int i=0; i<applicantListData.ApplicantData.Count; ++i)
		{
			tmp_member = applicantListData.ApplicantData[i];
			
			if (null != tmp_member && userID == tmp_member.userID)
			{
				break;
			}
		}
		// Clears the last row checked when it did not match, so the null test below also covers
		// the no-match case.
		if (null != tmp_member && userID != tmp_member.userID)
		{
			tmp_member = null;
		}
		
		if (null == tmp_member)
		{
			return;
		}
		
		UITexture	tmp_texture=null;
		UISprite	tmp_sprite=null;
		tmp_texture = tmp_member.texture_user_mark;
		tmp_sprite = tmp_member.sprite_user_mark;

		
		tmp_texture.enabled         = !error;
		tmp_sprite.enabled          = isClear == error;
		
		if (error)
		{
			return;
		}
		if (0>=userID)
		{
			return;
		}
		if (null==texture)
		{
			return;
		}
		
		tmp_texture.mainTexture = texture;
	}
	/// <summary>
	/// Download callback for member manager faces; it caches the texture on success after handing
	/// it to the update method.
	/// </summary>
	IEnumerator DownloadMemberManagerListPortrait(WWW www, bool error)
    {
        long userID = GlobalFunc.GetUserIDFromURL(www.url);
        Texture texture = error ? null : www.texture;

        UpdateMemberManagerListPortrait(userID, texture, error);

        if (!error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }
        yield break;
    }

    void UpdateMemberManagerListPortrait(long userID, Texture texture, bool error)
    {
		bool isClear = true;

        if (null == this)
        {
            return;
        }
        if (false == UIObject.activeInHierarchy)
        {
			// 이미지 다운로드 요청을 한 GuildDlg는 생명주기를 마친 상태임
			// 통과시키지 않으면 UITexture의 변경, 보이기가 수행되므로 차단
            return;
        }

        MemberManagerData	tmp_member = null;

		if (null == tmp_member)
		{
			return;
		}

		UITexture	tmp_texture=null;
		UISprite	tmp_sprite=null;

        tmp_texture = tmp_member.texture_face;
		tmp_sprite = tmp_member.spr_face;

        tmp_texture.enabled         = !error;
        tmp_sprite.enabled          = isClear == error;

		if (error)
		{
			return;
		}
		if (0>=userID)
		{
			return;
		}
		if (null==texture)
		{
			return;
		}

		tmp_texture.mainTexture = texture;
    }
	#endregion

	#region SendPacket

	/// <summary>
	/// Sends the join application for the chosen guild; sent only from the join confirm box.
	/// </summary>
	private void send_gs_newguild_member_apply_req(long guildID)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_REQ		sPacket = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_REQ();
		sPacket.i64GuildID = guildID;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_APPLY_REQ, sPacket );
	}

	/// <summary>
	/// Asks the server about the player's current guild compared with the target, and sends both
	/// the target guild's ID and its name.
	/// </summary>
	private void send_gs_newguild_applicant_info_req(long guildID, string guildName)
	{
		PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_REQ	sPacket = new PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_REQ();
		sPacket.applicantGuildID = guildID;
		TKString.StringChar(guildName, ref sPacket.applicantGuildName );
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_APPLICANT_INFO_REQ, sPacket);
	}

	/// <summary>
	/// Requests one guild list page. The packet carries the sort mode, the name filter only when it
	/// is non-empty, and the only-recruit checkbox state. The spinner shown here is hidden by
	/// OnReceived_GuildList.
	/// </summary>
	private void send_gs_newguild_list_req(short page)
	{
		PROTOCOL.GAME.GS_NEWGUILD_LIST_REQ	sPacket = new PROTOCOL.GAME.GS_NEWGUILD_LIST_REQ();
		sPacket.i16CurPageNum = page;
		sPacket.sortLeagueRanking = m_sortLeaguePoint;
		if (false == string.IsNullOrEmpty(m_searchOption.guildName))
		{
			TKString.StringChar(m_searchOption.guildName, ref sPacket.strGuildName );
		}
		sPacket.onlyRecruit = guildListData.toggle_onlyRecruit.value;

		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_LIST_REQ, sPacket );
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
	}

	/// <summary>
	/// Sends the general own-guild request, then the detail request for the own guild ID, so the
	/// detail panel is filled by OnReceived_GuildDetailInfo.
	/// </summary>
	private void send_gs_newguild_info_req()
	{
		PROTOCOL.GAME.GS_NEWGUILD_INFO_REQ	sPacket = new PROTOCOL.GAME.GS_NEWGUILD_INFO_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_INFO_REQ, sPacket );

		send_gs_newguild_detailinfo_req( NrTSingleton<NewGuildManager>.Instance.GetGuildID() );
	}

	/// <summary>
	/// Shows the loading spinner, which OnReceived_GuildDetailInfo hides when the answer arrives.
	/// </summary>
	private void send_gs_newguild_detailinfo_req(long guildid)
	{
		PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_REQ	sPacket = new PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_REQ();
		sPacket.i64GuildID = guildid;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_DETAILINFO_REQ, sPacket );
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
	}

	/// <summary>
	/// Approve or reject is encoded as byte 1 or 0 next to the new member's ID and name.
	/// </summary>
	private void send_gs_newguild_member_join_req(long uid, string charname, bool approve)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ	sPacket = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ();
		sPacket.i64PersonID_NewMember = uid;
		TKString.StringChar(charname, ref sPacket.strName_NewMember );
		sPacket.bApprove = (approve) ? (byte)1:(byte)0;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ, sPacket );
	}

	/// <summary>
	/// isApplicant chooses between applicant and member detail; the answer goes to
	/// OnReceived_MemberDetailInfo, which hides the spinner.
	/// </summary>
	private void send_gs_newguild_members_detail_info_req(bool isApplicant)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ	sPacket = new PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ();
		sPacket.isApplicant = isApplicant;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ, sPacket );
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
	}
	#endregion
















	/// <summary>
	/// Acts only while the player's own guild is displayed: it redraws the member list shown, if
	/// any, and always refreshes the badges.
	/// </summary>
	public void OnGuildMemberChanged()
	{
		long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (selected_guildID != guildid)
		{
			return;
		}

		if (cur_tab == eGuildTab.MEMBER_LIST)
		{
			refreshMemberList();
		}
        else if (cur_tab == eGuildTab.MEMBER_MANAGER_LIST)
        {
            refreshMemberManagerList();
        }
		refreshNotice();
	}
	/// <summary>
	/// Redraws the current applicant page, clamped if it no longer exists, and the badges, but only
	/// on the applicant tab of the player's own guild.
	/// </summary>
	public void OnGuildApplicantChanged()
	{
		long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (selected_guildID != guildid)
		{
			return;
		}

		if (cur_tab != eGuildTab.APPLICANT_LIST)
		{
			return;
		}

		refreshApplicantList(cur_page);
		refreshNotice();
	}

	/// <summary>
	/// After joining a guild, hides the create button and refreshes the badges without switching
	/// tabs.
	/// </summary>
	public void OnGuildJoined()
	{
		refreshGuildCreateButton();
		refreshNotice();
	}

	//================================================================================
	// searchOption
	//
	//================================================================================
	public class searchOption
	{
		/// <summary>
		/// Name filter for guild list requests: empty means no filter. It is set by the search form
		/// and cleared on open and whenever the guild-list toggle changes.
		/// </summary>
		public string guildName;
		public void clear()
		{
			guildName = string.Empty;
		}
	}	
	/// <summary>
	/// Created with the dialog, so the filter exists before the first list request.
	/// </summary>
	private searchOption m_searchOption = new searchOption();
}
