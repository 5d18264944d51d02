/*
 * Client-side handlers for game-server packets covering siege missions, random siege missions, PvP
 * achievements, attendance, event banners, VIP experience, billing and package-goods lists, and
 * unit training. Each handler reads a header struct from the NkDeserializePacket, and list
 * handlers then read that many follow-up records from the same stream in order. Most handlers stop
 * on a nonzero result and otherwise write the values into shared singletons (CSiegeMission,
 * CSiegeRandomMission, CTerritory, CUser and various managers). They then refresh whichever
 * dialogs FindUIForm or GetUIForm returns; a null form is skipped. Resource and cash values from
 * the server are stored as totals with Set calls, not added to the local values.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;

namespace PROTOCOL
{
	internal partial class NrReceiveGame 
	{
		#region MISSION
		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_GM_SIEGE_MISSION_CHANGE_ACK
		/// </summary>
		public static void GS_GM_SIEGE_MISSION_CHANGE_ACK( NkDeserializePacket kDeserializePacket )
		{
			// The header struct has to be read first; the rest of the stream, if any, follows it.
			GS_GM_SIEGE_MISSION_CHANGE_ACK kPacket = kDeserializePacket.GetPacket<GS_GM_SIEGE_MISSION_CHANGE_ACK>();

			// Any nonzero result is logged and the handler returns before any mission state or UI
			// changes.
			if( kPacket.i32Result != 0 )
			{
				NDebug.Log( string.Format( "GS_GM_SIEGE_MISSION_CHANGE_ACK Result : {0}", kPacket.i32Result ) );
				return;
			}

			// The mission entry is stored first, then the GM-selected kind is recorded; the
			// info-update handler below stores the entry but leaves GMSiegeMissionKind alone.
			NrTSingleton<CSiegeMission>.Instance.Add( kPacket.i32Kind, kPacket.IsEnable, kPacket.IsComplete, kPacket.i32Value );
			NrTSingleton<CSiegeMission>.Instance.GMSiegeMissionKind = kPacket.i32Kind;

			// FindUIForm returns null when the dialog is not present, so both the lobby and the
			// main UI are checked on their own and refreshed only if found.
			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.UpdateMainMissionText();
			}

			MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if( null != kMainDlg )
			{
				kMainDlg.UpdateMainMissionText();
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_GM_SIEGE_MISSION_INFO_UPDATE_ACK
		/// </summary>
		public static void GS_GM_SIEGE_MISSION_INFO_UPDATE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_GM_SIEGE_MISSION_INFO_UPDATE_ACK kPacket = kDeserializePacket.GetPacket<GS_GM_SIEGE_MISSION_INFO_UPDATE_ACK>();

			if( kPacket.i32Result != 0 )
			{
				NDebug.Log( string.Format( "GS_GM_SIEGE_MISSION_INFO_UPDATE_ACK Result : {0}", kPacket.i32Result ) );
				return;
			}

			// Same as the change handler but without touching GMSiegeMissionKind, so the kind
			// chosen earlier stays current.
			NrTSingleton<CSiegeMission>.Instance.Add( kPacket.i32Kind, kPacket.IsEnable, kPacket.IsComplete, kPacket.i32Value );

			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.UpdateMainMissionText();
			}

			MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if( null != kMainDlg )
			{
				kMainDlg.UpdateMainMissionText();
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_SIEGE_RANDOM_MISSION_INFO_NFY
		/// </summary>
		public static void GS_SIEGE_RANDOM_MISSION_INFO_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_SIEGE_RANDOM_MISSION_INFO_NFY kPacket = kDeserializePacket.GetPacket< GS_SIEGE_RANDOM_MISSION_INFO_NFY >();

			// Cleared before the loop so the store holds only the records carried by this packet;
			// with Cnt of 0 it stays cleared.
			NrTSingleton<CSiegeRandomMission>.Instance.Clear();

			// Cnt SIEGE_RANDOM_MISSION_INFO records follow the header, and each GetPacket call
			// consumes the next one, so the loop must run exactly Cnt times.
			for( int i = 0; i < kPacket.Cnt; i++ )
			{
				PROTOCOL.COMMON.SIEGE_RANDOM_MISSION_INFO kRandomMissionInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SIEGE_RANDOM_MISSION_INFO>();

				NrTSingleton<CSiegeRandomMission>.Instance.Add( kRandomMissionInfo.i32Kind, kRandomMissionInfo.i32Value );

				// For a positive kind, a remaining value of 0 or less raises the random-mission
				// menu notice. Kinds of 0 or below are stored but never raise it.
				if( 0 < kRandomMissionInfo.i32Kind && NrTSingleton<CSiegeRandomMission>.Instance.GetValue( kRandomMissionInfo.i32Kind ) <= 0.0f )
				{
					NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.SIEGE_RANDOM_MISSION, true );
				}

				// A second, independent condition raises the same notice when the mission reports
				// itself enabled. Neither branch turns the notice off, so an earlier notice stays
				// on.
				if( 0 < kRandomMissionInfo.i32Kind && true == NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable( kRandomMissionInfo.i32Kind ) )
				{
					NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.SIEGE_RANDOM_MISSION, true );
				}
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY
		/// </summary>
		public static void GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY kPacket = kDeserializePacket.GetPacket< GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY >();

			// Failure is logged and the handler returns, leaving the current random-mission state
			// unchanged.
			if( kPacket.Result != 0 )
			{
				NDebug.Log( string.Format( "GS_SISGE_RANDOM_MISSION_INFO_UPDATE_NFY Result : {0}", kPacket.Result ) );
				return;
			}

			// Clear runs before SetValue so nothing reset by Clear carries over into the newly set
			// kind and value.
			NrTSingleton<CSiegeRandomMission>.Instance.Clear();
			NrTSingleton<CSiegeRandomMission>.Instance.SetValue( kPacket.Kind, kPacket.Value );

			// The lobby sub-mission text is refreshed before the notice checks and the main UI
			// after them; both read the value just set.
			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.UpdateSubMissionText();
			}

			// The notice rules match the full-list handler: a positive kind with a value of 0 or
			// less, or an enabled mission, sets the notice on and never off.
			if( 0 < kPacket.Kind && NrTSingleton<CSiegeRandomMission>.Instance.GetValue( kPacket.Kind ) <= 0.0f )
			{
				NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.SIEGE_RANDOM_MISSION, true );
			}

			if( 0 < kPacket.Kind && true == NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable( kPacket.Kind ) )
			{
				NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.SIEGE_RANDOM_MISSION, true );
			}

			MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if( null != kMainDlg )
			{
				kMainDlg.UpdateSubMissionText();
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK
		/// </summary>
		public static void GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK>();

			// A nonzero result returns silently with no log, unlike the change and update
			// handlers.
			if( kPacket.Result != 0 )
			{
				// 미션 보상 실패
				return;
			}

			// 보상 정보 갱신
			NrTSingleton<CTerritory>.Instance.SetCash( kPacket.Cash );
			// The packet carries new totals, not deltas. Gold is written through SetRice, and
			// UpdateMainResourceUI runs after all three setters so the UI shows the final values.
			NrTSingleton<CTerritory>.Instance.SetRice( kPacket.Gold );
			NrTSingleton<CTerritory>.Instance.SetExploit( kPacket.Exploit );
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

			// 미션 정보 갱신
			NrTSingleton<CSiegeRandomMission>.Instance.Clear();

			// For each dialog found, the reward effect for the completed kind is shown and the
			// completion sound plays with OVERLAP. If both dialogs are open, the sound is
			// requested twice.
			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.InvalidateUserData();
				kLobbyMainDlg.UpdateSubMissionText();
				kLobbyMainDlg.ShowSubMissionRewardGetEffect( kPacket.Kind );

				AudioManager.Instance.PlayUI( kLobbyMainDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP );
			}

			// After a successful completion, the random-mission notice is always set on, whether
			// or not a dialog was found.
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.SIEGE_RANDOM_MISSION, true );

			MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if( null != kMainDlg )
			{
				kMainDlg.UpdateSubMissionText();
				kMainDlg.ShowSubMissionRewardGetEffect( kPacket.Kind );

				AudioManager.Instance.PlayUI( kMainDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP );
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK
		/// </summary>
		public static void GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK kPacket = kDeserializePacket.GetPacket<GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK>();

			if( kPacket.i32Result != 0 )
			{
				NDebug.Log( string.Format( "GS_GM_SIEGE_RANDOM_MISSION_CHANGE_ACK Result : {0}", kPacket.i32Result ) );
				return;
			}

			// The GM change follows the same Clear-then-SetValue order as the update notification
			// but sets no menu notice.
			NrTSingleton<CSiegeRandomMission>.Instance.Clear();
			NrTSingleton<CSiegeRandomMission>.Instance.SetValue( kPacket.i32Kind, kPacket.i32Value );

			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.UpdateSubMissionText();
			}

			MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if( null != kMainDlg )
			{
				kMainDlg.UpdateSubMissionText();
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_ACK
		/// </summary>
		public static void GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_ACK kPacket = kDeserializePacket.GetPacket<GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_ACK>();

			if( kPacket.i32Result != 0 )
			{
				NDebug.Log( string.Format( "GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_ACK Result : {0}", kPacket.i32Result ) );
				return;
			}

			// Identical in effect to the GM change handler: reset, store one kind and value,
			// refresh sub-mission text.
			NrTSingleton<CSiegeRandomMission>.Instance.Clear();
			NrTSingleton<CSiegeRandomMission>.Instance.SetValue( kPacket.i32Kind, kPacket.i32Value );

			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.UpdateSubMissionText();
			}

			MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if( null != kMainDlg )
			{
				kMainDlg.UpdateSubMissionText();
			}
		}
		#endregion MISSION

		#region ACHIEVEMENT
		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_PVP_ACHIEVEMENT_INFO_NFY 
		/// </summary>
		public static void GS_PVP_ACHIEVEMENT_INFO_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_ACHIEVEMENT_INFO_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_INFO_NFY>();
			// Cnt PVP_ACHIEVEMENT_INFO records follow the header. Unlike the random-mission list,
			// the store is not cleared first, so entries from earlier packets stay alongside
			// these.
			for( int i = 0; i < kPacket.Cnt; i++ )
			{
				PROTOCOL.COMMON.PVP_ACHIEVEMENT_INFO kInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_ACHIEVEMENT_INFO>();
				NrTSingleton<CPvPAchievement>.Instance.Add( kInfo.i32Kind, kInfo.ui8Step, kInfo.i32Param );
			}
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY
		/// </summary>
		public static void GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY>();

			// Failure returns silently. On success, only the param for the kind is updated and the
			// achievement notice is switched on.
			if( kPacket.Result != 0 )
			{
				return;
			}

			NrTSingleton<CPvPAchievement>.Instance.SetParam( kPacket.Kind, kPacket.Param );
			NrTSingleton<CPvPAchievement>.Instance.SetNotice( true );
		}

		/// <summary>
		/// 위치 : [게임서버] -> [클라]
		/// GS_PVP_ACHIEVEMENT_COMPLETE_ACK
		/// </summary>
		public static void GS_PVP_ACHIEVEMENT_COMPLETE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_ACHIEVEMENT_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_COMPLETE_ACK>();

			if( kPacket.Result != 0 )
			{
				//PVP 도전과제 보상 실패.
				return;
			}

			// Cash and rice are captured before any setter runs, because the deltas further down
			// compare these old values with the packet totals.
			int nPreUserCash = NrTSingleton<CUser>.Instance.Cash;
			int nPreResourceAmount = NrTSingleton<CTerritory>.Instance.GetRice();

			//도전과제 갱신 정보 (컨텐츠, 과제 Step)
			NrTSingleton<CPvPAchievement>.Instance.SetStep( kPacket.Kind, kPacket.Step );

			//도전과제 완료보상(자원획득)
			NrTSingleton<CTerritory>.Instance.SetRice( kPacket.Rice );
			// Rice and tree totals replace the local values; UpdateMainResourceUI runs after both
			// are set.
			NrTSingleton<CTerritory>.Instance.SetTree( kPacket.Tree );
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

			//도전과제 완료보상(uset)
			NrTSingleton<CUser>.Instance.Exp = kPacket.Exp;
			NrTSingleton<CUser>.Instance.Level = kPacket.Level;
			// Exp, level and cash are assigned as totals from the packet, overwriting the local
			// user values.
			NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;

			// Example: cash 120 before and 170 in the packet gives a delta of 50. A drop or no
			// change gives 0 or less, and no event is sent.
			int nDeltaUserCash = kPacket.Cash - nPreUserCash;
			int nDeltaResourceAmount = kPacket.Rice - nPreResourceAmount;

			// GetUIForm with LoadType.None may still return null; the achievement dialog is
			// refreshed for this kind and then runs its completion step only when a form comes
			// back.
			PvPAchievementDlg pvpAchievementDlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>( "questachievement_new3", "UI Root (2D)", TsLoadRequest.LoadType.None );
			if( null != pvpAchievementDlg )
			{
				pvpAchievementDlg.SetData( false, kPacket.Kind, false );
				pvpAchievementDlg.OnComplete_ContentsAchieve();
			}

			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
			// The rolling top message uses entry "301" of the "System" text table.
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "System", "301" ), GameDef.eSYSTEM_MESSAGE_TYPE.TOP_MSG_ROLLING, 0 );

			// The PvP main UI cash display is refreshed after CUser.Cash has already been set
			// above.
			PVP_MainUIDlg kPVP_MainUIDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>( "PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None );
			if( null != kPVP_MainUIDlg )
			{
				kPVP_MainUIDlg.UpdateCash();
			}

			LobbyMainDlg kLobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>( "Lobby3" );
			if( null != kLobbyMainDlg )
			{
				kLobbyMainDlg.InvalidateUserData();
			}

			// Only positive gains are reported. The amount is formatted with "n0", so 1500 becomes
			// "1,500" under a culture that groups by thousands.
			if( 0 < nDeltaUserCash )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Currency", "Gem(획득)", "Goals", nDeltaUserCash.ToString( "n0" ), 0L );
			}

			if( 0 < nDeltaResourceAmount )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Currency", "Gold(획득)", "Goals", nDeltaResourceAmount.ToString( "n0" ), 0L );
			}
		}
		#endregion ACHIEVEMENT

		#region ATTENDANCE
		/// <summary>
		/// 출석부 관련
		/// 출석부 시스템 정보 업데이트
		/// 서버 -> 클라이언트
		/// GS_ATTENDANCE_SET_ACK;
		/// </summary>
		public static void GS_ATTENDANCE_SET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_ATTENDANCE_SET_ACK kPacket = kDeserializePacket.GetPacket<GS_ATTENDANCE_SET_ACK>();

			// The three attendance fields are copied directly from the packet before the dialog
			// reads them in update_attendance.
			NrTSingleton<CUser>.Instance.attendance_reward_count = kPacket.reward_count;
			NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete = kPacket.isRewardComplete;
			NrTSingleton<CUser>.Instance.next_attendance_time = kPacket.next_attendance_time;


			AttendanceDlg kAttendanceDlg = UIFormManager.Instance.GetUIForm<AttendanceDlg>( AttendanceDlg.PREFABNAME, "UI Root (2D)", TsLoadRequest.LoadType.None );
			// The dialog is updated only when its form loads.
			if( null != kAttendanceDlg )
			{
				kAttendanceDlg.update_attendance();
			}

			// 보상을 받았을 경우 push를 다시 등록한다
			if( kPacket.isRewardComplete )
			{
				// Activate notification
				if( NrTSingleton<GameSetting>.Instance.get_push( GameSetting.ePushType.PUSH_SYSTEM ) )
				{
					string strMSG = NTextManager.Instance.GetText( "Interface", "2904" );
					GlobalFunc.SendLocalPush( 52, 82810000, strMSG );
				}
			}
		}
		#endregion ATTENDANCE

		#region PLUNDER_RESET_SET
		/// <summary>
		/// 위치 : [클라] <- [게임]
		/// GS_PLUNDER_RESET_SET_NFY
		/// </summary>
		public static void GS_PLUNDER_RESET_SET_NFY( NkDeserializePacket kDeserializePacket )
		{
			// The packet is read and its dummy field is only logged; no state changes.
			GS_PLUNDER_RESET_SET_NFY kPacket = kDeserializePacket.GetPacket<GS_PLUNDER_RESET_SET_NFY>();
			NDebug.Log( "GS_PLUNDER_RESET_SET_NFY {0}", kPacket.dummy.ToString() );
		}
		#endregion PLUNDER_RESET_SET

		#region SEND_NEWS
		public static void GS_SEND_NEWS_NFY( NkDeserializePacket kDeserializePacket )
		{
		}
		#endregion SEND_NEWS

		#region EVENT_INFO
		/// <summary>
		/// 이벤트 배너에 사용할 정보를 받는다.
		/// </summary>
		public static void GS_EVENTINFO_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_EVENTINFO_NFY kPacket = kDeserializePacket.GetPacket< GS_EVENTINFO_NFY >();

			// All events are removed first, then Count EVENT_INFO records are read and stored by
			// EventIdx. A repeated index goes through AddEvent again, and what happens then is up
			// to AddEvent.
			NrTSingleton<EventInfoManager>.Instance.RemoveAllEvent();
			for( int i = 0; i < kPacket.Count; ++i )
			{
				PROTOCOL.COMMON.EVENT_INFO kEvent = kDeserializePacket.GetPacket< PROTOCOL.COMMON.EVENT_INFO >();
				NrTSingleton<EventInfoManager>.Instance.AddEvent( kEvent.EventIdx, kEvent );
			}

			// 정보 갱신 하면 화면 갱신
			EventDlg eventDlg = UIFormManager.Instance.FindUIForm<EventDlg>( "Events2" );
			if( null != eventDlg )
			{
				eventDlg.SetData();
			}

			// This notice is set to a computed boolean, so it turns off when no event is shown and
			// no ranking event is in progress.
			bool isEvent = NrTSingleton<EventInfoManager>.Instance.IsShow() || MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng();
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.EVENT, isEvent );

			// Both the main UI and the PvP main UI re-evaluate their event buttons after the
			// notice is set.
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New9" );
			if( null != mainDlg )
			{
				mainDlg.ShowEventButton();
			}

			PVP_MainUIDlg pvp_MainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
			if( null != pvp_MainUIDlg )
			{
				pvp_MainUIDlg.ShowEventButton();
			}
		}
		#endregion EVENT_INFO

		#region VIP
		/// <summary>
		/// VIP 정보.
		/// </summary>
		public static void GS_VIP_EXP_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_VIP_EXP_NFY kPacket = kDeserializePacket.GetPacket< GS_VIP_EXP_NFY >();

			// The VIP exp and next check time are stored before the event dialog's SetData runs,
			// so the dialog sees the new values.
			NrTSingleton<CUser>.Instance.VipExp = kPacket.VipExp;
			NrTSingleton<CUser>.Instance.next_vip_check_time = kPacket.i64NextCheckTime;
			EventDlg eventDlg = UIFormManager.Instance.FindUIForm<EventDlg>( "Events2" );
			if( null != eventDlg )
			{
				eventDlg.SetData();
			}
		}

		public static void GS_VIP_EXP_SET_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_VIP_EXP_SET_NFY kPacket = kDeserializePacket.GetPacket< GS_VIP_EXP_SET_NFY >();
			// Only a negative result counts as failure here; zero and positive results both go on
			// to store the VIP exp.
			if( kPacket.i32Result < 0 )
			{
				NDebug.LogError( "GS_VIP_EXP_SET_NFY Failed!" );
				return;
			}

			// The new VIP exp is stored before UpdateCashUI is called.
			NrTSingleton<CUser>.Instance.VipExp = kPacket.i32VipExp;
			UpdateCashUI();
		}
		#endregion VIP

		#region BILLING_INFO
		public static void GS_BILLING_INFO_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_BILLING_INFO_NFY kPacket = kDeserializePacket.GetPacket< GS_BILLING_INFO_NFY >();

			// The list is emptied and rebuilt from Count BILLING_INFO records keyed by CASHKIND.
			NrTSingleton<BillingInfoManager>.Instance.RemoveAll();
			for( int i = 0; i < kPacket.Count; ++i )
			{
				PROTOCOL.COMMON.BILLING_INFO kInfo = kDeserializePacket.GetPacket< PROTOCOL.COMMON.BILLING_INFO >();
				// A null record is skipped with continue, but the loop still advances, so the
				// following records are still read in order.
				if( null == kInfo )
				{
					continue;
				}

				NrTSingleton<BillingInfoManager>.Instance.AddInfo( kInfo.CASHKIND, kInfo );
			}
		}
		#endregion BILLING_INFO

		#region EVENT_PACKAGE_GOODS_INFO
		public static void GS_EVENT_PACKAGE_GOODS_INFO_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_EVENT_PACKAGE_GOODS_INFO_NFY kPacket = kDeserializePacket.GetPacket< GS_EVENT_PACKAGE_GOODS_INFO_NFY >();

			// Same rebuild pattern as billing info: clear, then read Count records, skip nulls and
			// key the rest by CASHKIND.
			NrTSingleton<EventPackageGoodsInfoManager>.Instance.RemoveAll();
			for( int i = 0; i < kPacket.Count; ++i )
			{
				PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO kInfo = kDeserializePacket.GetPacket< PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO >();
				if( null == kInfo )
				{
					continue;
				}

				NrTSingleton<EventPackageGoodsInfoManager>.Instance.AddInfo( kInfo.CASHKIND, kInfo );
			}
		}
		#endregion EVENT_PACKAGE_GOODS_INFO

		#region TROOP
		/// <summary>
		/// GS_UNIT_TRAINING_START_ACK
		/// </summary>
		public static void GS_UNIT_TRAINING_START_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_TRAINING_START_ACK kPacket = kDeserializePacket.GetPacket<GS_UNIT_TRAINING_START_ACK>();

			// On failure, or when the building or its training worker is missing, the handler
			// returns before touching gold, horses or the queue.
			if( kPacket.result != 0 )
			{
				// 실패
				return;
			}

			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( kPacket.buildID );
			if( null == building )
			{
				return;
			}

			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
			if( null == worker )
			{
				return;
			}

			// Gold is captured before SetRice overwrites it, so the spend can be computed and
			// reported further down.
			int nBeforeRice = NrTSingleton<CTerritory>.Instance.GetRice();

			NrTSingleton<CTerritory>.Instance.SetRice( kPacket.gold );
			NrTSingleton<CTerritory>.Instance.set_horse_num( kPacket.horse );

			// worker - start unit make
			long currTick = PublicMethod.GetServerCurTime();
			// The packet gives offsets that are added to the server's current time. Example:
			// current 1,000,000 and latestTrainingCompleted 30,000 give compTick 1,030,000.
			long compTick = kPacket.latestTrainingCompleted + currTick;
			long beginTick = kPacket.beginTrainingTime + currTick;

			// Times are set before Clear, and the queue is then refilled with AddUnit calls.
			worker.Set( compTick, beginTick );
			worker.Clear();

			// unitkind and unitnum are parallel arrays. A kind of 0 ends the list, so slots after
			// the first 0 are ignored even if they are nonzero.
			for( int i = 0; i < kPacket.unitkind.Length; ++i )
			{
				if( kPacket.unitkind[i] == 0 )
					break;

				// MakeTime is taken from the table row for the kind at the territory's current
				// level of that unit.
				NrUnitInfo unit_info = NrTSingleton<TableUnitInfo>.Instance.Get( kPacket.unitkind[i], NrTSingleton<CTerritory>.Instance.GetUnitLevel( kPacket.unitkind[i] ), NrUnitInfoType.UnitType );

				worker.AddUnit( kPacket.unitkind[i], kPacket.unitnum[i], unit_info.MakeTime );
			}

			MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>( "MakeUnit_New4" );
			// The training dialog is switched only when it is open on this same building, compared
			// by reference, so another building's view is left as it is.
			if( null != makeUnitDlg && makeUnitDlg.GetSelectedBuilding() == building )
			{
				if( worker.getTrainingUnitKindNum() > 0 )
				{
					makeUnitDlg.switchUnitTrainingMode();
				}
				else
				{
					makeUnitDlg.switchUnitTrainingNoneMode();
				}
			}

			// Before minus after gives the gold spent. Example: 5,000 before and 3,800 in the
			// packet gives 1,200 reported. A zero or negative difference is not reported.
			int nDelta = nBeforeRice - kPacket.gold;
			if( 0 < nDelta )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Currency", "Gold(사용)", "Train Troops", nDelta.ToString( "n0" ), 0L );
			}

			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New9" );
			if( null != mainDlg )
			{
				// After a successful start, the main UI's guide button is shown.
				mainDlg.ShowGuideButton( true );
			}
		}

		/// <summary>
		/// GS_UNIT_TRAINING_STOP_ACK
		/// </summary>
		public static void GS_UNIT_TRAINING_STOP_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_TRAINING_STOP_ACK kPacket = kDeserializePacket.GetPacket<GS_UNIT_TRAINING_STOP_ACK>();

			// A failed result, a missing building or a missing worker all leave training state
			// unchanged without any message.
			if( kPacket.result != 0 )
			{
				// 실패
				return;
			}

			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( kPacket.buildID );
			if( null != building )
			{
				TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
				if( null != worker )
				{
					worker.Stop();
				}
			}
		}

		/// <summary>
		/// GS_UNIT_TRAINING_RESTART_ACK
		/// </summary>
		public static void GS_UNIT_TRAINING_RESTART_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_TRAINING_RESTART_ACK kPacket = kDeserializePacket.GetPacket<GS_UNIT_TRAINING_RESTART_ACK>();

			// Same guards as stop: any nonzero result, missing building or missing worker means
			// Restart is not called.
			if( kPacket.result != 0 )
				return;

			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( kPacket.buildID );
			if ( null != building )
			{
				TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
				if( null != worker )
				{
					worker.Restart();
				}
			}
		}

		/// <summary>
		/// GS_UNIT_TRAINING_COMPLETED_NFY
		/// </summary>
		public static void GS_UNIT_TRAINING_COMPLETED_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_TRAINING_COMPLETED_NFY kPacket = kDeserializePacket.GetPacket<GS_UNIT_TRAINING_COMPLETED_NFY>();

			// No result field is checked; the handler goes ahead whenever the building and its
			// worker exist.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( kPacket.buildID );
			if( null == building )
			{
				return;
			}

			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
			if( null == worker )
			{
				return;
			}

			// worker to be set
			long currTick = PublicMethod.GetServerCurTime();
			long compTick = kPacket.latestTrainingCompleted + currTick;
			long beginTick = kPacket.beginTrainingTime + currTick;
			// Same time arithmetic as the start handler: server offsets are added to the current
			// server time, then the queue is cleared and rebuilt.
			worker.Set( compTick, beginTick );
			worker.Clear();

			// The training arrays are read as 30 slots, stopping early at the first zero kind.
			for( int i = 0; i < 30; ++i )
			{
				if( kPacket.unitKind_training[i] == 0 )
					break;

				NrUnitInfo unit_info = NrTSingleton<TableUnitInfo>.Instance.Get( kPacket.unitKind_training[i], NrTSingleton<CTerritory>.Instance.GetUnitLevel( kPacket.unitKind_training[i] ), NrUnitInfoType.UnitType );
				worker.AddUnit( kPacket.unitKind_training[i], kPacket.unitNum_training[i], unit_info.MakeTime );
			}

			// 훈련 완료된 유닛 update
			for( int i = 0; i < kPacket.unitNum; ++i )
			{
				// unitNum UNIT_INFO records follow the header. These must be read after the
				// header, since they are taken from the same stream.
				PROTOCOL.COMMON.UNIT_INFO kInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>();

				int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount( kInfo.i32UnitKind ); 
				// i32Cnt is treated as the new total for the kind. Example: 5 held and a total of
				// 8 gives 3 camp units added at this building. If the total is not above the
				// current count, nothing is added or removed.
				int addCount = kInfo.i32Cnt - unitCount; 
				for( int j = 0; j < addCount; ++j )
				{
					NrTSingleton<CTerritory>.Instance.AddCampUnit( kInfo.i32UnitKind, building, false );
				}

				// The completion trigger and the NPC guide check fire once for each record, even
				// when no units were added.
				EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof( Event_UnitTrainingComplete ), new object[] { kInfo.i32UnitKind } );
				NrTSingleton<NpcGuide>.Instance.CheckCondition();
			}

			// The dialog is switched only to the empty mode here, and only once the worker has no
			// unit kinds left.
			if( worker.getTrainingUnitKindNum() <= 0 )
			{
				MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>( "MakeUnit_New4" );
				if( null != makeUnitDlg && makeUnitDlg.GetSelectedBuilding() == building )
				{
					makeUnitDlg.switchUnitTrainingNoneMode();
				}
			}

			UnitConditionDlg uCondition = UIFormManager.Instance.FindUIForm<UnitConditionDlg>( "UnitCondition_New3" );
			if( null != uCondition )
			{
				uCondition.UpdateUnit();
			}
		}

		/// <summary>
		/// GS_UNIT_TRAINING_CASH_COMPLETE_ACK
		/// </summary>
		public static void GS_UNIT_TRAINING_CASH_COMPLETE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_TRAINING_CASH_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_UNIT_TRAINING_CASH_COMPLETE_ACK>();

			// Processing matches the completed notification: no result check, the same guards, the
			// same time arithmetic and the same queue rebuild.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( kPacket.buildID );
			if( null == building )
			{
				return;
			}

			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
			if( null == worker )
			{
				return;
			}

			// worker to be set
			long currTick = PublicMethod.GetServerCurTime();
			long compTick = kPacket.latestTrainingCompleted + currTick;
			long beginTick = kPacket.beginTrainingTime + currTick;
			worker.Set( compTick, beginTick );
			worker.Clear();

			for( int i = 0; i < 30; ++i )
			{
				if( kPacket.unitKind_training[i] == 0 )
					break;

				NrUnitInfo unit_info = NrTSingleton<TableUnitInfo>.Instance.Get( kPacket.unitKind_training[i], NrTSingleton<CTerritory>.Instance.GetUnitLevel( kPacket.unitKind_training[i] ), NrUnitInfoType.UnitType );
				worker.AddUnit( kPacket.unitKind_training[i], kPacket.unitNum_training[i], unit_info.MakeTime );
			}

			// 훈련 완료된 유닛 update
			for( int i = 0; i < kPacket.unitNum; ++i )
			{
				// As in the completed handler, each record's count is a total, and only the
				// positive difference is added as new camp units.
				PROTOCOL.COMMON.UNIT_INFO kInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>();

				int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount( kInfo.i32UnitKind );
				int addCount = kInfo.i32Cnt - unitCount;
				for( int j = 0; j < addCount; ++j )
				{
					NrTSingleton<CTerritory>.Instance.AddCampUnit( kInfo.i32UnitKind, building, false );
				}

				EventTriggerSystem.EventTriggerManager.Instance.OnEvent( typeof( Event_UnitTrainingComplete ), new object[] { kInfo.i32UnitKind } );
				NrTSingleton<NpcGuide>.Instance.CheckCondition();
			}

			if( worker.getTrainingUnitKindNum() <= 0 )
			{
				MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>( "MakeUnit_New4" );
				if( null != makeUnitDlg && makeUnitDlg.GetSelectedBuilding() == building )
				{
					makeUnitDlg.switchUnitTrainingNoneMode();
				}
			}

			// Cash is set after the units are placed, then the jewel-use sound plays on the
			// camera's follow target.
			NrTSingleton<CTerritory>.Instance.SetCash( kPacket.cash );
			AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP );

			UnitConditionDlg uCondition = UIFormManager.Instance.FindUIForm<UnitConditionDlg>( "UnitCondition_New3" );
			if( null != uCondition )
			{
				uCondition.UpdateUnit();
			}
		}
		#endregion TROOP
	}
}
