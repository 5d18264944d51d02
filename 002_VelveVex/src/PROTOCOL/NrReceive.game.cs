/*
 * Handles incoming game-server packets. Each static handler reads a header struct from the
 * deserializer with GetPacket, and list packets then read as many follow-up records as the
 * header's count field gives. The results are written into shared singletons (territory, user,
 * guild battle, merchant, ranking, siege and usemap managers) or queued on the battle simulator.
 * Any UI form found by name and open is then refreshed. Headers must be read before their records,
 * because every GetPacket call takes the next struct from the same packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teldetec.Framework.Stage;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using ValtaNix;
using Simulator;

namespace PROTOCOL
{
    partial class NrReceiveGame
    {
        //건물 갱신 정보 통보
        public static void GS_BUILD_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BUILD_GET_NFY kBuildGetNfy = kDeserializePacket.GetPacket<GS_BUILD_GET_NFY>();

            // BuildCnt decides how many BUILD_INFO records follow the header. Every record is read
            // even when no matching building exists, so later records stay aligned.
            for (int iCnt = 0; iCnt < kBuildGetNfy.BuildCnt; ++iCnt)
            {
                BUILD_INFO kBuildInfo = kDeserializePacket.GetPacket<BUILD_INFO>();

                // Buildings are looked up by the 64-bit index from the packet. An unknown index is
                // skipped quietly rather than creating a building.
                CTerritoryBuilding kBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kBuildInfo.i64IDX);
                if (kBuilding != null)
                {
                    kBuilding.SetStatus((CTerritoryBuilding.Status)kBuildInfo.uiStatus);
                    kBuilding.subkind = kBuildInfo.i32SubKind;
					// The second argument is always 0 here, whatever the packet carries besides
					// the collect count.
					kBuilding.SetCollectCount(kBuildInfo.i32CollectCnt, 0);
                }
            }
        }		

        public static void GS_ITEM_PURCHASE_INFO_SET_NFY( NkDeserializePacket kDeserializePacket )
		{
			// Only the cash item type is handled; any other i32ItemType value falls through the
			// switch with no effect.
			GS_ITEM_PURCHASE_INFO_SET_NFY kPacket = kDeserializePacket.GetPacket<GS_ITEM_PURCHASE_INFO_SET_NFY>();
            BillingManager.eITEM_TYPE eItemType = (BillingManager.eITEM_TYPE)kPacket.i32ItemType;
			switch( eItemType )
			{
                case BillingManager.eITEM_TYPE.IT_CASH:
					{
                        // The update is applied only when the granted amount plus the local cash
                        // equals the server's new total. For example, a value of 100 with local
                        // cash 50 must arrive with an update value of 150. On any mismatch the
                        // whole block is skipped: cash, VIP exp, UI, message and analytics.
                        if (kPacket.i32ItemValue + NrTSingleton<CUser>.Instance.Cash == kPacket.i32ItemUpdateValue)
                        {
                            // The server total is assigned, not the sum, so the local value ends
                            // exactly at what the server reported.
                            NrTSingleton<CUser>.Instance.Cash = kPacket.i32ItemUpdateValue;
                            NrTSingleton<CUser>.Instance.VipExp = kPacket.i32VipExp;

                            // Refreshes the event-package expiry for the purchased cash kind,
                            // after the balances are set and before the UI reads them.
                            NrTSingleton<EventPackageGoodsInfoManager>.Instance.UpdateInfo(kPacket.i32CashKind, kPacket.i64GoodsExpireDate);
                            UpdateCashUI();

                            string _message = ValtaNix.NTextManager.Instance.GetText("Notify", "307");
                            GlobalFunc.SetSystemMessage(_message, GameDef.eSYSTEM_MESSAGE_TYPE.TEXT_DISPLAY_SMALL_POPUP);


                            // Two analytics events are sent. The first is tagged with the gained
                            // amount and the second with the palace level. Both use the packet
                            // title, with numbers formatted with group separators by "n0".
                            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(획득)",
                                                                                                TKString.NEWString(kPacket.szTitle),
                                                                                                kPacket.i32ItemValue.ToString("n0"));
                            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "캐시 상품",
                                                                                                TKString.NEWString(kPacket.szTitle),
                                                                                                NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString("n0"));

                            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("PurchaseDone");

                            // Price stays 0 when no billing info exists for the cash kind, or when
                            // the platform is neither Android nor iOS. The purchase events below
                            // are sent with that 0 in either case.
                            float price = 0.0f;
                            BILLING_INFO mBillingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(kPacket.i32CashKind);
                            if (mBillingInfo != null)
                            {
                                if (TsPlatform.IsAndroid)
                                    price = mBillingInfo.AND_COST;
                                else if (TsPlatform.IsIOS)
                                    price = mBillingInfo.IOS_COST;
                            }
                            MAT_TeldeTec.MATEventCall("Purchase", price);
                            NrTSingleton<NPASDKManager>.Instance.FBLogEvent("EVENT_NAME_PURCHASED", price);
                        }
					}					
					break;			
			}
		}

        /// <summary>
        /// Refreshes every cash display that may be open. Each form is looked up by name and
        /// updated only if the lookup yields a live form, so any of the four can be absent without
        /// error.
        /// </summary>
        static void UpdateCashUI()
        {
            PVP_MainUIDlg pvpMainUI = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
            if (pvpMainUI)
                pvpMainUI.UpdateCash();

            // When the main PVE form exists, the shared resource UI manager is refreshed rather
            // than the form itself.
            MainDlg pve_CUformPVE = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
            if (pve_CUformPVE)
                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

            PVP_BuildSelectDlg pvpBilding = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
            if (pvpBilding)
                pvpBilding.UpdateWindow();

            BuildSelectDlg Bilding = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
            if (Bilding)
                Bilding.UpdateUI();
        }

        //GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY
        public static void GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY(NkDeserializePacket kDeserializePacket)
        {
            // The match flags below are reset for every receiver. Only members of the named guild
            // also get the popup message.
            GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY>();

            long guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();

            if (kReceive.i64GuildID == guildid)
            {
                // Any open system message is closed first, so the new text key message replaces it
                // instead of stacking.
                GlobalFunc.CloseSystemMessage();
                GlobalFunc.SetSystemMessageTextKey("pvp", 200);
            }


            NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = false;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit = true;

            // The guild-war window is refreshed only if it exists and is active in the hierarchy.
            // Otherwise the reset flags are picked up the next time it draws.
            PVP_GuildBattleDlg mWindow = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
            if (mWindow != null && mWindow.gameObject.activeInHierarchy)
            {
                mWindow.Update_UI();
            }
        }

        //GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY
        public static void GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY>();

            // The notice is addressed to one user, so every other client returns before touching
            // guild-battle state.
            if (kReceive.i64UID != NrTSingleton<CUser>.Instance.UID)
                return;

            string msg = string.Empty;

            // byIsFreeWin is a byte flag, and only the exact value 1 counts as a free win.
            if (kReceive.byIsFreeWin == 1)
            {   //혼자 승리 합니다.
                string temp = ValtaNix.NTextManager.Instance.GetText("PvP", 173);

                // Builds the local popup text by substituting the player's name for the "username"
                // parameter of the PvP text 173.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, temp, "username", NrTSingleton<CUser>.Instance.CharName);

                //길드원 msg 전송 - 혼자 승리 합니다.

                NParamString _textKeyMessage = new NParamString();

                // Guild members receive the text key and parameter rather than the resolved msg
                // string, sent on the text-key guild chat channel.
                _textKeyMessage.SetFormat("PvP", "173");
                _textKeyMessage.AddParam("@username@", NrTSingleton<CUser>.Instance.CharName);

                ChatManager.Instance.SendChatMassage(_textKeyMessage.ToString(), ChatManager.eChatType.CT_GUILD_TEXT_KEY);
            }
            else
            {   //<color=#ecda00>[지휘점 인원 부족]</color> 지휘점에 일정 인원이 없으면 경기참여가 취소되며 자동으로 승리하게 됩니다.
                msg = ValtaNix.NTextManager.Instance.GetText("interface", 1151);
            }


            // The same byte test is repeated here, so the stored flag matches the branch taken
            // above.
            bool isFreeWin = kReceive.byIsFreeWin == 1 ? true : false;

            NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = false;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit = true;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsFreeWin = isFreeWin;


            PVP_GuildBattleDlg mWindow = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
            if (mWindow != null && mWindow.gameObject.activeInHierarchy)
            {
                mWindow.Update_UI();
            }

            // Closing first ensures the fever-alarm message is the one left showing.
            GlobalFunc.CloseSystemMessage();
            GlobalFunc.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.FEVER_ALARM);
        }

        public static void GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK>();

            // Reads i32TotalCount league-table records in order. The count and the list go to the
            // manager together, so a count of 0 still replaces the history with an empty list.
            List<PVP_GUILDBATTLE_LEAGUETABLE_INFO> _list = new List<PVP_GUILDBATTLE_LEAGUETABLE_INFO>();

            for (int i = 0; i < kReceive.i32TotalCount; i++)
            {
                PVP_GUILDBATTLE_LEAGUETABLE_INFO _info = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_LEAGUETABLE_INFO>();
                _list.Add(_info);
            }

            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_History_Data(kReceive.i32TotalCount, _list);
        }

        public static void GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK>();

            // Builds the battle list the same way, then hands it to the detail dialog. The list is
            // dropped if that form cannot be obtained.
            List<PVP_GUILDBATTLE_RESULT_BATTLE> _list = new List<PVP_GUILDBATTLE_RESULT_BATTLE>();

            for (int i = 0; i < kReceive.i32TotalCount; i++)
            {
                PVP_GUILDBATTLE_RESULT_BATTLE _info = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_RESULT_BATTLE>();
                _list.Add(_info);
            }

            // Logs the record count at error level on every receipt.
            NDebug.LogError("count : {0}", _list.Count);

            PVP_GuildBattle_BattleResultDlg mWindow = UIFormManager.Instance.GetUIForm<PVP_GuildBattle_BattleResultDlg>("PVP_Guildwar_Detail2");
            if (mWindow != null)
            {
                mWindow.OnComplete_Get_BattleResult_Data(_list);
            }
        }

        public static void GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK>();

            PVP_BattleRecordDetailDlg mWindow = UIFormManager.Instance.GetUIForm<PVP_BattleRecordDetailDlg>("PVP_BattleRecord_Detail_New");
            if (mWindow != null)
            {
                // Opens the dialog before filling it, and tags the record as a guild-war battle so
                // the dialog can pick its layout.
                mWindow.Open();
                mWindow.Set_PVP_BATTLE_RECORD_INFO(kReceive.RecordInfo, GameDef.E_PVP_BattleType.E_PVP_BATTLETYPE_GUILD_WAR);
            }
        }

        public static void GS_PVP_GUILDBATTLE_START_SOON_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_START_SOON_NFY kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_START_SOON_NFY>();

            // Only a positive event time shows the notice. A time of 0 or less leaves the packet
            // with no effect.
            if (kReceive.i64EventTime > 0)
            {//곧 시작합니다. 5분 남았습니다.
                GlobalFunc.SetSystemMessage(3, string.Empty, string.Empty);
            }
        }

        public static void GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK>();

            // All three byte flags are turned into booleans with the same rule: 1 is true and any
            // other value is false.
            bool isJoin = kReceive.byIsGuildJoin == 1 ? true : false;

            NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin = isJoin;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = kReceive.byIsExistUser == 1 ? true : false;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = kReceive.byIsMatchedGuild == 1 ? true : false;

            // Button and label updates happen only during league recruitment, and only when the
            // guild-war window is visible on its league-info page. The manager flags above are
            // stored in every state.
            if (NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() == GameDef.E_PVP_GUILDBATTLE_STATE.STATE_LEAGUE_RECRUITMENT)
            {
                PVP_GuildBattleDlg mWindow = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
                if (mWindow != null && mWindow.Visible && mWindow.Get_State() == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO)
                {
                    bool isOfficer = NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID);

                    // Officers or higher see the join button only while their guild has not
                    // joined. Ordinary members always get the inactive setting, (false, true),
                    // whatever the join state is.
                    if (isOfficer == true)
                    {//길드 부지휘관(차관) 이상
                        mWindow.Active_Join_GuildBattle_Btn(!isJoin, isJoin);
                        mWindow.Set_Label_UI(isJoin, isOfficer);
                    }
                    else
                    {//일반길드원
                        mWindow.Active_Join_GuildBattle_Btn(false, true);
                        mWindow.Set_Label_UI(isJoin, isOfficer);
                    }
                }
            }


            // The enemy guild name is always shown to the player. In the main scene it is queued
            // as news; in any other scene a message box opens at once.
            string enemyGuildName = TKString.NEWString(kReceive.szEnemyGuildName);
            bool isMainScene = Scene.CurScene == Scene.Type.MAIN ? true : false;

            if (isMainScene)
            {
                NrTSingleton<NewsManager>.Instance.Add(new News_PVPGuildBattleHelper(enemyGuildName));   
            }
            else
            {
                NrTSingleton<PVP_GuildBattleManager>.Instance.OpenHelpMsgBox(enemyGuildName);
            }
        }

        public static void GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK>();

            // Only the user-join and match flags are refreshed here; the guild join flag is left
            // as it was.
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = kReceive.byIsExistUser == 1 ? true : false;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = kReceive.byIsMatchedGuild == 1 ? true : false;

            PVP_GuildBattleDlg mWindow = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
            if (mWindow != null && mWindow.Visible)
            {
                // The flags are already stored, so this return only skips the check widgets when
                // the window is on another page.
                if (mWindow.Get_State() != PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO)
                    return;

                mWindow.Set_Active_Check_UI(!NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched);
                mWindow.Set_Active_Check_UserJoin(NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin);
            }
        }

        //GS_USEMAP_VALUE_PARAM_GET_ACK
        public static void GS_USEMAP_VALUE_PARAM_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_PARAM_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_PARAM_GET_ACK>();

            // Usemap value packets apply only inside a running usemap battle room. Outside one, or
            // for an unknown user ID, they are dropped.
            if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(kReceive.UserID);
            if (player == null)
                return;

            // The single-parameter change is not applied directly. It is queued on the simulator
            // with the server's FrameSync frame, so every client applies it at the same simulation
            // frame.
            SimBattleStage.simulator.EnqueSyncMessage(new UseMap_PlayerValueSetting(kReceive.FrameSync, kReceive.UserID, kReceive.PlayerParamIndex, kReceive.Param));

            NDebug.Log("GS_USEMAP_VALUE_PARAM_GET_ACK " + kReceive.UserID + " " + kReceive.PlayerParamIndex + " " + kReceive.Param);
        }

        //GS_USEMAP_VALUE_GET_ACK
        public static void GS_USEMAP_VALUE_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_GET_ACK>();

            if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(kReceive.UserID);
            if (player == null)
                return;

            // Same as the single-parameter case, but the whole Param array is queued at once. Each
            // value is then logged with its index.
            SimBattleStage.simulator.EnqueSyncMessage(new UseMap_PlayerValuesSetting(kReceive.FrameSync, kReceive.UserID, kReceive.Param));
            NDebug.Log("GS_USEMAP_VALUE_GET_ACK " + kReceive.UserID);
            for(int i=0;i<kReceive.Param.Length;++i)
                NDebug.Log("GS_USEMAP_VALUE_GET_ACK Value " + i + ":" + kReceive.Param[i]);
        }

        //GS_USEMAP_VALUE_SET_ACK
        public static void GS_USEMAP_VALUE_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_SET_ACK kReceive = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_SET_ACK>();

            if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(kReceive.UserID);
            if (player == null)
                return;
        }

        //GS_USEMAP_VALUE_PARAM_SET_ACK
        public static void GS_USEMAP_VALUE_PARAM_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_PARAM_SET_ACK kReceive = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_PARAM_SET_ACK>();

            if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(kReceive.UserID);
            if (player == null)
                return;
        }

        public static void GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_ACK>();

            List<PVP_GUILDBATTLE_BESTMATCH_INFO> _list = new List<PVP_GUILDBATTLE_BESTMATCH_INFO>();

            for (int i = 0; i < kReceive.i32TotalCount; i++)
            {
                PVP_GUILDBATTLE_BESTMATCH_INFO _info = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_BESTMATCH_INFO>();
                _list.Add(_info);
            }

            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_BestMatch_Data(_list);
        }

        //GS_PVP_CHEAT_NFY
        public static void GS_PVP_CHEAT_NFY(NkDeserializePacket kDeserializePacket)
        {
            // The cheat value arrives as a character buffer and is converted once to a string,
            // used for both logging and the simulator message.
            GS_PVP_CHEAT_NFY kReceive = kDeserializePacket.GetPacket<GS_PVP_CHEAT_NFY>();

            string stringCheatValue = TKString.NEWString(kReceive.CheatValue);
            //DebugMessage
            Debug.LogError(string.Format("치트 처리 - Use:{0} UID:{1} Frame:{2} CheatKind:{3} Val:{4} Idx:{5} CostType:{6} Val:{7} Count:{8}", kReceive.UseSuccess, kReceive.TargetUid, kReceive.FrameCnt, kReceive.CheatKind, stringCheatValue, kReceive.CheatSetOptionIdx, kReceive.CostType, kReceive.CostValue, kReceive.CheatUseCount));

            // Any positive UseSuccess counts as success, and the cheat is queued as a frame-tagged
            // sync message. A value of 0 or less only logs the failure details.
            if (kReceive.UseSuccess > 0)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new SimMsgCheatCommand(kReceive.FrameCnt, kReceive.TargetUid, kReceive.Notify, kReceive.CheatKind, stringCheatValue, kReceive.CheatSetOptionIdx, kReceive.CostType, kReceive.CostValue, kReceive.CheatUseCount));
            }
            else
            {
                Debug.LogError(string.Format("치트 사용 실패 - Use:{0} UID:{1} Frame:{2} CheatKind:{3} Val:{4} Idx:{5} CostType:{6} Val:{7} Count:{8}", kReceive.UseSuccess, kReceive.TargetUid, kReceive.FrameCnt, kReceive.CheatKind, stringCheatValue, kReceive.CheatSetOptionIdx, kReceive.CostType, kReceive.CostValue, kReceive.CheatUseCount));
            }
        }

        //GS_USEMAP_COMMON_20_NFY
        public static void GS_USEMAP_COMMON_20_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_COMMON_20_NFY kReceive = kDeserializePacket.GetPacket<GS_USEMAP_COMMON_20_NFY>();

            // Logs the frame number, type and first element of data20, with no state change.
            Debug.LogError("패킷 받음 " + kReceive.i32FrameNum + " " + kReceive.i32Type + " " + kReceive.data20[0]);
        }

        public static void GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY kReceive = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY>();

            // Only a negative result counts as failure. A result of 0 or any positive value shows
            // the system text 474.
            if (kReceive.i32Result < 0)
            {
                NDebug.LogError("실패");
                return;
            }

            GlobalFunc.SetSystemMessageTextKey("system", 474);
        }

        public static void GS_MERCHANT_SET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_SET_NFY kReceive = kDeserializePacket.GetPacket<GS_MERCHANT_SET_NFY>();

            // Builds the merchant record from the notice's UID and elimination fields, so it takes
            // the same reserve path as the bulk list below.
            CMerchant.tMerchantInfo tempMerchantInfo;
            tempMerchantInfo = new CMerchant.tMerchantInfo();
            tempMerchantInfo.i64UID = kReceive.i64MerchantUID;
            tempMerchantInfo.i64Elimination = kReceive.i64Elimination;
            
            MonoBehaviourSingleTon<TMerchantManager>.Instance.AddMerchantReserve(tempMerchantInfo);

            // The arrival chat is sent only when the merchant UID equals the local user's UID,
            // with the packet nickname put in place of "param" in interface text 1744.
            if (kReceive.i64MerchantUID == NrTSingleton<CUser>.Instance.UID)
            {//등장
                string text = ValtaNix.NTextManager.Instance.GetText("Interface", 1744);
                string param = string.Empty;

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param, text, "param", TKString.NEWString(kReceive.NickName));

                ChatManager.Instance.SendChatMassage(param, ChatManager.eChatType.CT_MERCHANT);
            }
        }

        public static void GS_MERCHANT_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_MERCHANT_GET_ACK>();

            // Each merchant comes as its own record (UID and elimination) after the header.
            for (int i = 0; i < kReceive.i32MerchantCnt; ++i)
            {
                CMerchant.tMerchantInfo tempMerchantInfo;
                tempMerchantInfo = kDeserializePacket.GetPacket<CMerchant.tMerchantInfo>();

                MonoBehaviourSingleTon<TMerchantManager>.Instance.AddMerchantReserve(tempMerchantInfo);
            }
        }

        public static void GS_MERCHANT_DELETE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_DELETE_NFY kReceive = kDeserializePacket.GetPacket<GS_MERCHANT_DELETE_NFY>();

            // After the merchant is removed, an open secret-market dialog is closed no matter
            // which merchant UID was deleted.
            MonoBehaviourSingleTon<TMerchantManager>.Instance.DeleteMerchantList(kReceive.i64MerchantUID);

            SecretmarketDlg mDlg = UIFormManager.Instance.FindUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME);
            if (mDlg != null && mDlg.Visible == true)
            {
                mDlg.Close();
            }
        }

        public static void GS_MERCHANT_CHECKVISIT_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_CHECKVISIT_ACK kReceive = kDeserializePacket.GetPacket<GS_MERCHANT_CHECKVISIT_ACK>();

            // A result of 0 means the merchant can be visited. The client at once requests a
            // territory visit with the merchant's UID as the user to visit. Any other result shows
            // notify text 246.
            if (kReceive.i32Result == 0)
            {
                GS_TERRITORY_VISIT_REQ kGS_TERRITORY_VISIT_REQ = new GS_TERRITORY_VISIT_REQ();
                kGS_TERRITORY_VISIT_REQ.visitUserID = kReceive.i64MerchantUID;
                SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TERRITORY_VISIT_REQ, kGS_TERRITORY_VISIT_REQ);
            }
            else
            {
                string pMessage = NTextManager.Instance.GetText("Notify", 246);
                GlobalFunc.SetSystemMessage(pMessage, GameDef.eSYSTEM_MESSAGE_TYPE.FEVER_ALARM);
            }
        }

        public static void GS_PLUNDER_GRADE_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PLUNDER_GRADE_UPDATE_NFY kReceive = kDeserializePacket.GetPacket<GS_PLUNDER_GRADE_UPDATE_NFY>();

            // The grade is stored before the branch, because the promotion path reads it back from
            // CUser to look up the ranking name.
            NrTSingleton<CUser>.Instance.Plunder_Grade = kReceive.i32Grade;

            if (kReceive.byIsPromotion == 1)
            {
                // When the grade has no ranking-group row, the news still goes out, but with empty
                // name and sprite strings.
                NrRankingGroupInfo mRankingGroupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(kReceive.i32Grade);

                string departmentname = mRankingGroupInfo != null ? NrTSingleton<RankingManager>.Instance.GetRankingName(NrTSingleton<CUser>.Instance.Plunder_Grade) : string.Empty;
                string ranksprite = mRankingGroupInfo != null ? mRankingGroupInfo.SPRITENAME : string.Empty;

                NrTSingleton<NewsManager>.Instance.Add(new News_RankingReset(departmentname, ranksprite));
            }
            else
            {
                NrTSingleton<NewsManager>.Instance.Add(new News_RankingChange());
            }
        }

        public static void GS_PLUNDER_RANKING_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PLUNDER_RANKING_GET_ACK kReceive = kDeserializePacket.GetPacket<GS_PLUNDER_RANKING_GET_ACK>();

            // The plunder ranking data is cleared before the records are read, so the result is
            // exactly the i32TotalCnt entries of this packet. A count of 0 leaves it empty.
            NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().DataClear();
            for (int iCnt = 0; iCnt < kReceive.i32TotalCnt; ++iCnt)
            {
                PLUNDER_RANGKING_INFO kPLUNDER_RANGKING_INFO = kDeserializePacket.GetPacket<PLUNDER_RANGKING_INFO>();

                NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().SetPlunderRankingInfo(kPLUNDER_RANGKING_INFO);
            }

            if (kReceive.byChangeCheck == 1)
            {
                NrTSingleton<RankingManager>.Instance.ChangeRankingCheck();
            }

            // The local user's rank is looked up only after all records are loaded, then saved to
            // player prefs. An earlier lookup would read a partial list.
            NrTSingleton<RankingManager>.Instance.SetRankingPlayerPrefs(NrTSingleton<RankingManager>.Instance.GetRanking(NrTSingleton<CUser>.Instance.UID));

            RankingDlg pRankingDlg = UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New");
            if (pRankingDlg != null)
            {
                // The dialog refresh takes page 1. The loading spinner is hidden afterwards
                // whether or not the dialog exists.
                pRankingDlg.PlunderRankingUpdate(1);
            }

            GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
        }

        public static void GS_SIEGEGUILDBATTLE_SET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_SIEGEGUILDBATTLE_SET_NFY kReceive = kDeserializePacket.GetPacket<GS_SIEGEGUILDBATTLE_SET_NFY>();

            // The new state is stored first. It is then compared with three states in turn, and
            // each match either clears matching data or sends a follow-up request with no payload.
            MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetState(kReceive.byState);

            if (kReceive.byState == (byte)SiegeGuildBattleManager.STATE_ENUM.STATE_IN_PROGRESS_RESULT)
            {
                MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearMatchingStart(); // 매칭 리스트 정리
            }

            if (kReceive.byState == (byte)SiegeGuildBattleManager.STATE_ENUM.STATE_IN_PROGRESS_BATTLE)
            {
                // When battle is in progress, matching info is requested; its reply arrives as a
                // separate packet.
                GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ kGS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ = new GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ();
                SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ, kGS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ);
            }
            
            if (kReceive.byState == (byte)SiegeGuildBattleManager.STATE_ENUM.STATE_OPEN_RESULT)
            {
                GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ kGS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ = new GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ();
                SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ, kGS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ);
            }
        }

        public static void GS_SIEGEGUILDBATTLE_INIT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_SIEGEGUILDBATTLE_INIT_NFY kReceive = kDeserializePacket.GetPacket<GS_SIEGEGUILDBATTLE_INIT_NFY>();

            // Only a result of 0 records the siege sign-up and shows the confirmation. Any other
            // result is ignored without a message.
            if(kReceive.i32Result == 0)
            {
                MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.OnRecv_GS_SIEGEGUILDBATTLE_INIT_NFY(); // 공성전에 참여했는가?

                GlobalFunc.SetSystemMessageTextKey("notify", 343);  //공성 스테이지에 참가신청했습니다.
            }
        }

        public static void GS_PVP_USEMAP_ACHIEVELIST_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_USEMAP_ACHIEVELIST_GET_NFY kReceive = kDeserializePacket.GetPacket<GS_PVP_USEMAP_ACHIEVELIST_GET_NFY>();

            // Existing achievement data is cleared before the i32TotalCount records are read, so
            // the manager holds only this packet's list.
            NrTSingleton<UsemapAchieveManager>.Instance.Clear_AcheiveData();

            for (int i = 0; i < kReceive.i32TotalCount; ++i)
            {
                PVP_USEMAP_ACHIEVE_INFO _acheive = kDeserializePacket.GetPacket<PVP_USEMAP_ACHIEVE_INFO>();
                NrTSingleton<UsemapAchieveManager>.Instance.Set_AcheiveData(_acheive);
            }
        }
    }
}
