/*
 * Handles server replies for buying a general, plunder and PvP battle records, plunder detail and
 * replay lists, quest battle entry and quest status. Each handler first reads a header packet from
 * the shared NkDeserializePacket, then reads as many sub-packets as the header's counts say, so
 * the reads must follow the server's write order. Parsed data goes to singleton managers and to
 * any dialogs that are open. The plunder detail handler needs a summary record already stored by
 * the record-list or replay-list handlers, found by plunder id.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using Simulator;
using BaseTable;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
		public static void GS_PVP_GENERAL_BUY_ACK( NkDeserializePacket kDeserializePacket )
		{
			// 보급관
			GS_PVP_GENERAL_BUY_ACK kPacket = kDeserializePacket.GetPacket<GS_PVP_GENERAL_BUY_ACK>();
			
			NrTSingleton<CTerritory>.Instance.SetExploit( kPacket.Exploit, null, true );
			
			// Cash is overwritten with the server's total rather than reduced locally, so the
			// client value always matches the ack.
			NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;
			
			// The purchased unit's kind, level and exp go to MyInfoManager; kInfo.Kind also picks
			// the movie and help UI below.
			PVP_REINFORCEMENT_INFO kInfo = new PVP_REINFORCEMENT_INFO();
			kInfo.Kind = kPacket.Kind;
			kInfo.Level = kPacket.Level;
			kInfo.Exp = kPacket.Exp;
			NrTSingleton<MyInfoManager>.Instance.SetInfo( kInfo );
			
			// 열람수락 하면 내정보 ui 업데이트 하기
			PVP_MyInfoDlg kMyInfoDlg = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo" , "UI Root (2D)" , TsLoadRequest.LoadType.None );
			kMyInfoDlg.UpdateInfo( true );
			
			// 동영상 재생
			string strMovieName = string.Format( "{0}.mp4" , NrTSingleton<TableUnitInfo>.Instance.Get( kInfo.Kind , NrUnitInfoType.TYPE).Code );
			// The file name is the unit table's Code for this kind with ".mp4" appended, so Code X
			// plays X.mp4.
			NrTSingleton<MoviePlayer>.Instance.PlayFromAsset( strMovieName , false , null );
			NrTSingleton<HelpUnitUIManager>.Instance.ShowUI( kInfo.Kind , NrUnitInfoType.INFO );
			
			// 부대선택창이 떠있으면 업데이트
			PVP_BuildSelectDlg kBuildSelectDlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
			// The build-select window is only looked up, not created, so it is refreshed only if
			// it is already open.
			if( kBuildSelectDlg )
			{
				kBuildSelectDlg.UpdateGeneralTab();
				kBuildSelectDlg.UpdateWindow();
			}
			
			// 보석 수 갱신
			PVP_MainUIDlg kMainUI = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if( kMainUI )
			{
				kMainUI.UpdateCash();
			}
			
			// 보석 소모 사운드
			AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP );
			
			Debug.Log("GS_PVP_GENERAL_BUY_ACK");
		}

		public static void GS_PLUNDER_RESULT_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PLUNDER_RESULT_GET_ACK kResultAck = kDeserializePacket.GetPacket<GS_PLUNDER_RESULT_GET_ACK>();
			List<PLUNDER_RESULT_INFO2> ResultInfoList = new List<PLUNDER_RESULT_INFO2>();
			// Exactly page_battle_records_num records follow the header in the stream; with zero,
			// an empty list is still passed on with the total count and page.
			for( int i = 0; i < kResultAck.page_battle_records_num; ++i )
				ResultInfoList.Add( kDeserializePacket.GetPacket<PLUNDER_RESULT_INFO2>() );
			NrTSingleton<BattleRecordManager>.Instance.set_data( kResultAck.total_battle_records_num, kResultAck.page, ResultInfoList );
		}
		
		public static void GS_PVP_PLUNDER_RESULT2_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_PLUNDER_RESULT2_GET_ACK kResultAck = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_RESULT2_GET_ACK>();
			List<PVP_BATTLE_RECORD_INFO> ResultInfoList = new List<PVP_BATTLE_RECORD_INFO>();

			for( int i = 0; i < kResultAck.page_battle_records_num; ++i )
			{
				PVP_BATTLE_RECORD_INFO Info = kDeserializePacket.GetPacket<PVP_BATTLE_RECORD_INFO>();
				ResultInfoList.Add( Info );
			}

			// The PvP record list goes to PVP_BattleRecordManager rather than BattleRecordManager,
			// with the same total/page/list arguments.
			NrTSingleton<PVP_BattleRecordManager>.Instance.set_data( kResultAck.total_battle_records_num, kResultAck.page, ResultInfoList );
		}

		public static void GS_PLUNDER_RESULT_DETAIL_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PLUNDER_RESULT_DETAIL_ACK kDetailAck = kDeserializePacket.GetPacket<GS_PLUNDER_RESULT_DETAIL_ACK>();
			List<PLUNDER_RESULT_UNIT_INFO> UnitInfoList = new List<PLUNDER_RESULT_UNIT_INFO>();
			List<PLUNDER_RESULT_ITEM_INFO> ItemInfoList = new List<PLUNDER_RESULT_ITEM_INFO>();
			List<COMMON.ITEM_INFO> StealItemList = new List<COMMON.ITEM_INFO>();

			// The three lists are read back to back: units first, then items, then stolen items;
			// reading them in another order would misparse the stream.
			for( int i = 0; i < kDetailAck.unit_num; ++i )
				UnitInfoList.Add( kDeserializePacket.GetPacket<PLUNDER_RESULT_UNIT_INFO>() );

			for( int i = 0; i < kDetailAck.item_num; ++i )
				ItemInfoList.Add( kDeserializePacket.GetPacket<PLUNDER_RESULT_ITEM_INFO>() );

			for( int i = 0; i < kDetailAck.steal_item_num; ++i )
			{
				PLUNDER_RESULT_STEAL_ITEM_INFO ItemInfo = kDeserializePacket.GetPacket<PLUNDER_RESULT_STEAL_ITEM_INFO>();
				// Each stolen item is converted to COMMON.ITEM_INFO, with itemcount mapped to
				// ItemNum.
				COMMON.ITEM_INFO Info = new COMMON.ITEM_INFO();
				Info.ItemKind = ItemInfo.itemkind;
				Info.ItemLevel = ItemInfo.itemlevel;
				Info.ItemNum = ItemInfo.itemcount;

				StealItemList.Add( Info );
			}

			New_BattleRecordDlg kDlg = UIFormManager.Instance.GetUIForm<New_BattleRecordDlg>( "battlerecord_new2", "UI Root (2D)", TsLoadRequest.LoadType.None );
			PLUNDER_RESULT_INFO2 plunder_result2 = null;

			// The summary comes from BattleRecordManager when the record dialog is visible;
			// otherwise it is looked up in the chat manager's replay list, with plunderid cast to
			// int.
			if( kDlg.Visible )
				plunder_result2 = NrTSingleton<BattleRecordManager>.Instance.get_plunder_result( kDetailAck.plunderid );
			else
				plunder_result2 = ChatManager.Instance.GetPlunderResultList( (int)kDetailAck.plunderid );

			// If no summary is found, the parsed detail lists are dropped and no detail dialog is
			// shown.
			if( plunder_result2 == null )
				return;

			BattleRecordDetailDlg DetailDlg = UIFormManager.Instance.GetUIForm<BattleRecordDetailDlg>( "BattleRecord_Detail2", "UI Root (2D)", TsLoadRequest.LoadType.None );

			if( DetailDlg != null )
				DetailDlg.set_data( plunder_result2, UnitInfoList, ItemInfoList, StealItemList, kDetailAck.i32RewardPrisoner, kDetailAck.i32RewardHorse );
		}
		
		public static void GS_PLUNDER_REPLAY_LIST_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PLUNDER_REPLAY_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<GS_PLUNDER_REPLAY_LIST_GET_ACK>();
			
			for( int i = 0; i < kPacket.iMaxCnt ; ++i )
			{
				// Records are appended to the chat manager's list. Once all iMaxCnt are read,
				// StartResultReplay is cleared and the chat list is drawn again.
				ChatManager.Instance.AddPlunderResultList( kDeserializePacket.GetPacket<PLUNDER_RESULT_INFO2>() );
			}
			
			ChatManager.Instance.StartResultReplay = false;
			ChatManager.Instance.RenderCurrentChatList( true );
		}
		
		public static void GS_QUEST_BATTLE_ENTER_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_QUEST_BATTLE_ENTER_ACK kPacket = kDeserializePacket.GetPacket<GS_QUEST_BATTLE_ENTER_ACK>();
			// Any nonzero result is logged, and the handler returns before any quest or battle
			// state changes.
			if (kPacket.Result != 0)
			{
				NDebug.Log("GS_QUEST_BATTLE_ENTER_ACK Result:{0}", kPacket.Result);
				return;
			}

			// The intro movie is queued only for the RTS tutorial package with QuestKind 1.
			if( NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial((int)kPacket.QuestPackageKind) && kPacket.QuestKind == 1 )
			{
				// 프롤로그 영상 추가후 튜토리얼 동영상 재생
				NrTSingleton<MoviePlayer>.Instance.AddMovieQueue( "gt_intro.mp4" );
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("프롤로그 동영상 시작");
			}

			// The ack, the map hash and the deserializer itself are stored in GlobalFunc before
			// the stage move is reserved.
			GlobalFunc.gs_quest_battle_enter_ack = kPacket;

			GlobalFunc.MapVersionHash = kPacket.Maphashkey;

			NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);

			
			byte type = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
			// battle_mode is always one of these two strings, so the else-if below runs for every
			// non-siege quest.
			GlobalFunc.battle_mode = NrTSingleton<QuestManager>.Instance.IsSIEGE(type) ? "siege_quest" : "pvp_quest";

			GlobalFunc.battle_packet = kDeserializePacket;
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(true));
			
			// 이벤트 로깅
			int nQuestOrder = NrTSingleton<QuestManager>.Instance.Order( kPacket.QuestPackageKind , kPacket.QuestGroupKind , kPacket.QuestKind );
			if( GlobalFunc.battle_mode == "siege_quest" )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Realm-Train", nQuestOrder.ToString(), "진입", 0);
			}
			else if( GlobalFunc.battle_mode == "pvp_quest" )
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Strategy-Story", nQuestOrder.ToString(), "진입", 0);
				// Order 0 logs the tutorial start and orders 1 to 5 log that chapter number. Other
				// orders log only the custom event above.
				if( nQuestOrder == 0 )
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Strategy 튜토리얼 시작");
				}
				else if( nQuestOrder > 0 && nQuestOrder < 6 )
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog(string.Format("Strategy Story {0} 장 시작", nQuestOrder));
				}
			}

		}
		
		public static void GS_QUEST_INFO_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_QUEST_INFO_NFY kPacket = kDeserializePacket.GetPacket<GS_QUEST_INFO_NFY>();
			for (int i = 0; i < kPacket.Cnt; ++i)
			{
				QUEST_INFO info = kDeserializePacket.GetPacket<QUEST_INFO>();
				// Only the value 1 counts as complete; any other value marks the quest as not
				// complete.
				bool bComplete = (info.ui8IsComplete == 1);
				NrTSingleton<QuestManager>.Instance.SetComplete(info.QuestPackageKind, info.QuestGroupKind, info.QuestKind, bComplete);
				NrTSingleton<QuestManager>.Instance.SetTakenResources(info.QuestPackageKind, info.QuestGroupKind, info.QuestKind, info.i32Rice, info.i32Tree, info.i32Star);
			}

			// 지휘소 Create 과정에서 들어 온 패킷의 Ack 을 받기 위해서
			// CTerritory.NetworkUpdate 안에서 처리해야하므로 아래 작업은 넘긴다.
			if ( null == SimBattleStage.battleRoom )
			{
				NrTSingleton<QuestManager>.Instance.Completed();
			}

			NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();

			// Nickname input is triggered only while the territory scene is current; the building
			// count above is updated in every scene.
			if (Scene.CurScene == Scene.Type.TERRITORY)
			{
				NrTSingleton<CTerritory>.Instance.NickNameInput();
			}
		}
	}
}
