/*
 * Static handlers for guild acknowledgement and notification packets; each one applies a single
 * packet to client state and to whichever dialogs are open. Most handlers first read their fixed
 * packet with GetPacket. Some then read a counted run of trailing records (members, applicants,
 * board messages, plunder results) from the same NkDeserializePacket, so those reads must follow
 * the order the packet lays them out. Shared state sits in singletons: NewGuildManager for guild
 * data, ChatManager for guild chat, NewGuildNewsManager for member news and
 * SiegeGuildBattleManager for siege applications. Dialogs are found through UIFormManager and
 * updated only when found, and the guild menu notice is recomputed from
 * NewGuildManager.showMenuNotice after changes that can affect it.
 */
using GAME;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using ValtaNix;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		

		/// <summary>
		/// Handles a member discharge. A nonzero result is dropped with no message. If the
		/// discharged ID is the local user, the client tells the user and drops its guild state;
		/// otherwise it removes that member and refreshes or closes the related dialogs.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_DISCHARGE_ACK(NkDeserializePacket kDeserializePacket)
		{
		   
			GS_NEWGUILD_MEMBER_DISCHARGE_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_MEMBER_DISCHARGE_ACK>();

            if (aPacket.i32Result != 0)
            {
                return;
            }
            else if (aPacket.i64DischargePersonID == NrTSingleton<CUser>.Instance.UID)
            {
                // The guild name is read here, before Clear and Leave run below, so the message
                // uses the guild data as it stood before the local user left.
                string strText = NTextManager.Instance.GetText("Notify", "183");
                string strOutput = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutput, strText, "param", NrTSingleton<NewGuildManager>.Instance.GetGuildName());
                GlobalFunc.SetSystemMessage(strOutput, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);

                // The local user is no longer in the guild, so guild data is cleared, Leave is
                // called and the shared chat list is emptied too.
                NrTSingleton<NewGuildManager>.Instance.Clear();
                NrTSingleton<NewGuildManager>.Instance.Leave();
                ChatManager.Instance.ClearChatList();
            }
            else
            {
                // The member is removed from NewGuildManager before the guild dialog is notified,
                // so the dialog reads the updated member list.
                NrTSingleton<NewGuildManager>.Instance.RemoveGuildMember(aPacket.i64DischargePersonID);

                GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(string.Empty);
                if (dlg != null)
                    dlg.OnReceived_MemberDischarged();

                // The member news and member setting dialogs are closed rather than refreshed.
                GuildMemberNewsDlg dlgMemberNews = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>(string.Empty);
                if (dlgMemberNews != null)
                    dlgMemberNews.Close();

                GuildMemberSettingDlg dlgMemberSetting = UIFormManager.Instance.FindUIForm<GuildMemberSettingDlg>(string.Empty);
                if (dlgMemberSetting != null)
                    dlgMemberSetting.Close();

                // Only a guild master sees the notice naming the discharged character;
                // TKString.NEWString builds the name from the packet's strCharName field.
                if (NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<CUser>.Instance.UID))
                {
                    string strText = NTextManager.Instance.GetText("Notify", "186");
                    string strOutput = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutput, strText, "param", TKString.NEWString(aPacket.strCharName));
                    GlobalFunc.SetSystemMessage(strOutput, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
                }
            }
		}

		/// <summary>
		/// Applies a rank change on success: the target member's new rank and, when present, a
		/// second member's swapped rank. On failure it shows an error text chosen from the result
		/// code.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK>();


            if (aPacket.i32Result == (int)GameDef.ERESULT_CODE.eRESULT_SUCC)
            {
                // A person ID of zero or below means no member's rank changed; the swap block
                // below uses the same guard.
                if (0 < aPacket.i64PersonID_ChangeRank)
                {
                    // The rank is stored before the notice is built, and the notice text comes
                    // from GetRankText for the new rank.
                    NrTSingleton<NewGuildManager>.Instance.ChangeMemberRank(aPacket.i64PersonID_ChangeRank, (NewGuildDefine.eNEWGUILD_MEMBER_RANK)aPacket.i8NewRank);

                    //자기 자신의 등급이 바뀐 경우.
                    if (NrTSingleton<CUser>.Instance.UID == aPacket.i64PersonID_ChangeRank)
                    {
                        string strText = NTextManager.Instance.GetText("Notify", "185");
                        string strOutput = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutput, strText, "param", NrTSingleton<NewGuildManager>.Instance.GetRankText(
                            (NewGuildDefine.eNEWGUILD_MEMBER_RANK)aPacket.i8NewRank));
                        GlobalFunc.SetSystemMessage(strOutput, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
                    }
                    else
                    {
                        //상대가 승급 되었다는 표시 
                        string strName = string.Empty;
                        // If the member is not found, strName stays empty and the notice is still
                        // shown with an empty name.
                        NewGuildMember newGuildMemberInfo = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(aPacket.i64PersonID_ChangeRank);
                        if (newGuildMemberInfo != null)
                            strName = newGuildMemberInfo.GetCharName();
                        string strText = NTextManager.Instance.GetText("Notify", "184");
                        string strOutput = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutput, strText, "param1", strName
                            , "param2", NrTSingleton<NewGuildManager>.Instance.GetRankText((NewGuildDefine.eNEWGUILD_MEMBER_RANK)aPacket.i8NewRank));
                        GlobalFunc.SetSystemMessage(strOutput, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
                    }
                }
                // The swap partner gets ui8MemberRank_Swap with no notice. For example, if the
                // packet carries i64PersonID_ChangeRank=5 and i64PersonID_Swap=9, both ranks are
                // updated before the dialogs refresh.
                if (0 < aPacket.i64PersonID_Swap)
                {
                    NrTSingleton<NewGuildManager>.Instance.ChangeMemberRank(aPacket.i64PersonID_Swap, (NewGuildDefine.eNEWGUILD_MEMBER_RANK)aPacket.ui8MemberRank_Swap);
                }

                // The dialogs are refreshed once, after both possible rank changes have been
                // applied.
                GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(string.Empty);
                if (dlg != null)
                    dlg.OnGuildMemberChanged();

                GuildMemberNewsDlg dlgMemberNews = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>(string.Empty);
                if (dlgMemberNews != null)
                    dlgMemberNews.OnGuildMemberChanged();

            }
            else
            {
                string strTextKey = string.Empty;
                int iNumber = 0;
                // Only -6 maps to a text ("interface", 2700); any other failure code leaves the
                // key empty and the number 0.
                switch (aPacket.i32Result)
                {
                    case -6:
                        {
                            strTextKey = "interface"; iNumber= 2700;
                            break;
                        }
                    default:
                        break;
                }
                // The message is shown for every failure code, including codes with no mapping,
                // using whatever GetText returns for an empty key and 0.
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText(strTextKey, iNumber), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
            }

		}

		/// <summary>
		/// Passes the packet and the deserializer to the dialog named "Guild_New4", which reads the
		/// list records itself; if that dialog is not open, nothing reads them.
		/// </summary>
		public static void GS_NEWGUILD_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_LIST_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_LIST_ACK>();

            GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>("Guild_New4");
            if (dlg != null)
                dlg.OnReceived_GuildList(aPacket, kDeserializePacket);
		}

		/// <summary>
		/// Rebuilds the local guild snapshot: the siege apply list and the guild data are cleared
		/// first, so nothing from an earlier snapshot survives.
		/// </summary>
		public static void GS_NEWGUILD_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_INFO_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_INFO_ACK>();

            MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearApplyUserList();
			NrTSingleton<NewGuildManager>.Instance.Clear();
            NrTSingleton<NewGuildManager>.Instance.AddGuildInfo(aPacket);

			// Exactly i16NumGuildMembers member records are read, then i16NumGuildApplicants
			// applicant records; reading them in another order would misread the stream.
			int i;
			for (i = 0; i < aPacket.i16NumGuildMembers; i++)
			{
				NEWGUILDMEMBER_INFO aMemberInfo = kDeserializePacket.GetPacket< NEWGUILDMEMBER_INFO>();
				NrTSingleton<NewGuildManager>.Instance.AddMemberInfo(aMemberInfo);
			}

			for (i = 0; i < aPacket.i16NumGuildApplicants; i++)
			{
				NEWGUILDMEMBER_APPLICANT_INFO aApplicant = kDeserializePacket.GetPacket< NEWGUILDMEMBER_APPLICANT_INFO>();
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(aApplicant);
			}

            // The guild menu notice is recomputed after the members and applicants are loaded,
            // because showMenuNotice reads the rebuilt data.
            NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, NrTSingleton<NewGuildManager>.Instance.showMenuNotice());

            // The flag is set before the request, so later INFO acks do not ask for the guild chat
            // list again.
            if( !ChatManager.Instance.IsGetGuildChatList )
            {
                ChatManager.Instance.IsGetGuildChatList = true;

                ChatManager.Instance.GetGuildChatList();
            }
            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Cohort(1, "가입 완료 로그.");
		}

		/// <summary>
		/// Forwards the detail info to the "Guild_New4" dialog only; if the dialog is closed, the
		/// packet has no effect.
		/// </summary>
		public static void GS_NEWGUILD_DETAILINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			
			GS_NEWGUILD_DETAILINFO_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_DETAILINFO_ACK>();

            GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>("Guild_New4");
            if (dlg != null)
                dlg.OnReceived_GuildDetailInfo(aPacket);
		}

		/// <summary>
		/// Only logs the packet through NDebug.LogError; no client state changes.
		/// </summary>
		public static void GS_NEWGUILD_OTHERGUILDINFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_OTHERGUILDINFO_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_OTHERGUILDINFO_ACK>();

            NDebug.LogError("GS_NEWGUILD_OTHERGUILDINFO_ACK " + aPacket.ToString());
		}

		/// <summary>
		/// Only logs the packet through NDebug.LogError.
		/// </summary>
		public static void GS_NEWGUILD_INVITE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_INVITE_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_INVITE_ACK>();

            NDebug.LogError("GS_NEWGUILD_INVITE_ACK " + aPacket.ToString());
		}

        /// <summary>
        /// Only logs the packet; the applicant count is not stored anywhere.
        /// </summary>
        public static void GS_NEWGUILD_APPLICANT_COUNT_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_APPLICANT_COUNT_GET_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_APPLICANT_COUNT_GET_ACK>();

            NDebug.LogError("GS_NEWGUILD_APPLICANT_COUNT_GET_ACK " + aPacket.ToString());
        }

        /// <summary>
        /// Only logs the packet through NDebug.LogError.
        /// </summary>
        public static void GS_NEWGUILD_NAME_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_NAME_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_NAME_ACK>();

            NDebug.LogError("GS_NEWGUILD_NAME_ACK " + aPacket.ToString());
        }

        /// <summary>
        /// Only logs the packet through NDebug.LogError.
        /// </summary>
        public static void GS_NEWGUILD_DEL_NAME_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_DEL_NAME_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_DEL_NAME_ACK>();

            NDebug.LogError("GS_NEWGUILD_DEL_NAME_ACK " + aPacket.ToString());
        }

		/// <summary>
		/// Passes the applicant info to the "Guild_New4" dialog when it is open.
		/// </summary>
		public static void GS_NEWGUILD_APPLICANT_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_APPLICANT_INFO_ACK aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_APPLICANT_INFO_ACK>();

            GuildDlg pDlg = UIFormManager.Instance.FindUIForm<GuildDlg>("Guild_New4");
            if (pDlg != null)
                pDlg.OnReceived_ApplicantInfo(aPacket);
		}

		/// <summary>
		/// Only logs the guild ID carried by the notification.
		/// </summary>
		public static void GS_NEWGUILD_NAME_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_NAME_NFY aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_NAME_NFY>();

            NDebug.LogError("GS_NEWGUILD_NAME_NFY " + aPacket.i64GuildID.ToString());
		}

		/// <summary>
		/// Only logs the guild ID carried by the notification.
		/// </summary>
		public static void GS_NEWGUILD_MARK_RESET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_MARK_RESET_NFY aPacket = kDeserializePacket.GetPacket< GS_NEWGUILD_MARK_RESET_NFY>();

			NDebug.LogError("GS_NEWGUILD_MARK_RESET_NFY " + aPacket.i64GuildID.ToString());
		}

        /// <summary>
        /// Loads guild board history into ChatManager. It reads i32Cnt board records, filters them,
        /// sorts them by time, adds them to the chat list, then reads the plunder results that
        /// follow in the same packet.
        /// </summary>
        public static void GS_NEWGUILD_BOARD_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_BOARD_GET_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_BOARD_GET_ACK>();

            // One slot is made per record. A slot stays unset when its record is skipped or
            // filtered out.
            ChatManager.tChatInfo[] infoList = new ChatManager.tChatInfo[aPacket.i32Cnt];

			for (int i = 0; i < aPacket.i32Cnt; ++i)
            {
                NEWGUILD_BOARD_INFO boardInfo = kDeserializePacket.GetPacket<NEWGUILD_BOARD_INFO>();

                ChatManager.tChatInfo newInfo;
                {
                    newInfo = new ChatManager.tChatInfo();

                    newInfo.UserID = boardInfo.i64SenderID;
                    newInfo.UserName = boardInfo.SenderName;
                    newInfo.szMsg = boardInfo.szMsg;
                    newInfo.iTime = boardInfo.i64Time;
                    newInfo.iType = boardInfo.iType;

                    // A record that fails Parse_TextKey is skipped and its slot stays unset.
                    if (ChatManager.Instance.Parse_TextKey(ref newInfo) == false)
                        continue;

                    // A message is kept only if its time is not earlier than the local user's join
                    // date, so messages from before joining are left out.
                    if (NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID).GetJoinDate() <= newInfo.iTime)
                        infoList[i] = newInfo;

                    // The unread counter grows for any message newer than the guild chat check
                    // time, whether or not the join-date filter kept it.
                    if( ChatManager.Instance.GetGuildChatCheckTime() < newInfo.iTime )
                        ChatManager.Instance.IncreaseChatCheckCnt();
                }

            }

            // Bubble sort by ascending iTime over all i32Cnt slots. For example, times [30,10,20]
            // become [10,30,20] and then [10,20,30] when i=1, and stay put when i=0. A count of 0
            // or 1 starts i below zero, so no pass runs.
            for (int i = aPacket.i32Cnt - 2; 0 <= i; i--)
            {
                for (int j = 0; j <= i; j++)
                {
                    if (infoList[j].iTime > infoList[j + 1].iTime)
                    {
                        ChatManager.tChatInfo newInfo = infoList[j];
                        infoList[j] = infoList[j + 1];
                        infoList[j + 1] = newInfo;
                    }
                }
            }
        	// A slot with a null UserName is treated as unused and skipped, so only kept messages
        	// reach AddChatList, oldest first.
        	for (int i = 0; i < infoList.Length; i++ )
            {
                if (infoList[i].UserName == null)
                    continue;
                ChatManager.Instance.AddChatList(infoList[i]);
            }

			// The plunder results come after all board records in the packet, so they can only be
			// read once the board loop has consumed every record.
			for( int i = 0; i < aPacket.i32PlunderResultCnt; ++ i )
			{
                PLUNDER_RESULT_INFO2 plunder = kDeserializePacket.GetPacket<PLUNDER_RESULT_INFO2>();
				ChatManager.Instance.AddPlunderResultList( plunder );
			}

            // The flag is cleared before rendering, once the whole history has been loaded.
            ChatManager.Instance.IsStartGuildChatInfo = false;

            ChatManager.Instance.RenderCurrentChatList(true);
        }

        /// <summary>
        /// Only logs the new guild level; no state is updated.
        /// </summary>
        public static void GS_NEWGUILD_CHANGE_LEVEL_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_CHANGE_LEVEL_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_CHANGE_LEVEL_ACK>();
			NDebug.LogError( "GS_NEWGUILD_CHANGE_LEVEL_ACK " + aPacket.i16Level.ToString() );
        }

        /// <summary>
        /// Forwards the packet and the deserializer to the guild dialog, which reads the member
        /// detail records; if the dialog is closed, nothing reads them.
        /// </summary>
        public static void GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK>();

            GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(string.Empty);
            if (dlg != null)
                dlg.OnReceived_MemberDetailInfo(aPacket, kDeserializePacket);
        }

        /// <summary>
        /// On success, stores the push send time and count, shows notice 181 and clears the push
        /// dialog's input. On failure it returns with no message.
        /// </summary>
        public static void GS_NEWGUILD_SEND_PUSH_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_SEND_PUSH_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_SEND_PUSH_ACK>();

            if (aPacket.result != (int)(GameDef.ERESULT_CODE.eRESULT_SUCC))
                return;

            NrTSingleton<NewGuildManager>.Instance.SetSendPushTime(aPacket.sendPushTime, aPacket.sendPushCount);

            string strText = NTextManager.Instance.GetText("Notify", "181");
            GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);

            GuildSendPushDlg guildSendPushDlg = UIFormManager.Instance.FindUIForm<GuildSendPushDlg>("guild_sendpush");
            if (guildSendPushDlg != null)
            {
                guildSendPushDlg.ClearInputMessage();
            }
        }

        /// <summary>
        /// Hands the received news for targetID to the news dialog and to NewGuildNewsManager. The
        /// news count is taken before and after OnReceived_targetNews, so the guild dialog is told
        /// only when that count actually changed.
        /// </summary>
        public static void GS_NEWGUILD_MEMBER_NEWS_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_MEMBER_NEWS_GET_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_NEWS_GET_ACK>();

            // The news dialog gets the deserializer before NewGuildNewsManager does, and this call
            // order is kept as is.
            GuildMemberNewsDlg newsDlg = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>(string.Empty);
            if (newsDlg != null)
                newsDlg.onreceived_gs_newguild_member_news_get_ack(aPacket, kDeserializePacket);

            long prevCount = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(aPacket.targetID); 

            NrTSingleton<NewGuildNewsManager>.Instance.OnReceived_targetNews(aPacket.targetID, aPacket.unreadNewsNum, kDeserializePacket);

            if (NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(aPacket.targetID) != prevCount)
            {
                GuildDlg guildDlg = UIFormManager.Instance.FindUIForm<GuildDlg>(string.Empty);
                if (guildDlg != null)
                    guildDlg.OnUnreadNewsCountChanged();
            }
            // The news dialog refreshes its count after the manager has been updated.
            if (newsDlg != null)
                newsDlg.refreshNewsNum();

            NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, NrTSingleton<NewGuildManager>.Instance.showMenuNotice());
        }

        /// <summary>
        /// Applies the result of deleting member news. The loading spinner is hidden first,
        /// whatever the result.
        /// </summary>
        public static void GS_NEWGUILD_MEMBER_NEWS_DEL_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWGUILD_MEMBER_NEWS_DEL_ACK aPacket = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_NEWS_DEL_ACK>();

            GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false); 				// 로딩표시를 없앤다.

            if (aPacket.result == (int)(GameDef.ERESULT_CODE.eRESULT_SUCC))
            {
                // On success, gold (through SetRice) and cash are set to the values the packet
                // carries.
                NrTSingleton<CTerritory>.Instance.SetRice(aPacket.cur_gold);
                NrTSingleton<CTerritory>.Instance.SetCash(aPacket.cur_cash);

                // An ItemKind of zero or below means no reward item was given.
                if (aPacket.rewardItem.ItemKind > 0 )
                {
                    NrTSingleton<Inventory>.Instance.SetItem(aPacket.rewardItem.ItemKind, aPacket.rewardItem.ItemLevel, aPacket.rewardItem.ItemNum);
                }

                GuildDlg guildDlg = UIFormManager.Instance.FindUIForm<GuildDlg>(string.Empty);
                if (guildDlg != null)
                    guildDlg.OnReceived_Member_News_Del(aPacket);

                GuildMemberNewsDlg newsDlg = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>(string.Empty);
                if (newsDlg != null)
                    newsDlg.onrecevied_gs_newguild_member_news_del_ack(aPacket);
            }

            // The guild menu notice is recomputed for success and failure alike.
            NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, NrTSingleton<NewGuildManager>.Instance.showMenuNotice());
        }

        /// <summary>
        /// NewGuildNewsManager reads the whole packet from the deserializer itself.
        /// </summary>
        public static void GS_NEWGUILD_NEWS_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            NrTSingleton<NewGuildNewsManager>.Instance.OnReceived_NewsLists(kDeserializePacket);
        }

        //Recv Siege Guild War
        public static void GS_NEWGUILD_SB_APPLY_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Sets the guild-wide siege battle application flag; only a byte value of 1 counts as
            // applied, and any other value means not applied.
            GS_NEWGUILD_SB_APPLY_SET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_SB_APPLY_SET_ACK>();
            
            bool bSiegeBattleApply = false;
            if (packet.byIsSiegeBattleApply == 1)
                bSiegeBattleApply = true;
            // NewGuildManager and SiegeGuildBattleManager both get the flag before the castle
            // dialog refreshes its apply list and the notice is rechecked.
            NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleApply(bSiegeBattleApply);
            
            MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.OnRecv_GS_NEWGUILD_SB_APPLY_SET_ACK(bSiegeBattleApply);

            //Refresh UI
            Castle_GuildWarDlg kCastleWarDlg = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>(Castle_GuildWarDlg.FORM_NAME);
            if (kCastleWarDlg != null)
            {
                kCastleWarDlg.UpdateApplyList();
            }
            MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
        }

        public static void GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Adds one member to, or removes one member from, the siege battle apply list; only
            // byIsSiegeBattleApply == 1 counts as applying.
            GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK>();

            bool bSiegeBattleApply = false;
            if (packet.byIsSiegeBattleApply == 1)
                bSiegeBattleApply = true;
            NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleMemberApply(packet.i64UID, bSiegeBattleApply);

            // An applying member is added with the UID and nickname from the packet; otherwise
            // that UID is removed from the list.
            if (bSiegeBattleApply)
            {
                PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO kInfo = new PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO();
                kInfo.i64UID = packet.i64UID;
                kInfo.szNickName = packet.NickName;
                MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddApplyGuildMember(kInfo);
            }
            else
            {
                MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.DeleteApplyGuildMemeber(packet.i64UID);
            }

            // UI 처리
            Castle_GuildWarDlg kCastleWarDlg = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>(Castle_GuildWarDlg.FORM_NAME);
            if (kCastleWarDlg != null)
            {
                kCastleWarDlg.UpdateApplyList();
            }
            // The siege notice is rechecked only when the changed member is the local user.
            if(packet.i64UID == NrTSingleton<CUser>.Instance.UID)
            {
                MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
            }

        }

        
	}
}
