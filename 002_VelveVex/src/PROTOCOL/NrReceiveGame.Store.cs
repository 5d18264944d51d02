/*
 * Handles server packets for store purchases, exploit boosts, farm acceleration events, friend
 * recommendations, tournament entry, the general table, territory natural objects, ranking rewards
 * and roulette. Each static handler first reads its own typed packet from the NkDeserializePacket.
 * List-style handlers then read a counted run of fixed records from the same deserializer, so the
 * number of reads must match the count field or later reads fall out of step. Handlers write their
 * results into shared singletons such as CUser, CTerritory and the various managers, and refresh a
 * dialog only when UIFormManager finds it open. Many handlers check a result code first and stop
 * before changing any state when it reports failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Applies a finished store-package purchase. Cash, exploit, VIP experience and the package
		/// record come straight from the server's current values, and each optional grant is
		/// applied only when its packet field is positive.
		/// </summary>
		public static void GS_BUY_STORE_PACKAGE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BUY_STORE_PACKAGE_NFY packet = kDeserializePacket.GetPacket<GS_BUY_STORE_PACKAGE_NFY>();
			// Runs before the result check, so the button lock is released on failure as well as
			// on success.
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(8);
			// On failure the raw result code is shown and no client state is touched.
			if (packet.i32Result < 0)
			{
				string message = string.Format("Buy Failed! : {0}", packet.i32Result);
				GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0L);
				return;
			}
			STORE_PACKAGE_INFO storePackageInfo = new STORE_PACKAGE_INFO();
			storePackageInfo.i32PackageKind = packet.i32PackageKind;
			storePackageInfo.i32BuyCount = packet.i32BuyCount;
			storePackageInfo.byIsUnique = packet.byIsUnique;
			NrTSingleton<StorePackageManager>.Instance.Set_PackageData(storePackageInfo);
			// These are absolute values from the server that replace the local totals, not amounts
			// added to them.
			NrTSingleton<CUser>.Instance.Cash = packet.i32Cash_Cur;
			NrTSingleton<CTerritory>.Instance.SetExploit(packet.i32Exploit_Cur, null, true);
			// Zero in these optional fields means the package did not include that reward, so each
			// block is skipped.
			if (packet.i32ItemKind > 0)
			{
				NrTSingleton<Inventory>.Instance.SetItemNum(packet.i32ItemKind, packet.i32ItemLevel, packet.i32ItemNum);
			}
			if (packet.i64WokerExpiryDate > 0L)
			{
				NrTSingleton<CashTerritoryWorker>.Instance.setExpireDate(packet.i64WokerExpiryDate);
			}
			if (packet.byAddWorker_Cur > 0)
			{
				NrTSingleton<CTerritory>.Instance.SetAddWorkerCount(packet.byAddWorker_Cur);
			}
			// Follows the same order as GS_BUY_EXPLOITBOOST_NFY: Set_BoostData stores the limits
			// before Success_Buy is called for the same type.
			if (packet.i32BoostKind > 0)
			{
				EXPLOIT_BOOST_INFO kData = new EXPLOIT_BOOST_INFO();
				kData.i8BoostType = packet.i8BoostType;
				kData.i32LimitWinCnt = packet.i32LimitWinCnt;
				kData.i64LimitTime = packet.i64LimitTime;
				NrTSingleton<ExploitBoostManager>.Instance.Set_BoostData(packet.i8BoostType, kData);
				NrTSingleton<ExploitBoostManager>.Instance.Success_Buy(packet.i32BoostKind, packet.i8BoostType);
			}
			if (packet.i32DailyCashKind > 0)
			{
				NrTSingleton<EventPackageGoodsInfoManager>.Instance.UpdateInfo(packet.i32DailyCashKind, packet.i64GoodsExpireDate);
			}
			NrTSingleton<CUser>.Instance.VipExp = packet.i32VipExp_Cur;
			// Checks up to 6 general slots. Empty slots (zero or less) are skipped. A kind that
			// fails IsGeneral is logged and skipped, and the remaining slots are still processed.
			for (int i = 0; i < 6; i++)
			{
				if (packet.i32GeneralKind[i] > 0)
				{
					if (!GameDef.IsGeneral(packet.i32GeneralKind[i]))
					{
						NDebug.LogError("Error! {0} is Not GeneralKind", new object[]
						{
							packet.i32GeneralKind[i]
						});
					}
					else
					{
						NrTSingleton<CTerritory>.Instance.AddUnit(packet.i32GeneralKind[i], 1);
						NrTSingleton<MyInfoManager>.Instance.SetInfo(packet.i32GeneralKind[i], 1, 0);
						// The info dialog is refreshed only if it exists and is visible, so a
						// closed dialog is left as it is.
						PVP_MyInfoDlg pVP_MyInfoDlg = UIFormManager.Instance.FindUIForm<PVP_MyInfoDlg>(string.Empty);
						if (pVP_MyInfoDlg != null && pVP_MyInfoDlg.Visible)
						{
							pVP_MyInfoDlg.UpdateInfo(true);
						}
						NrTSingleton<HelpUnitUIManager>.Instance.AddHelpUnitQueue(packet.i32GeneralKind[i]);
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Character", "영웅 보유수", NrTSingleton<CTerritory>.Instance.GetGeneralCount().ToString(), NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString(), 0L);
						NrTSingleton<GeneralInfoUtil>.Instance.AddEntryGeneralSlot(packet.i32GeneralKind[i]);
					}
				}
			}
			// Runs once after the loop whether or not any general was granted.
			NrTSingleton<GeneralInfoUtil>.Instance.SendGeneralTableSet();
			NrTSingleton<GeneralInfoUtil>.Instance.InitGeneral();
			string message2 = NTextManager.Instance.GetText("Notify", 366);
			GlobalFunc.SetSystemMessage(message2, GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY_MSG, 4000L);
			NrReceiveGame.UpdateCashUI();
			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "캐시 상품", TKString.NEWString(packet.szTitle), NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString("n0"), 0L);
			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("PurchaseDone", false);
			// Price sent to the purchase analytics calls. It is the Android or iOS cost from the
			// billing table. On other platforms, or when no billing entry matches the package
			// kind, it stays 0 and both events report 0.
			float num = 0f;
			BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(packet.i32PackageKind);
			if (info != null)
			{
				if (TsPlatform.IsAndroid)
				{
					num = info.AND_COST;
				}
				else if (TsPlatform.IsIOS)
				{
					num = info.IOS_COST;
				}
			}
			MAT_TeldeTec.MATEventCall("Purchase", num);
			NrTSingleton<NPASDKManager>.Instance.FBLogEvent("EVENT_NAME_PURCHASED", (double)num);
		}
		/// <summary>
		/// Applies a direct exploit-boost purchase. On failure it shows the localized error with
		/// the result code appended. The price lookup uses the boost kind, not a package kind.
		/// </summary>
		public static void GS_BUY_EXPLOITBOOST_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BUY_EXPLOITBOOST_NFY packet = kDeserializePacket.GetPacket<GS_BUY_EXPLOITBOOST_NFY>();
			if (packet.i32Result < 0)
			{
				string text = NTextManager.Instance.GetText("interface", 2659);
				string message = string.Format("{0} - {1}", text, packet.i32Result);
				GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0L);
				return;
			}
			EXPLOIT_BOOST_INFO kData = new EXPLOIT_BOOST_INFO();
			kData.i8BoostType = packet.i8BoostType;
			kData.i32LimitWinCnt = packet.i32LimitWinCnt;
			kData.i64LimitTime = packet.i64LimitTime;
			NrTSingleton<ExploitBoostManager>.Instance.Set_BoostData(packet.i8BoostType, kData);
			NrTSingleton<ExploitBoostManager>.Instance.Success_Buy(packet.i32BoostKind, packet.i8BoostType);
			float num = 0f;
			BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(packet.i32BoostKind);
			if (info != null)
			{
				if (TsPlatform.IsAndroid)
				{
					num = info.AND_COST;
				}
				else if (TsPlatform.IsIOS)
				{
					num = info.IOS_COST;
				}
			}
			MAT_TeldeTec.MATEventCall("Purchase", num);
			NrTSingleton<NPASDKManager>.Instance.FBLogEvent("EVENT_NAME_PURCHASED", (double)num);
		}
		/// <summary>
		/// Applies a boost received from mail. Unlike the purchase handler it does not call
		/// Success_Buy.
		/// </summary>
		public static void GS_MAIL_EXPLOITBOOST_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_MAIL_EXPLOITBOOST_SET_NFY packet = kDeserializePacket.GetPacket<GS_MAIL_EXPLOITBOOST_SET_NFY>();
			if (packet.i32Result < 0)
			{
				string text = NTextManager.Instance.GetText("interface", 2659);
				string message = string.Format("{0} - {1}", text, packet.i32Result);
				GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0L);
				return;
			}
			EXPLOIT_BOOST_INFO kData = new EXPLOIT_BOOST_INFO();
			kData.i8BoostType = packet.i8BoostType;
			kData.i32LimitWinCnt = packet.i32LimitWinCnt;
			kData.i64LimitTime = packet.i64LimitTime;
			NrTSingleton<ExploitBoostManager>.Instance.Set_BoostData(packet.i8BoostType, kData);
			// The table lookup runs after Set_BoostData. A missing table entry therefore keeps the
			// boost data but skips the message and the sound.
			BaseTable.NrExploitBoostInfo nrExploitBoostInfo = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(packet.i32BoostKind);
			if (nrExploitBoostInfo == null)
			{
				NDebug.LogError("NrExploitBoostInfo is null - kind : {0}", new object[]
				{
					packet.i32BoostKind
				});
				return;
			}
			string text2 = string.Empty;
			string text3 = string.Empty;
			// Type 1 reports the table's win count and type 2 its day count. Any other type leaves
			// the text empty, but the message call below still runs.
			if (packet.i8BoostType == 1)
			{
				text3 = string.Format("{0}", nrExploitBoostInfo.wincount);
				text2 = GlobalFunc.Get_TextMsg("interface", 2772, "param", text3);
			}
			else if (packet.i8BoostType == 2)
			{
				text3 = string.Format("{0}", nrExploitBoostInfo.daycount);
				text2 = GlobalFunc.Get_TextMsg("interface", 2771, "param", text3);
			}
			GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0L);
			MailBoxDlg mailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
			// The mail sound plays only when the mail dialog instance is found.
			if (null != mailBoxDlg)
			{
				AudioManager.Instance.PlayUI(mailBoxDlg.UIObject, "ETC/UI_SFX_MAIL_ITEM", AudioManager.ePlayType.OVERLAP);
			}
		}
		/// <summary>
		/// Replaces all boost data. Init_BoostData clears it, then i32Count records are read and
		/// stored by type. A count of 0 leaves no boosts.
		/// </summary>
		public static void GS_EXPLOITBOOST_INFO_GETLIST_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_EXPLOITBOOST_INFO_GETLIST_NFY packet = kDeserializePacket.GetPacket<GS_EXPLOITBOOST_INFO_GETLIST_NFY>();
			NrTSingleton<ExploitBoostManager>.Instance.Init_BoostData();
			for (int i = 0; i < packet.i32Count; i++)
			{
				EXPLOIT_BOOST_INFO packet2 = kDeserializePacket.GetPacket<EXPLOIT_BOOST_INFO>();
				NDebug.Log("type :{0} win : {1} day :{2}", new object[]
				{
					packet2.i8BoostType,
					packet2.i32LimitWinCnt,
					packet2.i64LimitTime
				});
				NrTSingleton<ExploitBoostManager>.Instance.Set_BoostData(packet2.i8BoostType, packet2);
			}
		}
		/// <summary>
		/// Handles boost expiry. The notice appears only when Remove_BoostData reports a removal.
		/// The log line runs either way.
		/// </summary>
		public static void GS_EXPLOITBOOST_EXPIRY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_EXPLOITBOOST_EXPIRY_NFY packet = kDeserializePacket.GetPacket<GS_EXPLOITBOOST_EXPIRY_NFY>();
			if (packet.i32Result < 0)
			{
				GlobalFunc.SetSystemMessageTextKey("interface", 2658);
				return;
			}
			if (NrTSingleton<ExploitBoostManager>.Instance.Remove_BoostData(packet.i8BoostType))
			{
				GlobalFunc.SetSystemMessageTextKey("interface", 2303);
			}
			NDebug.LogError("Expiry Boost - Type : {0} ", new object[]
			{
				packet.i8BoostType
			});
		}
		/// <summary>
		/// Rebuilds the farm acceleration schedule: Clear, then one start/end/rate window per
		/// record.
		/// </summary>
		public static void GS_EVENT_FARMACCELERATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_EVENT_FARMACCELERATE_NFY packet = kDeserializePacket.GetPacket<GS_EVENT_FARMACCELERATE_NFY>();
			NrTSingleton<EventFarmAccelerateManager>.Instance.Clear();
			for (int i = 0; i < packet.count; i++)
			{
				EVENT_FARMACCELERATE_INFO packet2 = kDeserializePacket.GetPacket<EVENT_FARMACCELERATE_INFO>();
				NrTSingleton<EventFarmAccelerateManager>.Instance.Add(packet2.startTime, packet2.endTime, packet2.rate);
			}
		}
		/// <summary>
		/// Every record is read, so the stream stays aligned, but entries whose UID is 0 are
		/// dropped. For example, i32Cnt 3 with one zero UID passes a list of 2.
		/// </summary>
		public static void GS_FRIEND_RECOMMAND_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_FRIEND_RECOMMAND_LIST_GET_ACK packet = kDeserializePacket.GetPacket<GS_FRIEND_RECOMMAND_LIST_GET_ACK>();
			List<FRIEND_INFO> list = new List<FRIEND_INFO>();
			for (int i = 0; i < packet.i32Cnt; i++)
			{
				FRIEND_INFO packet2 = kDeserializePacket.GetPacket<FRIEND_INFO>();
				if (packet2.i64FriendUID != 0L)
				{
					list.Add(packet2);
				}
			}
			MonoBehaviourSingleTon<FriendManager>.Instance.InsertRecommandFriendList(list);
		}
		/// <summary>
		/// Only logs the join flag and changes no state.
		/// </summary>
		public static void GS_PVP_TOURNAMENT_ISJOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TOURNAMENT_ISJOIN_ACK packet = kDeserializePacket.GetPacket<GS_PVP_TOURNAMENT_ISJOIN_ACK>();
			NDebug.LogError("Tournament IsJoin : {0}", new object[]
			{
				packet.byIsJoin
			});
		}
		/// <summary>
		/// Failure is logged and nothing is shown to the user. On success, byCancel 1 reports a
		/// cancellation and any other value reports a join.
		/// </summary>
		public static void GS_PVP_TOURNAMENT_JOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TOURNAMENT_JOIN_ACK packet = kDeserializePacket.GetPacket<GS_PVP_TOURNAMENT_JOIN_ACK>();
			if (packet.i32Result < 0)
			{
				NDebug.LogError("Failed Join result : {0} Cancel : {1}", new object[]
				{
					packet.i32Result,
					packet.byCancel
				});
				return;
			}
			string message = string.Empty;
			if (packet.byCancel == 1)
			{
				message = "Cancel Join!";
			}
			else
			{
				message = "Success Join!";
			}
			GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0L);
		}
		/// <summary>
		/// Copies all 7 slot and type pairs from the server, then overwrites slot 0 with a fixed
		/// value. The summary strings are always built but logged only when HashLogWrite is set.
		/// </summary>
		public static void GS_USER_GENERAL_TABLE_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_USER_GENERAL_TABLE_GET_ACK packet = kDeserializePacket.GetPacket<GS_USER_GENERAL_TABLE_GET_ACK>();
			for (int i = 0; i < 7; i++)
			{
				NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i] = packet.i32Slot[i];
				NrTSingleton<CUser>.Instance.UserGeneralTableType[i] = packet.i32Type[i];
			}
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[0] = 1030;
			string text = string.Empty;
			string text2 = string.Empty;
			for (int j = 0; j < 7; j++)
			{
				text += string.Format("{0} ", NrTSingleton<CUser>.Instance.UserGeneralTableSlot[j]);
				text2 += string.Format("{0} ", NrTSingleton<CUser>.Instance.UserGeneralTableType[j]);
			}
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log(string.Format("[GS_USER_GENERAL_TABLE_GET_ACK] < Slot:{0} Type:{1}>)", text, text2), new object[0]);
			}
		}
		/// <summary>
		/// Same handling as the GET acknowledgement, including the fixed override of slot 0.
		/// </summary>
		public static void GS_USER_GENERAL_TABLE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_USER_GENERAL_TABLE_SET_ACK packet = kDeserializePacket.GetPacket<GS_USER_GENERAL_TABLE_SET_ACK>();
			for (int i = 0; i < 7; i++)
			{
				NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i] = packet.i32Slot[i];
				NrTSingleton<CUser>.Instance.UserGeneralTableType[i] = packet.i32Type[i];
			}
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[0] = 1030;
			string text = string.Empty;
			string text2 = string.Empty;
			for (int j = 0; j < 7; j++)
			{
				text += string.Format("{0} ", NrTSingleton<CUser>.Instance.UserGeneralTableSlot[j]);
				text2 += string.Format("{0} ", NrTSingleton<CUser>.Instance.UserGeneralTableType[j]);
			}
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log(string.Format("[GS_USER_GENERAL_TABLE_SET_ACK] < Slot:{0} Type:{1}>)", text, text2), new object[0]);
			}
		}
		public static void GS_WHISPER_SEND_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_WHISPER_SEND_ACK packet = kDeserializePacket.GetPacket<GS_WHISPER_SEND_ACK>();
		}
		public static void GS_WHISPER_RECEIVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_WHISPER_RECEIVE_NFY packet = kDeserializePacket.GetPacket<GS_WHISPER_RECEIVE_NFY>();
		}
		/// <summary>
		/// Only a zero result is followed by a NATURAL_OBJECT_INFO record. That record is read and
		/// added here. Other results read nothing more.
		/// </summary>
		public static void GS_NATURAL_OBJECT_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NATURAL_OBJECT_SET_NFY packet = kDeserializePacket.GetPacket<GS_NATURAL_OBJECT_SET_NFY>();
			if (packet.i32Result == 0)
			{
				NATURAL_OBJECT_INFO kData = kDeserializePacket.GetPacket<NATURAL_OBJECT_INFO>();
				NrTSingleton<CTerritory>.Instance.NO_AddList(kData);
			}
		}
		/// <summary>
		/// Result 0 sets the object's state, completion time and assigned worker, with
		/// byIsCashWorker above 0 meaning a cash worker. Result 1 shows a notice. Any other result
		/// is ignored.
		/// </summary>
		public static void GS_NATURAL_OBJECT_REMOVE_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NATURAL_OBJECT_REMOVE_START_ACK packet = kDeserializePacket.GetPacket<GS_NATURAL_OBJECT_REMOVE_START_ACK>();
			if (packet.i32Result == 0)
			{
				NrTSingleton<CTerritory>.Instance.NO_SetState(packet.i64Idx, (CNaturalObj.eObjectState)packet.i32State);
				NrTSingleton<CTerritory>.Instance.NO_SetRemoveTime(packet.i64Idx, packet.i64RemoveCompleteTime);
				NrTSingleton<CTerritory>.Instance.NO_SetWorker(packet.i64WorkerIDX, packet.i64Idx, packet.i32Kind, 0, (GameDef.eCOMMAND_TYPE)packet.byWorkType, packet.i64RemoveCompleteTime, false, packet.byIsCashWorker > 0);
				return;
			}
			if (packet.i32Result == 1)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 64), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0L);
			}
		}
		/// <summary>
		/// The worker is detached and the object removed before the result is checked, so removal
		/// happens even when the result is non-zero.
		/// </summary>
		public static void GS_NATURAL_OBJECT_REMOVE_END_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NATURAL_OBJECT_REMOVE_END_NFY packet = kDeserializePacket.GetPacket<GS_NATURAL_OBJECT_REMOVE_END_NFY>();
			NrTSingleton<CTerritory>.Instance.NO_DeleteWorker(packet.i64Idx, packet.i64WorkerIDX);
			NrTSingleton<CTerritory>.Instance.NO_RemoveComplete(packet.i64Idx);
			if (packet.i32Result == 0)
			{
				// Each positive reward type updates its total and overwrites the text, rewardType
				// and rewardCount. The last one wins, in the order cash, gold, exploit. For
				// example, cash 5 with gold 100 opens the dialog with GOLD and 100.
				string str = NTextManager.Instance.GetText("notify", "370");
				string text = string.Empty;
				string rewardType = string.Empty;
				int rewardCount = 0;
				if (packet.i32Cash_Add > 0)
				{
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
					{
						str,
						"param1",
						NTextManager.Instance.GetText("Common", "13"),
						"param2",
						packet.i32Cash_Add
					});
					NrTSingleton<CUser>.Instance.Cash = packet.i32Cash_Cur;
					rewardType = "CASH";
					rewardCount = packet.i32Cash_Add;
				}
				if (packet.i32Gold_Add > 0)
				{
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
					{
						str,
						"param1",
						NTextManager.Instance.GetText("Common", "0"),
						"param2",
						packet.i32Gold_Add
					});
					NrTSingleton<CTerritory>.Instance.SetRice(packet.i32Gold_Cur, null, true);
					rewardType = "GOLD";
					rewardCount = packet.i32Gold_Add;
				}
				if (packet.i32Exploit_Add > 0)
				{
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
					{
						str,
						"param1",
						NTextManager.Instance.GetText("Common", "12"),
						"param2",
						packet.i32Exploit_Add
					});
					NrTSingleton<CUser>.Instance.Exploit = packet.i32Exploit_Cur;
					rewardType = "EXPLOIT";
					rewardCount = packet.i32Exploit_Add;
				}
				// The lobby, resource UI and reward dialog are refreshed only when at least one
				// reward was positive.
				if (packet.i32Cash_Add > 0 || packet.i32Gold_Add > 0 || packet.i32Exploit_Add > 0)
				{
					LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
					if (lobbyMainDlg != null)
					{
						lobbyMainDlg.InvalidateUserData();
					}
					NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
					NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
					CommonRewardDlg commonRewardDlg = UIFormManager.Instance.OpenUIForm<CommonRewardDlg>("Common_Reward", TsLoadRequest.LoadType.None, "UI Root (2D)");
					if (null != commonRewardDlg)
					{
						commonRewardDlg.SetInfoReward(rewardType, 0, 0, rewardCount);
					}
				}
			}
		}
		/// <summary>
		/// Handles up to 20 entries. IDs of 0 or less are skipped. A delete flag of 1 removes the
		/// object, and any other value moves it to the given cell. A stage move is reserved for
		/// each processed entry, and the log line runs for every result.
		/// </summary>
		public static void GS_NATURAL_OBJECT_RESETPOSITION_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_NATURAL_OBJECT_RESETPOSITION_NFY packet = kDeserializePacket.GetPacket<GS_NATURAL_OBJECT_RESETPOSITION_NFY>();
			if (packet.i32Result == 0)
			{
				for (int num = 0; num < 20; num++)
				{
					if (packet.i64NaturalID[num] <= 0L)
					{
						continue;
					}
					if (packet.i32Delete[num] == 1)
					{
						NrTSingleton<CTerritory>.Instance.NO_RemoveComplete(packet.i64NaturalID[num]);
					}
					else
					{
						CNaturalObj cNaturalObj = NrTSingleton<CTerritory>.Instance.NO_GetObject(packet.i64NaturalID[num]);
						cNaturalObj.SetPosition(packet.i32Cell_X[num], packet.i32Cell_Y[num]);
					}
					Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
				}
			}
			Debug.Log(string.Format("GS_NATURAL_OBJECT_RESETPOSITION_NFY : {0}", packet.i32Result));
		}
		/// <summary>
		/// Replaces all ranking reward data: InitData, then i32Count records, then OnComplete. The
		/// lobby notice is switched on only if a reward exists and has not been fully collected.
		/// </summary>
		public static void GS_RANKING_REWARD_INFO_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_REWARD_INFO_GET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_REWARD_INFO_GET_NFY>();
			NrTSingleton<RankingRewardManager>.Instance.InitData();
			for (int i = 0; i < packet.i32Count; i++)
			{
				RANKING_REWARD_INFO packet2 = kDeserializePacket.GetPacket<RANKING_REWARD_INFO>();
				NrTSingleton<RankingRewardManager>.Instance.SetData(packet2);
			}
			NrTSingleton<RankingRewardManager>.Instance.OnComplete_RankingReward();
			if (NrTSingleton<RankingRewardManager>.Instance.IsExistRankingReward() && !NrTSingleton<RankingRewardManager>.Instance.IsCompleteGetRankingReward())
			{
				LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(string.Empty);
				if (lobbyMainDlg != null)
				{
					lobbyMainDlg.SetRankingRewardNotice(true);
				}
			}
		}
		/// <summary>
		/// Shows a refresh notice. If the ranking dialog is visible, the reward data is requested
		/// again so the dialog reloads.
		/// </summary>
		public static void GS_RANKING_REWARD_INIT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_REWARD_INIT_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_REWARD_INIT_NFY>();
			NDebug.Log("GS_RANKING_REWARD_INIT_NFY : {0}", new object[]
			{
				packet.i8IsRewardInit
			});
			GlobalFunc.SetSystemMessage("Ranking Reward Refresh", GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY_MSG, 0L);
			Ranking_TotalDlg ranking_TotalDlg = UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>(string.Empty);
			if (ranking_TotalDlg != null && ranking_TotalDlg.Visible)
			{
				ranking_TotalDlg.Request_RankingReward();
			}
		}
		/// <summary>
		/// The button lock is released before the result check. Records are merged with SetData
		/// without InitData, so entries not in this packet keep their earlier values.
		/// </summary>
		public static void GS_RANKING_REWARD_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_REWARD_SET_ACK packet = kDeserializePacket.GetPacket<GS_RANKING_REWARD_SET_ACK>();
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(7);
			if (packet.i32Result < 0)
			{
				NDebug.LogError("Failed RANKING_REWARD_SET : {0}", new object[]
				{
					packet.i32Result
				});
				return;
			}
			for (int i = 0; i < packet.i32Count; i++)
			{
				RANKING_REWARD_INFO packet2 = kDeserializePacket.GetPacket<RANKING_REWARD_INFO>();
				NrTSingleton<RankingRewardManager>.Instance.SetData(packet2);
			}
			// Once every reward is collected, the lobby notice is cleared, a local push is sent if
			// system pushes are enabled, and new mail is checked.
			if (NrTSingleton<RankingRewardManager>.Instance.IsCompleteGetRankingReward())
			{
				GlobalFunc.SetSystemMessage("Complete Get RankingReward!", GameDef.eSYSTEM_MESSAGE_TYPE.NOTIFY_MSG, 0L);
				LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(string.Empty);
				if (lobbyMainDlg != null)
				{
					lobbyMainDlg.SetRankingRewardNotice(false);
				}
				if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_SYSTEM))
				{
					string text = NTextManager.Instance.GetText("Interface", "3029", string.Empty);
					GlobalFunc.SendLocalPush(54, 82810000L, text);
				}
				NrTSingleton<MailDetector>.Instance.checkNewMail();
			}
			// Reached only on success, because failure returns earlier.
			NrTSingleton<RankingRewardManager>.Instance.OnComplete_RankingReward();
		}
		/// <summary>
		/// Any result below 1, including 0, is a failure. It is logged only when HashLogWrite is
		/// set, and the local cash value is left unchanged.
		/// </summary>
		public static void GS_ROULETTE_RESET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ROULETTE_RESET_ACK packet = kDeserializePacket.GetPacket<GS_ROULETTE_RESET_ACK>();
			if (packet.result < 1)
			{
				if (NrTSingleton<CUser>.Instance.HashLogWrite)
				{
					NDebug.LogError("[GS_ROULETTE_RESET_ACK] Reset Fail uid:{0} result:{1} type:{2} nowCash:{3} cliCash:{4}", new object[]
					{
						packet.uid,
						packet.result,
						packet.type,
						packet.nowCash,
						NrTSingleton<CUser>.Instance.Cash
					});
				}
				return;
			}
			NrTSingleton<CUser>.Instance.Cash = packet.nowCash;
			// Updates only the roulette of the slot type given by the packet.
			CUser.ROULETTE_DATA roulette = NrTSingleton<CUser>.Instance.GetRoulette((NrRoulette.eSlotType)packet.type);
			roulette.RouletteResetTime = packet.rouletteResetTime;
			roulette.SetRewardData(packet.reward);
			NrTSingleton<CUser>.Instance.roulette_Init = true;
			// An active dialog is returned to idle before its data is reloaded. InitCheckFlag runs
			// after that, whether or not the dialog is open.
			RouletteDlg rouletteDlg = UIFormManager.Instance.FindUIForm<RouletteDlg>(string.Empty);
			if (rouletteDlg != null && rouletteDlg.gameObject.activeSelf)
			{
				rouletteDlg.InitStateIdle();
				rouletteDlg.InitRouletteData();
			}
			roulette.InitCheckFlag();
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log("[GS_ROULETTE_RESET_ACK] uid:{0} type:{1} nowCash:{2} rouletteResetTime:{3}", new object[]
				{
					packet.uid,
					packet.type,
					packet.nowCash,
					packet.rouletteResetTime
				});
			}
		}
		/// <summary>
		/// Ticket counts and times for the given slot type are always stored. An active dialog then
		/// returns to idle for subType 2 or 3 and reloads its data for any other subType.
		/// </summary>
		public static void GS_ROULETTE_TICKET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ROULETTE_TICKET_NFY packet = kDeserializePacket.GetPacket<GS_ROULETTE_TICKET_NFY>();
			CUser.ROULETTE_DATA roulette = NrTSingleton<CUser>.Instance.GetRoulette((NrRoulette.eSlotType)packet.type);
			roulette.TicketNum = packet.ticketNum;
			roulette.TicketDailyNum = packet.ticketDailyNum;
			roulette.TicketVipNum = packet.ticketVipNum;
			roulette.TicketDailyTime = packet.ticketDailyTime;
			roulette.TicketVipTime = packet.ticketVipTime;
			RouletteDlg rouletteDlg = UIFormManager.Instance.FindUIForm<RouletteDlg>(string.Empty);
			if (rouletteDlg != null && rouletteDlg.gameObject.activeSelf)
			{
				if (packet.subType == 2)
				{
					rouletteDlg.InitStateIdle();
				}
				else if (packet.subType == 3)
				{
					rouletteDlg.InitStateIdle();
				}
				else
				{
					rouletteDlg.InitRouletteData();
				}
			}
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log("[GS_ROULETTE_TICKET_NFY] uid:{0} type:{1} ticketNum:{2} ticketDailyNum:{3} ticketDailyTime:{4} ticketVipNum:{5} ticketVipTime:{6}", new object[]
				{
					packet.uid,
					packet.type,
					packet.ticketNum,
					packet.ticketDailyNum,
					packet.ticketDailyTime,
					packet.ticketVipNum,
					packet.ticketVipTime
				});
			}
		}
	}
}
