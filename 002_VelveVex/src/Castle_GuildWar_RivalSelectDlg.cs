/*
 * Shows a guild siege battle board: both guilds' names, scores and emblems, a paged grid of rival
 * slots with seven slots per page, and reward totals. BindUIControls clones the template page as
 * many times as needed and binds one slot per matching target, or per own-guild result when the
 * matching list is empty, storing the slots in m_tPositionInfoList by slot index. Open and a
 * five-second throttled Update call UIUpdate, which reads SiegeGuildBattleManager and
 * NewGuildManager and fills slots through SetResultInfo and SetBattleInfo, mapping each defender
 * UID to a slot with GetPositionIDX. Outside the editor, portrait downloads are requested, and
 * their callbacks swap sprite icons for textures. Slot buttons carry their slot index, which the
 * replay and target-search handlers read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using SIEGE_GUILDBATTLE;

public class Castle_GuildWar_RivalSelectDlg : UIForm
{
    public static string FORM_NAME = "Castle_GuildWar_RivalSelect4";

    /// <summary>
    /// Indexes m_tConditionInfo and each slot's tPort array: 0 is our guild's side and 1 is the
    /// rival side. CT_MAX sizes the arrays.
    /// </summary>
    public enum eConditionType
    {
        CT_MY = 0,
        CT_ENEMY,
        CT_MAX,
    }

    /// <summary>
    /// Seconds between refreshes in Update.
    /// </summary>
    const float UPDATE_TICK = 5f;
    /// <summary>
    /// Slots on one grid page. The page count and the "GuildWarSelect_PositionN" child names are
    /// both derived from this value.
    /// </summary>
    const int POSITION_MAX_CNT = 7;

    /// <summary>
    /// Header widgets for one guild: name, score, emblem and the three result markers. UIUpdate
    /// turns the markers on.
    /// </summary>
    struct tConditionInfo
    {
        public UILabel m_Label_GuildName;
        public UILabel m_Label_GuildScore;
        public Transform m_Trans_Victory;
        public Transform m_Trans_Defeat;
        public Transform m_Trans_Draw;
        public UISprite m_Sprite_Port;
    }

    /// <summary>
    /// Two entries, filled in BindUIControls. Because the element type is a struct, it is assigned
    /// whole after its fields are bound.
    /// </summary>
    tConditionInfo[] m_tConditionInfo = new tConditionInfo[(int)eConditionType.CT_MAX];

    UIButton m_Btn_Close;
    UIButtonEx m_Btn_Help;
    UIButtonEx m_Btn_Reward;
    UIScrollView m_ScrollView;
    UIGrid m_Grid;
    UIDragScrollView m_DragScrollView;
    /// <summary>
    /// Grid pages in order. The template page is element 0, followed by its clones, so slot i lives
    /// on page i / POSITION_MAX_CNT.
    /// </summary>
    List<Transform> m_AddDragScrollViewList = new List<Transform>();
    UILabel m_Label_TotalReward;
    UIButtonEx m_Btn_MoreReward;
    UILabel m_Label_AttackRewardNum;
    UILabel m_Label_DefenseRewardNum;
    Transform m_Trans_RewardMoreInfo;
    /// <summary>
    /// realtimeSinceStartup at the last refresh. Open sets it, and Update compares against it and
    /// resets it.
    /// </summary>
    float m_fStartTick;
    UILabel m_Label_RemainTime;
    UILabel m_Label_EndTime;

    /// <summary>
    /// Widgets for one side of a slot. Only some fields are bound per side: our side gets name,
    /// sprite and destroy-percent label, and the rival side gets name and button.
    /// </summary>
    struct tPortInfo
    {
        public Transform Trans_Port;
        public UILabel Label_Name;
        public UISprite Sprite_Port;
        public UIButtonEx Btn_Port;

        public Transform Trans_Victory;
        public Transform Trans_Defeat;
        public UILabel Label_DestroyPercent;
    }

    struct tPositionInfo
    {
        public Transform Trans_Root;
        public tPortInfo[] tPort;
        public Transform Trans_PlayAgain;
        public UIButtonEx Btn_PlayAgain;

        public Transform Trans_DestroyPercent;
    }

    /// <summary>
    /// One entry per visible slot, added in slot order, so list index equals slot index and Count
    /// equals the number of shown slots. Every lookup checks Count &lt;= idx before indexing.
    /// </summary>
    private List<tPositionInfo> m_tPositionInfoList = new List<tPositionInfo>();

    public override void Close()
    {
        // Close calls base.Delete rather than base.Close.
        base.Delete();
    }


    public override void BindUIControls()
    {
        base.BindUIControls();

        Transform topRight = UIObject.transform.FindChild("TopRight");
        BindControl<UIButton>(topRight, ref m_Btn_Close, "Btn_Close");       
        BindControl<UIButtonEx>(topRight, ref m_Btn_Help, "Btn_Help");

        Transform timeTrans = topRight.FindChild("Time");
        BindControl<UILabel>(timeTrans, ref m_Label_RemainTime, "Label_TimeNum");
        BindControl<UILabel>(timeTrans, ref m_Label_EndTime, "Label_TimeEnd");
        // Evaluated once at bind time, so the end-time label reflects only whether rewards were
        // being given when the form was built.
        m_Label_EndTime.gameObject.SetActive(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng);
                
        {
            Transform conditionRoot = UIObject.transform.FindChild("Condition");
            {
                Transform resultRoot = conditionRoot.FindChild("Result");
                BindControl<UIButtonEx>(resultRoot, ref m_Btn_Reward, "Button_GetReward");

                Transform moreInfoRoot = resultRoot.FindChild("Reward");
                BindControl<UILabel>(resultRoot, ref m_Label_TotalReward, "Label_ResourceNum");

                Transform MoreInfoList = moreInfoRoot.FindChild("Button_More");
                BindControl<UIButtonEx>(MoreInfoList, ref m_Btn_MoreReward, "Sprite_MoreRewardInfoBg");

                m_Trans_RewardMoreInfo = resultRoot.FindChild("RewardMoreInfo");

                Transform attackReward = m_Trans_RewardMoreInfo.FindChild("AttackReward");
                Transform DefenseReward = m_Trans_RewardMoreInfo.FindChild("DefenseReward");

                BindControl<UILabel>(attackReward, ref m_Label_AttackRewardNum, "Label_AttackRewardNum");
                BindControl<UILabel>(DefenseReward, ref m_Label_DefenseRewardNum, "Label_DefenseRewardNum");
            }
            
            // The block is filled in place, then copied into the array, because tConditionInfo is
            // a value type. The same pattern repeats for the enemy side.
            tConditionInfo tInfo = new tConditionInfo();
            BindControl<UILabel>(conditionRoot, ref tInfo.m_Label_GuildName, "Label_MyGuild");
            Transform t_Trans_MyGuildName = tInfo.m_Label_GuildName.transform;
            BindControl<UILabel>(t_Trans_MyGuildName, ref tInfo.m_Label_GuildScore, "Label_MyGuildScore");
            Transform trans = t_Trans_MyGuildName.FindChild("Mark");
            BindControl<UISprite>(trans, ref tInfo.m_Sprite_Port, "Sprite_MyGuildMark");
            BindControl<Transform>(conditionRoot, ref tInfo.m_Trans_Victory, "Sprite_Victory_L");
            BindControl<Transform>(conditionRoot, ref tInfo.m_Trans_Defeat, "Sprite_Defeat_L");
            BindControl<Transform>(conditionRoot, ref tInfo.m_Trans_Draw, "Sprite_Draw_L");

            // All result markers start hidden. UIUpdate shows the ones matching the score
            // comparison once the reward phase begins.
            tInfo.m_Trans_Victory.gameObject.SetActive(false);
            tInfo.m_Trans_Defeat.gameObject.SetActive(false);
            tInfo.m_Trans_Draw.gameObject.SetActive(false);
            m_tConditionInfo[(int)eConditionType.CT_MY] = tInfo;

            tInfo = new tConditionInfo();
            BindControl<UILabel>(conditionRoot, ref tInfo.m_Label_GuildName, "Label_EnemyGuild");
            Transform t_Trans_EnemyGuildName = tInfo.m_Label_GuildName.transform;
            BindControl<UILabel>(t_Trans_EnemyGuildName, ref tInfo.m_Label_GuildScore, "Label_EnemyGuildScore");
            trans = t_Trans_EnemyGuildName.FindChild("Mark");
            BindControl<UISprite>(trans, ref tInfo.m_Sprite_Port, "Sprite_EnemyGuildMark");
            BindControl<Transform>(conditionRoot, ref tInfo.m_Trans_Victory, "Sprite_Victory_R");
            BindControl<Transform>(conditionRoot, ref tInfo.m_Trans_Defeat, "Sprite_Defeat_R");
            BindControl<Transform>(conditionRoot, ref tInfo.m_Trans_Draw, "Sprite_Draw_R");

            tInfo.m_Trans_Victory.gameObject.SetActive(false);
            tInfo.m_Trans_Defeat.gameObject.SetActive(false);
            tInfo.m_Trans_Draw.gameObject.SetActive(false);
            m_tConditionInfo[(int)eConditionType.CT_ENEMY] = tInfo;
        }
        

        // Must run after the header bindings. It reads the manager's matching and result lists
        // now, so the slot count is fixed at bind time.
        BindControlDragPanel();
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(m_Btn_Close, Close);
        BindEvent(m_Btn_Help, OnClickHelp);
        BindEvent(m_Btn_Reward, OnClickReward);
        BindEvent(m_Btn_MoreReward, OnClickMoreReward);
    }

    private void BindControlDragPanel()
    {
        BindControl<UIScrollView>(UIObject.transform, ref m_ScrollView, "DragPanel");
        BindControl<UIGrid>(m_ScrollView.transform, ref m_Grid, "Grid");
        // This page becomes element 0 of m_AddDragScrollViewList and is the template that later
        // pages are cloned from.
        BindControl<UIDragScrollView>(m_Grid.transform, ref m_DragScrollView, "CastleGuiildWarMap4");

        m_AddDragScrollViewList.Add(m_DragScrollView.transform);

        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> userList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetMatchingUserList();
        List<SIEGEGUILDBATTLE_RESULT_INFO> resultInfoList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();

        // Walks backward so that Remove does not shift entries not yet visited. The surviving
        // entries are those whose attacker guild is our guild.
        for (int i = resultInfoList.Count - 1; i >= 0; --i)
        {
            if (resultInfoList[i].i64AttackerGuildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID())
                resultInfoList.Remove(resultInfoList[i]);
        }

        int totalCnt = 0;
        int itemPlaceCnt = 0;

        // With no matching targets, the slot count falls back to our guild's results. Otherwise
        // the matching list decides the count.
        if (userList.Count == 0)
        {
            totalCnt = resultInfoList.Count;
        }
        else
        {
            totalCnt = userList.Count;
        }

        // Integer page count, rounded up below. For example, 10 entries give 10 / 7 = 1, then
        // remainder 3 adds a page, for 2 pages. With 0 entries there are 0 pages, no clones and no
        // slots.
        itemPlaceCnt = (int)(totalCnt / POSITION_MAX_CNT);

        if ((float)totalCnt % POSITION_MAX_CNT != 0)
            itemPlaceCnt++;

        // One page already exists, so itemPlaceCnt - 1 clones are made. Each is parented beside
        // the template, reset to zero position and unit scale, and named with a numeric suffix.
        for (int i = 0; i < (itemPlaceCnt - 1); ++i)
        {
            GameObject addScroll = UnityEngine.Object.Instantiate(m_DragScrollView.gameObject) as GameObject;
            addScroll.transform.parent = m_DragScrollView.transform.parent;
            addScroll.transform.localPosition = Vector3.zero;
            addScroll.transform.localScale = Vector3.one;
            addScroll.name = string.Format("{0}_{1}", m_DragScrollView.name, (i + 1));
            m_AddDragScrollViewList.Add(addScroll.transform);
        }

        // Visits every slot on every page. With 10 entries that is 14 slots, of which slots 10
        // through 13 are hidden.
        for (int i = 0; i < (POSITION_MAX_CNT * itemPlaceCnt); ++i)
        {
            int idx = (int)(i / POSITION_MAX_CNT);

            tPositionInfo tPosInfo = new tPositionInfo();

            tPosInfo.tPort = new tPortInfo[2];
         
            // Converts the global slot index to a 1-based position on its page. For example, i = 9
            // gives idx = 1 and 10 - 7 = 3, which is "GuildWarSelect_Position3" on the second
            // page.
            string positionName = string.Format("GuildWarSelect_Position{0}", (i + 1) - (POSITION_MAX_CNT * idx));
            tPosInfo.Trans_Root = m_AddDragScrollViewList[idx].FindChild(positionName);

            // Surplus slots on the last page are hidden and never added to m_tPositionInfoList,
            // which keeps list index equal to slot index.
            if (i >= totalCnt)
            {
                tPosInfo.Trans_Root.gameObject.SetActive(false);
                continue;
            }

            tPosInfo.tPort[(int)eConditionType.CT_MY].Trans_Port = tPosInfo.Trans_Root.FindChild("Port_My");
            // myPortInfo is a copy of the struct. The bindings below land in the copy, so it is
            // written back into tPort after binding; without that the slot would keep only
            // Trans_Port.
            tPortInfo myPortInfo = tPosInfo.tPort[(int)eConditionType.CT_MY];
            Transform nameTrans = myPortInfo.Trans_Port.FindChild("Name");

            BindControl<UILabel>(nameTrans, ref myPortInfo.Label_Name, "Label_MyName");
            BindControl<UISprite>(myPortInfo.Trans_Port, ref myPortInfo.Sprite_Port, "Sprite_MyPort");

            BindControl<Transform>(tPosInfo.Trans_Root, ref tPosInfo.Trans_PlayAgain, "Button_PlayAgain");
            BindControl<UIButtonEx>(tPosInfo.Trans_PlayAgain, ref tPosInfo.Btn_PlayAgain, "Sprite_Play");

            tPosInfo.Trans_DestroyPercent = tPosInfo.Trans_Root.FindChild("Rate");
            // The destroy-percent label sits under the shared "Rate" node but is stored on our
            // side's port.
            BindControl<UILabel>(tPosInfo.Trans_DestroyPercent, ref myPortInfo.Label_DestroyPercent, "Label_Rate");


            // Our side starts hidden, along with its rate display. SetBattleInfo or SetResultInfo
            // reveals it once a battle or result maps to this slot.
            tPosInfo.Trans_DestroyPercent.gameObject.SetActive(false);
            myPortInfo.Trans_Port.gameObject.SetActive(false);

            tPosInfo.tPort[(int)eConditionType.CT_ENEMY].Trans_Port = tPosInfo.Trans_Root.FindChild("Port_Enemy");
            tPortInfo enemyPortInfo = tPosInfo.tPort[(int)eConditionType.CT_ENEMY];

            nameTrans = enemyPortInfo.Trans_Port.FindChild("Name");
            BindControl<UILabel>(nameTrans, ref enemyPortInfo.Label_Name, "Label_EnemyName");

            BindControl<UIButtonEx>(tPosInfo.Trans_Root, ref enemyPortInfo.Btn_Port, "MapPiece");

            // Both buttons carry the slot index. OnClickPlayAgain and OnClickEnemyPort read it
            // back from UIButton.current.
            tPosInfo.Btn_PlayAgain.data = i;
            enemyPortInfo.Btn_Port.data = i;
            BindEvent(tPosInfo.Btn_PlayAgain, OnClickPlayAgain);
			BindEvent(enemyPortInfo.Btn_Port, OnClickEnemyPort);

            tPosInfo.Trans_PlayAgain.gameObject.SetActive(false);

            tPosInfo.tPort[(int)eConditionType.CT_MY] = myPortInfo;
            tPosInfo.tPort[(int)eConditionType.CT_ENEMY] = enemyPortInfo;

            // The rival name comes from the matching list when it has an entry at i, and otherwise
            // from the filtered result list at the same index.
            if (userList.Count > i)
            {
                enemyPortInfo.Label_Name.text = TKString.NEWString(userList[i].szNickName);
            }
            else if (resultInfoList.Count > i)
            {
                enemyPortInfo.Label_Name.text = TKString.NEWString(resultInfoList[i].szDefenserNickName);
            }

            m_tPositionInfoList.Add(tPosInfo);
        }
    }

    

	public override void Open()
	{
		base.Open();

		// Starts the throttle window, so Update waits UPDATE_TICK seconds before the next refresh.
		m_fStartTick = Time.realtimeSinceStartup;

		UIUpdate();

		List<SIEGEGUILDBATTL_BATTLE_INFO> battleInfoList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetBattleList();
		List<SIEGEGUILDBATTLE_RESULT_INFO> battleResultList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();

		// Requests the offenser's portrait for every battle in the list. In the editor no requests
		// are made.
		for (int i = 0; i < battleInfoList.Count; ++i)
		{
			if (TsPlatform.IsEditor == true)
				continue;
			
			NrTSingleton<PortraitManager>.Instance.SetUserPortrait(battleInfoList[i].i64OffenserUID
			                                                       , new RPU.WWWDownloadCallback(this.DownloadMemberListPortrait)
			                                                       , new PortraitManager.PortraitCallback(this.UpdateMemberListPortrait));
		}

		// For results, only attackers from our guild get portrait requests, matching the filter
		// used when the slots were built.
		for (int i = 0; i < battleResultList.Count; ++i)
		{
			if(battleResultList[i].i64AttackerGuildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID())
				continue;

			if (TsPlatform.IsEditor == true)
				continue;
			
			NrTSingleton<PortraitManager>.Instance.SetUserPortrait(battleResultList[i].i64AttackerUID
			                                                       , new RPU.WWWDownloadCallback(this.DownloadMemberListPortrait)
			                                                       , new PortraitManager.PortraitCallback(this.UpdateMemberListPortrait));
		}
		
		// Both guild emblems go through UpdateGuildListPortrait, which tells them apart by
		// comparing against our guild ID.
		if (TsPlatform.IsEditor == false)
		{
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(NrTSingleton<NewGuildManager>.Instance.GetGuildID()
        		                                                        , new RPU.WWWDownloadCallback(this.DownloadGuildListPortrait)
        		                                                        , new PortraitManager.PortraitCallback(this.UpdateGuildListPortrait));

			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetGuildID()
        			                                                        , new RPU.WWWDownloadCallback(this.DownloadGuildListPortrait)
        		                                                        , new PortraitManager.PortraitCallback(this.UpdateGuildListPortrait));

		}    
	}

	/// <summary>
	/// Download callback. It recovers the user ID from the request URL, applies the texture, and
	/// caches it in PortraitManager only on success. It runs as a coroutine with no further steps.
	/// </summary>
	private IEnumerator DownloadMemberListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = (error == true ? null : www.texture);
		
		this.UpdateMemberListPortrait(userID, texture, error);
		
		if (error == false)
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		
		yield break;
	}

	/// <summary>
	/// Finds slots by attacker UID and swaps the sprite for a UITexture. The slot comes from the
	/// defender's position index; an index past the bound slots is skipped.
	/// </summary>
	private void UpdateMemberListPortrait(long userID, Texture texture, bool error)
	{
		if (error == true)
			return;

		List<SIEGEGUILDBATTL_BATTLE_INFO> battleInfoList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetBattleList();

		for (int i = 0; i < battleInfoList.Count; ++i)
		{
			if (battleInfoList[i].i64OffenserUID != userID)
				continue;

			// The slot is chosen by the defender's position, while the portrait shown is the
			// attacker's.
			int idx = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(battleInfoList[i].i64DefenserUID);

			if (m_tPositionInfoList.Count <= idx)
				continue;

			if (m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port == null)
			{
				NDebug.LogError("Port is NULL : {0}", idx);
				continue;
			}

			// The first download adds a UITexture to the sprite's GameObject, and later downloads
			// reuse it. The sprite itself is disabled so the downloaded texture is what remains
			// drawn.
			UITexture tex = m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port.GetComponent<UITexture>();

			if (tex == null)
				tex = m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port.gameObject.AddComponent<UITexture>();

			tex.mainTexture = texture;
			m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port.enabled = false;
		}

		// Repeats the same placement for finished results, so an attacker's portrait appears in
		// every slot they attacked or are attacking.
		List<SIEGEGUILDBATTLE_RESULT_INFO> resultInfoList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();

		for (int i = 0; i < resultInfoList.Count; ++i)
		{
			if (resultInfoList[i].i64AttackerUID != userID)
				continue;

			int idx = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(resultInfoList[i].i64DefenserUID);

			if (m_tPositionInfoList.Count <= idx)
				continue;

			if (m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port == null)
			{
				NDebug.LogError("Port is NULL : {0}", idx);
				continue;
			}

			UITexture tex = m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port.GetComponent<UITexture>();

			if (tex == null)
				tex = m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port.gameObject.AddComponent<UITexture>();

			tex.mainTexture = texture;
			m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY].Sprite_Port.enabled = false;
		}
	}

	/// <summary>
	/// Same flow as DownloadMemberListPortrait, but keyed by a guild ID taken from the URL and
	/// cached as a guild portrait.
	/// </summary>
	private IEnumerator DownloadGuildListPortrait(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = (error == true ? null : www.texture);
		
		this.UpdateGuildListPortrait(guildID, texture, error);
		
		if (error == false)
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		
		yield break;
	}

	private void UpdateGuildListPortrait(long guildID, Texture texture, bool error)
	{
		if (error == true)
			return;

		UITexture tex = null;

		// Any guild ID that is not ours is drawn on the rival side.
		if (guildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
		{
			tex = m_tConditionInfo[(int)eConditionType.CT_MY].m_Sprite_Port.GetComponent<UITexture>();

			if (tex == null)
				tex = m_tConditionInfo[(int)eConditionType.CT_MY].m_Sprite_Port.gameObject.AddComponent<UITexture>();

			tex.mainTexture = texture;
			m_tConditionInfo[(int)eConditionType.CT_MY].m_Sprite_Port.enabled = false;
		}
        else
        {
			tex = m_tConditionInfo[(int)eConditionType.CT_ENEMY].m_Sprite_Port.GetComponent<UITexture>();

			if (tex == null)
				tex = m_tConditionInfo[(int)eConditionType.CT_ENEMY].m_Sprite_Port.gameObject.AddComponent<UITexture>();

			tex.mainTexture = texture;
			m_tConditionInfo[(int)eConditionType.CT_ENEMY].m_Sprite_Port.enabled = false;
        }
	}

    public override void Update()
    {
        // While hidden, nothing refreshes and base.Update is not called either.
        if (!Visible)
            return;

        float timeCheck = Time.realtimeSinceStartup - m_fStartTick;

        // Throttle: for example, if the form opened at t = 100, calls at t = 103 return here,
        // while a call at t = 105.2 refreshes and moves the start to 105.2.
        if (timeCheck < UPDATE_TICK)
            return;

        m_fStartTick = Time.realtimeSinceStartup;

        base.Update();

        UIUpdate();
    }

    public void UIUpdate()
    {
        // tMy and tEnemy are struct copies, but their fields are references to the same widgets,
        // so changes made through them reach the screen.
        tConditionInfo tMy = m_tConditionInfo[(int)eConditionType.CT_MY];
        tMy.m_Label_GuildName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
        tMy.m_Label_GuildScore.text = NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore().ToString();

        tConditionInfo tEnemy = m_tConditionInfo[(int)eConditionType.CT_ENEMY];
        tEnemy.m_Label_GuildName.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetGuildName();
        tEnemy.m_Label_GuildScore.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetSiegeBattleScore().ToString();

        m_Label_RemainTime.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetRemainTime();

        // The reward button is visible in the SGS_REWARD_END state or while rewards are being
        // given. The same condition gates the result markers below.
        m_Btn_Reward.gameObject.SetActive(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END || MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng);

        if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END
            || MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng)
        {
            // Scores decide the markers. For example, 1200 against 900 shows our victory and their
            // defeat, and equal scores show a draw on both sides.
            if (NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore() > MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetSiegeBattleScore())
            {
                tMy.m_Trans_Victory.gameObject.SetActive(true);
                tEnemy.m_Trans_Defeat.gameObject.SetActive(true);
            }
            else if (NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore() < MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetSiegeBattleScore())
            {
                tEnemy.m_Trans_Victory.gameObject.SetActive(true);
                tMy.m_Trans_Defeat.gameObject.SetActive(true);
            }
            else
            {
                tMy.m_Trans_Draw.gameObject.SetActive(true);
                tEnemy.m_Trans_Draw.gameObject.SetActive(true);
            }
        }
        //-------------------------

        List<long> i64DefenserUIDList = new List<long>();
        // Result pass first. Slots with a finished result get the destroy percentage and replay
        // button.
        List<SIEGEGUILDBATTLE_RESULT_INFO> tResultInfoList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();
        
        for (int i = 0; i < tResultInfoList.Count; ++i)
        {
            if (tResultInfoList[i].i64AttackerGuildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID())
                continue;

            SetResultInfo(tResultInfoList[i]);
            // Records the attacker UID of each of our results, so the battle pass can skip
            // offensers who already have a result.
            i64DefenserUIDList.Add(tResultInfoList[i].i64AttackerUID);
        }

        List<SIEGEGUILDBATTL_BATTLE_INFO> tBattleList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetBattleList();

        for (int i = 0; i < tBattleList.Count; ++i)
        {
            // Skipping these keeps a slot's finished result from being overwritten by an
            // in-progress battle entry for the same attacker.
            if (i64DefenserUIDList.Contains(tBattleList[i].i64OffenserUID))
                continue;

            NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(tBattleList[i].i64OffenserUID);

            SetBattleInfo(tBattleList[i]);
        }
        
        // 보상 정보설정
        m_Label_TotalReward.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTotalReward().ToString("n0");
        // The "n0" format gives thousands separators and no decimals, following the current
        // culture.
        m_Label_AttackRewardNum.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetAttackReward().ToString("n0");
        m_Label_DefenseRewardNum.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetDefenseReward().ToString("n0");
    }


    /// <summary>
    /// 전력 정보 설정
    /// </summary>
    public void SetBattleInfo(SIEGEGUILDBATTL_BATTLE_INFO info)
    {
        // The defender UID picks the slot. An index at or past the number of bound slots is
        // ignored.
        int idx = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID);

        if(m_tPositionInfoList.Count <= idx)
            return;

        // tPortInfo is copied, but Label_Name and Trans_Port are references, so setting them still
        // updates the shared widgets.
        tPortInfo tMyPort = m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY];

        tMyPort.Label_Name.text = TKString.NEWString(info.szOffenserNickName);

        tMyPort.Trans_Port.gameObject.SetActive(true);

        // UIUpdate calls this on every refresh, so the portrait request is issued again each time
        // it runs outside the editor.
        if (TsPlatform.IsEditor == false)
		{
			NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.i64OffenserUID
			                                                       , new RPU.WWWDownloadCallback(this.DownloadMemberListPortrait)
			                                                       , new PortraitManager.PortraitCallback(this.UpdateMemberListPortrait));
		}
    }

    /// <summary>
    /// 전력 결과 설정
    /// </summary>
    public void SetResultInfo(SIEGEGUILDBATTLE_RESULT_INFO info)
    {
        // Same slot lookup as SetBattleInfo, keyed by the defender UID.
        int idx = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID);

        if (m_tPositionInfoList.Count <= idx)
            return;

        tPortInfo tMyPort = m_tPositionInfoList[idx].tPort[(int)eConditionType.CT_MY];

        tMyPort.Trans_Port.gameObject.SetActive(true);
        m_tPositionInfoList[idx].Trans_DestroyPercent.gameObject.SetActive(true);

        // A result takes the attacker's name from the manager rather than from the packet's
        // nickname field.
        tMyPort.Label_Name.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetAttackerNickName(info.i64AttackerUID);

        // The manager's destroy percentage for the defender is shown with a trailing percent sign.
        tMyPort.Label_DestroyPercent.text = string.Format("{0}%", MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetDestroyPercent(info.i64DefenserUID).ToString());

        m_tPositionInfoList[idx].Trans_PlayAgain.gameObject.SetActive(true);
    }
	/// <summary>
	/// Sends an empty reward request packet. Nothing on this form changes until a later refresh
	/// reads the new manager state.
	/// </summary>
	private void OnClickReward()
	{
		GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ tPacket = new GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ, tPacket);
	}


    private void OnClickHelp()
    {
        // Opens the info dialog under the "UI Root (2D)" root object.
        UIFormManager.Instance.OpenUIForm<Castle_GuildWarinfoDlg>(Castle_GuildWarinfoDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    private void OnClickMoreReward()
    {
        // Toggles the reward breakdown based on whether it is currently active in the hierarchy.
        bool bActive = m_Trans_RewardMoreInfo.gameObject.activeInHierarchy;

        m_Trans_RewardMoreInfo.gameObject.SetActive(!bActive);
    }

    private void OnClickPlayAgain()
    {
        // The slot index stored on the button in BindControlDragPanel. The manager resolves the
        // plunder ID and the names from it.
        int idx = (int)((UIButtonEx)UIButton.current).data;

        long plunderID = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPlunderID(idx);

        PLUNDER_RESULT_INFO2 tPlunderInfo = new PLUNDER_RESULT_INFO2();
        tPlunderInfo.szID_Attack = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetAttakerName(idx);
		tPlunderInfo.szID_Defense = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetDefenserName(idx);
		tPlunderInfo.szGuildName_attack = TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetGuildName());
        tPlunderInfo.szGuildName_defense = TKString.StringChar(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetGuildName());

        string date = "yyyyMMdd";
        // Today's local date as an eight-digit year-month-day string, passed with the plunder ID
        // to build the replay URL.
        string tDate = DateTime.Now.ToString(date);

        SimReplayStage jo = new SimReplayStage(GlobalFunc.GetReplayURL(true, tDate, plunderID));
        jo.set_plunder_result_info(tPlunderInfo);
        // Reserves a stage change into the replay built from the URL and the plunder result names.
        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(jo);
    }


	private void OnClickEnemyPort()
	{
        int idx = (int)((UIButtonEx)UIButton.current).data;

        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> playerList = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetMatchingUserList();

		// Slots filled from the result list have no matching entry, so indexes past the matching
		// list do nothing.
		if (idx >= playerList.Count)
			return;

		// Checks run in order: a battle in progress, an existing result, a finished battle, then a
		// state at or past SGS_RESULT or rewards being given. The first one that matches shows its
		// message and stops the search.
		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckBattleIng(playerList[idx].i64UID))
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 320), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_TYPE, 0);
			return;
		}

		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckResultInt(playerList[idx].i64UID))
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 272), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_TYPE, 0);
			return;
		}

		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckFinishBattle(playerList[idx].i64UID))
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 321), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_TYPE, 0);
			return;
		}
		
		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() >= SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_RESULT || MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 1820), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_TYPE, 0);
			return;
		}

		// Sends a target search request tagged with this form's search type and carrying our UID
		// and the target UID. After sending, it flags the territory as being in a simulator
		// battle.
		GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ tPacket = new GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ();
		tPacket.Type = (int)eSEARCH_UIFORM.SU_RIBAL_SELECT_DLG;
        tPacket.UID = NrTSingleton<CUser>.Instance.UID;
        tPacket.TargetUID = playerList[idx].i64UID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ, tPacket);
		
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
	}
}
