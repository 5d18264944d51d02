/*
 * Handlers for server packets about roulette tickets and spins, relogin after leaving the seat,
 * conquest target search and results, and guild create, delete, update, apply, join and leave.
 * Each one pulls a typed header with GetPacket and checks its result code. It then writes into
 * shared singletons (CUser, CTerritory, Inventory, ConquestWorker, NewGuildManager) and refreshes
 * any matching dialog that is open. Some packets have records after the header, which are read
 * with more GetPacket calls in order, so the header must be read first. The conquest search stores
 * its packet in GlobalFunc static fields for the battle stage that runs next.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		#region Roulette

		/// <summary>
		/// Overwrites the whole roulette state of one slot type from the packet: ticket counts,
		/// refill times, reset time and rewards. It then sets roulette_Init. An open dialog reloads
		/// its data and goes back to idle, and InitCheckFlag runs only after that refresh.
		/// </summary>
		public static void GS_ROULETTE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_ROULETTE_GET_NFY kRouletteGetNfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ROULETTE_GET_NFY>();
			// The packet's type byte is cast straight to eSlotType, so it must match a value that
			// GetRoulette accepts.
			CUser.ROULETTE_DATA tRouletteData = NrTSingleton<CUser>.Instance.GetRoulette((NrRoulette.eSlotType)kRouletteGetNfy.type);
			
			tRouletteData.TicketNum = kRouletteGetNfy.ticketNum;
			tRouletteData.TicketDailyNum = kRouletteGetNfy.ticketDailyNum;
			tRouletteData.TicketVipNum = kRouletteGetNfy.ticketVipNum;
			tRouletteData.TicketDailyTime = kRouletteGetNfy.ticketDailyTime;
			tRouletteData.TicketVipTime = kRouletteGetNfy.ticketVipTime;
			tRouletteData.RouletteResetTime = kRouletteGetNfy.rouletteResetTime;
			tRouletteData.SetRewardData(kRouletteGetNfy.reward);

			NrTSingleton<CUser>.Instance.roulette_Init = true;

			RouletteDlg kDialog = UIFormManager.Instance.FindUIForm<RouletteDlg>();

			// Only a dialog that exists and whose GameObject is active is refreshed. A hidden or
			// closed dialog shows nothing new until it reads the data again.
			if( kDialog != null && kDialog.gameObject.activeSelf == true )
			{
				kDialog.InitRouletteData();
				kDialog.InitStateIdle();
			}

			tRouletteData.InitCheckFlag();
			
			// HashLogWrite only controls this verbose trace. The state above is applied whether or
			// not the flag is set.
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log(string.Format("[GS_ROULETTE_GET_NFY] uid:{0} type:{1} subType:{2} ticketNum:{3} ticketDailyNum:{4} ticketDailyTime:{5} ticketVipNum:{6} ticketVipTime:{7} rouletteResetTime:{8}",
					kRouletteGetNfy.uid, kRouletteGetNfy.type, kRouletteGetNfy.subType, kRouletteGetNfy.ticketNum, kRouletteGetNfy.ticketDailyNum, kRouletteGetNfy.ticketDailyTime, kRouletteGetNfy.ticketVipNum, kRouletteGetNfy.ticketVipTime, kRouletteGetNfy.rouletteResetTime));
			}
		}

		/// <summary>
		/// Handles the reply to a ticket purchase. The purchase button check is released first, for
		/// every result. Results 0 and 5 run the same update (cash, ticket counts and times, dialog
		/// refresh) and differ only in the message shown. Any other result shows the failure
		/// message and changes no local state. This reply never touches RouletteResetTime or the
		/// rewards.
		/// </summary>
		public static void GS_ROULETTE_TICKET_BUY_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_ROULETTE_TICKET_BUY_ACK kRouletteTicketBuyAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ROULETTE_TICKET_BUY_ACK>();
			
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck((int)PVP_ButtonManager.E_FUNCTION.BUY_SHIFT_TICKET_ITEM);
			
			CUser.ROULETTE_DATA tRouletteData = NrTSingleton<CUser>.Instance.GetRoulette((NrRoulette.eSlotType)kRouletteTicketBuyAck.type);
			
			// Result 0 is the only case that shows the success message.
			if (kRouletteTicketBuyAck.result == 0)
			{
				NrTSingleton<CUser>.Instance.Cash = kRouletteTicketBuyAck.nowCash;
				
				tRouletteData.TicketNum = kRouletteTicketBuyAck.ticketNum;
				tRouletteData.TicketDailyNum = kRouletteTicketBuyAck.ticketDailyNum;
				tRouletteData.TicketVipNum = kRouletteTicketBuyAck.ticketVipNum;
				tRouletteData.TicketDailyTime = kRouletteTicketBuyAck.ticketDailyTime;
				tRouletteData.TicketVipTime = kRouletteTicketBuyAck.ticketVipTime;

				RouletteDlg kDialog = UIFormManager.Instance.FindUIForm<RouletteDlg>();

				if( kDialog != null && kDialog.gameObject.activeSelf == true )
				{
					kDialog.InitRouletteData();
				}
				
				PVP_BuildSelectDlg kPvpBuildSelectDlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>();
				
				if( kPvpBuildSelectDlg != null && kPvpBuildSelectDlg.gameObject.activeSelf == true )
				{
					kPvpBuildSelectDlg.UpdateUserPoint();
				}

				GlobalFunc.SetSystemMessage((int)GameSystemMessage.eStringTable.BUY_SHIFT_TICKET_SUCCESS);
			}
			else if (kRouletteTicketBuyAck.result == 5)
			{				
				NrTSingleton<CUser>.Instance.Cash = kRouletteTicketBuyAck.nowCash;
				
				tRouletteData.TicketNum = kRouletteTicketBuyAck.ticketNum;
				tRouletteData.TicketDailyNum = kRouletteTicketBuyAck.ticketDailyNum;
				tRouletteData.TicketVipNum = kRouletteTicketBuyAck.ticketVipNum;
				tRouletteData.TicketDailyTime = kRouletteTicketBuyAck.ticketDailyTime;
				tRouletteData.TicketVipTime = kRouletteTicketBuyAck.ticketVipTime;

				RouletteDlg kDialog = UIFormManager.Instance.FindUIForm<RouletteDlg>();
				
				if( kDialog != null && kDialog.gameObject.activeSelf == true )
				{
					kDialog.InitRouletteData();
				}
				
				PVP_BuildSelectDlg kPvpBuildSelectDlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>();
				
				if( kPvpBuildSelectDlg != null && kPvpBuildSelectDlg.gameObject.activeSelf == true )
				{
					kPvpBuildSelectDlg.UpdateUserPoint();
				}

				GlobalFunc.SetSystemMessage((int)GameSystemMessage.eStringTable.NOT_ENOUGH_CASH);
			}
			else
			{
				GlobalFunc.SetSystemMessage((int)GameSystemMessage.eStringTable.BUY_SHIFT_TICKET_FAIL);
			}
			
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log(string.Format("[GS_ROULETTE_TICKET_BUY_ACK] uid:{0} type:{1} result:{2} ticketNum:{3} ticketDailyNum:{4} ticketDailyTime:{5} ticketVipNum:{6} ticketVipTime:{7}",
					kRouletteTicketBuyAck.uid, kRouletteTicketBuyAck.type, kRouletteTicketBuyAck.result, kRouletteTicketBuyAck.ticketNum, kRouletteTicketBuyAck.ticketDailyNum, kRouletteTicketBuyAck.ticketDailyTime, kRouletteTicketBuyAck.ticketVipNum, kRouletteTicketBuyAck.ticketVipTime));
			}
		}

		/// <summary>
		/// Handles the result of a spin. Result 0 writes the ticket fields and reset time and sets
		/// roulette_Init. Every nonzero result leaves local ticket data as it was, shows a fixed
		/// error box, and returns an open dialog to idle.
		/// </summary>
		public static void GS_ROULETTE_ACTION_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_ROULETTE_ACTION_ACK kRouletteActionAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ROULETTE_ACTION_ACK>();
			
			CUser.ROULETTE_DATA tRouletteData = NrTSingleton<CUser>.Instance.GetRoulette((NrRoulette.eSlotType)kRouletteActionAck.type);
			
			if (kRouletteActionAck.result == 0)
			{
				tRouletteData.TicketNum = kRouletteActionAck.ticketNum;
				tRouletteData.TicketDailyNum = kRouletteActionAck.ticketDailyNum;
				tRouletteData.TicketVipNum = kRouletteActionAck.ticketVipNum;
				tRouletteData.TicketDailyTime = kRouletteActionAck.ticketDailyTime;
				tRouletteData.TicketVipTime = kRouletteActionAck.ticketVipTime;
				
				tRouletteData.RouletteResetTime = kRouletteActionAck.rouletteResetTime;

				NrTSingleton<CUser>.Instance.roulette_Init = true;

				RouletteDlg kDialog = UIFormManager.Instance.FindUIForm<RouletteDlg>();

				if( kDialog != null && kDialog.gameObject.activeSelf == true )
				{
					// PickRouletteItem gets the server's chosen kind, level and count before
					// SetRewardData replaces the reward list. InitRouletteData then redraws from
					// the new data. The reward write sits inside this open-dialog check.
					kDialog.PickRouletteItem((NrRoulette.eSlotType)kRouletteActionAck.type, kRouletteActionAck.targetItemKind, kRouletteActionAck.targetItemLevel,kRouletteActionAck.targetItemNum);
					tRouletteData.SetRewardData(kRouletteActionAck.reward);
					kDialog.InitRouletteData();
				}
			}
			else
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, "Error", "Ticket Information is Different");

				RouletteDlg kDialog = UIFormManager.Instance.FindUIForm<RouletteDlg>();
				
				if( kDialog != null && kDialog.gameObject.activeSelf == true )
				{
					// InitStateIdle runs before InitRouletteData, so the dialog leaves its
					// spinning state and then redraws the unchanged ticket data.
					kDialog.InitStateIdle();
					kDialog.InitRouletteData();
				}
			}
			
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log(string.Format("[GS_ROULETTE_ACTION_ACK] uid:{0} type:{1} result:{2} ticketNum:{3} ticketDailyNum:{4} ticketDailyTime:{5} ticketVipNum:{6} ticketVipTime:{7} rouletteResetTime:{8}",
					kRouletteActionAck.uid, kRouletteActionAck.type, kRouletteActionAck.result, kRouletteActionAck.ticketNum, kRouletteActionAck.ticketDailyNum, kRouletteActionAck.ticketDailyTime, kRouletteActionAck.ticketVipNum, kRouletteActionAck.ticketVipTime, kRouletteActionAck.rouletteResetTime));
			}
		}
		#endregion

		/// <summary>
		/// Sets the map, then reads i32Cnt BUILD_INFO records that follow the header in the same
		/// packet and adds each one to the territory. byType 4 picks TerritoryStage and byType 2
		/// picks LobbyStage. Any other value leaves kTargetScene null, so no stage change happens.
		/// GetTutoStatus runs in every case.
		/// </summary>
		public static void GS_LEFTSEAT_RELOGIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			var kReliginInfo = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LEFTSEAT_RELOGIN_ACK>();

			NrTSingleton<CTerritory>.Instance.SetMapUniq(kReliginInfo.i16MapUniq);
			
			// If i32Cnt is zero or negative, no building records are read.
			for (int i = 0; i < kReliginInfo.i32Cnt; i++)
			{
				var kBuildingInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BUILD_INFO>();
				NrTSingleton<CTerritory>.Instance.AddBuilding(kBuildingInfo);
			}

			Teldetec.Framework.Stage.AStage kTargetScene = null;

			if (kReliginInfo.byType == 4)
			{
				kTargetScene = new TerritoryStage();
			}
			else if (kReliginInfo.byType == 2)
			{
				kTargetScene = new LobbyStage();
			}

			// LogoutProgress gets the chosen stage and false. It is skipped entirely when byType
			// matched neither case.
			if (kTargetScene != null)
				NrTSingleton<LoginStageWorker>.Instance.LogoutProgress (kTargetScene, false);

			NrTSingleton<LobbyTutorial>.Instance.GetTutoStatus();
		}

		/// <summary>
		/// On a nonzero Result, each if compares the same value, so at most one branch runs; a code
		/// not listed returns silently. CON_RESULT_FAIL_BALANCE opens a dialog instead of a
		/// message, and IN_MY_POWER and LOCK_SERVER share one text entry. On success, the packet is
		/// stored globally, the matchup dialog is filled in, and the move to SimBattleStage is
		/// reserved last.
		/// </summary>
		public static void GS_CONQUEST_TARGET_SEARCH_ACK( NkDeserializePacket kDeserializePacket )
        {
            PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_ACK kAckPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_ACK>();
            
            if( kAckPacket.Result != 0 )
            {
                if(kAckPacket.Result == NrConst.eSTH_SEARCH_ERROR.CON_RESULT_FAIL_MASTERY_LEVEL_GAP)
                     GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System","297"));
                if(kAckPacket.Result == NrConst.eSTH_SEARCH_ERROR.CON_RESULT_FAIL_IN_MY_POWER)
                     GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System","298"));
                if(kAckPacket.Result == NrConst.eSTH_SEARCH_ERROR.CON_RESULT_FAIL_LOW_POINT)
                     GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System","299"));
                if(kAckPacket.Result == NrConst.eSTH_SEARCH_ERROR.CON_RESULT_FAIL_OTHER)
                     GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System","300"));
                if(kAckPacket.Result == NrConst.eSTH_SEARCH_ERROR.CON_RESULT_FAIL_BALANCE)
                     UIFormManager.Instance.OpenUIForm<NotMatch_FirstPlaceUserDlg>( NotMatch_FirstPlaceUserDlg.FORM_NAME );
                if(kAckPacket.Result == NrConst.eSTH_SEARCH_ERROR.CON_RESULT_FAIL_LOCK_SERVER)
                     GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System","298"));
                
                return;
            }
            
            // These GlobalFunc statics carry the search result across the stage change. The
            // deserializer object itself is stored too, so later readers of battle_packet work on
            // this same instance.
            GlobalFunc.gs_conquest_target_search_ack = kAckPacket;
            GlobalFunc.MapVersionHash = kAckPacket.MapHash;
            GlobalFunc.battle_mode = "conquest";
            GlobalFunc.battle_packet = kDeserializePacket;
            
            MPButtonDlg kDlg = UIFormManager.Instance.OpenUIForm<MPButtonDlg>(MPButtonDlg.FORM_NAME);
            kDlg.SetActiveUserInfo( true );
            // Attacker and defender rows each take balance score, foot control point and matching
            // score in that order.
            kDlg.SetUserInfo( MPButtonDlg.eUserType.UT_ATTACKER, kAckPacket.AttackBalanceScore, kAckPacket.AttackFootControlPoint, kAckPacket.AttackerMatchingScore );
            kDlg.SetUserInfo( MPButtonDlg.eUserType.UT_DEFENSE, kAckPacket.DefenseBalanceScore, kAckPacket.DefenseFootControlPoint, kAckPacket.DefenseMatchingScore );
            
            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( new SimBattleStage( true ) );
        }

		/// <summary>
		/// DestroyPercent is logged first, in every case. With no battleRoom the method returns
		/// before the loading spinner is hidden. A negative Result hides the spinner and stops.
		/// Result 1 or more fills the result dialog and stops. Only Result 0 goes on to update
		/// rice, inventory, guide, conquest target and news.
		/// </summary>
		public static void GS_CONQUEST_RESULT_SET_ACK( NkDeserializePacket kDeserializePacket )
        {
            PROTOCOL.GAME.GS_CONQUEST_RESULT_SET_ACK kToPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CONQUEST_RESULT_SET_ACK>();
            NDebug.Log(string.Format("GS_CONQUEST_RESULT_SET_ACK DestroyPercent = {0}", kToPacket.DestroyPercent));
            
            if( null == SimBattleStage.battleRoom )
                return ;
            
            GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER );
            
            if( kToPacket.Result < 0 )
                return ;
            
            List<UsedUnitData> kList0 = new List<UsedUnitData>();
            
            // Reads fixed slots up to DEFENSER_USED_UNIT_KIND_NUM. A kind of zero or less marks an
            // empty slot and is skipped, and the count, level and type arrays are indexed with the
            // same i.
            for( int i = 0; i < (int)enCommon.DEFENSER_USED_UNIT_KIND_NUM; ++i )
            {
                if( 0 >= kToPacket.UsedUnitKind[i] )
                    continue;
                
                UsedUnitData kUnitData = new UsedUnitData();
                kUnitData._unitKind = kToPacket.UsedUnitKind[i];
                kUnitData._unitCnt = kToPacket.UsedUnitCnt[i];
                kUnitData._unitLevel = kToPacket.UsedUnitLevel[i];
                kUnitData._unitType = kToPacket.UsedUnitType[i];
                
                kList0.Add( kUnitData );
            }
            
            List<UsedItemData> kList1 = new List<UsedItemData>();

			// Loops over the length of offense_used_item_kind and indexes the level and num arrays
			// with the same i, so they must be at least as long. Only a kind of exactly 0 is
			// skipped here, unlike the unit loop's <= 0.
			for (int i = 0; i < kToPacket.offense_used_item_kind.Length; i++)
			{
				UsedItemData  kItemData = new UsedItemData();

				if( 0 == kToPacket.offense_used_item_kind[i] )
					continue ;

				kItemData.itemkind = kToPacket.offense_used_item_kind[i];
				kItemData.itemlevel = kToPacket.offense_used_item_level[i];
				kItemData.itemnum = kToPacket.offense_used_item_num[i];

				kList1.Add(kItemData);
			}
            
			BattleResultDlg kDlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>( BattleResultDlg.FORM_NAME );
			
			if( null != kDlg ) // resultData -> ui 설정.
			{
				BattleResultDlg.UIInfo sInfo = new BattleResultDlg.UIInfo( );
				sInfo.DestroyRate = kToPacket.DestroyPercent;
				sInfo.GetScore = kToPacket.UpdateScore;
				sInfo.GetRice = kToPacket.AddRice;
                sInfo.TotalRice = kToPacket.TargetRice;
				sInfo.UsedUnitData = kList0;
				sInfo.UsedItemData = kList1;
                sInfo.IsShowDestroyRate = true;
                sInfo.IsShowScore = true;
                sInfo.IsShowGetRice = true;
                sInfo.IsShowGetTree = true;
                sInfo.IsShowUsedResource = true;
                sInfo.IsShowUsedUnit = true;
				sInfo.IsConquest = true;
				
				// The reset comes before SetAndActionUI so values from an earlier battle do not
				// remain in the reused dialog.
				kDlg.ResetAndInitValue();
				kDlg.SetAndActionUI(sInfo);
 
                // 결과창 전략 변경으로 Open할 시기를 정함.
                // Conquest 성공시 BattleResult_Conquest 에서 Open을 담당함.
                if( 100 > kToPacket.DestroyPercent )
                    kDlg.Open();
                else
                    NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg( false );
                
            }
			
			// Together with the earlier negative check, this return means only Result 0 reaches
			// the state updates below.
			if( 1 <= kToPacket.Result )
				return;

            NrTSingleton<CTerritory>.Instance.SetRice(kToPacket.TotalRice, null, true);
			
			// The inventory is emptied and then refilled from ItemNum ITEM_INFO records that
			// follow the header. The packet therefore replaces the whole item list rather than
			// adding to it.
			NrTSingleton<Inventory>.Instance.ItemClear();
			
			for( int i = 0; i < kToPacket.ItemNum; ++i )
			{
				PROTOCOL.COMMON.ITEM_INFO Info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(Info.ItemKind, Info.ItemLevel, Info.ItemNum);
			}
			
			NrTSingleton<NpcGuide>.Instance.CheckCondition();
			
			if( SimBattleStage.simulator.FrameHashLogger.active == true )
			{
				string szCofirmFilePath = "";
				
                MPLOG.Log("SAVE -------- REPLAY!");
			  	if(kToPacket.SIMULATEVALID == 0 && GlobalFunc.IsDev() == true )
				{
					GlobalFunc.FTPUpload( "ftp://ftp.example/", "<ftp-user>", "<ftp-password>", szCofirmFilePath, GlobalFunc.FTPFileType.Text );
				}
			}

            // The defender's UID, current plunder gold and current destroy percent are stored
            // before CanReward is asked. The news entry is added only when that check is true
            // against the updated state.
            NrTSingleton<ConquestWorker>.Instance.SetTargetInfoUpdate(kToPacket.i64DefenserUID, kToPacket.i32PlunderGold_Cur, kToPacket.i32DestroyPercent_Cur);            
            if( NrTSingleton<ConquestWorker>.Instance.CanReward() == true )
			{
				NrTSingleton<NewsManager>.Instance.Add(new News_ConquestRewardAvailable());
			}
			
			// The analytics event fires only on the Result 0 path that reaches the end of the
			// method.
			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent( "Scenario", "모드 별", "Realm-Conquer" );
		}

        /// <summary>
		/// 정복 중에 타겟의 플레이어가 최대 정복 가능한 자원을 설정해주는 요청에 대한 패킷
		/// </summary>
        public static void GS_CONQUEST_TARGET_MAXGOLD_SET_NFY( NkDeserializePacket kDeserializePacket )
        {
            PROTOCOL.GAME.GS_CONQUEST_TARGET_MAXGOLD_SET_NFY kToPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CONQUEST_TARGET_MAXGOLD_SET_NFY>();

            // Forwards the target UID and max gold to ConquestWorker. No result code is checked.
            NrTSingleton<ConquestWorker>.Instance.SetTargetMaxGold(kToPacket.i64TargetUID, kToPacket.i32MaxGold);
        }

		// 길드 생성
		public static void GS_NEWGUILD_CREATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// On success, the guild name decoded here replaces the "param" token in the notice.
			// The create dialog closes, an open guild dialog is told, the territory rice is set
			// from the packet's i32GoldCur, and the league achievement is recorded. Some error
			// codes share one text entry, and codes not listed show nothing.
			var kSCPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_CREATE_ACK>();

			var guildName = TKString.NEWString(kSCPacket.strGuildName);

			switch (kSCPacket.i32Result)
			{
				case (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_SUCCESS:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "161");
						var message = string.Empty;
						// ReplaceParam writes its output into message, which starts empty. It is
						// filled from textMessage with "param" replaced by the guild name.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage, "param", guildName);
						GlobalFunc.SetSystemMessage(message);

						// 길드 생성창은 닫아준다.
						UIFormManager.Instance.CloseUIForm(GuildOpenDlg.FORM_NAME);

						var kGuildDialog = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
						if (kGuildDialog != null)
						{
							kGuildDialog.OnReceived_GuildCreated();
						}

						NrTSingleton<CTerritory>.Instance.SetRice(kSCPacket.i32GoldCur, null, true);

						NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.LEAGUE, 1);
					}
					break;
				case (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_FAIL:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "162");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;

				// Both codes fall through to the same message.
				case (int)BaseErrorCode.Err_700_side_where:
				case (int)BaseErrorCode.Err_200_inuse_name:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "170");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;
				case (int)BaseErrorCode.eAccount_Err_Not_Enough_Cash:
					{
						// 캐쉬 부족.
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "172");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;
				// 이미 가입된 길드가 있는 상태.
				case (int)BaseErrorCode.Err_11_GuildMaxNum:
				// Both codes fall through to the same message, which the existing comment ties to
				// already being in a guild.
				case (int)BaseErrorCode.Err_11_GuildCreate:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "171");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// On success, guild data is cleared and left in the same Clear-then-Leave order as the
		/// self-leave handler. The guild and news dialogs close and chat is emptied. Only the
		/// success and generic fail codes are handled; any other result does nothing.
		/// </summary>
		public static void GS_NEWGUILD_DELETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			var kSCPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_DELETE_ACK>();

			switch (kSCPacket.i32Result)
			{
				case (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_SUCCESS:
					{
						NrTSingleton<NewGuildManager>.Instance.Clear();
						NrTSingleton<NewGuildManager>.Instance.Leave();
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "163");
						GlobalFunc.SetSystemMessage(textMessage);

						// 길드 창은 닫아준다.
						UIFormManager.Instance.CloseUIForm(GuildDlg.FORM_NAME4);
						// 길드 소식 창도 닫아준다.
						UIFormManager.Instance.CloseUIForm(Guild_NotifyDlg.FORM_NAME);
						ChatManager.Instance.ClearChatList();
					}
					break;
				case (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_FAIL:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "164");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;
			}
		}

		/// <summary>
		/// On success, both message strings are decoded, and isRecruit above zero becomes the
		/// recruit flag. On any failure, an open guild dialog gets OnReceived_RecruitDisabled, even
		/// for codes that show no message.
		/// </summary>
		public static void GS_NEWGUILD_UPDATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			var kSCPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_UPDATE_ACK>();
			if (kSCPacket.i32Result == (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_SUCCESS)
			{
				var message = TKString.NEWString(kSCPacket.strGuildMessage);
				var recruitMessage = TKString.NEWString(kSCPacket.szRecruitMessage);
				// The guild message, recruit flag and recruit message are passed together, so one
				// update replaces all three.
				NrTSingleton<NewGuildManager>.Instance.ChangeGuildMessage(message, kSCPacket.isRecruit > 0, recruitMessage);

				var kGuildDialog = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
				if (kGuildDialog != null)
				{
					kGuildDialog.OnReceived_GuildMessage(kSCPacket);
				}
			}
			else
			{
				if (kSCPacket.i32Result == (int)BaseErrorCode.eGuildMaster_Err_Time_Limit_Something_Change_Proc)
				{
					var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "228");
					GlobalFunc.SetSystemMessage(textMessage);
				}
				else if (kSCPacket.i32Result == (int)BaseErrorCode.eGuildMaster_Err_Same_Message_Non_Strict)
				{
					var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "229");
					GlobalFunc.SetSystemMessage(textMessage);
				}
				var kGuildDialog = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
				if (kGuildDialog != null)
				{
					kGuildDialog.OnReceived_RecruitDisabled();
				}
			}
		}

		/// <summary>
		/// On success, the applicant entry from the packet is added before the notice shows the
		/// guild name. Code 6002 and the duplicate sign-up code get their own texts, and every
		/// other result shows the generic failure text.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_APPLY_ACK(NkDeserializePacket kDeserializePacket)
		{
			var kGSP = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_ACK>();

			var guildName = TKString.NEWString(kGSP.strGuildName);

			switch (kGSP.i32Result)
			{
				case (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_SUCCESS:
					// 자신의 신청에 성공한 경우.
					// 기본 메세지.
					NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo(kGSP.ApplicantInfo);
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "173");
						var message = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage,"param",guildName);
						GlobalFunc.SetSystemMessage(message);
					}
					break;
				case 6002:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "202");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;
				case (int)BaseErrorCode.eGuild_Err_Duplicate_Sign_Up:
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "174");
						var message = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage, "param", guildName);
						GlobalFunc.SetSystemMessage(message);
					}
					break;
				default:
					{
						// 기본 메세지.
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "175");
						GlobalFunc.SetSystemMessage(textMessage);
					}
					break;
			}
		}

        /// <summary>
        /// Only logs the result code, at error level, for every value. No state or UI changes.
        /// </summary>
        public static void GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
        {
            var kGSP = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK>();
		    NDebug.LogError("GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK : " + kGSP.i32Result);
        }

		/// <summary>
		/// Works out three flags, then calls the guild dialog callbacks in a fixed order: members,
		/// then applicants, then joined. Example: the server approves the local user, so all three
		/// flags become true and all three callbacks run.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_JOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			var kGSP = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_ACK>();

			// 이 요청의 대상자
			var tUnique = NrTSingleton<CUser>.Instance.UID;

			bool isMemberPacket = false;
			bool isApplicant = false;
			bool isJoined = false;
			// 승인
			if (kGSP.i32Result == (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_SUCCESS)
			{
				// On success the applicant is removed whether the request was approved or
				// rejected.
				NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(kGSP.i64PersonID_NewMember);
				isApplicant = true;
				// 승인한 경우.
				if (kGSP.bApprove > 0)
				{
					isMemberPacket = true;
					// 길드에 가입한 대상이 다른사람일 경우.
					if (kGSP.i64PersonID_NewMember != tUnique)
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "165");
						var message = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage, "param", TKString.NEWString(kGSP.strName_NewMember));
						GlobalFunc.SetSystemMessage(message);

						NrTSingleton<NewGuildManager>.Instance.AddMemberInfo(kGSP.NewGuildMemberInfo);
					}
					// 자신일 경우.
					else
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "169");
						var message = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage, "param", TKString.NEWString(kGSP.strGuildName));
						GlobalFunc.SetSystemMessage(message);

						// Only the joining user's own client calls AddJoin and records the
						// achievement. Other clients add the member info instead.
						NrTSingleton<NewGuildManager>.Instance.AddJoin();
						isJoined = true;

						NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.LEAGUE, 1);
					}
				}
				else
				{
					// 거부.
					// 거부한 대상이 나일 경우.
					if (kGSP.i64PersonID_NewMember == tUnique)
					{
						var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "166");
						var message = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage, "param", TKString.NEWString(kGSP.strGuildName));
						GlobalFunc.SetSystemMessage(message);
					}
				}

				// The castle guild war apply list is refreshed only on success.
				var kCastle_GuildWarDlg = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>(Castle_GuildWarDlg.FORM_NAME);

				if (kCastle_GuildWarDlg != null)
				{
					kCastle_GuildWarDlg.UpdateApplyList();
				}
			}
			// 실패
			else
			{
				// 이미 길드에 속해 있습니다.
				if (0L < kGSP.i64CurGuildID)
				{
					NrTSingleton<NewGuildManager>.Instance.RemoveApplicant(kGSP.i64PersonID_NewMember);
					isApplicant = true;
				}
			}
			// 가입 승인 결과가 나타나서, NewGuildMemberList 갱신이 필요한 상태.
			var kGuildDialog = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
			if (kGuildDialog != null)
			{
				if (isMemberPacket)
				{
					kGuildDialog.OnGuildMemberChanged();
				}
				if (isApplicant)
				{
					kGuildDialog.OnGuildApplicantChanged();
				}
				if (isJoined)
				{
					kGuildDialog.OnGuildJoined();
				}
			}
		}

		/// <summary>
		/// Handles only a successful result. When the leaver is the local user, guild state,
		/// dialogs, chat and siege state are cleared. For another member, that member is removed
		/// and an open guild dialog is refreshed. The siege manager's LeaveGuild runs in both
		/// cases.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_LEAVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			var kGSP = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_LEAVE_ACK>();
			if (kGSP.i32Result == (int)BaseErrorCode.eBASE_RESULT_CODE.BASE_RESULT_SUCCESS)
			{
				if (kGSP.i64PersonID == NrTSingleton<CUser>.Instance.UID)
				{
					var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "167");
					var message = string.Empty;
					// The guild name is taken from the manager before Clear and Leave run below,
					// so the notice uses the state as it was before those calls.
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage, "param", NrTSingleton<NewGuildManager>.Instance.GetGuildName());
					GlobalFunc.SetSystemMessage(message);

					// 자신이 길드를 탈퇴했으니까 길드 관련 UI닫아주고 초기화
					NrTSingleton<NewGuildManager>.Instance.Clear();
					NrTSingleton<NewGuildManager>.Instance.Leave();
					UIFormManager.Instance.CloseUIForm(GuildDlg.FORM_NAME4);
					UIFormManager.Instance.CloseUIForm("Guild_MemberNews2");
					ChatManager.Instance.ClearChatList();

					// Clear is passed the siege manager's own current state.
					MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Clear(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState());
				}
				else
				{
					var textMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "167");
					var message = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, textMessage,"param",TKString.NEWString(kGSP.strCharName));
					GlobalFunc.SetSystemMessage(message);

					// Another member left: he is off the guild's members, and off the members' tab.
					NrTSingleton<NewGuildManager>.Instance.RemoveGuildMember(kGSP.i64PersonID);
					GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
					if (dlg != null)
						dlg.OnReceived_MemberDischarged();
				}

				// Runs for both the local user and other members, with the leaver's person ID.
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.LeaveGuild(kGSP.i64PersonID);
			}
		}
    }
}
