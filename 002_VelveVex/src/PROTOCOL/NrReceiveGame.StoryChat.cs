/*
 * Handlers for server-to-client game packets. Each one reads its fixed header with GetPacket, and
 * list packets then read Cnt (or a similar count) further records from the same deserializer, so
 * the order of these reads must match the packet layout. Results are written into shared
 * singletons such as CTerritory, CStoryChat, CUser, Inventory, ChatManager and CampUnitPlan, and
 * any open dialog that shows them is refreshed. The story board works as a loop: a successful post
 * triggers a page-1 list request, and the last comment ID saved in PlayerPrefs decides the alarm.
 * Hunt rewards are worked out as new totals minus the counts held before those totals overwrite
 * the inventory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;

namespace PROTOCOL
{
	partial class NrReceiveGame // 서버에서 클라이언트로
	{
        /// <summary>
        /// A zero Result means the quest build-position edit was accepted and a move to a new
        /// TerritoryStage is reserved. Any other Result is only logged and the stage stays as it
        /// is.
        /// </summary>
        public static void GS_QUEST_BUILD_POS_EDIT_OK_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_QUEST_BUILD_POS_EDIT_OK_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_QUEST_BUILD_POS_EDIT_OK_ACK>();

            if (kRecvPacket.Result != 0)
            {
                NDebug.Log(string.Format("GS_QUEST_BUILD_POS_EDIT_OK_ACK Result:{0}", kRecvPacket.Result));
            }
            else
            {
                Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
            }
        }

		/// <summary>
		/// Same rule as the quest variant for the PVP build-position edit: a nonzero Result is
		/// logged and returns early, and zero reserves a move to TerritoryStage.
		/// </summary>
		public static void GS_PVP_BUILD_POS_EDIT_OK_ACK (NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PVP_BUILD_POS_EDIT_OK_ACK kRecvPacket =kDeserializePacket.GetPacket<GAME.GS_PVP_BUILD_POS_EDIT_OK_ACK>();
			
			if ( kRecvPacket.Result != 0 ){
				NDebug.Log(string.Format("GS_PVP_BUILD_POS_EDIT_OK_ACK Result:{0}", kRecvPacket.Result));
				return ;
			}
			
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( new TerritoryStage() );
		}

		/// <summary>
		/// GM : 점수 변경
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_UPDATE_SCORE_GM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_UPDATE_SCORE_GM_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_UPDATE_SCORE_GM_SET_ACK>();
			
			// The GM-set score replaces the territory score as an absolute value, not as a delta.
			CTerritory.Instance.SetScore( kRecvPacket.Score );
			NDebug.Log("Change Score = " + kRecvPacket.Score);
		}

		/// <summary>
		/// K : 극한에 필요한 1회성 레벨 패킷.
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_PLACELEVEL_GM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PLACELEVEL_GM_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_PLACELEVEL_GM_SET_ACK>();
			
			// BIdx and Level are parallel arrays read for a fixed 250 slots, so slot i pairs
			// building index BIdx[i] with Level[i]. Slots naming the main place are skipped, and
			// indices with no matching building are ignored.
			for (int i = 0; i < 250; ++i)
			{
				if (kRecvPacket.BIdx[i] == (int)ConstDef.PLACE_INDEX.Main)
					continue;	// 본진은 

				CTerritoryBuilding building = CTerritory.Instance.GetBuilding(kRecvPacket.BIdx[i]);
				if (building != null)
				{
					// Each matched building takes the new level, swaps its model to match, is
					// marked BUILDED and has any pending work cleared, so it shows as finished at
					// that level.
					building.SetLevel(kRecvPacket.Level[i]);
					building.ChangeGameObject();
					building.SetStatus(CTerritoryBuilding.Status.BUILDED);
					building.WorkClear();
				}                
			}
			// The remaining-building count and the UI are refreshed only once, after all 250 slots
			// have been applied, so they reflect the final state.
			CTerritory.Instance.SetTotalRemainBuildingCount();
            CTerritory.Instance.UpdateUI();
			// If a building is currently selected, its selection UI is rebuilt because its level
			// may just have changed.
			if (TSelectBuildingManager.Instance.SelectObj != null)
			{
				CTerritory.Instance.ShowSelectBuildingUI(TSelectBuildingManager.Instance.SelectObj.IDX);
			}

            CampUnitPlan.Instance.UpdateCampUnitPlanFromTerritory();
            MainDlgButtonManager.Instance.UpdateNewArrivals();

            MainDlg dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
            if (null != dlg)
            {
                dlg.ShowGuideButton(true);
            }
        }

		/// <summary>
		///K: 쪽지 get : 최신의 ID
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY>();
			// The last comment ID seen is kept in PlayerPrefs as a string and defaults to "0" when
			// it is absent. For example, with 40 stored and 45 received, the alarm turns on and
			// IsUpdate is set. A later packet carrying 45 again is not greater, so the alarm turns
			// off.
			Int64 id = Int64.Parse(UnityEngine.PlayerPrefs.GetString( "LastCommentID", "0"));
			if( kRecvPacket.LastCommentID > id)
			{
				CStoryChat.Instance.IsUpdate = true;
				CTerritory.Instance.UpdateStoryChatAlram( true);
				NDebug.Log("CTerritory.Instance.UpdateStoryChatAlram(true)");
			}
			else
			{
				CTerritory.Instance.UpdateStoryChatAlram( false);
			}
			// The received ID is always stored, whichever branch ran, so each notification
			// compares only against the one before it.
			UnityEngine.PlayerPrefs.SetString( "LastCommentID", kRecvPacket.LastCommentID.ToString());
		}

		/// <summary>
		///K: 쪽지 set
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_STORYCHAT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_STORYCHAT_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_STORYCHAT_SET_ACK>();
			// A nonzero CommentID counts as a successful post. The write dialog is closed and the
			// list is fetched again from page 1 of the all tab, four entries per page, with no
			// chat-ID bounds and no next-page flag.
			if( kRecvPacket.CommentID != 0)
			{
				UIFormManager.Instance.CloseUIForm<BoardWriteDlg>();

				GS_STORYCHAT_GET_REQ storyChatGetReq = new GS_STORYCHAT_GET_REQ();
				storyChatGetReq.UID = CUser.Instance.UID;
				storyChatGetReq.Type = 0;	// 전체 : 0, 친구 : 1
				storyChatGetReq.Page = 1;	// 1부터
				storyChatGetReq.PageSize = 4;
				storyChatGetReq.FirstChatID = 0;
				storyChatGetReq.LastChatID = 0;
				storyChatGetReq.NextRequest = 0;	// 다음 페이지 보기 : 1 아니면 0		
				SendPacket.GetInstance().SendObject(GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, storyChatGetReq);
			}
		}

		/// <summary>
		///K: 쪽지 get
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_STORYCHAT_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_STORYCHAT_GET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_STORYCHAT_GET_ACK>();
			// The cached list is cleared when entries arrive, when an empty reply comes from a
			// different tab, or when an empty reply is for page 0. An empty reply for the same tab
			// on a nonzero page leaves the current entries in place, so paging past the end keeps
			// the last page visible.
			if(kRecvPacket.Cnt > 0 || (kRecvPacket.Cnt == 0 && CStoryChat.Instance.TabType != kRecvPacket.TabType) || (kRecvPacket.Cnt == 0 && kRecvPacket.Page == 0)) // 리스트가 있을때 혹은 빈값일때 초기화
			{
				CStoryChat.Instance.ClearAll();
			}

            // TabType is written only after the comparison above, because that check needs the
            // previous tab.
            CStoryChat.Instance.TabType = kRecvPacket.TabType; // 내가 어떤탭에서 왔는지

			for(byte i = 0 ; i < kRecvPacket.Cnt ; ++i)
			{
				// Each STORYCHAT_INFO record follows the header in the same stream. The loop has
				// to read exactly Cnt of them, and each is stored at its position i in the page.
				COMMON.STORYCHAT_INFO storyChatInfo = kDeserializePacket.GetPacket<COMMON.STORYCHAT_INFO>();

				CStoryChatInfo chatInfo = new CStoryChatInfo();

				chatInfo.ChatID = storyChatInfo.i64ChatID;
				chatInfo.NickName = TKString.NEWString(storyChatInfo.szNickName);
				chatInfo.ChatMsg = TKString.NEWString(storyChatInfo.szChatMsg);
				chatInfo.UserLevel = storyChatInfo.i16UserLevel;
				chatInfo.ChatTime = storyChatInfo.i64ChatTime;
				chatInfo.LikeCount = storyChatInfo.i16LikeCount;
				chatInfo.CommentCount = storyChatInfo.i16CommentCount;
				chatInfo.LatelyCommentID = storyChatInfo.i64LatelyCommentID;
				chatInfo.LatelyCommentTime = storyChatInfo.i64LatelyCommentTime;

				CStoryChat.Instance.SetStoryChatInfo(chatInfo, i);
			}

			// Page moves forward only when entries came back, so an empty next-page reply leaves
			// Page on the last page that had data.
			if( kRecvPacket.Cnt != 0)
			{
				CStoryChat.Instance.Page = kRecvPacket.Page;
			}
			// Once a list arrives the update flag and the alarm are cleared, whatever the count.
			CStoryChat.Instance.IsUpdate = false;
			
			BoardDlg dlg = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New");
			if(null != dlg)
			{
				dlg.UpdateStoryChat();	
			}
			CTerritory.Instance.UpdateStoryChatAlram(false);
		}		

		/// <summary>
		///K: 쪽지 상세 get
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_STORYCOMMENT_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_STORYCOMMENT_GET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_STORYCOMMENT_GET_ACK>();

			// Comments are cleared before being refilled, so the detail view always shows only
			// this reply. Each comment is stored under its own CommentID.
			CStoryChat.Instance.ClearStoryComment();
			// CanLike comes from the server with every detail fetch and is later set to 0 locally
			// once a like succeeds.
			CStoryChat.Instance.CanLike = kRecvPacket.CanLike;

			for(byte i = 0 ; i < kRecvPacket.Cnt ; ++i)
			{
				COMMON.STORYCOMMENT_INFO storyCommentInfo = kDeserializePacket.GetPacket<COMMON.STORYCOMMENT_INFO>();

				CStoryComment comment = new CStoryComment();

				comment.CommentID = storyCommentInfo.i64CommentID;
				comment.NickName = TKString.NEWString(storyCommentInfo.szNickName);
				comment.CommentMsg = TKString.NEWString(storyCommentInfo.szCommentMsg);
				comment.CommentTime = storyCommentInfo.i64CommentTime;
				comment.UserLevel = storyCommentInfo.i16UserLevel;
				
				CStoryChat.Instance.SetStoryCommentInfo(comment, storyCommentInfo.i64CommentID);
			}

			BoardFriendDlg dlg = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New");
			if(null != dlg)
			{
				dlg.UpdateStoryComment();	
			}
		}
		
		/// <summary>
		///K: 쪽지 좋아요 set
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_STORYCHAT_LIKE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_STORYCHAT_LIKE_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_STORYCHAT_LIKE_SET_ACK>();
			// A nonzero Result changes nothing.
			if( kRecvPacket.Result != 0)
			{
				return;
			}
			
			// After a successful like, the detail owner's count goes up by one locally and CanLike
			// drops to 0, so the current view cannot like again. The list entry for ChatID is
			// updated through SetLikeCount, then both board dialogs are refreshed if they are
			// open.
			CStoryChat.Instance.CanLike = 0;
			CStoryComment_OwnerInfo commentOwner = CStoryChat.Instance.GetStoryCommentOwnerInfo();
			if( null != commentOwner)
			{
				++commentOwner.LikeCount;
			}

			CStoryChat.Instance.SetLikeCount(kRecvPacket.ChatID);

			BoardFriendDlg friendDlg = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New");
			if( null != friendDlg)
			{
				friendDlg.UpdateStoryComment();	
			}

			BoardDlg dlg = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New");
			if(null != dlg)
			{
				dlg.UpdateStoryChat();	
			}
		}

		public static void GS_BATTLEFIELD_REWARD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BATTLEFIELD_REWARD_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_BATTLEFIELD_REWARD_NFY>();
			
			// The cash in the reward is applied as the new total.
			CTerritory.Instance.SetCash( kRecvPacket.cash );
			
			NrRankingGroupInfo grouptinfo = TableRankingGroupInfo.Instance.Get((int)kRecvPacket.groupkind);
			
			// If groupkind has no ranking-group row, the tier text and sprite name both become
			// empty strings and the news item is still added.
			string tiername = grouptinfo != null ? NTextManager.Instance.GetText("pvp", grouptinfo.tier_text_key) : string.Empty;
			string spritename = grouptinfo != null ? grouptinfo.SPRITENAME.ToLower() : string.Empty;
			
			NewsManager.Instance.Add(new News_RankingReset(tiername, spritename));
		}

		/// <summary>
		///K: 쪽지
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_STORYCOMMENT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_STORYCOMMENT_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_STORYCOMMENT_SET_ACK>();

			// Only negative IDs are rejected here, so zero is accepted. The new ID is recorded
			// both on CStoryChat and on the detail owner, if there is one.
			if(kRecvPacket.CommentID < 0 )
			{
				return;
			}
			CStoryChat.Instance.LatelyCommentID = kRecvPacket.CommentID;

			CStoryComment_OwnerInfo commentOwner = CStoryChat.Instance.GetStoryCommentOwnerInfo();
			if( null != commentOwner)
			{
				commentOwner.LatelyCommentID = kRecvPacket.CommentID;
			}			
		}

		/// <summary>
		///K: 초전 랭킹 검색 set
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_RANKING_SEARCH_USER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_RANKING_SEARCH_USER_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_RANKING_SEARCH_USER_ACK>();

			// The deserializer itself is passed on so RankingManager can read the num result
			// records that follow the header.
			NrTSingleton<RankingManager>.Instance.OnReceived_SearchUserRanking( TKString.NEWString(kRecvPacket.searchusername), kRecvPacket.num, kDeserializePacket);
		}


		
		/// <summary>
		/// 유닛 생산 히스토리 획득
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_BEACONUNIT_HISTORY_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BEACONUNIT_HISTORY_GET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_BEACONUNIT_HISTORY_GET_ACK>();

            // The history is rebuilt from scratch with each reply. The record dialog is refreshed
            // only when at least one entry arrived, so an empty reply clears the data without
            // redrawing.
            CTerritory.Instance.ClearBeaconUnitHistory();

			for(int i = 0 ; i < kRecvPacket.Cnt ; ++i)
			{
				COMMON.BEACON_UNIT_HISTORY_INFO beaconHistoryInfo = kDeserializePacket.GetPacket<COMMON.BEACON_UNIT_HISTORY_INFO>();
                CTerritory.Instance.AddBeaconUnitHistory(beaconHistoryInfo);
			}

			if ( kRecvPacket.Cnt > 0 )
			{
				BeaconRecordDlg dlg = UIFormManager.Instance.GetUIForm<BeaconRecordDlg>("Beacon_Record_New4");
				if(null != dlg)
				{
					dlg.UpdateBeaconRecord();	
				}
			}
		}

		public static void GS_PLUNDER_REWARD_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PLUNDER_REWARD_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_REWARD_SET_ACK>();
			
			// Rice and tree come as totals and replace the current values, after which the main
			// resource bar is redrawn.
			CTerritory.Instance.SetRice( kRecvPacket.TotalRice );
			CTerritory.Instance.SetTree( kRecvPacket.TotalTree );
            CTerritory.Instance.UpdateMainResourceUI();
		}
		
		// 플레이 시간.
		public static void GS_DAYPLAYTIME_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_DAYPLAYTIME_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_DAYPLAYTIME_NFY>();
			
			// Only the stored minute count changes here; nothing is redrawn.
			CUser.Instance.DayPlayTimeMinute = kRecvPacket.DayPlayTime_Minute;
		}

		/// <summary>
		/// 유료 캐쉬 결제 정보
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_CASH_BUY_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_CASH_BUY_GET_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_CASH_BUY_GET_NFY>();			
			// Purchase history totals replace the stored values. No UI is touched.
			CUser.Instance.HistoryBuyTotalCash = kRecvPacket.HistoryBuyTotalCash;
			CUser.Instance.HistoryBuyTotalMoney = kRecvPacket.HistoryBuyTotalMoney;
		}

		/// <summary>
		/// 유료 캐쉬 지급 결과
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_CASH_BUY_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_CASH_BUY_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_CASH_BUY_SET_ACK>();

            // Cash and purchase history are replaced, then each of the three cash-showing dialogs
            // is refreshed only if it is currently found.
            CTerritory.Instance.SetCash(kRecvPacket.CurCash);
            CUser.Instance.HistoryBuyTotalCash = kRecvPacket.HistoryTotalCash;
            CUser.Instance.HistoryBuyTotalMoney = kRecvPacket.HistoryTotalMoney;

            BuildSelectDlg dlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
            if (null != dlg)
            {
                dlg.UpdateGMCashMoneyInfo();
            }

            PVP_BuildSelectDlg pvp_dlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>();
            if (pvp_dlg)
                pvp_dlg.UpdateWindow();

            PVP_MainUIDlg form = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if( form)
                form.UpdateCash();
        }

		public static void GS_USERINFO_REFRESH_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_USERINFO_REFRESH_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_USERINFO_REFRESH_NFY>();
			
			// All four values are absolute replacements and are followed by a single resource UI
			// refresh.
			CTerritory.Instance.SetRice( kRecvPacket.Rice);
			CTerritory.Instance.SetTree( kRecvPacket.Tree);
			CTerritory.Instance.SetScore( kRecvPacket.Score);		// 방 점수
			CTerritory.Instance.SetGuardTime( kRecvPacket.ProtectTime);	// 방 보호 시간
            CTerritory.Instance.UpdateMainResourceUI();
        }

		public static void GS_PATCH_START_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PATCH_START_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_PATCH_START_NFY>();
			
			// 인증키 저장
			string userid = Convert.ToBase64String(Encoding.UTF8.GetBytes(LoginStageWorker.Instance.GetUserLoginID()));
			// The login ID is stored as the Base64 of its UTF-8 bytes under "newuserid", and the
			// auth key from the packet is saved both in PlayerPrefs and on LoginStageWorker.
			PlayerPrefs.SetString ( "newuserid", userid);

			PlayerPrefs.SetString ( "AuthKey", TKString.NEWString(kRecvPacket.Authkey));
			LoginStageWorker.Instance.SetAuthKey(TKString.NEWString(kRecvPacket.Authkey));

			bool patch_skip = false;

			// Patching is skipped when it is disabled or a server move is in progress. When it is
			// skipped, the login scene starts preloading and any other scene reports its asset
			// bundles as complete.
			if(MonoPatch.b_UsePatch == false || GlobalFunc.isMovingServer) // 패치를 쓰지 않거나 서버 이동 중이면
			{
				patch_skip = true;
				NDebug.Log("patch_skip = true");
			}
			
			if ( patch_skip)
			{
				if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOGIN)
				{
					LoginStageWorker.Instance.PreLoad_Start();
				}
				else
				{
					LoginStageWorker.Instance.send_assetbundle_completed();
				}
			}
			else
			{
				// Otherwise the patch starts with the session ID from the packet, and a
				// first-download funnel event is logged.
				MonoPatch.OnPatch(kRecvPacket.i16SSNID);

				NDebug.Log("GS_PATCH_START_NFY");
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("최초 다운로드 시작"); //189. 번들 다운로드 시작
			}
		}

		public static void GS_PVP_GRADEGROUP_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PVP_GRADEGROUP_SET_NFY kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_PVP_GRADEGROUP_SET_NFY>();

			// Grade and grade group are stored together as sent.
			CUser.Instance.Grade = kRecvPacket.grade;
			CUser.Instance.GradeGroup = kRecvPacket.gradegroup;
		}

        /// <summary>
        /// 캠프부대 배치 결과
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_CAMPUNITPLAN_GENERAL_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
			GAME.GS_CAMPUNITPLAN_GENERAL_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_CAMPUNITPLAN_GENERAL_SET_ACK>();
            // Any result other than SUCCESS leaves the camp plan unchanged.
            if (kRecvPacket.Result != (int)ConstDef.PACKET_RESULT.SUCCESS)
            {
                return;
            }

			// The plan always records both camp/unit pairs, even when an ID is zero.
			CampUnitPlan.Instance.SetCampGeneralInfo( kRecvPacket.campid1, kRecvPacket.unitkind1, kRecvPacket.campid2, kRecvPacket.unitkind2);

			// When user_saved is positive, the player saved the layout: a system message is shown,
			// the general-control dialog is updated and camp units are repositioned.
			if(kRecvPacket.user_saved > 0)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "303"), GameDef.eSYSTEM_MESSAGE_TYPE.STANDARD_MESSAGE);
					
				ControlGeneralNewDlg controlGeneralDlg = UIFormManager.Instance.GetUIForm<ControlGeneralNewDlg>("ControlGeneral_New");
				controlGeneralDlg.UpdateUI();
                CTerritory.Instance.RepositionCampUnit();
            }
			else
			{
				// Otherwise each positive camp ID is mapped to its unit kind, and the first unit
				// of that kind is moved from its current camp into the target building. A pair is
				// skipped when the group is missing, the group is empty or the unit has no camp.
				Dictionary<long, int> idDict = new Dictionary<long, int>();
				if (kRecvPacket.campid1 > 0)
					idDict.Add(kRecvPacket.campid1, kRecvPacket.unitkind1);
				if (kRecvPacket.campid2 > 0)
					idDict.Add(kRecvPacket.campid2, kRecvPacket.unitkind2);

				foreach (KeyValuePair<long, int> pair in idDict)
				{
					long placeKind = pair.Key;
					int unitkind = (int)pair.Value;
					CTerritoryUnitGroup kFromGroup = CTerritory.Instance.GetUnitGroup(unitkind);
					if (kFromGroup == null)
						continue;
                    List<CTerritoryUnit> fromUnitList = kFromGroup.GetUnitList();
                    if (fromUnitList.Count <= 0)
                        continue;
					CTerritoryUnit _unit = fromUnitList[0];
					CTerritoryBuilding kFromBuilding = _unit.GetCamp();
					if (kFromBuilding == null)
						continue;

                    // The unit is removed from its old camp's data and its camp link is reset
                    // before SetCampUnit attaches it to the new building, so it is never listed in
                    // two camps.
                    kFromBuilding.GetCampData().Remove(_unit);
                    _unit.ResetCamp();
					CTerritoryBuilding kBuilding = CTerritory.Instance.GetBuilding(placeKind);
					kBuilding.SetCampUnit(_unit, false, true);
				}
			} 
        }

		// GM - Item SET
		public static void GS_GM_ITEM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_GM_ITEM_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_GM_ITEM_SET_ACK>();
			
			// The inventory is fully replaced: it is cleared first and then refilled from itemnum
			// ITEM_INFO records.
			NrTSingleton<Inventory>.Instance.ItemClear();
			for (int i = 0; i < kRecvPacket.itemnum; ++i) {
				COMMON.ITEM_INFO item = kDeserializePacket.GetPacket<COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(item.ItemKind, item.ItemLevel, item.ItemNum);
			}
		}

		/// <summary>
		/// itemkind/itemlevel아이템을 1개 사용한 결과 (아이템 수량 변경됨)
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_ITEM_USE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_ITEM_USE_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_ITEM_USE_ACK>();
			
			// Failure returns early. On success nothing further happens here.
			if (kRecvPacket.Result != (int)ConstDef.PACKET_RESULT.SUCCESS)
			{
				return;
			}
		}

		public static void GS_CHAT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_CHAT_ACK kRecvPacket = kDeserializePacket.GetPacket<GAME.GS_CHAT_ACK>();

			ChatManager.tChatInfo chat;
			chat = new ChatManager.tChatInfo(); // 채팅에시지 구성
			chat.UserID = kRecvPacket.SenderUID;
			chat.UserName = kRecvPacket.SenderName;
			
			chat.szMsg = kRecvPacket.Msg;
			chat.iTime = kRecvPacket.iTime;
			chat.iType = kRecvPacket.ChatType;
			
			// If Parse_TextKey returns false, the message is dropped before it is added or
			// counted.
			if( !ChatManager.Instance.Parse_TextKey(ref chat))
				return;
			
			ChatManager.Instance.Parse_Notify(ref chat); // 채팅 메시지가 개인 것이라면 메시지를 새로 작성 & 길드 창 버튼에 메시지가 왔다고 표시
			ChatManager.Instance.AddChatList( chat);// 메시지를 리스트에 삽입
			
			// The unread counter rises only for messages from other users, and only while the chat
			// is not in full mode.
			if ( chat.UserID != CUser.Instance.UID)
				if ( ChatManager.Instance.ChatMode != ChatManager.eChatMode.CM_FULL)
				// 풀상태가 아니라면 채팅메시지가 왔다고 숫자 보여주기
				ChatManager.Instance.IncreaseChatCheckCnt();
			
			// Guild notices never trigger RenderCurrentChat. Other messages render when their type
			// matches the current view or when the view is set to all.
			if(chat.iType != (int)ChatManager.eChatType.CT_GUILD_NOTICE)
				if ( (chat.iType == (int)ChatManager.Instance.ChatViewType && 
				      ChatManager.Instance.ChatViewType != ChatManager.eChatType.CT_ALL) || 
				    ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_ALL) //채팅 Type이 같다면 Render 시켜준다. || 받은 메시지가 전체 채팅일 때 현재 채팅 타입이 전체 채팅이면 채팅 화면 바꾸기
				{
				bool HasSpecialChar = false;
				HasSpecialChar = CustomKeyboardManager._instance.IsActive();
				
				// The flag is true for the player's own message or while the custom keyboard is
				// active.
				ChatManager.Instance.RenderCurrentChat(CUser.Instance.UID == chat.UserID  || HasSpecialChar);
			}
			
				// RenderCustomChatInfo runs for every message that passed Parse_TextKey, guild
				// notices included.
				ChatManager.Instance.RenderCustomChatInfo(chat);

		}
		
		// 채굴단 정보
		public static void GS_HUNT_GROUP_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_HUNT_GROUP_INFO_NFY packet = kDeserializePacket.GetPacket<GAME.GS_HUNT_GROUP_INFO_NFY>();
			
			int normalMonsterCount = 0;
			int zeroCount = 0;
			// For each slot, a monster counts as normal when its unit info is missing or its type
			// is not SPUT, and an empty slot is one with num of 0 or less.
			for (int i = 0; i < (int)GameDef.eHUNT_MONSTER_COUNT_MAX; i++)
			{
				int kind = (int)packet.MONSTER_KIND[i];
				int level = packet.MONSTER_LEVEL[i];
				int num = packet.MONSTER_NUM[i];
				
				
				BaseTable.NrUnitInfo baseTableUnitInfo = NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(kind, level, BaseTable.NrUnitInfoType.BASIC_INFO);
				
				if (baseTableUnitInfo == null || baseTableUnitInfo.Type != (int)ConstDef.UNIT_TYPE.SPUT)  // 일반 unit 타입
				{
					normalMonsterCount++;
				}
				
				if (num <= 0)
					zeroCount++;
			}
			
			// A group whose slots are all normal, or all empty, is not shown. The client asks the
			// server to destroy it instead. For example, one SPUT slot with a positive num keeps
			// both counts below the maximum, so the group is added.
			if (normalMonsterCount >= (int)GameDef.eHUNT_MONSTER_COUNT_MAX || zeroCount >= (int)GameDef.eHUNT_MONSTER_COUNT_MAX) // 3칸 모두 일반몬스터이면.
			{
				GAME.GS_HUNT_DESTROY_GROUP_REQ req = new GAME.GS_HUNT_DESTROY_GROUP_REQ();
				
				req.GROUP_IDX = packet.GROUP_IDX;
				SendPacket.GetInstance().SendObject(GAME.ID.ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ, req);
				return;
			}
			
			
			// The slot arrays are copied index by index into a HUNT_GROUP_INFO stored under
			// GROUP_IDX.
			COMMON.HUNT_GROUP_INFO info = new COMMON.HUNT_GROUP_INFO();
			info.GroupKind = packet.GROUP_KIND;
			
			for (int i = 0;  i < (int)GameDef.eHUNT_MONSTER_COUNT_MAX; i++)
			{
				info.MonsterKind[i] = packet.MONSTER_KIND[i];
				info.MonsterLevel[i] = packet.MONSTER_LEVEL[i];
				info.MonsterNum[i] = packet.MONSTER_NUM[i];
			}
			
			CTerritory.Instance.AddHuntUnit(packet.GROUP_IDX, info);
		}
		
		// 채굴단 정보
		public static void GS_HUNT_DESTROY_GROUP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_HUNT_DESTROY_GROUP_NFY packet = kDeserializePacket.GetPacket<GAME.GS_HUNT_DESTROY_GROUP_NFY>();
			
			// The hunt unit with this group index is removed.
			CTerritory.Instance.RemoveHuntUnit(packet.GROUP_IDX);	// 채굴단 유닛 지우기... (사라짐)
		}
		
		// 치료약 획득 획득
		public static void GS_HUNT_ITEM_ADD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_HUNT_ITEM_ADD_ACK packet = kDeserializePacket.GetPacket<GAME.GS_HUNT_ITEM_ADD_ACK>();
			
			if (packet.result != (int)ConstDef.PACKET_RESULT.SUCCESS)
			{
				return;
			}

			// The amount gained is the new count minus the level-1 count currently held, and it is
			// taken before SetItemNum overwrites that count. For example, holding 3 with itemcount
			// 5 shows 2.
			int num = packet.itemcount - NrTSingleton<Inventory>.Instance.GetItemNum(packet.itemkind, 1);
			NrTSingleton<Inventory>.Instance.SetItemNum(packet.itemkind, 1, packet.itemcount);
			
			BaseTable.NrItemInfo itemInfo = global::NrTSingleton<global::BaseTable.TableItem>.Instance.Get(packet.itemkind);
			if(itemInfo != null)
			{
				string strText = NTextManager.Instance.GetText("System", "176");
				string strResult = string.Empty;
				// The message fills "param" with the item name and "param1" with the gained
				// amount. If the item has no table row, no message appears, though the count is
				// still set.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strResult, strText, "param", itemInfo.ITEM_NAME, "param1", num);
				GlobalFunc.SetSystemMessage(strResult, GameDef.eSYSTEM_MESSAGE_TYPE.EXCLAMATION_MESSAGE);
			}
		}
		
		// 채굴단 출격 요청
		public static void GS_HUNT_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_HUNT_START_ACK packet = kDeserializePacket.GetPacket<GAME.GS_HUNT_START_ACK>();
			
			// The group leaves the map as soon as the hunt starts. The recordcount HuntRecord
			// entries that follow are then read in order and handed to the hunter dialog.
			CTerritory.Instance.RemoveHuntUnit(packet.groupidx);
			
			List<Simulator.HuntRecord> recordlist = new List<Simulator.HuntRecord>();
			
			for(int i = 0;  i < packet.recordcount; ++i)
			{
				Simulator.HuntRecord record = kDeserializePacket.GetPacket<Simulator.HuntRecord>();
				recordlist.Add(record);
			}

			HunterDlg hunterDlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName);
			hunterDlg.hunt_start( recordlist);
			// isWin is kept on the hunter dialog, where the takeout handler later reads it to open
			// the result dialog.
			hunterDlg.isWin = packet.isWin;
		}

		public static void GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK packet = kDeserializePacket.GetPacket<GAME.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK>();

			HunterDlg hunterDlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName);
			HuntResultDlg huntResultDlg = UIFormManager.Instance.GetUIForm<HuntResultDlg>(HuntResultDlg.PrefabName);

			// Rewards are rebuilt from empty for each takeout.
			huntResultDlg.reward_list_clear();

			string strText = NTextManager.Instance.GetText("System", "431");
			
			// For every item slot with a table entry, the gain is the packet total minus the
			// level-1 count held, as in the item-add handler. The gain is worked out for the text
			// and for the result dialog before SetItem writes the new total. For example, holding
			// 4 with a total of 7 shows 3.
			for ( int i = 0; i < (int)GameDef.eITEM_COUNT_MAX; i++)
			{
				BaseTable.NrItemInfo itemInfo = global::NrTSingleton<global::BaseTable.TableItem>.Instance.Get(packet.itemkind[i]);
				
				if(itemInfo == null)
					continue;
				
				string strResult = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strResult, strText, "param1", itemInfo.ITEM_NAME, "param", packet.itemnum[i] - NrTSingleton<Inventory>.Instance.GetItemNum(packet.itemkind[i], 1));
				hunterDlg.set_record_reward(strResult);
				
				huntResultDlg.add_reward_item(packet.itemkind[i], packet.itemnum[i] - NrTSingleton<Inventory>.Instance.GetItemNum(packet.itemkind[i], 1));
				
				NrTSingleton<Inventory>.Instance.SetItem(packet.itemkind[i], 1, packet.itemnum[i]);
			}
			
			// Horses follow the same rule when horsenum is positive: the gain is horsenum minus
			// the current horse count, and the count is then replaced.
			if (packet.horsenum > 0)
			{
				string temp1 = NTextManager.Instance.GetText("interface", 1682);
				string strResult = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strResult, strText, "param1", temp1, "param", packet.horsenum - CTerritory.Instance.get_horse_num());
				hunterDlg.set_record_reward(strResult);
				
				huntResultDlg.add_reward_item((int)ConstDef.NGUI_ITEM_KIND.HORSENUM, packet.horsenum - CTerritory.Instance.get_horse_num());
				CTerritory.Instance.set_horse_num(packet.horsenum);
			}
			
			// The result dialog opens with the win flag set when the hunt started, then draws the
			// rewards collected above.
			huntResultDlg.Open(hunterDlg.isWin);
			huntResultDlg.update_reward();
		}
	}
}
