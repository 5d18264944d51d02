/*
 * Handles packets the game server sends to the client. Each static handler reads its typed packet
 * from the NkDeserializePacket with GetPacket<T>, then changes client state held in NrTSingleton
 * instances, refreshes UI forms looked up by name through UIFormManager, writes PlayerPrefs, or
 * sends a follow-up packet. The handlers cover account restart and forced logout, PvP room
 * re-entry, shortening the time left on territory work, the guild battle flow (join, league state,
 * tables, results and rewards), simulator messages and purchase info. Handlers that receive lists
 * read a count from the header and then read that many entries from the same deserializer, so the
 * order of GetPacket calls must follow the packet layout.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using ValtaNix;


using Simulator;

namespace PROTOCOL
{
    partial class NrReceiveGame
    {

        /// <summary>
        /// Resets the local account and sends the client back to the login stage. ACK.result is
        /// only logged, so the full reset runs whatever result the server sends.
        /// </summary>
        public static void GS_USER_RESTART_ACK(NkDeserializePacket kDeserializePacket) 
        {
            PROTOCOL.GAME.GS_USER_RESTART_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USER_RESTART_ACK>();

            // The key combines a prefix with the hash of the current login ID. It must be built
            // before SetUserLoginID(string.Empty) below clears that ID, or it would name a
            // different pref than the one stored for this user.
            string byKey = string.Format("{0}{1}", "INTRO_MOVIE_", NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID().GetHashCode());
            NDebug.Log("GS_USER_RESTART_ACK {0}", ACK.result);

            // Sets this user's intro-movie pref back to 0 under the key built above.
            UnityEngine.PlayerPrefs.SetInt(byKey, 0);
            NrTSingleton<OwnedGenerals>.Instance.Clear();
            NrTSingleton<NpcGuide>.Instance.ResetCoolTime();    // 리스타트로 인해 NPC 가이드를 다시 보여주기 위함

            // reset login prefs
            UnityEngine.PlayerPrefs.SetString("AuthKey", string.Empty);
            UnityEngine.PlayerPrefs.SetString("UserSN", string.Empty);
            UnityEngine.PlayerPrefs.SetString("newuserid", string.Empty);
            UnityEngine.PlayerPrefs.SetInt("ShowComicGuidePve", 0);
            ChatManager.Instance.SetGuildChatCheckTime(0); // 리스타트시 길드챗 채팅 메시지 시간을 초기화 해줌.
            BridgemodeManager.Instance.SaveAllPlayerPrefs(0); // 리스타트의 경우 모든 PlayerPrefs키값을 비워줘야 한다.

            // 리스타트의 경우 인게임엔진 이벤트 시스템이 꼬일수 있기때문에 해당 오브젝트를 꺼서 인게임엔진 이벤트시스템을 리셋 시킨다.
            UnityEngine.GameObject mainFramework = UnityEngine.GameObject.Find("@MainFrameWork");
            // The MainFramework component is fetched here only so that IsGameSrvConnecting can be
            // cleared once the login worker fields are reset.
            MainFramework mainScript = mainFramework.GetComponent<MainFramework>();

            // Clears the stored ID, password and auth key, and turns off auto and auth login.
            // Relogin is set to true and first loading to false, so the next login stage starts as
            // a relogin with empty credentials.
            NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetAutoLogin(false);
            NrTSingleton<LoginStageWorker>.Instance.SetAuthLogin(false);
            NrTSingleton<LoginStageWorker>.Instance.SetRelogin(true);
            NrTSingleton<LoginStageWorker>.Instance.SetFirstLoading(false);
            mainScript.IsGameSrvConnecting = false;
            
            NrTSingleton<CUser>.Instance.LoginFailedResult = -1;   // 초기화 값으로 에러 해주기
            // The move to LoginStage is only reserved here. The game connection is closed
            // afterwards, and the remaining singletons (guild, quest packages, my info, runes,
            // items) are cleared after that.
            StageSystem.ReserveMoveStage(new LoginStage());

            BaseNet_Game.GetInstance().Quit();

            NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
            NrTSingleton<NewGuildManager>.Instance.Clear();
            NrTSingleton<QuestManager>.Instance.ClearPackageList();
            NrTSingleton<MyInfoManager>.Instance.Clear();
            NrTSingleton<Inventory>.Instance.RuneClear();
            NrTSingleton<Inventory>.Instance.ItemClear();            
        }

        /// <summary>
        /// Handles the reply to a request to re-enter a PvP battle room. The reply is dropped if
        /// there is no PvP room instance or if Room_ID is not the current room's ID, so a reply
        /// meant for another room changes nothing. Result codes other than 0, 23 and 24 are
        /// ignored.
        /// </summary>
        public static void GS_PVP_REENTER_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_REENTER_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_REENTER_ACK>();

            if (NrTSingleton<CPvproom>.Instance ==  null) 
                return;

            if (ACK.Room_ID != NrTSingleton<CPvproom>.Instance.RoomID)
                return;

            switch (ACK.Result)
            {
                case 0:
                    {
                        //여기서 강제로 Sync ReQuest를 보내서 밀린 프레임을 받습니다.
                        var nfy = new PROTOCOL.GAME.CLIENT_GS_FRAME_SYNC_NFY();
                        // The frame sync notify names the room by its chief UID and room ID, both
                        // taken from the current CPvproom.
                        nfy.i64ChiefUID = NrTSingleton<CPvproom>.Instance.ChiefUid;
                        nfy.i32RoomID   = NrTSingleton<CPvproom>.Instance.RoomID;

                        // The server frame is the last synced frame the battle room recorded, and
                        // the client frame is the simulator's current SimFrame. For example,
                        // recentsyncframe 120 and SimFrame 135 send 120 and 135.
                        nfy.i32SrvFrame = SimBattleStage.battleRoom.recentsyncframe;
                        nfy.i32ClientFrame = SimBattleStage.battleRoom.SimFrame;
                        // The state hash fields are computed at i32SrvFrame, the same frame sent
                        // as the server frame, not at the client's current frame.
                        SimBattleStage.battleRoom.GetSimulatorHashValue(nfy.i32SrvFrame, out nfy.i64HashValue, out nfy.fHashPos, out nfy.i32HashState,
                            out nfy.i32HashAmount, out nfy.i32HashUsemap, out nfy.i32HashMsgcnt, out nfy.i32HashRandNum);

                        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY, nfy);
                        break;
                    }
                case 23:        // 전투방이 파괴됨.
                    {
                        // Marks the disconnect message as open. OnMovePVPLobbyScene clears the
                        // flag when the player confirms.
                        GlobalFunc.SetIsOpenDisconnectMsg(true);					// 메세지 창 팝업중

		MessageBox.Type type = MessageBox.Type.MESSAGEBOX_TYPE2;
 string title = ValtaNix.NTextManager.Instance.GetText("PvP", "615");
 string messageEx = ValtaNix.NTextManager.Instance.GetText("PvP", "616");
 // The yes button runs OnMovePVPLobbyScene. No second delegate is given, and the text comes from
 // the PvP table with key 615 as the title and 616 as the body.
 NrTSingleton<MessageBox>.Instance.SetMessage(type, new ButtnEventDelegate(OnMovePVPLobbyScene), null, title, messageEx, string.Empty);
 NrTSingleton<MessageBox>.Instance.ActiveYesButton(type, true);
 // The close button is hidden and only yes is active, so the dialog can only be left through the
 // lobby callback.
 NrTSingleton<MessageBox>.Instance.ActiveCloseButton(type, false);
                      
                        break;
                    }
                case 24:       // 강종으로 인해 전투방이 파괴됨.
                    {
                        GlobalFunc.SetIsOpenDisconnectMsg(true);					// 메세지 창 팝업중

		// Builds the same dialog as case 23, with body text key 613 in place of 616.
		MessageBox.Type type = MessageBox.Type.MESSAGEBOX_TYPE2;
 string title = ValtaNix.NTextManager.Instance.GetText("PvP", "615");
 string messageEx = ValtaNix.NTextManager.Instance.GetText("PvP", "613");
 NrTSingleton<MessageBox>.Instance.SetMessage(type, new ButtnEventDelegate(OnMovePVPLobbyScene), null, title, messageEx, string.Empty);
 NrTSingleton<MessageBox>.Instance.ActiveYesButton(type, true);
 NrTSingleton<MessageBox>.Instance.ActiveCloseButton(type, false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Confirm callback for the room-destroyed dialogs. It clears the disconnect-message flag,
        /// turns off the RTS flag on BattleRoomViewer, and reserves a move to the lobby stage. The
        /// userData argument is not used.
        /// </summary>
        static void OnMovePVPLobbyScene(string userData)
        {
            GlobalFunc.SetIsOpenDisconnectMsg(false);

            BattleRoomViewer.IsRTS = false;
            StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
        }




        /// <summary>
        /// Reports the result of a GM push setting as a system message. Only RESULT_STATUS.SUCCESS
        /// picks System text 398; every other result picks 399.
        /// </summary>
        public static void GS_GM_PUSH_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_GM_PUSH_SET_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GM_PUSH_SET_ACK>();

            if (ACK.result == (int)PROTOCOL.ResultCode.RESULT_STATUS.SUCCESS)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "398"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM, 0);
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "399"), GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM, 0);
            }
        }

        
        /// <summary>
        /// Logout Notify
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_LOGOUT_NFY(NkDeserializePacket kDeserializePacket)
        {
            // The server has logged this session out. The game server connection is closed first,
            // and only then does the login worker start the dual-login path.
            PROTOCOL.GAME.GS_LOGOUT_NFY NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LOGOUT_NFY>();
            NDebug.LogError("Logout UserID : {0} {1}", NrTSingleton<CUser>.Instance.CharName, NFY.Result);
            // game server 연결 끊기
            BaseNet_Game.GetInstance().Quit();
            // locale serer로 행해 듀얼로그인 수행 요청으로 인해 재접속 
            NrTSingleton<LoginStageWorker>.Instance.DualLoginProgress();
        }

        /// <summary>
        /// 시간단축 체크 ack
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_TIMESUBTRACT_BUILD_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Applies the new finish time of a building's work after a time reduction. A nonzero
            // result is logged as a warning and nothing changes.
            PROTOCOL.GAME.GS_TIMESUBTRACT_BUILD_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TIMESUBTRACT_BUILD_ACK>();
            
            if ( ACK.result != 0 )
            {
                NDebug.LogWarning("ACK.result : {0}", ACK.result );
                return;
            }
            
            // The reply is matched against the client's territory state. If the building is
            // unknown, has no work, or its current work index differs from ACK.workID, the reply
            // is ignored, so a reply for work that has since changed is not applied.
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( ACK.buildID );

            if ( building == null )
            {
                return;
            }
            
            CWork work = building.GetWork();

            if ( work == null )
            {
                return;
            }

            if ( work.GetIdx() != ACK.workID )
            {
                return;
            }
            
            // new_completeTime is added to the current server time to get an absolute finish time.
            // For example, 300 with a server time of 10000 stores 10300.
            work.SetCompleteTime( ACK.new_completeTime + PublicMethod.GetServerCurTime() );

            // The mail box is refreshed only while it is visible. The TimeSubtract dialog is told
            // about the use whenever it exists, visible or not.
            MailBoxDlg mailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
			if( null != mailBoxDlg && mailBoxDlg.Visible )
			{
				mailBoxDlg.SetReceiveMailUI();
			}			
            TimeSubtractDlg timeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (timeSubtractDlg != null)
                timeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Same path as GS_TIMESUBTRACT_BUILD_ACK for unit-upgrade work. It checks the result,
        /// matches the building, its work and the work index, stores server time plus the new
        /// remaining time, then refreshes the mail box and TimeSubtract dialogs.
        /// </summary>
        public static void GS_TIMESUBTRACT_UNITUPGRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_TIMESUBTRACT_UNITUPGRADE_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TIMESUBTRACT_UNITUPGRADE_ACK>();
            if (ACK.result != 0)
            {
                NDebug.LogWarning("GS_TIMESUBTRACT_UNITUPGRADE_ACK ACK.result : {0}", ACK.result);
                return;
            }
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(ACK.buildID);
            if (building == null)
            {
                return;
            }
            CWork work = building.GetWork();
            if (work == null)
            {
                return;
            }
            if (work.GetIdx() != ACK.workID)
            {
                return;
            }
            // The stored finish time is relative to the current server time, the same as for
            // building work.
            work.SetCompleteTime(ACK.new_completeTime + PublicMethod.GetServerCurTime());
            MailBoxDlg mailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != mailBoxDlg && mailBoxDlg.Visible)
            {
                mailBoxDlg.SetReceiveMailUI();
            }
            TimeSubtractDlg timeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (timeSubtractDlg != null)
                timeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Same path as the building and unit-upgrade handlers for siege-upgrade work, including
        /// the check that the building's current work index equals ACK.workID.
        /// </summary>
        public static void GS_TIMESUBTRACT_SIEGEUPGRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_TIMESUBTRACT_SIEGEUPGRADE_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TIMESUBTRACT_SIEGEUPGRADE_ACK>();
            if (ACK.result != 0)
            {
                NDebug.LogWarning("GS_TIMESUBTRACT_SIEGEUPGRADE_ACK ACK.result : {0}", ACK.result);
                return;
            }
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(ACK.buildID);
            if (building == null)
            {
                return;
            }
            CWork work = building.GetWork();
            if (work == null)
            {
                return;
            }
            if (work.GetIdx() != ACK.workID)
            {
                return;
            }
            work.SetCompleteTime(ACK.new_completeTime + PublicMethod.GetServerCurTime());
            MailBoxDlg mailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != mailBoxDlg && mailBoxDlg.Visible)
            {
                mailBoxDlg.SetReceiveMailUI();
            }
            TimeSubtractDlg timeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (timeSubtractDlg != null)
                timeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Applies a shortened treatment time to the unit group found by ACK.generalKind. This
        /// handler has no building or work-index check.
        /// </summary>
        public static void GS_TIMESUBTRACT_GENERALTREAT_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_TIMESUBTRACT_GENERALTREAT_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TIMESUBTRACT_GENERALTREAT_ACK>();
			
			if ( ACK.result != 0 )
			{
                NDebug.LogWarning("GS_TIMESUBTRACT_GENERALTREAT_ACK ACK.result : {0}", ACK.result );
				return;
			}
			

			CTerritoryUnitGroup group = NrTSingleton<CTerritory>.Instance.GetUnitGroup( ACK.generalKind );
			
            // treatTime is passed through as received, with no server time added, unlike the work
            // handlers above.
            group.SetTreatmentCompleteSec( ACK.treatTime );

            MailBoxDlg mailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != mailBoxDlg && mailBoxDlg.Visible)
            {
                mailBoxDlg.SetReceiveMailUI();
            }
            TimeSubtractDlg timeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (timeSubtractDlg != null)
                timeSubtractDlg.OnTimeSubtractUsed();
		}
		
		/// <summary>
		/// Applies shortened unit training to the building's training worker, replacing its latest
		/// completed-training value and its training start time with the new ones from the packet.
		/// </summary>
		public static void GS_TIMESUBTRACT_UNITTRAINING_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_TIMESUBTRACT_UNITTRAINING_ACK ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TIMESUBTRACT_UNITTRAINING_ACK>();
			
			if ( ACK.result != 0 )
			{
                NDebug.LogWarning("GS_TIMESUBTRACT_GENERALTREAT_ACK ACK.result : {0}", ACK.result );
				return;
			}
			
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(ACK.buildID);

			TerritoryUnitTrainingWorker worker          = building.getUnitTrainingWorker();
            // Both training values are overwritten together in one Set call, then the same mail
            // box and TimeSubtract dialog refresh as the other handlers runs.
            worker.Set(ACK.latestTrainingCompleted_new, ACK.beginTrainingTime_new);
            MailBoxDlg mailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != mailBoxDlg && mailBoxDlg.Visible)
            {
                mailBoxDlg.SetReceiveMailUI();
            }
            TimeSubtractDlg timeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (timeSubtractDlg != null)
                timeSubtractDlg.OnTimeSubtractUsed();
		}

        /// <summary>
        /// 공성전 길드 출전여부
        /// 결과 -1: 길드원만 참여가능, 출전/출전포기 -2: 성주길드원만 출전, 출전/출전포기 -3: 현재 예약 3일상태에서만 출전, 출전/출전포기 가능,  -4: 공성전 End , -5: 공성전 진행시간만 출전/출전포기 가능.
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_PVP_GUILDBATTLE_JOIN_NFY(NkDeserializePacket kDeserializePacket)
        {
            // Notifies the result of the guild joining or leaving the guild battle. Each case
            // fills strAlarm, and a single system message shows it at the end with a 2000 delay
            // argument.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_JOIN_NFY NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_JOIN_NFY>();

            string strAlarm = string.Empty;
            GameDef.eSYSTEM_MESSAGE_TYPE systemType = GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM;			// SYSTEM 오른쪽 중간

            
            // Releases button lock 3 and resets IsMyGuildJoin to false before the result is
            // examined. Any nonzero result therefore leaves the guild marked as not joined.
            NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(3);
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin = false;

            switch (NFY.i32Result)
            {
                case 0:
                    {
                        // byCancel 0 means the guild joined; any other value means it withdrew.
                        // For example, byCancel 1 gives bResult false and IsMyGuildJoin stays
                        // false.
                        bool bResult = NFY.byCancel == 0 ? true : false;
                        NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin = bResult;

                        string guildName = NrTSingleton<NewGuildManager>.Instance.GetGuildName();

                        if (bResult)					// 출전
                        {
                            // Only a join switches the message type to MY. A withdrawal keeps
                            // SYSTEM.
                            systemType = GameDef.eSYSTEM_MESSAGE_TYPE.MY;
                            string alarm = ValtaNix.NTextManager.Instance.GetText("PvP", 689);
                            // Text 689 for a join or 690 for a withdrawal gets its username
                            // parameter replaced with this client's guild name, and the result is
                            // written into strAlarm.
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strAlarm, alarm, "username", guildName);
                            

                         }
                        else							// 출전 포기
                        {
                            string alarm = ValtaNix.NTextManager.Instance.GetText("PvP", 690);
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strAlarm, alarm, "username", guildName);
                               
                        }
						
						// 출전포기시 초기값을 한번 날려주었으나 같은 값이 들어와서 변경 가능성이 있는 부분을 변경하기로 함.
						PVP_GuildBattleDlg Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
							if (null != Dlg)
							{
								// Users with officer rank or above get the join and withdraw
								// buttons set from the new state: after a join, (false, true);
								// after a withdrawal, (true, false). Other users always get
								// (false, true).
								bool isOverRank = NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID);

							    if (isOverRank)
								{
									Dlg.Active_Join_GuildBattle_Btn(!bResult, bResult);
                                    Dlg.Set_Label_UI(bResult, isOverRank);
								}
								else
								{
									Dlg.Active_Join_GuildBattle_Btn(false, true);
                                    Dlg.Set_Label_UI(bResult, isOverRank);
								}
							}


                        
                        // Only the client whose UID matches NFY.i64UID posts to guild chat. The
                        // same text keys are sent by key with the character name as the parameter,
                        // rather than as already-built text.
                        if (NFY.i64UID == NrTSingleton<CUser>.Instance.UID)
                        {


                            NParamString text = new NParamString();

                            if (bResult)					// 출전
                            {
                                text.SetFormat("PvP", "689");
                                text.AddParam("@username@", NrTSingleton<CUser>.Instance.CharName);
                            }
                            else							// 출전 포기
                            {
                                text.SetFormat("PvP", "690");
                                text.AddParam("@username@", NrTSingleton<CUser>.Instance.CharName);
                            }

                            // CT_GUILD_TEXT_KEY sends the text-key form built by NParamString, so
                            // each receiver renders the message itself.
                            ChatManager.Instance.SendChatMassage(text.ToString(), ChatManager.eChatType.CT_GUILD_TEXT_KEY);
                        }
                    }
                    break;
                case -1:
                    {
                        // Result -1 uses the same system text 481 as -2. It also resets the dialog
                        // to (false, true) buttons and the joined label state, and both rank
                        // branches make identical calls.
                        strAlarm = ValtaNix.NTextManager.Instance.GetText("system", 481);
						PVP_GuildBattleDlg Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");

							if (null != Dlg)
							{
								var isOverRank = NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer( NrTSingleton<CUser>.Instance.UID );
								
								if(isOverRank)
                                { 
                                    Dlg.Active_Join_GuildBattle_Btn(false, true);
                                    Dlg.Set_Label_UI(true, isOverRank);
								}
								else
								{
									Dlg.Active_Join_GuildBattle_Btn(false, true);
                                    Dlg.Set_Label_UI(true, isOverRank);
								}
								
							}
                    }
                    break;
                case -2:
                    // Results -2 to -5 only choose a system text and leave the dialog unchanged.
                    // Any result code not listed leaves strAlarm empty when it is passed on.
                    strAlarm = ValtaNix.NTextManager.Instance.GetText("system", 481);
                    break;
                case -3:
                    strAlarm = ValtaNix.NTextManager.Instance.GetText("system", 480);
                    break;
                case -4:
                    strAlarm = ValtaNix.NTextManager.Instance.GetText("system", 479);
                    break;
                case -5:
                    strAlarm = ValtaNix.NTextManager.Instance.GetText("system", 478);
                    break;
            }

            GlobalFunc.SetSystemMessage(strAlarm, systemType, 2000);
        }

        public static void GS_PVP_GUILDBATTLE_LEAGUE_NFY(NkDeserializePacket kDeserializePacket)
        {
            // The league state from the server is stored first through Set_State. The switch then
            // only picks the messages to show for the new state, and the guild war dialog is
            // refreshed last.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUE_NFY NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUE_NFY>();
            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_State(NFY.i64BaseTime,NFY.byType,NFY.i64GuildBattleTime);

            int bCode = 0;
            string strMsg = string.Empty;

            switch ((GameDef.E_PVP_GUILDBATTLE_STATE)NFY.byType)
            {
                    // 시즌종료
                case GameDef.E_PVP_GUILDBATTLE_STATE.COMPLETE:
                    {
                        // A completed season clears all guild battle data in the manager and shows
                        // system text 477.
                        NrTSingleton<PVP_GuildBattleManager>.Instance.ClearAll();
                        strMsg = ValtaNix.NTextManager.Instance.GetText("system", 477);
                    }
                    break;
                    // 전투준비
                case GameDef.E_PVP_GUILDBATTLE_STATE.READY:
                    {
                        // In the ready state, code 5 is shown and the client asks the server
                        // whether its own guild has joined.
                        bCode = 5;
                        NrTSingleton<PVP_GuildBattleManager>.Instance.Send_GuildBattle_IsJoin_MyGuild();
                    }
                    break;
                    // 교전시작
                case GameDef.E_PVP_GUILDBATTLE_STATE.BATTLE:
                    {
                        // The battle and end states only pick codes 7 and 8 for
                        // SetSystemMessage(int). Any other state picks no code and no text, so
                        // only the dialog refresh runs.
                        bCode = 7;
                    }
                    break;
                    // 전투종료
                case GameDef.E_PVP_GUILDBATTLE_STATE.END:
                    {
                        bCode = 8;
                    }
                    break;
            }

            
            // The text message and the coded message are independent checks, so a state could show
            // both. In the cases above each state sets at most one.
            if (strMsg != string.Empty)
            {
                GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.MY ,4000);
            }
            if (bCode > 0)
            {
                GlobalFunc.SetSystemMessage(bCode);
            }

            PVP_GuildBattleDlg Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
            if (null != Dlg)
            {
                // Update_UI runs only while the dialog's GameObject is active in the hierarchy. A
                // dialog that exists but is inactive is left as it was.
                if (Dlg.gameObject.activeInHierarchy)
                {
                    Dlg.Update_UI();
                }
            }
        }
        

        public static void GS_GM_PVP_GUILDBATTLE_NFY(NkDeserializePacket kDeserializePacket)
        {
            // Shows a GM change to the guild battle state. Types 12 and above are dropped. Lower
            // types are shown as system text 476 followed by the type cast to
            // E_PVP_GUILDBATTLE_STATE, formatted by its enum name.
            PROTOCOL.GAME.GS_GM_PVP_GUILDBATTLE_NFY NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GM_PVP_GUILDBATTLE_NFY>();

            if (NFY.byGuildBattleType >= 12)
                return;

            string strText = ValtaNix.NTextManager.Instance.GetText("system", 476);
            string strMsg  = string.Format("GM Control : {0} - {1}", strText, (GameDef.E_PVP_GUILDBATTLE_STATE)NFY.byGuildBattleType);

            GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM, 4000);

            
        }

        /// <summary>
        /// 게임에서 사용되는 시스템 메시지
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_GAME_MESSAGE_NFY(NkDeserializePacket kDeserializePacket)
        {
            // Passes a server game message into the battle simulator as a SimMsgSystemMessage. It
            // carries the frame, UID, message type, delay and decoded text. If no simulator exists
            // the message is dropped.
            PROTOCOL.GAME.GS_GAME_MESSAGE_NFY NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GAME_MESSAGE_NFY>();

            if(SimBattleStage.simulator != null)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgSystemMessage(NFY.i32FrameSync, NFY.i64UID, NFY.i32MsgType, NFY.i32MsgDelay, TKString.NEWString(NFY.msg)));
            }
        }

        /// <summary>
        /// 길드원 참가 신청에 대한 결과
        /// </summary>		
        /// <param name="kDeserializePacket"></param>
        public static void GS_PVP_GUILDBATTLE_USERJOIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Handles the result of a guild member's own join or withdrawal request. IsUserJoin is
            // reset to false before the result is checked, so a failed request leaves the member
            // marked as not joined.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_USERJOIN_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_USERJOIN_ACK>();

            // 버튼 풀어주기
            NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(3);

            NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = false;

            if (ack.i32Result == (int)ResultCode.RESULT_STATUS.SUCCESS)
            {
                // Same convention as the guild join notify: byCancel 0 is a join.
                bool bResult = ack.byCancel == 0 ? true : false;
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = bResult;

                PVP_GuildBattleDlg Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
                if (null != Dlg)
                {
                    Dlg.Set_Active_Check_UserJoin(bResult);
                }

                if (ack.byCancel == 0)		// 출전
            {
                // The selected general's unit info supplies the name put into notify text 334. The
                // dialog then also gets the selected general ID.
                BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(ack.i32SelectGeneral, BaseTable.NrUnitInfoType.GENERAL);
                string temp1 = ValtaNix.NTextManager.Instance.GetText("notify", 334);

					string temp2 = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp2, temp1, "param", unitInfo.Name);
					GlobalFunc.SetSystemMessage(temp2, GameDef.eSYSTEM_MESSAGE_TYPE.MY, 0);
                    
				if (null != Dlg)
					{
						Dlg.Set_SelectGeneral_Info(ack.i32SelectGeneral);
					}
				}
				else								// 출전 포기
				{
						// A successful withdrawal shows the text-keyed message without changing
						// the selected general shown in the dialog.
						GlobalFunc.SetSystemMessageTextKey("pvp", 335);
					}
			}
			else
			{
					// Any result other than SUCCESS shows notify text 333 and logs the raw result
					// code.
					GlobalFunc.SetSystemMessageTextKey("notify", 333);
                NDebug.LogError("실패 : {0}", ack.i32Result);
				}
			}
			
        /// <summary>
        /// 리그 정보 요청 결과
        /// </summary>		
        /// <param name="kDeserializePacket"></param>
        public static void GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Receives one page of the league table. Only a byType of TODAY or higher is treated
            // as a table; anything lower reports failure to the manager.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK>();

            if(ack.byType >= (byte)GameDef.E_PVP_GUILDBATTLE_LEAGUETABLE_TYPE.TODAY  /*3*/ )
            {
                List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> list = new List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO>();
                // page_leaguetable_num entries follow the header in the same packet and must be
                // read in order. For example, a page count of 10 reads ten
                // PVP_GUILDBATTLE_LEAGUETABLE_INFO entries before the manager is updated.
                for (int i = 0; i < ack.page_leaguetable_num; i++)
                {
                    var table = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO>();
                    list.Add(table);
                }

                // The manager gets the total row count and page number together with this page's
                // rows.
                NrTSingleton<PVP_GuildBattleManager>.Instance.set_LeagueTable_data(ack.total_leaguetable_num, ack.page, list);
            }else
            { 
                NrTSingleton<PVP_GuildBattleManager>.Instance.Failed_LeagueTable_data();
            }
            
        }
        /// <summary>
        /// 리그정보 요청 결과
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Receives league info. It stores the state the same way GS_PVP_GUILDBATTLE_LEAGUE_NFY
            // does, asks the manager to set its league info data, then requests whether this
            // client's guild has joined.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK>();
            NDebug.Log("CurrState : {0} remainTime : {1}", (GameDef.E_PVP_GUILDBATTLE_STATE)ack.byType, ack.i64GuildBattleTime);
            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_State(ack.i64BaseTime,ack.byType,ack.i64GuildBattleTime);
            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_LeagueInfo_Data();
            NrTSingleton<PVP_GuildBattleManager>.Instance.Send_GuildBattle_IsJoin_MyGuild();
        }
        /// <summary>
        /// 금일 경기정보 요청 결과
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Receives today's result for the guild plus i32UserCount user entries, which are read
            // from the same deserializer after the header.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK>();
            List<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> list = new List<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO>();
            for (int i = 0; i < ack.i32UserCount; i++)
            {
                var users = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO>();
                list.Add(users);
            }


                // The result and the user list are stored before anything else is sent.
                NrTSingleton<PVP_GuildBattleManager>.Instance.Set_Today_Result_Data(ack.ResultInfo, list);
                // A reward request is sent only when at least one user entry came back. A count of
                // 0 stores the result and sends nothing. The request packet is sent with no fields
                // set.
                if (ack.i32UserCount > 0)
                {
				    PROTOCOL.GAME.GS_PVP_GUILDBATTLE_REWARD_SET_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_REWARD_SET_REQ();
                    SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_REWARD_SET_REQ, req);
                }
            
        }

        /// <summary>
        /// 참여길드원 리스트 요청 결과
        /// </summary>
        /// <param name="kDeserializePacket"></param>
        public static void GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Receives the guild battle participant list. i32ParticipateCount entries are read
            // from the packet before anything else is done with them.
            PROTOCOL.GAME.GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK>();
            List<PROTOCOL.COMMON.PVP_GUILDBATTLE_JOINUSER_INFO> list = new List<PROTOCOL.COMMON.PVP_GUILDBATTLE_JOINUSER_INFO>();
            for (int i = 0; i < ack.i32ParticipateCount; i++)
            {
                var users = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_GUILDBATTLE_JOINUSER_INFO>();
                list.Add(users);
            }


                // The participant dialog is updated only while it exists and is visible. Otherwise
                // the list that was read is discarded.
                PVP_GuildBattle_ParticipateDlg Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattle_ParticipateDlg>("pvp_guildwar_participantlist");
                if (null != Dlg && Dlg.Visible)
                {
                    // The label shows the participant count next to the guild member count, then
                    // the list itself is loaded.
                    Dlg.Set_Label_ParticipateCnt(ack.i32ParticipateCount, ack.i32GuildMemberCount);
                    Dlg.Set_Data(list);
                }
            
        }

		/// <summary>
		/// 보상 받기 ACK
		/// </summary>
		/// <param name="kDeserializePacket"></param>
		public static void GS_PVP_GUILDBATTLE_REWARD_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Handles the guild battle reward reply. A negative result is only logged. Zero or
			// above is a success: it shows the reward amount, stores the new total and updates the
			// main PvP UI.
			PROTOCOL.GAME.GS_PVP_GUILDBATTLE_REWARD_SET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GUILDBATTLE_REWARD_SET_ACK>();
			
			if (ack.i32Result < 0)			// 실패
			{
                NDebug.LogError("전략대전 보상받기 실패 : {0}", ack.i32Result);
			}
			else							// 성공
			{
                string temp1 = ValtaNix.NTextManager.Instance.GetText("notify", 337);
				string temp2 = string.Empty;
				// Notify text 337 gets its param replaced with the exploit reward amount and is
				// shown as a FLOATING_RED message.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp2, temp1, "param", ack.i32RewardExploit);

				GlobalFunc.SetSystemMessage(temp2, GameDef.eSYSTEM_MESSAGE_TYPE.FLOATING_RED, 4000);
				// The territory exploit is set to the server's total rather than increased by the
				// reward, so the client value matches the server's figure.
				NrTSingleton<CTerritory>.Instance.SetExploit(ack.i32TotalExploit, null, true);
				
				PVP_MainUIDlg Dlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
				if (null != Dlg)
				{
					Dlg.UpdateCash();
				}
			}
		}

        /// <summary>
        /// Starts a store purchase from the server's reply. The server key is decoded from the
        /// packet and passed with the billing type, the login ID, the user serial number and the
        /// item index.
        /// </summary>
        public static void GS_ITEM_PURCHASE_INFO_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_ACK>();

            string Key = TKString.NEWString(ack.szServerKey);
            // long.Parse throws if the stored user serial number is not a valid integer, and then
            // no purchase call is made.
            BillingManager.Instance.getBillingBase().PurchaseItem((int)BillingManager.Instance.GetBillingType(), NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID(), long.Parse(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), Key, ack.i32ItemIdx);
        }
		
	}
}
