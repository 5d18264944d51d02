/*
 * Receives server packets for ranking events, player introductions, PvP recommendations, friends,
 * cash purchases, tutorial status, loot boxes and store packages, and applies them to the client's
 * singletons and open dialogs. Each handler first reads its fixed header from the shared
 * NkDeserializePacket. Where the header carries a count, it then reads that many follow-up records
 * from the same stream, so the header must be read before the records, in that order. Results are
 * written into managers such as RankingEventManager, FriendManager, CTerritory and
 * SelectBoxManager, and any dialog found open is then refreshed. Dialogs that are not open are
 * skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;

namespace PROTOCOL
{
    partial class NrReceiveGame
    {
		//---------------------------------------------------------------------------------------------------
		// 명예의 전당    
		public static void GS_RANKING_EVENT_PARTRANK_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			// The hall-of-fame list can arrive split over several packets. byStart marks the first
			// packet and byEnd marks the last.
			GS_RANKING_EVENT_PARTRANK_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_PARTRANK_GET_ACK>();

			// Only the first packet clears the stored list for this event time. For a list sent in
			// three packets, the first has byStart 1, the middle has neither flag and the last has
			// byEnd 1, so all three batches add up to one list.
			if( kReceivePacket.byStart == 1 )
			{
				MonoBehaviourSingleTon<RankingEventManager>.Instance.DeleteHalloffameList( kReceivePacket.i64EventTime );
			}

			// Reads i32Cnt records that follow the header in the same stream. A count of zero adds
			// nothing but still honours the start and end flags.
			for( int i = 0; i < kReceivePacket.i32Cnt; i++ )
			{
				RANKING_EVENT_INFO kInfo = kDeserializePacket.GetPacket<RANKING_EVENT_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddHalloffame( kInfo );
			}

			// The spinner is hidden and the dialog refreshed only once the last part has arrived,
			// so the dialog never shows a partial list.
			if( kReceivePacket.byEnd == 1 )
			{
				GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER, false );
				RankingEventDetailDlg kDlg = UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>( RankingEventDetailDlg.FORM_NAME );
				if( kDlg != null )
				{
					kDlg.RefreshHalloffameList( kReceivePacket.i64EventTime );
				}
			}
		}

		//---------------------------------------------------------------------------------------------------
		// 랭킹 이벤트 
		public static void GS_RANKING_EVENT_TOTALRANK_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_RANKING_EVENT_TOTALRANK_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_TOTALRANK_GET_ACK>();
			// The top ranking is cleared on every packet, so each packet is expected to carry the
			// whole list. A packet with a count of zero leaves it empty.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.ClearTopRanking();
			for( int i = 0; i < kReceivePacket.i32Cnt; i++ )
			{
				RANKING_EVENT_INFO kInfo = kDeserializePacket.GetPacket<RANKING_EVENT_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddTopRanking( kInfo );
			}
			// The list is refreshed only if the detail dialog exists. The loading spinner is
			// hidden either way.
			RankingEventDetailDlg kDlg = UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>( RankingEventDetailDlg.FORM_NAME );
			if( kDlg != null )
			{
				kDlg.RefreshToTalRankList();
			}

			GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER, false );
		}
		//---------------------------------------------------------------------------------------------------
		// 랭킹 이벤트 
		public static void GS_RANKING_EVENT_SCORE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Sets the daily score, start palace level, start PvP level and basic reward on the
			// ranking manager.
			GS_RANKING_EVENT_SCORE_GET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_SCORE_GET_NFY>();

			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetDailyScore( kReceivePacket.i32Score );
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPalaceLevel( kReceivePacket.i32StartPalaceLevel );
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPVPLevel( kReceivePacket.i32StartPVPLevel );
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetBasicReward( kReceivePacket.i32BasicReward );
		}
		//---------------------------------------------------------------------------------------------------
		// 랭킹 이벤트
		public static void GS_RANKING_EVENT_SCORE_SET_NFY( NkDeserializePacket kDeserializePacket )
		{
			// Unlike the GET notification, this one updates score and start levels but leaves the
			// basic reward untouched.
			GS_RANKING_EVENT_SCORE_SET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_SCORE_SET_NFY>();
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetDailyScore( kReceivePacket.i32Score );
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPalaceLevel( kReceivePacket.i32StartPalaceLevel );
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPVPLevel( kReceivePacket.i32StartPVPLevel );
		}
		//---------------------------------------------------------------------------------------------------
		// 랭킹 이벤트
		public static void GS_RANKING_EVENT_RANKNG_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_RANKING_EVENT_RANKNG_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_RANKNG_GET_ACK>();
			// Stores both daily and weekly rank, then hides the spinner shown while the request
			// was pending.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetDailyRanking( kReceivePacket.i32DailyRanking );    
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetWeekRanking( kReceivePacket.i32WeekRanking );

			GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER, false );
		}
		//---------------------------------------------------------------------------------------------------
		// 랭킹 이벤트
		public static void GS_RANKING_EVENT_PROGRESSION_SET_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_RANKING_EVENT_PROGRESSION_SET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_PROGRESSION_SET_NFY>();

			// The raw byte is cast straight to eEventProgression with no range check, so any value
			// the server sends is stored as is.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetProgression( (RankingEventManager.eEventProgression)kReceivePacket.byProgression );
		}
		//---------------------------------------------------------------------------------------------------
		// 랭킹 이벤트
		public static void GS_RANKING_EVENT_DATA_SET_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_RANKING_EVENT_DATA_SET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_RANKING_EVENT_DATA_SET_NFY>();

			// Each record is appended through AddData. Nothing is cleared first, so repeated
			// notifications add to the stored data.
			for( int i = 0; i < kReceivePacket.i32Cnt; i++ )
			{
				RANKING_EVENT_DATA_INFO kInfo = kDeserializePacket.GetPacket<RANKING_EVENT_DATA_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddData( kInfo );
			}
		}

		//---------------------------------------------------------------------------------------------------
		// 자기소개 설정
		public static void GS_INTRODUCTION_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INTRODUCTION_SET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_INTRODUCTION_SET_ACK>();

			// Only result 0 stores the text. Any other result leaves the user's introduction and
			// the settings dialog as they were.
			if( kReceivePacket.result == 0 )
			{
				// The packet field goes through TKString.NEWString before it is assigned to the
				// user's introduction.
				NrTSingleton<CUser>.Instance.Introduction = TKString.NEWString(kReceivePacket.szIntroduction);

				GameSetting_NewDlg kDlg = UIFormManager.Instance.FindUIForm<GameSetting_NewDlg>();
				if(kDlg != null)
					kDlg.UpdateIntroduction();
			}
		}

		//---------------------------------------------------------------------------------------------------
		// 유저 정보 요청에 대한 응답을 받는다.
		public static void GS_INTRODUCTION_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The introduction is not stored anywhere. It reaches only the guild member news
			// dialog, together with the target UID, and is dropped if that dialog is not open.
			GS_INTRODUCTION_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_INTRODUCTION_GET_ACK>();

			GuildMemberNewsDlg kDlg = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>();
			if(kDlg != null)
				kDlg.OnReceived_Introduction(kReceivePacket.targetUID, TKString.NEWString(kReceivePacket.szIntroduction));
		}

		//---------------------------------------------------------------------------------------------------
		// 캐쉬 수 갱신
		public static void GS_UPDATE_USER_CASH_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_UPDATE_USER_CASH_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_UPDATE_USER_CASH_NFY>();

			// Overwrites the stored cash count with the server's value rather than adding to it.
			NrTSingleton<CUser>.Instance.Cash = kReceivePacket.cashNum;
		}

		//---------------------------------------------------------------------------------------------------
		// 1:1비전 대상자 유저정보
		public static void GS_PVP_TARGET_USERINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TARGET_USERINFO_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_PVP_TARGET_USERINFO_GET_ACK>();

			// Copies every header field into a fresh PVP_TARGET_USER_INFO so the dialog receives
			// one object.
			PVP_TARGET_USER_INFO info = new PVP_TARGET_USER_INFO();
			info.i64TargetUID = kReceivePacket.i64TargetUID;
			info.i32TargetGrade = kReceivePacket.i32TargetGrade;
			info.i32TargetRankTotalCnt = kReceivePacket.i32TargetRankTotalCnt;
			info.i32TargetRankWinCnt = kReceivePacket.i32TargetRankWinCnt;
			info.i32TargetNormalTotalCnt = kReceivePacket.i32TargetNormalTotalCnt;
			info.i32TargetNormalWinCnt = kReceivePacket.i32TargetNormalWinCnt;
			info.szTargetNickName = kReceivePacket.szTargetNickName;
			info.szTargetGuildName = kReceivePacket.szTargetGuildName;
			info.szTargetIntroduction = kReceivePacket.szTargetIntroduction;

			// GetUIForm is called with a form name, a root and a load type, unlike the FindUIForm
			// lookups elsewhere in this file. The data is set before Open so the dialog opens with
			// the target's values.
			PVP_TargetUserInfoDlg kDlg = UIFormManager.Instance.GetUIForm<PVP_TargetUserInfoDlg>("PVP_UserInfo2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if(kDlg != null)
			{
				kDlg.Set_Data(info);
				kDlg.Open();
			}
		}

		//---------------------------------------------------------------------------------------------------
		// 막타 추천 요청
		public static void GS_PVP_TARGET_RECOMMAND_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TARGET_RECOMMAND_SET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_PVP_TARGET_RECOMMAND_SET_NFY>();
			// Releases button check 5 before the result is examined, so it is released on failure
			// as well as success.
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(5);

			// A negative result shows a system message and stops. No stats or room state change.
			if (kReceivePacket.i32Result < 0)
			{
				GlobalFunc.SetSystemMessageTextKey("system", 488);
				return;
			}

			// 성공시 -> 추천 받은 상대 능력치 갱신(최고,보통,위기)
			if (kReceivePacket.i64TargetUID == NrTSingleton<CUser>.Instance.UID)
			{
				// When the recommended target is the local user, the three best-point values are
				// replaced with the server's values and a notice is shown for 2000.
				NrTSingleton<CUser>.Instance.BestTeamWorkPoint = kReceivePacket.i32BestTeamWorkPoint;
				NrTSingleton<CUser>.Instance.BestTacticsPoint = kReceivePacket.i32BestTacticsPoint;
				NrTSingleton<CUser>.Instance.BestEnemyPoint = kReceivePacket.i32BestEnemyPoint;

				string strText = ValtaNix.NTextManager.Instance.GetText("Notify", 332);
				GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.NEXT_LINE_MESSAGE, 2000L);
			}
			else
			{
				// 방 정보 추천 완료 표시
				int index = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(kReceivePacket.i64TargetUID);
				// GetUserSlotIndex returns -1 when the UID matches no slot. In that case no slot
				// is marked, but the target-info dialog is still handled.
				if (index != -1)
					NrTSingleton<CPvproom>.Instance.SetCompleteRecommand(index, true);

				// 대상 유저정보창 닫기
				PVP_TargetUserInfoDlg kDlg = UIFormManager.Instance.FindUIForm<PVP_TargetUserInfoDlg>("PVP_UserInfo2");
				// The dialog is notified and closed only while it is visible. A hidden or missing
				// dialog is left alone.
				if (kDlg != null && kDlg.Visible == true)
				{
					kDlg.OnComplete_Recommand();
					kDlg.Close();
				}
			}
			return;
		}

		public static void GS_SEND_REPLAY_FTP_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 신청에 대한 응답
		public static void GS_FRIEND_APPLICATION_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The FRIEND_INFO record is read whatever the result is, and both are handed to
			// FriendManager, which decides what to do with the result.
			GS_FRIEND_APPLICATION_SET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FRIEND_APPLICATION_SET_ACK>();
			FRIEND_INFO kInfo = kDeserializePacket.GetPacket<FRIEND_INFO>();

			MonoBehaviourSingleTon<FriendManager>.Instance.AddFriendList(kInfo, kReceivePacket.i32Result);

			NDebug.Log("GS_FRIEND_APPLICATION_SET_ACK Result : {0}", kReceivePacket.i32Result);
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 초대 추천 유저 리스트 정보 응답
		public static void GS_INVITE_RECOMMEND_USERLIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INVITE_RECOMMEND_USERLIST_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_INVITE_RECOMMEND_USERLIST_GET_ACK>();
			// On a negative result the handler returns before reading any list records. A
			// non-negative result with a count of zero delivers an empty list.
			if (kReceivePacket.i32Result < 0)
			{
				NDebug.LogError("GS_INVITE_RECOMMEND_USERLIST_GET_ACK List Get Failed : {0}", kReceivePacket.i32Result);
				return;
			}

			// 추천 유저 리스트 정보를 리스트로 만듬
			List<INVITE_RECOMMEND_USER_INFO> RecommendUserList = new List<INVITE_RECOMMEND_USER_INFO>();

			for (int i = 0; i < kReceivePacket.i32Count; i++)
			{
				INVITE_RECOMMEND_USER_INFO kInfo = kDeserializePacket.GetPacket<INVITE_RECOMMEND_USER_INFO>();
				RecommendUserList.Add(kInfo);
			}

			// 파티 초대창 갱신
			PVP_PartyInviteDlg kPartyInviteDlg = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>(PVP_PartyInviteDlg.FORM_NAME);
			// The list is delivered only to a visible party invite dialog. Otherwise the records
			// are read and discarded.
			if (kPartyInviteDlg != null && kPartyInviteDlg.Visible == true)
				kPartyInviteDlg.OnComplete_Get_RecommandUser(RecommendUserList);
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 리스트 응답
		public static void GS_FRIEND_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_LIST_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FRIEND_LIST_GET_ACK>();

			// All records are gathered first and then passed to InsertFriendList in one call,
			// together with the list type from the header.
			List<FRIEND_INFO> kProfileList = new List<FRIEND_INFO>();

			for(int i = 0; i < kReceivePacket.i32Cnt; i++)
			{
				FRIEND_INFO kInfo = kDeserializePacket.GetPacket<FRIEND_INFO>();
				kProfileList.Add(kInfo);
			}
			
			MonoBehaviourSingleTon<FriendManager>.Instance.InsertFriendList(kProfileList, kReceivePacket.i32Type);
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 수락에 대한 응답
		public static void GS_FRIEND_ACCEPT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_ACCEPT_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FRIEND_ACCEPT_ACK>();

			// FriendManager receives both the target UID and the result code, so success or
			// failure is handled there.
			MonoBehaviourSingleTon<FriendManager>.Instance.FriendAccept(kReceivePacket.i64TargetUID, kReceivePacket.i32Result);

			Debug.Log(string.Format("GS_FRIEND_ACCEPT_ACK Result : {0} TargetUID : {1}", kReceivePacket.i32Result, kReceivePacket.i64TargetUID));
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 거절에 대한 응답
		public static void GS_FRIEND_REJECT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_REJECT_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FRIEND_REJECT_ACK>();

			// The target is removed from the friend list whatever i32Result holds. The result is
			// only logged.
			MonoBehaviourSingleTon<FriendManager>.Instance.DeleteFriendList(kReceivePacket.i64TargetUID);

			Debug.Log(string.Format("GS_FRIEND_REJECT_ACK Result : {0} TargetUID : {1}", kReceivePacket.i32Result, kReceivePacket.i64TargetUID));
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 찾기에 대한 응답
		public static void GS_FRIEND_USER_SEARCH_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_FRIEND_USER_SEARCH_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FRIEND_USER_SEARCH_ACK>();

			NDebug.Log("GS_FRIEND_USER_SEARCH_ACK Result : {0}", kReceivePacket.i32Result);

			// A FRIEND_INFO record follows only on success, so it is read only when the result is
			// 0.
			if( kReceivePacket.i32Result == 0 )
			{
				FRIEND_INFO kInfo = kDeserializePacket.GetPacket<FRIEND_INFO>();
								
				FriendDlg kDlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
				if (kDlg != null)
				{
					// Replaces the recommended-friend entries with this single search result,
					// placed at index 0.
					kDlg.ClearRecommendFriendGameObjectList();
					kDlg.CreateRecommendFriendContentsPrefab(kInfo, 0);
				}
					
			}
			else
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 2666), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
		}

		//---------------------------------------------------------------------------------------------------
		// 친구 등급변경 응답
		public static void GS_FRIEND_GRADE_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_FRIEND_GRADE_SET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FRIEND_GRADE_SET_ACK>();

			NDebug.Log("GS_FRIEND_GRADE_SET_ACK Result : {0}", kReceivePacket.i32Result);

			// Only result 0 changes the stored grade of the friend with this UID. Other results
			// are only logged.
			if( kReceivePacket.i32Result == 0 )
			{
				MonoBehaviourSingleTon<FriendManager>.Instance.SetFriendGrade(kReceivePacket.i64FriendUID, kReceivePacket.i32Grade);
			}
		}

		//---------------------------------------------------------------------------------------------------
		// 지역 일꾼 구매 응답
		public static void GS_BUY_CASHWORKER_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BUY_CASHWORKER_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_BUY_CASHWORKER_ACK>();
			if (kReceivePacket.result == 0)
			{
				int nLocalCash = NrTSingleton<CUser>.Instance.Cash;
				// The amount spent is the local CUser cash minus the new cash from the server. For
				// example, 500 before and 350 after gives 150, which is logged as "150". Larger
				// amounts get group separators through "n0", such as "1,500".
				int nUseCash = nLocalCash - kReceivePacket.cash;
				// No event is recorded when the difference is zero or negative.
				if(nUseCash > 0)
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(사용)", "일꾼 구매", nUseCash.ToString("n0"), 0);

				// The expiry date is applied to CashTerritoryWorker and the new cash value to
				// CTerritory.
				NrTSingleton<CashTerritoryWorker>.Instance.setExpireDate(kReceivePacket.expireDate);
				NrTSingleton<CTerritory>.Instance.SetCash(kReceivePacket.cash);
			}
			else if (kReceivePacket.result == -2)
			{
				// 기본 카쉬 돈이 부족함
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 1620), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			}
			else if (kReceivePacket.result == -3)
			{
				// 이미 구매중인 일꾼이 있음
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 352), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}		

		//---------------------------------------------------------------------------------------------------
		// 일회용 카드 구매 응답
		public static void GS_DISPOSABLE_GENERAL_BUY_ACK(NkDeserializePacket kDeserializePacket) 
		{
			GS_DISPOSABLE_GENERAL_BUY_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_DISPOSABLE_GENERAL_BUY_ACK>();
			if (kReceivePacket.result == 0)
			{
				NrTSingleton<CTerritory>.Instance.SetCash(kReceivePacket.cash);
				// All disposable units are removed before the records are added, so the packet
				// replaces the whole set rather than merging with it.
				NrTSingleton<CTerritory>.Instance.RemoveAllDisposableUnit();

				for (int i = 0; i < kReceivePacket.count; i++ )
				{
					DISPOSABLE_UNIT_INFO kInfo = kDeserializePacket.GetPacket<DISPOSABLE_UNIT_INFO>(); 

					// Each record adds its unitCount of the given unitKind.
					NrTSingleton<CTerritory>.Instance.AddDisposableUnit(kInfo.unitKind, kInfo.unitCount);
				}

				// CASH 수 갱신을 알림
				LobbyMainDlg kLobbyDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
				// The lobby is found by the form name "Lobby3" and redrawn so the new cash value
				// shows.
				if (null != kLobbyDlg)
					kLobbyDlg.InvalidateUserData();

				// 비전 일반 탭 새로고침
				PVP_BuildSelectDlg kPVP_BuildDlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>();
				if (kPVP_BuildDlg != null)
				{
					// The window is updated before its general tab.
					kPVP_BuildDlg.UpdateWindow();
					kPVP_BuildDlg.UpdateGeneralTab();
				}
				
				// "일반 카드가 추가 되었습니다!"
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 357), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);	
			}
			else if (kReceivePacket.result == -1)
			{
				// Only -1 shows a failure message. Other non-zero results are silent.
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 353), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}
		//---------------------------------------------------------------------------------------------------
		// 튜토리얼 스테이터스 가져오기
		public static void GS_TUTORIAL_STATUS_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_TUTORIAL_STATUS_GET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_TUTORIAL_STATUS_GET_ACK>();

			//튜토리얼을 서버로 부터 상태값을 받아온후 혼란스럽지 않게 다른 처리하지 않고 바로 setTuToStatus로 진행한다.
			NrTSingleton<LobbyTutorial>.Instance.SetTuToStatusForNoServer(kReceivePacket.value);
			
			NDebug.Log("[GS_TUTORIAL_STATUS_GET_ACK] uid:"+NrTSingleton<CUser>.Instance.UID+" val: "+kReceivePacket.value);
		}
		//---------------------------------------------------------------------------------------------------
		//---------------------------------------------------------------------------------------------------
		// 튜토리얼 스테이터스 저장
		public static void GS_TUTORIAL_STATUS_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_TUTORIAL_STATUS_SET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_TUTORIAL_STATUS_SET_ACK>();
			
			// A value of -1 is treated as an error. It is logged and the handler returns, so the
			// status log below is skipped.
			if (kReceivePacket.value == -1 )
			{
				NDebug.LogError("튜토리얼 진행중 문제가 발생했습니다.");
				return;
			}
			else if (kReceivePacket.value == 700)
			{
				MAT_TeldeTec.MATEventCall("Tutorial complete");
				NrTSingleton<NPASDKManager>.Instance.FBLogEvent("EVENT_NAME_COMPLETED_TUTORIAL");
			}

			NDebug.Log("[GS_TUTORIAL_STATUS_SET_ACK] uid:" + NrTSingleton<CUser>.Instance.UID + " val: " + kReceivePacket.value);
		}
		//---------------------------------------------------------------------------------------------------
		// 캐쉬로 업그레이드, 생산 시간 가속
		public static void GS_FARM_ACCELERATE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_FARM_ACCELERATE_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_FARM_ACCELERATE_ACK>();
			// Non-zero results are ignored without any message.
			if( kReceivePacket.result == 0 )
			{
				// 캐쉬 보유량 반영
				NrTSingleton<CTerritory>.Instance.SetCash( kReceivePacket.cash );

				// 건물에 시간 설정
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( kReceivePacket.buildID );
				if( building != null )
				{
					// The building receives both the start and end of the acceleration.
					building.SetAccelerate( kReceivePacket.accelerateStart, kReceivePacket.accelerateEnd );
				}
			}
		}
		//---------------------------------------------------------------------------------------------------
		// 전리품 보상 선택 요청
		public static void GS_SELECTBOX_REWARD_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SELECTBOX_REWARD_SET_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_SELECTBOX_REWARD_SET_ACK>();
			if (kReceivePacket.i32Result == 0)
			{
				// Passes the box index, box ID, reward value, current cost and VIP unit experience
				// to SelectBoxManager, then applies the new cash value.
				MonoBehaviourSingleTon<SelectBoxManager>.Instance.RewardGet(kReceivePacket.i32ClientBoxIDX, kReceivePacket.i64BoxID, kReceivePacket.i32RewardValue, kReceivePacket.i32Cost_Cur, kReceivePacket.i32UnitExp_Vip);
				NrTSingleton<CTerritory>.Instance.SetCash(kReceivePacket.i32Cash_Cur);

				bool bOpenMsg = false;
				// The unit arrays have 30 fixed slots. A slot whose unit kind is 0 is empty and is
				// skipped.
				for (int i = 0; i < 30; i++) 
				{
					if (kReceivePacket.i32UnitKind[i] == 0)
						continue;

					// The old level is read before SetUnitLevel overwrites it, so the two can be
					// compared below.
					byte byUnitLevel = (byte)NrTSingleton<CTerritory>.Instance.GetUnitLevel(kReceivePacket.i32UnitKind[i]);

					NrTSingleton<CTerritory>.Instance.SetUnitLevel(kReceivePacket.i32UnitKind[i], kReceivePacket.byUpdateUnitLevel[i]);
					CTerritoryUnitGroup UnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kReceivePacket.i32UnitKind[i]);
					if (UnitGroup != null)
					{
						UnitGroup.SetExp(kReceivePacket.i32UpdateUnitExp[i]);
					}					

					// A level-up news item is added only when the new level is above the old one.
					// An equal or lower level adds no news.
					if (byUnitLevel < kReceivePacket.byUpdateUnitLevel[i]) 
					{						
						// 승격 뉴스 추가						
						NrTSingleton<NewsManager>.Instance.Add(new News_GeneralLevelUp(kReceivePacket.i32UnitKind[i]));
					}

					// bOpenMsg makes sure the reward message is shown at most once, for the first
					// non-empty slot. If all 30 slots are empty, no message appears.
					if (bOpenMsg == false) 
					{
						bOpenMsg = true;
						string Msg = ValtaNix.NTextManager.Instance.GetText("notify", 364);
						string strParam = string.Empty;
						// Fills the "param" placeholder of the notify text with the reward value.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strParam, Msg, "param", kReceivePacket.i32RewardValue);
						GlobalFunc.SetSystemMessage( strParam );
					}
				}

				// 전리품 보상정보 가져옴
				SELECT_BOX_INFO tBoxInfo = MonoBehaviourSingleTon<SelectBoxManager>.Instance.GetInfo(kReceivePacket.i32ClientBoxIDX);
				// When no box info exists for the index, this return also skips the result log at
				// the end of the handler.
				if (tBoxInfo == null)
					return;

				// Action 기록				
				if(MonoBehaviourSingleTon<SelectBoxManager>.Instance.GetCostCur() == 0)
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "전리품 보상선택(무료,VIP포함)", TKString.NEWString(tBoxInfo.szBoxType), NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString(), 0);
				else
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "전리품 보상선택(GEM)", TKString.NEWString(tBoxInfo.szBoxType), NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString(), 0);
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(사용)", "Reward 추가 선택", MonoBehaviourSingleTon<SelectBoxManager>.Instance.GetCostCur().ToString("n0"), 0);
				}
				// The placement call runs after either branch, but only when the box info was
				// found.
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("RealmResultReward", false);
			}
			else if (kReceivePacket.i32Result == 1 ) 
			{
				//재화가 부족합니다.
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 1620), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			}

			// Logs the result for every path except the early return on missing box info.
			Debug.Log(string.Format("GS_SELECTBOX_REWARD_SET_ACK : {0}", kReceivePacket.i32Result));
		}

		//---------------------------------------------------------------------------------------------------
		// 전리품 리스트 삭제 응답		
		public static void GS_SELECTBOX_LIST_DEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_SELECTBOX_LIST_DEL_ACK kReceivePacket = kDeserializePacket.GetPacket<GS_SELECTBOX_LIST_DEL_ACK>();

			if (kReceivePacket.i32Result == 0)
			{
				// Only result 0 clears the box list. Other results leave it unchanged.
				MonoBehaviourSingleTon<SelectBoxManager>.Instance.DelBoxList();
			}
		}		

		//---------------------------------------------------------------------------------------------------
		// 전리품 리스트 전송		
		public static void GS_SELECTBOX_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_SELECTBOX_GET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_SELECTBOX_GET_NFY>();

			List<SELECT_BOX_INFO> tList = new List<SELECT_BOX_INFO>();
			
			for(int i = 0 ; i < kReceivePacket.i32Cnt ; ++i)
			{
				SELECT_BOX_INFO kInfo = kDeserializePacket.GetPacket<SELECT_BOX_INFO>();
				tList.Add(kInfo);
			}

			// The boxes are appended with InsertRangeBoxList and nothing is cleared first. The
			// current cost is set afterwards from the header.
			MonoBehaviourSingleTon<SelectBoxManager>.Instance.InsertRangeBoxList(tList);
			MonoBehaviourSingleTon<SelectBoxManager>.Instance.SetCostCur(kReceivePacket.i32Cost_Cur);
		}

		//---------------------------------------------------------------------------------------------------
		// 패키지 리스트 전송		
		public static void GS_STORE_PACKAGE_LIST_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_STORE_PACKAGE_LIST_GET_NFY kReceivePacket = kDeserializePacket.GetPacket<GS_STORE_PACKAGE_LIST_GET_NFY>();

			// Package data is reset first, so each notification replaces the whole package set. A
			// count of zero leaves it empty.
			NrTSingleton<StorePackageManager>.Instance.Init_PackageData();

			for (int i = 0; i < kReceivePacket.i32Count; i++)
			{
				STORE_PACKAGE_INFO kInfo = kDeserializePacket.GetPacket<STORE_PACKAGE_INFO>();
				NDebug.Log("package kind :{0} buycnt :{1} unique : {2} ", kInfo.i32PackageKind, kInfo.i32BuyCount, kInfo.byIsUnique);

				// Each package is logged with its kind, buy count and unique flag, then stored
				// through Set_PackageData.
				NrTSingleton<StorePackageManager>.Instance.Set_PackageData(kInfo);
			}
		}
    }
}
