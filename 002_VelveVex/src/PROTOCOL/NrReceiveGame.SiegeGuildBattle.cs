/*
 * Handles server packets for siege guild battles, PvP map rewards and achievements, PvP seasons,
 * conquest, coupons and ranking events. Each handler reads a header struct from the deserializer
 * first. List handlers then read as many follow-up records from that same deserializer as the
 * header's count says, so reads must stay in that order. Results go into singleton managers, into
 * CTerritory and CUser resources, and into UI forms. Several list handlers clear their manager
 * before the loop, so each notification replaces the earlier list. Result codes differ by packet:
 * most treat 0 as success, but the start-battle acknowledgement treats 1 as success.
 */
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using Simulator;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Rebuilds all PvP map reward flags from scratch. Both managers are cleared before any
		/// record is read, so a count of 0 leaves no reward data at all.
		/// </summary>
		public static void GS_PVP_MAP_REWARD_LIST_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_MAP_REWARD_LIST_GET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_PVP_MAP_REWARD_LIST_GET_NFY>();

			NrTSingleton<UsemapAchieveManager>.Instance.Clear_UsemapReward_Data();
			NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Clear_NormalReward_Data();

			// Each pass reads the next PVP_MAP_REWARD_INFO record. Battle type 4 goes to the
			// usemap manager, which takes no battle type. Every other type goes to the normal
			// manager with its battle type, so a record with type 2 is stored there under type 2.
			for(int i =0; i < packet.i32TotalCount; ++i)
			{
				global::PROTOCOL.COMMON.PVP_MAP_REWARD_INFO tResInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.PVP_MAP_REWARD_INFO>();

				// 긴급전일경우.
				if(tResInfo.byBattleType == 4)
				{
					NrTSingleton<UsemapAchieveManager>.Instance.Set_UsemapReward_Data(tResInfo.i32MapKind, tResInfo.byRewardType, tResInfo.byIsComplete);
				}
				else  // 긴급전이 아닐경우.
				{
					NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_NormalReward_Data(tResInfo.i32MapKind, tResInfo.byRewardType, tResInfo.byBattleType, tResInfo.byIsComplete);
				}
			}
		}

		/// <summary>
		/// Replaces the matched target guild's data. The name and score are set, then the member
		/// list is cleared and refilled from i32TargetUserCnt follow-up records. CheckNoitice runs
		/// only after the whole list is in place.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK>();
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetTargetGuildName(TKString.NEWString(packet.strGuildName));
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetTargetSiegeBattleScore(packet.i32SiegeBattleSocre);
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearMathcingInfoList();
			for (int i = 0; i < packet.i32TargetUserCnt; ++i)
			{
				global::PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO targetInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
				// Every member is tagged with the guild ID from the header, not from the member
				// record itself.
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddMatchingUserList(packet.i64TargetGuildID, targetInfo);
			}
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
		}

		/// <summary>
		/// Drops the current target guild in the manager. The header is read only so it can be
		/// logged.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY nfyinfo = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY>();
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.DeleteTargetGuild();
			NDebug.Log("GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY " + nfyinfo);

		}

		public static void GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY nfyleave = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY>();
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.LeaveUser(nfyleave.i64LeaveUID);
		}


		/// <summary>
		/// Handles the reply to a target search. A nonzero Result shows a message or dialog and
		/// stops, so no battle state is set up. On zero, it stores the battle context and reserves
		/// the move to the simulated battle stage.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK>();

			if(packet.Result != 0)
			{
				// Codes -12 and -15 share the same text. -14 opens a dialog instead of a message.
				// Any other nonzero code returns without telling the player anything.
				if(packet.Result == -9)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System" ,"297"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
					return;
				}
				if(packet.Result == -12)
                {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
					return;
				}
				if (packet.Result == -11)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "299"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
					return;
				}
				if (packet.Result == -13)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "300"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
					return;
				}
				if (packet.Result == -14)
				{
                	UIFormManager.Instance.OpenUIForm<NotMatch_FirstPlaceUserDlg>("NotMatch_FirstPlaceUser");
					return;
				}
				if (packet.Result == -15)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
					return;
				}
				
				return;
			}

			// From here the search succeeded. The rice total in the packet is the amount left
			// after the search cost, so it is set directly rather than subtracted.
			NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.normal_war, 1);
			NrTSingleton<CTerritory>.Instance.SetRice(packet.SearchOwnerCostSub_TotalRice);
			// These GlobalFunc fields carry the search result, map hash, mode string and
			// deserializer to the battle stage. They must be set before the stage move below is
			// reserved.
			GlobalFunc.gs_siegeguildbattle_target_search_ack = packet;
			GlobalFunc.MapVersionHash = packet.MapHash;
			GlobalFunc.battle_mode = "siege_guildbattle";
			GlobalFunc.battle_packet = kDeserializePacket;

			// Fills attacker and defense panels with balance score, foot control point and
			// matching score before the stage change.
			MPButtonDlg MPButton = UIFormManager.Instance.OpenUIForm<MPButtonDlg>("MPButton");
			MPButton.SetActiveUserInfo(true);
			MPButton.SetUserInfo(MPButtonDlg.eUserType.UT_ATTACKER, packet.AttackBalanceScore, packet.AttackFootControlPoint, packet.AttackerMatchingScore);
			MPButton.SetUserInfo(MPButtonDlg.eUserType.UT_DEFENSE, packet.DefenseBalanceScore, packet.DefenseFootControlPoint, packet.DefenseMatchingScore);
			

			// Only reserves the move. The stage switch itself is carried out by StageSystem.
			StageSystem.ReserveMoveStage(new SimBattleStage(true));
		}

		/// <summary>
		/// Finishes a siege battle on the client. It fills the result dialog, may save a replay,
		/// and unless a dev build returns early, rebuilds the inventory from ITEM_INFO records that
		/// follow the header.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_RESULT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_ACK>();
			NDebug.Log("GS_SIEGEGUILDBATTLE_RESULT_SET_ACK DestroyPercent = {0}", packet.DestroyPercent);

			// Without a battle room nothing else runs. Note that this also skips hiding the
			// loading spinner below.
			if (SimBattleStage.battleRoom == null)
			{
				return;
			}

			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
			
			// A negative Result stops after the spinner is hidden: no result dialog, replay or
			// inventory update.
			if (packet.Result < 0)
			{
				return;
			}
			List<UsedUnitData> usedUnitData = new List<UsedUnitData>();
			// Exactly 30 parallel slots are scanned, so UsedUnitKind, UsedUnitCnt, UsedUnitLevel
			// and UsedUnitType must each hold at least 30 entries. A slot whose kind is 0 or
			// negative is empty and skipped.
			for (int i = 0; i < 30; ++i)
			{
				if (0 >= packet.UsedUnitKind[i])
				{
					continue;
				}
				UsedUnitData data = new UsedUnitData();
				data._unitKind = packet.UsedUnitKind[i];
				data._unitCnt = packet.UsedUnitCnt[i];
				data._unitLevel = packet.UsedUnitLevel[i];
				data._unitType = packet.UsedUnitType[i];
				usedUnitData.Add(data);
			}

			List<UsedItemData> usedItemData = new List<UsedItemData>();
			// Walks the length of the kind array and reads level and num at the same index, so
			// those two arrays must be at least as long. A kind of 0 marks an unused slot.
			for (int i = 0; i < packet.offense_used_item_kind.Length; i++)
			{
				UsedItemData item = new UsedItemData();
				if (packet.offense_used_item_kind[i] == 0)
					continue;

				item.itemkind = packet.offense_used_item_kind[i];
				item.itemlevel = packet.offense_used_item_level[i];
				item.itemnum = packet.offense_used_item_num[i];

				usedItemData.Add(item);
			}

			// The dialog is only filled if the form can be got. Every section flag is switched on
			// for siege results.
			var battleResultDlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != battleResultDlg)
			{
				BattleResultDlg.UIInfo info = new BattleResultDlg.UIInfo();
				info.DestroyRate = packet.DestroyPercent;
				info.UsedUnitData = usedUnitData;
				info.UsedItemData = usedItemData;
				info.GetRice = packet.AddRice;

				info.IsShowDestroyRate = true;
				info.IsShowScore = true;
				info.IsShowGetRice = true;
				info.IsShowGetTree = true;
				info.IsShowUsedResource = true;
				info.IsShowUsedUnit = true;

				battleResultDlg.ResetAndInitValue();
				battleResultDlg.SetAndActionUI(info);

				// Below 100 percent destruction, the dialog is opened directly. At 100 the opening
				// goes through BattleResultDlgManager with false instead.
				if (packet.DestroyPercent < 100)
				{
					battleResultDlg.Open();
				}
				else
				{
					NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(false);
				}
			}

			// filename stays empty unless the frame hash logger is active. The replay file is
			// named after PlunderID under persistentDataPath/SimDbgLog.
			string filename = string.Empty;
			if (SimBattleStage.simulator.FrameHashLogger.active)
			{
				MPLOG.Log("SAVE -------- REPLAY!");
				filename = string.Format("{0}/SimDbgLog/replay_{1}.json", Application.persistentDataPath, packet.PlunderID);

				SimBattleStage.simulator.SaveReplay(filename, SimBattleStage.battleRoom.MapUnique);
			}

			// A positive Result clears battle records. In a dev build it also sends the replay
			// file off and returns before the inventory refresh.
			if (packet.Result > 0)
			{
				NrTSingleton<BattleRecordManager>.Instance.clear();

				if (GlobalFunc.IsDev())
				{
					GlobalFunc.FTPUpload("ftp://ftp.example/ERROR/", "uploader", "<FTP_PASSWORD>", filename, GlobalFunc.FTPFileType.Text);

					return;
				}
			}

			// clear item.
			NrTSingleton<Inventory>.Instance.ItemClear();

			for (int i = 0; i < packet.ItemNum; ++i)
			{
				COMMON.ITEM_INFO item_info = kDeserializePacket.GetPacket<COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(item_info.ItemKind, item_info.ItemLevel, item_info.ItemNum);
			}

			// The NPC guide is rechecked after the inventory is rebuilt, so the check sees the new
			// items.
			NrTSingleton<NpcGuide>.Instance.CheckCondition();

			NrTSingleton<BattleRecordManager>.Instance.clear();
		}


		/// <summary>
		/// Result 1 records a newly started battle and, if a simulator exists, queues a sync
		/// message carrying the server frame. Result 0 shows a message box whose callback is
		/// MoveTerritoryStage. Other values do nothing.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_START_BATTLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_ACK>();

			if (packet.i32Result == 1)
			{
				// The battle entry is built by hand from the header fields, since this packet
				// carries no SIEGEGUILDBATTL_BATTLE_INFO record of its own.
				global::PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO siegeguildbattl_battle_info = new global::PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO();
				siegeguildbattl_battle_info.i64BattleID = packet.i64BattleID;
				siegeguildbattl_battle_info.i64OffenserUID = packet.i64OffenserUID;
				siegeguildbattl_battle_info.i64DefenserUID = packet.i64DefenserUID;
				siegeguildbattl_battle_info.szOffenserNickName = packet.OffenserNickName;
				siegeguildbattl_battle_info.szDefenserNickName = packet.DefenserNickName;
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddBattleList(siegeguildbattl_battle_info);

                // The simulator may be null outside a battle. In that case only the battle list is
                // updated.
                if (null != SimBattleStage.simulator)
                {
                    SimBattleStage.simulator.EnqueSyncMessage(new SimMsgSiegeGuildStartBattle(packet.i32Frame));
				}
            }
			else if(packet.i32Result == 0)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(
					MessageBox.Type.MESSAGEBOX_TYPE2, 
					GlobalFunc.MoveTerritoryStage, 
					null, 
					NTextManager.Instance.GetText("interface","1813"),
					NTextManager.Instance.GetText("interface","1812"));
			}
		}


		/// <summary>
		/// Replaces the whole battle list with i32Cnt records read after the header.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY battleinfo = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY>();
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearBattleInfoList();
			for (int i = 0; i < battleinfo.i32Cnt; ++i)
			{
				global::PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO siegeguildbattl_battle_info = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO>();
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddBattleList(siegeguildbattl_battle_info);
			}
		}
		
		/// <summary>
		/// Adds one result entry. When the local guild is the defender, the target siege score is
		/// overwritten with the daily score carried in the result.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_RESULT_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_NFY>();
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddResult(packet.tInfo);

			if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() == packet.tInfo.i64DefenserGuildID)
			{
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetTargetSiegeBattleScore(packet.tInfo.i32DailySiegeGuildBattleScore);
			}
		}

		/// <summary>
		/// Replaces the result list. The loop counter is compared against a 64-bit count read from
		/// the header.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY>();
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearResultList();
			for (int i = 0; i < packet.i64Cnt; ++i)
			{
				global::PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO battleinfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO>();
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddResultList(battleinfo);
			}
		}

		/// <summary>
		/// Handles a claimed PvP map reward. The button lock with id 2 is released before the
		/// result check, so it is freed on failure too.
		/// </summary>
		public static void GS_PVP_MAP_ACHIEVE_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK>();

			// 여기서도 막아준다....
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(2);

			// On failure, exploit, cash and reward flags are all left untouched.
			if(packet.i32Result < 0)
			{
				GlobalFunc.SetSystemMessageTextKey("notify", 344);
				return ;
			}

			// 보상 받아졌으니까 리워드 다시 셋해준다.
			NrTSingleton<CTerritory>.Instance.SetExploit(packet.i32Exploit);
			// Cash is overwritten with the server total rather than adjusted by a delta.
			NrTSingleton<CUser>.Instance.Cash = packet.i32Cash;
			GlobalFunc.SetSystemMessageTextKey("notify", 345);

			// Battle type 4 picks the same usemap/normal split used in the reward list handler.
			bool bIsUrgent = (packet.byBattleType == 4);

			// 긴급전이면.
			if(bIsUrgent == true)
			{
				NrTSingleton<UsemapAchieveManager>.Instance.Set_UsemapReward_Data(packet.i32UsemapKind, packet.byRewardType, packet.byIsComplete);
			}
			else  // 일반전이면.
			{
				NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_NormalReward_Data(packet.i32UsemapKind, packet.byRewardType, packet.byBattleType, packet.byIsComplete);
			}

			// 만약 열려있을경우에 바로 갱신.
			PvPAchievementDlg mAchieveDlg = UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("questachievement_new3");
			// The achievement dialog is refreshed only if it exists and is visible, using the UI
			// index sent by the server. The main PvP UI cash is refreshed whenever that form
			// exists.
			if(mAchieveDlg != null)
			{
				if(mAchieveDlg.Visible == true)
				{
					// 긴급전이면.
					if(bIsUrgent == true)
					{
						mAchieveDlg.OnComplete_Usemap_Reward(packet.i32UIIndex);
					}
					else // 일반전이면.
					{
						mAchieveDlg.OnComplete_Normal_Reward(packet.i32UIIndex);
					}
				}
			}
			PVP_MainUIDlg mMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if(mMainUIDlg != null)
			{
				mMainUIDlg.UpdateCash();				
			}
		}

		/// <summary>
		/// Result 0 with a gold change of 0 only shows a notice. A nonzero change sets rice to the
		/// reward total, shows the change with thousands separators (12345 becomes "12,345" in
		/// cultures that group that way), and passes it to TakeReward. Result -1 clears
		/// IsRewardIng. Other results are ignored.
		/// </summary>
		public static void GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK>();
			if (packet.i32Result == 0)
			{
                if (packet.i32Gold_Change == 0)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 244), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
				}
				else
				{
					NrTSingleton<CTerritory>.Instance.SetRice(packet.i32Gold_Reward);

					string baseText = NTextManager.Instance.GetText("Notify", 287);
					string parserStr = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref parserStr, baseText, "param", packet.i32Gold_Change.ToString("n0"));
					GlobalFunc.SetSystemMessage(parserStr, GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);

					MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.TakeReward(packet.i32Gold_Change);
				}
				
			}
			else if (packet.i32Result == -1)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 288), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng = false;
			}
		}

		public static void GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK>();
			// IsRewardIng is true only for a positive reward amount, so 0 or a negative value
			// marks no reward in progress.
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng = packet.i32Reward > 0 ? true : false;
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetReward(packet.i32Reward);
		}

		/// <summary>
		/// Reports the season reset result: text 487 for any nonzero result, 486 for success.
		/// </summary>
		public static void GS_GM_PVP_SEASON_INIT_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_GM_PVP_SEASON_INIT_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_GM_PVP_SEASON_INIT_NFY>();

			if (packet.i32Result != 0)
			{
				GlobalFunc.SetSystemMessageTextKey("system", 487);
				return;
			}

			GlobalFunc.SetSystemMessageTextKey("system", 486);
		}
		/// <summary>
		/// Stores each season record in turn. Nothing is cleared first, so Set_Season_Info alone
		/// decides how repeats are handled.
		/// </summary>
		public static void GS_PVP_SEASONINFO_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_SEASONINFO_GET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_PVP_SEASONINFO_GET_NFY>();

			for (int i = 0; i < packet.i32TotalCount; ++i)
			{
				global::PROTOCOL.COMMON.PVP_SEASON_INFO tSInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.PVP_SEASON_INFO>();

				NDebug.Log("Season : {0} Grade : {1}", tSInfo.i32SeasonCode, tSInfo.i32Grade);

				NrTSingleton<PVP_SeasonManager>.Instance.Set_Season_Info(tSInfo);
			}
		}
		/// <summary>
		/// Starts a conquest search. A nonzero result only logs an error. On success, the worker is
		/// started, cash and resource UI are updated, the conquest dialog opens and the attack
		/// dialog refreshes.
		/// </summary>
		public static void GS_CONQUEST_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_CONQUEST_START_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_CONQUEST_START_ACK>();

			if (packet.result != 0)
			{
				NDebug.LogError("정벌 찾기 실패 : {0}", packet.result);
				return;
			}

			List<global::PROTOCOL.COMMON.CONQUEST_TARGET_INFO> infoList = new List<global::PROTOCOL.COMMON.CONQUEST_TARGET_INFO>();
			// Exactly seven targets are copied, so conquest_target_info must hold at least seven
			// entries.
			for (int i = 0; i < 7; ++i)
			{
				infoList.Add(packet.conquest_target_info[i]);
			}

			NrTSingleton<ConquestWorker>.Instance.Start((GameDef.eCONQUEST_STATE)packet.state, packet.finishTime, packet.step, infoList);

			NrTSingleton<CTerritory>.Instance.SetCash(packet.cash);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

			UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None).Open();

			SelectAttackDlg attackDlg = UIFormManager.Instance.GetUIForm<SelectAttackDlg>("SelectAttack5", "UI Root (2D)", TsLoadRequest.LoadType.None);
			attackDlg.update_conquest_state();

			// Cancels local push 51, the same id the reward handler schedules. Starting a new
			// conquest drops any pending reminder.
			GlobalFunc.CancelLocalPush(51);
		}

		/// <summary>
		/// Finishes a conquest. It updates the worker, replaces rice and disposable units, closes
		/// the conquest dialog and may schedule a push for the next start.
		/// </summary>
		public static void GS_CONQUEST_REWARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_CONQUEST_REWARD_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_CONQUEST_REWARD_ACK>();

			if(packet.result != 0)
			{
				return;
			}

			NrTSingleton<ConquestWorker>.Instance.OnFinished((GameDef.eCONQUEST_STATE)packet.state, packet.finishTime, packet.rewardCnt, packet.rewardDate);


			// The gain is measured before SetRice overwrites the total. With 1000 rice held and
			// packet.gold at 1500, addRice is 500 and an event is sent. A zero or negative delta
			// sends nothing.
			int addRice = packet.gold - NrTSingleton<CTerritory>.Instance.GetRice();
			if (addRice > 0)
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(획득)", "Realm-Conquer 보상", addRice.ToString("n0"));
			}

			NrTSingleton<CTerritory>.Instance.SetRice(packet.gold);

			// Disposable units are removed and then rebuilt from disposableUnitCnt follow-up
			// records.
			NrTSingleton<CTerritory>.Instance.RemoveAllDisposableUnit();

			for (int i = 0; i < packet.disposableUnitCnt; ++i)
			{
				global::PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO disposableUnitInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddDisposableUnit(disposableUnitInfo.unitKind, disposableUnitInfo.unitCount);
			}

			UIFormManager.Instance.CloseUIForm<ConquestDlg>();

			SelectAttackDlg attackDlg = UIFormManager.Instance.GetUIForm<SelectAttackDlg>("SelectAttack5", "UI Root (2D)", TsLoadRequest.LoadType.None);
			attackDlg.update_conquest_state();

			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 282), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_SUCCESS);

			if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_CONQUER))
			{
				string msg = NTextManager.Instance.GetText("Interface", "2903");
				// 추후 기획의 요청에 따라 변동 가능. : 정벌 찾기가 종료되면 바로 이벤트가 도착하면 기획안이 바뀔 경우 힘드므로
				// 넉넉히 10초 여유를두고 보내줌.
				long remainTime = 0;
				// remainTime is filled by reference. Multiplying by 1000 and adding 10000 turns it
				// into milliseconds with the ten-second margin, so 3600 becomes 3,610,000.
				NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref remainTime);
				GlobalFunc.SendLocalPush(51, remainTime * 1000 + 10000, msg);
			}
		}

		/// <summary>
		/// Replaces all disposable units with the records that follow. A message is shown for each
		/// unit added, and a count of 0 clears them silently.
		/// </summary>
		public static void GS_GM_DISPOSABLE_UNIT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_GM_DISPOSABLE_UNIT_SET_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_GM_DISPOSABLE_UNIT_SET_ACK>();

			NrTSingleton<CTerritory>.Instance.RemoveAllDisposableUnit();

			for (int i = 0; i < packet.disposableUnitCnt; ++i)
			{
				global::PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO disposableUnitInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddDisposableUnit(disposableUnitInfo.unitKind, disposableUnitInfo.unitCount);

				GlobalFunc.SetSystemMessage(string.Format("ADDED DISPOSABLE UNIT : KIND:{0}/COUNT:{1}", disposableUnitInfo.unitKind, disposableUnitInfo.unitCount), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
			}
		}


		/// <summary>
		/// The update is applied only when the packet's UID matches the local user. Otherwise it
		/// logs and returns with grade unchanged.
		/// </summary>
		public static void GS_PVP_TOPGRADE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_TOPGRADE_SET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_PVP_TOPGRADE_SET_NFY>();

			if (NrTSingleton<CUser>.Instance.UID != packet.i64UID)
			{
				NDebug.LogError("UID Not Matched!");
				return;
			}

			NrTSingleton<CUser>.Instance.Grade = packet.i32Grade;
			NrTSingleton<CUser>.Instance.GradeGroup = packet.i32GradeGroup;

			// Only a byIsUpGrade of 1 shows the promotion message. Grade and group are set
			// regardless.
			if (packet.byIsUpGrade == 1)
			{
				string strMsg = ValtaNix.NTextManager.Instance.GetText("notify", 339);
				GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_BERSERK);
			}
		}

		// 맵달성도 세팅.
		public static void GS_PVP_MAP_ACHIEVE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_SET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_SET_NFY>();

			NDebug.Log("맵달성도 세팅: {0}", packet.Map_Achieve_Info.i32WinCount);

			// 일반전 세팅.
			NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_AcheiveData(packet.Map_Achieve_Info);
		}
		
		// 맵달성도 세팅.
		public static void GS_PVP_MAP_ACHIEVELIST_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Feeds each PVP_MAP_ACHIEVE_INFO record to the normal map manager. Unlike the reward
			// list handler, nothing is cleared first.
			global::PROTOCOL.GAME.GS_PVP_MAP_ACHIEVELIST_GET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_PVP_MAP_ACHIEVELIST_GET_NFY>();

			NDebug.Log("map Achieve : {0}", packet.i32TotalCount);

			for(int i=0; i < packet.i32TotalCount; ++i)
			{
				global::PROTOCOL.COMMON.PVP_MAP_ACHIEVE_INFO tInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.PVP_MAP_ACHIEVE_INFO>();

				// 일반데이터 세팅.
				NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_AcheiveData(tInfo);
			}
		}

		/// <summary>
		/// Reports only coupon failures, as a result-to-text lookup. A result of 0 shows nothing.
		/// </summary>
		public static void GS_COUPON_USE_ACK(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_COUPON_USE_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_COUPON_USE_ACK>();

			// 정상적이지 않은 케이스.
			if (packet.i32Result != 0)
			{
				int nTextIndex = 0;
				// Codes -1 to -6 and -99 each map to a text index, for example -99 to 444. Code -5
				// and any unlisted code share 443.
				switch (packet.i32Result)
				{
					case -1:
						{
							nTextIndex = 417;
						}
						break;
					case -2:
						{
							nTextIndex = 418;
						}
						break;
					case -3:
						{
							nTextIndex = 441;
						}
						break;
					case -4:
						{
							nTextIndex = 442;
						}
						break;
					case -5:
						{
							nTextIndex = 443;
						}
						break;
					case -6:
						{
							nTextIndex = 445;
						}
						break;
					case -99:
						{
							nTextIndex = 444;
						}
						break;
					default:
						{
							nTextIndex = 443;
						}
						break;
				}
				
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System" , nTextIndex), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_NORMAL);
			}
		}

		/// <summary>
		/// Replaces the ranking event state list with i32Cnt follow-up records.
		/// </summary>
		public static void GS_RANKING_EVENT_STATE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_RANKING_EVENT_STATE_GET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_RANKING_EVENT_STATE_GET_NFY>();

			MonoBehaviourSingleTon<RankingEventManager>.Instance.ClearStateInfo();
			
			for (int i = 0; i < packet.i32Cnt; ++i)
			{
				global::PROTOCOL.COMMON.RANKING_EVENT_STATE_INFO state = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.RANKING_EVENT_STATE_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddStateInfo(state);
			}
		}

		/// <summary>
		/// Builds one state entry from the header fields and passes it to AddStateInfo. Unlike the
		/// GET handler, it does not clear the list first.
		/// </summary>
		public static void GS_RANKING_EVENT_STATE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_RANKING_EVENT_STATE_SET_NFY packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_RANKING_EVENT_STATE_SET_NFY>();

			PROTOCOL.COMMON.RANKING_EVENT_STATE_INFO tInfo = new PROTOCOL.COMMON.RANKING_EVENT_STATE_INFO();
			tInfo.i64StartTime = packet.i64StartTime;
			tInfo.i32EventType = packet.i32EventType;
			tInfo.i32EventState = packet.i32EventState;
			tInfo.i64OneCycleStartTime = packet.i64OneCycleStartTime;
			tInfo.i64NextStartTime = packet.i64NextStartTime;

			MonoBehaviourSingleTon<RankingEventManager>.Instance.AddStateInfo(tInfo);
		}
	}
}
