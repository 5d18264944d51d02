/*
 * Shows one guild member's profile in a two-tab window: basic info (name, guild, rank, greeting,
 * siege and PvP standing, portrait) and a paged list of news entries. BindUIControls and
 * BindUIEvents wire the controls, after which setUser fills the labels from the guild managers,
 * picks the starting tab by whether the member has news, and sends requests for the greeting and
 * news. Server replies come back through the public onreceived and OnReceived methods, which fill
 * the news grid and greeting, while callbackBottom asks for further pages when the grid reports
 * its bottom limit. Update and the portrait callbacks keep the player's own portrait current while
 * the basic tab is showing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ScrollGrid;

public class GuildMemberNewsDlg : UIForm
{
    #region UI Controls    
    private UILabel lb_title = null;

    private UIButton btn_out = null;
    private UIButton btn_close = null;

    //[BasicInfo]
    private UILabel lb_charName = null;
    private UILabel lb_guildName = null;
    private UILabel lb_guildRank = null;

    private Transform trans_basicInfo = null;
    private Transform trans_news = null;

    private UIToggle toggle_basicInfo = null;
    private UIToggle toggle_news = null;

    private UIGrid grid_button = null;
    private UIButton btn_visit = null;
    private UIButtonEx btn_changeRank = null;
    private Transform Trans_Notice = null;

	//[News]
	private Transform trans_rewardable_newsNum = null;
	private UILabel lb_newsNum = null;
    private CustomGrid grid_news = null;

	//[Siege]
    private UILabel lb_siezeRank = null;
    private UILabel lb_pvpRank = null;
    private UILabel lb_siezeScore = null;
    private UILabel lb_pvpScore = null;
    private UISprite spr_siezeIcon = null;
    private UISprite spr_pvpIcon = null;

    //[References]
    private GameObject m_interface_newslist = null;  
    #endregion
    #region Portrait
    private UISprite         spr_portrait        = null;
    private UITexture        texture_portrait    = null;
    private UIButton         btn_changePortrait  = null;
    #endregion
    private UILabel lb_greeting = null;
    /// <summary>
    /// UID of the member being shown, set by setUser and compared with the local player's UID to
    /// decide self-only controls, to gate the portrait refresh and to drop greeting replies meant
    /// for someone else.
    /// </summary>
    private long working_userID = 0;

    /// <summary>
    /// Page number of the most recent news request; callbackBottom compares it with m_max_page and
    /// asks for this page plus one.
    /// </summary>
    private int m_lastest_request_page = 0;
    /// <summary>
    /// Number of news pages the server reports, rounded up from totalNum at 7 per page and capped
    /// at 20.
    /// </summary>
    private int m_max_page = 1;
    /// <summary>
    /// False until the first news reply builds the grid with Init; after that, replies append with
    /// InsertRange, and switching to the news tab clears the grid first.
    /// </summary>
    private bool m_initORinsert = false;
    /// <summary>
    /// Time of the last portrait refresh or switch to the basic tab; Update waits until 5000 ms
    /// have passed since it.
    /// </summary>
    private System.DateTime lastUpdated;

    // --------------------------------------------------------------
    // UIForm
    // --------------------------------------------------------------
    // BindUIControls
    public override void BindUIControls()
    {
        //[Tab Control]
        this.trans_news = NkUtil.GetChildNoRecursive(this.UIObject.transform, "News");

        //[News]
        Transform DragList  = NkUtil.GetChildNoRecursive(this.trans_news, "DragPanel");
        Transform GridObj   = NkUtil.GetChildNoRecursive(DragList, "Grid_NewsPanel");

        this.grid_news = GridObj.GetComponent<CustomGrid>();
        this.grid_news.gameObject.SetActive(true);

        // Row template for the news grid: it receives the list-item component, is hidden so it
        // does not show itself, and is later handed to grid_news.Init.
        this.m_interface_newslist = GridObj.transform.FindChild("Guild_Newslist").gameObject;
        this.m_interface_newslist.AddComponent<CGF_GuildMemberNewsDlg_NewsList>();
        this.m_interface_newslist.SetActive(false);

        //[Tab]
        Transform group_tab = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Tab");

		UIForm.BindControl<UIToggle>(group_tab, ref this.toggle_basicInfo, "Checkbox_BasicInfo");
		UIForm.BindControl<UIToggle>(group_tab, ref this.toggle_news, "Checkbox_News");
		// The count badge sits under the news toggle; refreshNewsNum shows or hides it.
		this.trans_rewardable_newsNum = NkUtil.GetChildNoRecursive(this.toggle_news.transform, "Available");
		UIForm.BindControl<UILabel>(this.trans_rewardable_newsNum, ref this.lb_newsNum, "Label_Complete");

        //[top]
        Transform win = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");

		UIForm.BindControl<UIButton>(win, ref this.btn_close, "Button_Close");            
		UIForm.BindControl<UILabel>(win, ref this.lb_title, "Label_Title");

        //[BasicInfo]
        this.trans_basicInfo = NkUtil.GetChildNoRecursive(this.UIObject.transform, "BasicInfo");
        Transform left = NkUtil.GetChildNoRecursive(this.trans_basicInfo, "Left");
			
		UIForm.BindControl<UILabel>(left, ref this.lb_charName, "Label_UserName");
		UIForm.BindControl<UILabel>(left, ref this.lb_guildName, "Label_GuildName");
		UIForm.BindControl<UILabel>(left, ref this.lb_guildRank, "Label_GuildPosition");

        #region Portrait
		UIForm.BindControl<UISprite>(left, ref this.spr_portrait, "Sprite_port");
        if (null != this.spr_portrait)
        {
            // The portrait texture lives on the sprite's own GameObject and copies its pivot,
            // depth and size, so a downloaded image covers exactly the sprite's area; an existing
            // UITexture is reused rather than added a second time.
            this.texture_portrait = this.spr_portrait.gameObject.GetComponent<UITexture>();
            if (null == this.texture_portrait)
            {
                this.texture_portrait = this.spr_portrait.gameObject.AddComponent<UITexture>();
            }
            this.texture_portrait.pivot = this.spr_portrait.pivot;
            this.texture_portrait.depth = this.spr_portrait.depth;
            this.texture_portrait.SetDimensions(this.spr_portrait.width, this.spr_portrait.height);
        }
		
		UIForm.BindControl<UIButton>(left, ref this.btn_changePortrait, "btn_ChangeGuildPosition");
        #endregion

        Transform group_btn = NkUtil.GetChildNoRecursive(this.trans_basicInfo, "BtnGrid");
        this.grid_button = group_btn.GetComponent<UIGrid>();
		UIForm.BindControl<UIButton>(group_btn, ref this.btn_out, "btn_out");
		UIForm.BindControl<UIButton>(group_btn, ref this.btn_visit, "Btn_Visit");
		UIForm.BindControl<Transform>(this.btn_visit.transform, ref this.Trans_Notice, "Notice");
		UIForm.BindControl<UIButtonEx>(group_btn, ref this.btn_changeRank, "btn_ManageMember");

        Transform group_Greeting = NkUtil.GetChildNoRecursive(left, "Greeting");
        Transform Field_Greeting = NkUtil.GetChildNoRecursive(group_Greeting, "inputGreeting");
		UIForm.BindControl<UILabel>(Field_Greeting, ref this.lb_greeting, "Label_Greeting");

		//for raise info
		Transform right = NkUtil.GetChildNoRecursive(this.trans_basicInfo, "Right");
		UIForm.BindControl<UILabel>(right, ref this.lb_siezeScore, "Label_guildScore");
        UIForm.BindControl<UILabel>(right, ref this.lb_pvpScore, "Label_guildScore2");
        UIForm.BindControl<UILabel>(right, ref this.lb_siezeRank, "Label_guildRanking");
		UIForm.BindControl<UILabel>(right, ref this.lb_pvpRank, "Label_guildRanking2");

        Transform frame_siege = NkUtil.GetChildNoRecursive(right, "Sprite_SiezeClassIconFrame");        
        UIForm.BindControl<UISprite>(frame_siege, ref this.spr_siezeIcon, "Sprite_SiezeClassIcon");

        Transform frame_pvp = NkUtil.GetChildNoRecursive(right, "Sprite_PVPClassIconFrame");        
        UIForm.BindControl<UISprite>(frame_pvp, ref this.spr_pvpIcon, "Sprite_PVPClassIcon");
    }

    // BindUIEvents
    public override void BindUIEvents()
    {
        UIForm.BindEvent(this.btn_close, OnClick_Close);
        UIForm.BindEvent(this.toggle_basicInfo, OnToggle_BasicInfo);
        UIForm.BindEvent(this.toggle_news, OnToggle_News);

        UIForm.BindEvent(this.btn_out, OnClick_Out);
        UIForm.BindEvent(this.btn_visit, OnClick_Visit);
        UIForm.BindEvent(this.btn_changeRank, OnClick_ChangeRank);

        UIForm.BindEvent(this.btn_changePortrait, OnClick_ChangePortrait);
    }

    public override void Open()
    {
        // Stamping the time here makes the first portrait refresh in Update wait 5 seconds after
        // opening; the greeting is blanked so the previous member's text does not linger until a
        // new one arrives.
        base.Open();

        this.lastUpdated = System.DateTime.Now;
        this.lb_greeting.text = string.Empty;
    }

    public override void Update()
    {
        // The periodic refresh runs only while the basic-info tab is visible and only when the
        // shown member is the local player.
        if (false == this.trans_basicInfo.gameObject.activeInHierarchy)
        {
            return;
        }

        if (working_userID != NrTSingleton<CUser>.Instance.UID)
        {
            return;
        }

        // Both times are reduced to milliseconds: if lastUpdated was 3000 ms ago, 3000 < 5000
        // returns early; at 5000 ms or later the stamp is reset and one refresh is issued.
        long current = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        long check = this.lastUpdated.Ticks / System.TimeSpan.TicksPerMillisecond;
        if (current < (check+ 5000))
        {
            return;
        }
        this.lastUpdated = System.DateTime.Now;
        
        // 자신의 초상화를 갱신한다.
        if (false == TsPlatform.IsEditor)
        {
            // Outside the editor the portrait manager is asked to refresh the player's portrait,
            // with DownloadMemberPortrait and UpdateMemberPortrait as the callbacks.
            NrTSingleton<PortraitManager>.Instance.RefreshUserPortrait(NrTSingleton<CUser>.Instance.UID, this.DownloadMemberPortrait, this.UpdateMemberPortrait);  
        }
    }

    // --------------------------------------------------------------
    // Process
    // --------------------------------------------------------------    
    public void setUser(long userID, string userName)
    {
        // Must be set first, because refreshNewsNum, the tab switch and the news request all read
        // working_userID. The change-portrait button appears only on the player's own profile.
        working_userID = userID;
        ((btn_changePortrait).transform).gameObject.SetActive(working_userID == NrTSingleton<CUser>.Instance.UID);

        // 정보를 받기전에 먼저 화면을 세팅한다.  
        this.lb_charName.text = userName;

        long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
        this.lb_guildName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
        NewGuildMember persontype = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(working_userID);
        // With no member record the method stops here, so the title, buttons, stats and greeting
        // keep whatever the previous call left.
        if (null == persontype)
        {
            return;
        }

        this.lb_guildRank.text = persontype.GetRankText();

        // NEWS NUM
        this.refreshNewsNum();

        // 소식수를 보고 어떤 섹션을 보여줄 것인가 결정한다.
        bool bHaveNews = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(working_userID) > 0;

        // The matching toggle is turned on only if it is off, and the panel is then switched
        // directly below, so the news request goes out even when the toggle already held that
        // value.
        if( bHaveNews == true && this.toggle_news.value == false )
        {
            this.toggle_news.value = true;
        }
        else if( bHaveNews == false && this.toggle_basicInfo.value == false )
        {
            this.toggle_basicInfo.value = true;
        }

        if (bHaveNews == true)
        {
            switch_tab_news();
        }
        else
        {
            switch_tab_basicinfo();
        }

		//request recentdetailinfo
		PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO detailInfo = NrTSingleton<GuildDlgHelper>.Instance.GetMemberDetailInfo(userID);
		// Stats come from cached detail info; when none is cached, the score, rank and icon
		// controls keep their earlier contents.
		if( detailInfo != null )
		{
			// RANK
			BaseTable.NrPvPMMR pvpInfo = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(detailInfo.pvpGrade);

			// The N0 format adds group separators and drops decimals, e.g. 1234567 shows as
			// 1,234,567 under an English culture.
			this.lb_siezeScore.text = string.Format("{0:N0}", detailInfo.siezeScore);
			this.lb_pvpScore.text = string.Format("{0:N0}", detailInfo.pvpScore);
			this.lb_siezeRank.text = NrTSingleton<RankingManager>.Instance.GetRankingName(detailInfo.siezeGrade);
			// The PvP grade's MMR table entry supplies both this text and the icon sprite name set
			// below.
			this.lb_pvpRank.text  = ValtaNix.NTextManager.Instance.GetText(pvpInfo.text_type, pvpInfo.text_key);

			this.spr_siezeIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon( detailInfo.siezeGrade );
			this.spr_pvpIcon.spriteName = pvpInfo.spritename;
		}

        // 픽쳐 렌더 셋팅
        if (false == TsPlatform.IsEditor)
        {
            NrTSingleton<PortraitManager>.Instance.SetUserPortrait(userID, this.DownloadMemberPortrait, this.UpdateMemberPortrait);
        }

        //toggle btn
        bool bMine = userID == NrTSingleton<CUser>.Instance.UID;
        // The player's own profile shows the leave button, anyone else's the visit button;
        // repositionNow makes the UIGrid lay out again so the hidden button leaves no gap.
        this.btn_out.gameObject.SetActive(bMine);
        bool bOther = !bMine;
        this.btn_visit.gameObject.SetActive(bOther);
        this.grid_button.repositionNow = true;

        //set Title
        string firstName = ValtaNix.NTextManager.Instance.GetText("Interface", "1118");
        string strTitle = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTitle, new object[]    // 이름님의 기사단 정보
            {
                firstName,
                "param",		//00
                userName,
            });
        this.lb_title.text = strTitle;

        // 등급 변경 버튼
        bool bActivate = false;
        // The viewer's own rank decides the rank button: it appears only if the viewer is at least
        // VICEMASTER and ranks strictly above the target in the enum's order, so it stays hidden
        // for an equal rank or for the viewer's own profile. The target's record is stored on the
        // button for OnClick_ChangeRank.
        NewGuildMember myPersontype = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
        GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK myRank = myPersontype.GetRank();
        if (myRank >= GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.VICEMASTER)
        {
            GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK targetRank = persontype.GetRank();
            if (myRank > targetRank)
            {
                bActivate = true;
            }
        }
        this.btn_changeRank.gameObject.SetActive(bActivate);
        this.btn_changeRank.data = persontype;

        //request introduction
        if (bMine)
        {
            // The player's own greeting is read locally; for anyone else a request is sent, and
            // the reply arrives through OnReceived_Introduction.
            OnReceived_Introduction(userID, NrTSingleton<CUser>.Instance.Introduction);
        }
        else
        {
            PROTOCOL.GAME.GS_INTRODUCTION_GET_REQ packet = new PROTOCOL.GAME.GS_INTRODUCTION_GET_REQ();
            packet.targetUID = userID;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_INTRODUCTION_GET_REQ, packet);
        }
    }

    public void refreshNewsNum()
    {
        var newsNum = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(working_userID);

        // DISPLAY NUM
        this.trans_rewardable_newsNum.gameObject.SetActive(newsNum > 0);
        // The badge on the news tab is hidden when the count is zero or less, though the label
        // still receives the number.
        this.lb_newsNum.text = string.Format("{0}", newsNum);
    }

    // --------------------------------------------------------------
    // open/close
    // --------------------------------------------------------------
    private void switch_tab_basicinfo()
    {
        this.trans_basicInfo.gameObject.SetActive(true);
        this.trans_news.gameObject.SetActive(false);

		// Resets the portrait timer, so Update waits another 5 seconds after a return to this tab.
		this.lastUpdated = System.DateTime.Now;
    }

    private void switch_tab_news()
    {
        this.trans_basicInfo.gameObject.SetActive(false);
        this.trans_news.gameObject.SetActive(true);

        // On later visits the rows of earlier pages are removed and both page counters reset
        // before page 1 is requested again, so the list does not fill with duplicates; on the
        // first visit the grid is not built yet and the reply initialises it.
        if (this.m_initORinsert == true)
        {
            // Data를 모두 제거한다.
            this.grid_news.RemoveRange(0, this.grid_news._dataManager._TotalDataCount);

            // max_page & lastest_request_page을 초기화한다.
            this.m_max_page = 0;
            this.m_lastest_request_page = 0;
        }

        send_gs_newguild_member_news_get_req(this.working_userID, 1);
    }

    // --------------------------------------------------------------
    // Event
    // --------------------------------------------------------------
    //Close
    private void OnClick_Close()
    {
        this.Close();
    }

    //BasicInfo
    private void OnToggle_BasicInfo()
    {
        // Only a BE_TRUE_FROM_OTHER transition switches panels; every other recent state of the
        // toggle returns early.
        if (UIToggle.current._RecentState != UIToggle.TOGGLE_RECENT_STATE.BE_TRUE_FROM_OTHER)
        {
            return;
        }

        switch_tab_basicinfo();
    }

    //News
    private void OnToggle_News()
    {
        if (UIToggle.current._RecentState != UIToggle.TOGGLE_RECENT_STATE.BE_TRUE_FROM_OTHER)
        {
            return;
        }

        switch_tab_news();
    }

    //Out
    private void OnClick_Out()
    {
        long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
        // Without a guild (ID 0) or a member record for the player, no confirmation is shown.
        if (0 == guildID)
        {
            return;
        }

        NewGuildMember persontype = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(
                                        NrTSingleton<CUser>.Instance.UID);
        if (null == persontype)
        {
            return;
        }

        // A master gets a confirmation whose callback deletes the guild; any other rank gets one
        // whose callback leaves it. The callback passed to the message box sends the matching
        // request.
        if (GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MASTER == persontype.GetRank())
        {
            string strTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "395");
            string strContent = ValtaNix.NTextManager.Instance.GetText("Interface", "175");
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_delete_guild, null, strTitle, strContent, null);
        }
        else
        {
            string strTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "395");
            string strContent = ValtaNix.NTextManager.Instance.GetText("Interface", "176");
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_leave_guild, null, strTitle, strContent, null);
        }


    }
    private void on_delete_guild(string userdata)
    {
        send_gs_newguild_delete_req();
    }
    private void on_leave_guild(string userdata)
    {
        send_gs_newguild_member_leave_req();
    }
    private void send_gs_newguild_delete_req()
    {
        PROTOCOL.GAME.GS_NEWGUILD_DELETE_REQ packet = new PROTOCOL.GAME.GS_NEWGUILD_DELETE_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_DELETE_REQ, packet);
    }
    private void send_gs_newguild_member_leave_req()
    {
        PROTOCOL.GAME.GS_NEWGUILD_MEMBER_LEAVE_REQ packet = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_LEAVE_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ, packet);
    }

    //Visit
    private void OnClick_Visit()
    {
        PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ packet = new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
        // Asks the server to visit the shown member's territory; setUser makes this button visible
        // only for other members.
        packet.visitUserID = working_userID;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, packet);
    }

    //set rank
    private void OnClick_ChangeRank()
    {
        // The member record is read back from the clicked button's data, which setUser filled for
        // the member shown.
        NewGuildMember persontype = (NewGuildMember)(UIButton.current as UIButtonEx).data;

        // Opens the member setting form and hands it the target member.
        GuildMemberSettingDlg dlg = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting2", TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.SetGuildMember(persontype);
    }

    //portrait
    private void OnClick_ChangePortrait()
    {
        //show OTP
        NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.GUILD_EMBLEM);
    }
    
    //NEWS
    private void send_gs_newguild_member_news_get_req(Int64 targetID, int page)
    {
        // The page is recorded before sending, so callbackBottom steps on from the requested page
        // even before its reply arrives. Page size 7 matches the divisor in the reply handler, and
        // that handler hides the loading spinner again.
        m_lastest_request_page = page;

        PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_GET_REQ packet = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_GET_REQ();
        packet.targetID = targetID;
        packet.page = page;
        packet.pageSize = 7;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_GET_REQ, packet);

        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    }
    private void send_gs_newguild_member_news_del_req(Int64 newsID, int rewardGold, int rewardCash)
    {
        PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ packet = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ();
        packet.newsID = newsID;
        packet.reward_gold = rewardGold;
        packet.reward_cash = rewardCash;
        // Besides the news ID and reward amounts, the packet carries the news manager's current
        // reward base time and count in the old_ fields.
        packet.old_reward_baseTime = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardBaseTime();
        packet.old_reward_count = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardCount();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ, packet);   

        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    }
    public void onreceived_gs_newguild_member_news_get_ack(PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_GET_ACK ACK, PROTOCOL.NkDeserializePacket kDeserializePacket)
    {
        List<object> datas = new List<object>();

        // Reads ACK.num news records in sequence from the deserializer into a list of grid rows.
        for (int i = 0; i < ACK.num; ++i)
        {
            PROTOCOL.COMMON.NEWGUILD_MEMBER_NEWS_INFO NEWS = kDeserializePacket.GetPacket<PROTOCOL.COMMON.NEWGUILD_MEMBER_NEWS_INFO>();

            datas.Add(NEWS);
        }

        // The first reply builds the grid from the template and registers callbackBottom as its
        // bottom limit callback; later replies append after the current total.
        if (this.m_initORinsert == false)
        {
            this.grid_news.Init(datas, this.m_interface_newslist);
            this.grid_news.SetLimitOverCallback(null, this.callbackBottom);

            this.m_initORinsert = true;
        }
        else
        {
            this.grid_news.InsertRange(this.grid_news._dataManager._TotalDataCount, datas);
        }

        // NEXT PAGE
        this.m_max_page = ACK.totalNum / 7;
        if (0 < (ACK.totalNum % 7))
        {
            this.m_max_page++;
        }
        this.m_max_page = System.Math.Min(this.m_max_page, 20);

        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
    }
    public void onrecevied_gs_newguild_member_news_del_ack(PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_ACK ACK)
    {
        // After a news item is deleted, a completion sound plays and the tab badge is refreshed
        // from the news manager.
        AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);

        // 소식수.
        this.refreshNewsNum();
    }

    #region Portrait
    private System.Collections.IEnumerator DownloadMemberPortrait(WWW www, bool error)
    {
        // Coroutine callback for a finished download: the user ID is taken from the request URL,
        // the UI is updated, and the texture is cached with the portrait manager only when there
        // was no error.
        long userID = GlobalFunc.GetUserIDFromURL(www.url);
        Texture texture = error ? null : www.texture;

        UpdateMemberPortrait(userID, texture, error);

        if (false == error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }
        yield break;
    }

    private void UpdateMemberPortrait(Int64 userID, Texture texture, bool error)
    {
        bool bUpdate = true;

        // The dialog may be gone or hidden by the time a download finishes, and in both cases the
        // portrait is left untouched.
        if (null == this)
        {
            return;
        }
        if (false == this.transform.gameObject.activeInHierarchy)
        {
            return;
        }

        UITexture textureToUpdate = null;
        UISprite spriteNone = null;
        if (userID == NrTSingleton<CUser>.Instance.UID)
        {
            textureToUpdate = this.texture_portrait;
            spriteNone = this.spr_portrait;
        }
        else
        {
            textureToUpdate = this.texture_portrait;
            spriteNone = this.spr_portrait;
        }

        // Since bUpdate is always true, the sprite is enabled exactly when error is true: on error
        // the sprite shows and the texture hides, otherwise the reverse.
        textureToUpdate.enabled = !error;
        spriteNone.enabled = (true == bUpdate) == error;

        if (error)
        {
            return;
        }

        // On success the texture is assigned only for a positive user ID and a non-null texture;
        // otherwise the enabled texture keeps its previous image.
        if (0 >= userID)
        {
            return;
        }

        if (null == texture)
        {
            return;
        }

        textureToUpdate.mainTexture = texture;
    }
    #endregion

	public void callbackBottom()
	{
		// Stops once the last requested page reaches the page count: with m_max_page 3 and page 3
		// requested nothing more is sent, while after page 2 page 3 is asked for.
		if(this.m_lastest_request_page >= this.m_max_page)
			return;

		send_gs_newguild_member_news_get_req(this.working_userID, (this.m_lastest_request_page+1));
	}

	//set guildMemberSettingDialog
	private void OnClick_SetPosition()
	{
		// Same flow as OnClick_ChangeRank: the member record stored on the clicked button opens
		// the member setting dialog.
		NewGuildMember persontype = (NewGuildMember)(UIButton.current as UIButtonEx).data;

		//open dialog
		var dlg = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.SetGuildMember(persontype);
	}

	public void OnGuildMemberChanged()
	{
		// Refreshes only the rank label from the manager's record for the member shown; nothing
		// changes if that record is missing.
		NewGuildMember myPersontype = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(this.working_userID);
		if( myPersontype == null )
			return;

		this.lb_guildRank.text = myPersontype.GetRankText();
	}

	public void OnReceived_Introduction(long userID, string Introduction)
	{
		// Replies for any member other than the one shown are ignored, so a late reply arriving
		// after setUser switched members cannot overwrite the greeting.
		if( this.working_userID == userID )
		{
			this.lb_greeting.text = Introduction;
		}
	}
}
