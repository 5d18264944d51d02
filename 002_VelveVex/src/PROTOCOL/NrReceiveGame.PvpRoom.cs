/*
 * Static handlers for server packets about PvP rooms and the item market. Each handler reads its
 * packet with GetPacket, writes the result into shared singletons such as CPvproom, CUser,
 * Inventory, ItemMake and CTerritory, and then refreshes the dialogs it finds through
 * UIFormManager. The room handlers treat the five-slot user array in CPvproom as the source of
 * truth and copy it into PVP_FreeRoomDlg afterwards. Invites travel as an underscore-joined string
 * from GS_PVP_INVITE_ACK to the OnClickInviteOK and OnClickInviteNO callbacks, which split it back
 * apart to build the enter-room or refuse request.
 */
using System;
using UnityEngine;
using ValtaNix;
using static GameDef;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using PROTOCOL;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
        /// <summary>
        /// Runs when the server announces the participants of a matched battle. Battle types 1 and
        /// 3 rebuild the room and count one PvP battle achievement. Every type then copies all five
        /// slots, sets IsNowBattle, stores the map hash and closes the UI. Every type except 4 then
        /// opens the loading dialog.
        /// </summary>
        public static void GS_PVP_MATCHBATTLE_USERINFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_MATCHBATTLE_USERINFO_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_MATCHBATTLE_USERINFO_NFY>();

			// Initialize runs before CreatePvpRoom so the room is rebuilt from a reset CPvproom.
			// Slot 0 of the packet is taken as the room's creator.
			if(kPacket.byBattleType == 1 || kPacket.byBattleType == 3)
			{
				NrTSingleton<CPvproom>.Instance.Initialize();
			
	            // Only the room id, slot 0's identity and the ground map kind come from the
	            // packet. The user, battle, player-count and room types are fixed 1vs1 free-room
	            // values, and i32GroundMapKind fills two consecutive arguments.
	            NrTSingleton<CPvproom>.Instance.CreatePvpRoom(kPacket.i32RoomID, kPacket.SlotInfo[0].UID, TKString.NEWString(kPacket.SlotInfo[0].NickName), 
	                                                                   (byte)GlobalDefine.ePVP_UserType.USERTYPE_GENERAL, 
	                                                                   (byte)GlobalDefine.ePVP_BattleType.BATTLETYPE_1VS1, 
	                                                                   (byte)GlobalDefine.ePVP_PlayerCountType.PLAYERCOUNTTYPE_1VS1, 
	                                                                   (byte)GlobalDefine.ePVP_RoomType.ROOMTYPE_FREEROOM, 
	                                                                   kPacket.i32GroundMapKind, kPacket.i32GroundMapKind);
				NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.PVP_BATTLE_CNT, 1);
			}

            // The loop is fixed at five, so SlotInfo must hold at least five entries. It
            // overwrites the slots for every battle type, including types that did not call
            // CreatePvpRoom above.
            for (int i = 0; i < 5 ; ++i)
            {
                NrTSingleton<CPvproom>.Instance.SetUserInfo(kPacket.SlotInfo[i], i);
            }

			NrTSingleton<CPvproom>.Instance.IsNowBattle = true;

	        // Stores the server's map hash key in a global that other code shares.
	        GlobalFunc.MapVersionHash = kPacket.i32MapHashKey;

            NDebug.LogWarning("GS_PVP_MATCHBATTLE_USERINFO_NFY - 유저 정보 받음");
			// The free room dialog is closed only when it is found and visible. CloseUIFormAll two
			// lines below closes every form regardless.
			PVP_FreeRoomDlg Pro_Dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
			
			if(Pro_Dlg != null)
			{
				if(Pro_Dlg.Visible == true)
				{
					Pro_Dlg.Close();
				}
			}

			// The pot bundle is unloaded and all forms are closed before the loading dialog is
			// opened. As a result the loading dialog is opened after everything else has been
			// closed.
			GlobalFunc.Unload_GeneralPotBundle();
			UIFormManager.Instance.CloseUIFormAll();

			if(kPacket.byBattleType != 4)
			{
				// Type 4 skips this block entirely. For other types the order is: open the dialog,
				// show the spinner, then hand it the ground map kind and all slots, with false as
				// the third argument.
				PVP_LoadingDlg pvp_load_dlg = UIFormManager.Instance.GetUIForm<PVP_LoadingDlg>("PVP_Loading2", "UI Root (2D)" , TsLoadRequest.LoadType.None);
	
				if (pvp_load_dlg != null)
				{
					pvp_load_dlg.Open();
					pvp_load_dlg.ShowLoadingSpin(true);
					pvp_load_dlg.InitLoadingData(kPacket.i32GroundMapKind, kPacket.SlotInfo, false);
	            }
			}

			// For type 2, every other real participant is added by nickname to the recent battle
			// list. Real participants have a UID above 0 and differ from the local user. For
			// example, UIDs {local, 77, 0, 0, 0} add only slot 1's nickname.
			if(kPacket.byBattleType == 2)
			{
				// The main framework object is found by name on each call, and the names are
				// handed to its MainFramework component.
				GameObject MainFramewoek 		= GameObject.Find("@MainFrameWork");
				MainFramework MainScript        = MainFramewoek.GetComponent<MainFramework>();
				
				for(int i = 0 ; i < 5 ; ++i)
				{
					if(kPacket.SlotInfo[i].UID > 0)
					{
						if(kPacket.SlotInfo[i].UID != NrTSingleton<CUser>.Instance.UID)
						{
							MainScript.AddRecentBattlePlayUser(TKString.NEWString(kPacket.SlotInfo[i].NickName));
						}
					}
					
				}
			}
        }
		
        /// <summary>
        /// Fills the "username" placeholder of Notify text 248 with the refusing user's nickname
        /// and shows it as a system message. ReplaceParam takes the format string first, followed
        /// by name/value pairs, and writes its result into systemMsg through ref.
        /// </summary>
        public static void GS_PVP_INVITE_REFUSE_ACK(NkDeserializePacket kDeserializePacket)
        {
        	GS_PVP_INVITE_REFUSE_ACK kPacket = kDeserializePacket.GetPacket<GS_PVP_INVITE_REFUSE_ACK>();
			
			string strData = NTextManager.Instance.GetText("Notify", "248");
			string systemMsg = string.Empty;
			
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref systemMsg, new object[]{
				strData, "username", TKString.NEWString(kPacket.SendNick)});
    
			GlobalFunc.SetSystemMessage(systemMsg,GameDef.eSYSTEM_MESSAGE_TYPE.ALL_MSG,0);
    	}

		/// <summary>
		/// One packet serves both sides of an invite. If the local UID equals i64SendUID, the local
		/// user is the inviter, and InviteFlag picks one of three result messages; any other flag
		/// shows nothing. Otherwise the local user is the invitee, and a chain of guards can drop
		/// the invite with only an error log before the prompt opens.
		/// </summary>
		public static void GS_PVP_INVITE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_INVITE_ACK	kPacket = kDeserializePacket.GetPacket<GS_PVP_INVITE_ACK>();
            if (NrTSingleton<CUser>.Instance.UID == kPacket.i64SendUID)
            {
                if (kPacket.InviteFlag == (short)GlobalDefine.ePVP_INVITE_MESSAGE.INVITE_NOACK)
                {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", 764), GameDef.eSYSTEM_MESSAGE_TYPE.ALL_MSG, 0);
                }
                else if (kPacket.InviteFlag == (short)GlobalDefine.ePVP_INVITE_MESSAGE.INVITE_REFUSE)
                {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 249), GameDef.eSYSTEM_MESSAGE_TYPE.ALL_MSG, 0);
                }
                else if (kPacket.InviteFlag == (short)GlobalDefine.ePVP_INVITE_MESSAGE.INVITE_ACCEPT)
                {
                    string strFormat = NTextManager.Instance.GetText("PvP", 831);
                    string sysMsg = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sysMsg, new object[]{
					        strFormat,"param",TKString.NEWString(kPacket.RecvNick)});
                    GlobalFunc.SetSystemMessage(sysMsg, GameDef.eSYSTEM_MESSAGE_TYPE.ALL_MSG, 0);
                }
            }
            else
            {
                NDebug.Log("초대 받았습니다.");

                // The guards run in order and the first one that matches returns, so only its log
                // line appears. This first guard drops the invite until quest 10010 is complete.
                if (NrTSingleton<QuestManager>.Instance.IsComplete(10010) == false)
                {
                    NDebug.LogError("Invite Failed - Quest Not Complete");
                    return;
                }

                // These three guards reject the invite while the ranking start, conquest info or
                // roulette dialog is visible. A dialog that exists but is hidden does not block
                // the invite.
                PVP_RankingStartDlgNew rankdlg = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>(string.Empty);
                if (rankdlg != null && rankdlg.Visible == true)
                {
                    NDebug.LogError("Invite Failed - Ranking start");
                    return;
                }

                ConquestInfoDlg DominationDlg = UIFormManager.Instance.FindUIForm<ConquestInfoDlg>(string.Empty);
                if (DominationDlg != null && DominationDlg.Visible == true)
                {
                    NDebug.LogError("Invite Failed - ConquestInfoDlg exist");
                    return;
                }

                RouletteDlg rouletteDlg = UIFormManager.Instance.FindUIForm<RouletteDlg>(string.Empty);
                if (rouletteDlg != null && rouletteDlg.Visible == true)
                {
                    NDebug.LogError("Invite Failed - RouletteDlg exist");
                    return;
                }

                // A running quest tutorial, or a lobby tutorial state that rejects free battle
                // invites, also blocks the prompt.
                if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
                {
                    NDebug.LogError("Invite Failed - Now Quest Tutorial");
                    return;
                }

                if (NrTSingleton<LobbyTutorial>.Instance.IsRejectInviteFreeBattle() == true)
                {
                    NDebug.LogError("Invite Failed - Now Lobby Tutorial");
                    return;
                }

                // Any of the four PvP scenes blocks the invite, so a user already inside a PvP
                // flow is never prompted.
                if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP_STAGE ||
                    Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOADING_PVP
                    || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.STRATEGY_PVP
                    || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PLAY_PVP)
                {
                    NDebug.LogError("Invite Failed - Scene");
                    return;
                }
                                
                // When GetWantAdvice returns false, the invite is dropped with the ranking log
                // line.
                if (RankingBattleAdviceManager.Instance.GetWantAdvice() == false)
                {
                    NDebug.LogError("Invite Failed - Now Ranking");
                    return;
                }

                // If the message box form cannot be obtained, the invite is dropped without any
                // log.
                SpecialMsgBoxDlg kDlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)", TsLoadRequest.LoadType.None);

                if (kDlg != null)
                {
                    // Packs the invite as "roomID_password_nickname" for the callbacks. For
                    // example, room 1203, password "ab" and sender "Nick" give "1203_ab_Nick", so
                    // index 0 is the room, 1 is the password and 2 is the sender's nickname.
                    string sendData = string.Format("{0}_{1}_{2}", kPacket.i32RoomID, TKString.NEWString(kPacket.Password), TKString.NEWString(kPacket.SendNick));

                    kDlg.Set_StrData(TKString.NEWString(kPacket.SendNick));
                    // The same sendData string is handed to both delegates, and each callback
                    // reads only the fields it needs.
                    kDlg.Set_Delegate(OnClickInviteOK, OnClickInviteNO, sendData);
                    kDlg.Open((int)GlobalDefine.E_MsgBox_Type.Type_InvitePvP);
                }
            }
          
		}

        /// <summary>
        /// Refuse callback. It reads only index 2, the inviter's nickname, and sends a refuse
        /// request with the local UID and name as sender and the inviter as receiver.
        /// </summary>
        static void OnClickInviteNO(string strData)
        {
            string[] strcut = strData.Split('_');
            GS_PVP_INVITE_REFUSE_REQ kSendPacket = new GS_PVP_INVITE_REFUSE_REQ();
            kSendPacket.i64SendUID = NrTSingleton<CUser>.Instance.UID;
            TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref kSendPacket.SendNick);
            TKString.StringChar(strcut[2], ref kSendPacket.RecvNick);
            SendPacket.GetInstance().SendObject(GAME.ID.ePACKET_ID.GS_PVP_INVITE_REFUSE_REQ, kSendPacket);
        }
		
		/// <summary>
		/// Accept callback. Convert.ToInt32 parses index 0 as the room id and throws
		/// FormatException if that text is not a number. Index 1 is copied in as the room password.
		/// </summary>
		static void OnClickInviteOK(string strData)
		{
            NDebug.LogWarning("OnClickInviteOK strData = " + strData);

			string[] strcut = strData.Split('_');
			
			GS_PVP_ENTERROOM_REQ kSendPacket = new GS_PVP_ENTERROOM_REQ();
			
			kSendPacket.i32RoomID = Convert.ToInt32(strcut[0]);
			TKString.StringChar(strcut[1], ref kSendPacket.Password);
			// byIsInvite = 1 marks this entry request as coming from an invite rather than from
			// the room list.
			kSendPacket.byIsInvite = 1;

			SendPacket.GetInstance().SendObject(GAME.ID.ePACKET_ID.GS_PVP_ENTERROOM_REQ, kSendPacket);
		}
		
        /// <summary>
        /// Runs when the server confirms a room the local user created. It resets CPvproom and
        /// rebuilds the room with the local user as chief and the packet's settings. It then stores
        /// the password, hides the make-room dialog, and fills, opens and refreshes the free room
        /// dialog.
        /// </summary>
        public static void GS_PVP_CREATEROOM_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_CREATEROOM_ACK kPacket = kDeserializePacket.GetPacket<GS_PVP_CREATEROOM_ACK>();

            NrTSingleton<CPvproom>.Instance.Initialize();

            NrTSingleton<CPvproom>.Instance.CreatePvpRoom(kPacket.i32RoomID, NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName,
                                                            kPacket.byUserType, kPacket.byBattleType, kPacket.byPlayerCountType, kPacket.byRoomType,
                                                            kPacket.byTeamType, kPacket.i32PvpMapKind, kPacket.i32GroundMapKind, kPacket.i32MaxRoomUser, kPacket.i32SelectGeneral, kPacket.bySelectGeneral_Nation);

            NrTSingleton<CPvproom>.Instance.PassWord = TKString.NEWString(kPacket.Password);

			//만들고 바로 프리룸으로 이동
			//Dlg 닫고

			UIFormManager.Instance.HideUIForm<PVP_MakeRoomDlg>();

			//프리룸 초기화
			PVP_FreeRoomDlg Pro_Dlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)", TsLoadRequest.LoadType.None);

			if(Pro_Dlg != null)
			{
				// The rows are read back from CPvproom rather than from the packet, so they hold
				// exactly what CreatePvpRoom stored; the initial new instance is replaced on the
				// first iteration.
				PVP_USER_INFO UserInfo = new PVP_USER_INFO();

				for(int i = 0 ; i < 5 ; i++)
				{
					UserInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
					Pro_Dlg.AddMemberInfo(UserInfo, i);
				}
				// The creator is the chief, so the local UID is set directly instead of scanning
				// for byIsChief.
				Pro_Dlg.SetChiefUID(NrTSingleton<CUser>.Instance.UID);
				Pro_Dlg.SetGroundMapKind(kPacket.i32GroundMapKind);
				Pro_Dlg.Open();
				Pro_Dlg.UpdateUI();
			}
        }

        /// <summary>
        /// Runs when a user enters a free room. If the client is outside the lobby, it first
        /// reports its scene position, clears the battle room state, reserves a move to the lobby
        /// stage and sets IsInviteReserve. While that flag is set, the handler returns after
        /// storing the packet and before any room setup.
        /// </summary>
        public static void GS_PVP_ENTERROOM_NFY(NkDeserializePacket kDeserializePacket)
        {
			if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LOBBY)
			{
				//초대받음
				GS_MOVE_SCENE_POS_NFY kAutoFoghtSlotNfy = new GS_MOVE_SCENE_POS_NFY();
				// Order here is: send scene position 2, clear the RTS flag and the simulated
				// battle room, reserve the lobby move, then raise IsInviteReserve.
				kAutoFoghtSlotNfy.ScenePos = 2;
				SendPacket.GetInstance().SendObject(GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, kAutoFoghtSlotNfy);
	
				BattleRoomViewer.IsRTS = false;

				SimBattleStage.battleRoom = null;

				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);

				NrTSingleton<CPvproom>.Instance.IsInviteReserve = true;
			}

			GS_PVP_ENTERROOM_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_ENTERROOM_NFY>();

			UIFormManager.Instance.CloseUIForm<CharacterNameInsertDlg>();

            // The packet is stored before the result check, so even a failed entry replaces the
            // reserved info.
            NrTSingleton<CPvproom>.Instance.Reserver_Nfy_Info = kPacket;

			// Only two error codes produce a message; any other non-zero result returns silently.
			if (kPacket.i32Result != (int)GlobalDefine.ePVP_RESULT_CODE.ERRORCODE_NOERROR)
			{
				if (kPacket.i32Result == (int)GlobalDefine.ePVP_RESULT_CODE.ERRORCODE_ENTERROOM_FAIL_SLOTSTATE)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP",765), GameDef.eSYSTEM_MESSAGE_TYPE.ALL_MSG,0);
				}
				else if (kPacket.i32Result == (int)GlobalDefine.ePVP_RESULT_CODE.ERRORCODE_ENTERROOM_FAIL_NOINVITEROOM)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP",757), GameDef.eSYSTEM_MESSAGE_TYPE.ALL_MSG, 0);
				}

				return;
			}

			// This also returns when IsInviteReserve was already set before this packet arrived,
			// so no room state or UI changes until something clears it.
			if (NrTSingleton<CPvproom>.Instance.IsInviteReserve)
			{
				return;
			}

			// Every client that receives this notice resets its room here, not only the user who
			// entered. The five slots are refilled from the packet below.
			NrTSingleton<CPvproom>.Instance.Initialize();
            
			// Only the user who entered rebuilds the room, taking slot 0 as chief with the
			// packet's battle type and fixed 1vs1, free-room and blue-team values. Other members
			// keep the reset room plus the slot data.
			if (kPacket.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
			{
				// HideUIFormAll hides every form, including an earlier free room dialog; the
				// dialog is reopened below for this user.
				UIFormManager.Instance.HideUIFormAll(); // 프리룸2 닫기

				//초대된 사람이 다시 프리룸을 생성함
				NrTSingleton<CPvproom>.Instance.CreatePvpRoom(kPacket.i32RoomID, kPacket.SlotInfo[0].UID, TKString.NEWString(kPacket.SlotInfo[0].NickName),
																		kPacket.byBattleType, (byte)GlobalDefine.ePVP_PlayerCountType.PLAYERCOUNTTYPE_1VS1, (byte)GlobalDefine.ePVP_RoomType.ROOMTYPE_FREEROOM,
																		(byte)GlobalDefine.ePVP_TeamType.TEAMTYPE_BLUE, kPacket.i32GroundMapKind, kPacket.i32GroundMapKind, kPacket.i32MaxRoomUser);
			}

			for (int i = 0; i < 5 ; ++i)
			{
                NrTSingleton<CPvproom>.Instance.SetUserInfo(kPacket.SlotInfo[i], i);
			}

			// GetUserSlotIndex can find the entering user only after the slot loop has filled the
			// slots, so this must stay after it. The invite flag is then stored on that slot.
			if (kPacket.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
			{
				int Index = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(kPacket.i64EnterUserUID);
				NrTSingleton<CPvproom>.Instance.SetIsInvite(Index, kPacket.byIsInvite);
			}
			// UI Update
			PVP_FreeRoomDlg Pro_Dlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)", TsLoadRequest.LoadType.None);
            
			if(Pro_Dlg != null)
			{
				//당사자는 PVP_FreeRoomListDlg도 제거한다.
				if(kPacket.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
				{
					UIFormManager.Instance.CloseUIForm<PVP_FreeRoomListDlg>();
					Pro_Dlg.Open();
				}
	
				// UI 갱신
				PVP_USER_INFO UserInfo = new PVP_USER_INFO();
                // The chief is found by scanning for byIsChief == 1. If several slots are flagged
                // the last one wins, and if none is flagged the previous chief id stays.
                for (int i = 0; i < 5; ++i)
				{
                    UserInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
	
	                Pro_Dlg.AddMemberInfo(UserInfo, i);

                    if (UserInfo.byIsChief == 1)
                    {
                        Pro_Dlg.SetChiefUID(UserInfo.UID);
                    }
				}
				Pro_Dlg.SetGroundMapKind(kPacket.i32GroundMapKind);
				Pro_Dlg.UpdateUI();
                // The nickname is read from CPvproom after the slots were updated. It fills the
                // "username" placeholder of PvP text 769, which is added to the chat list as a
                // type 3 client entry and shown in the room's chat.
                string nickname = NrTSingleton<CPvproom>.Instance.GetUserNickName(kPacket.i64EnterUserUID);

                string strTitle = NTextManager.Instance.GetText("Interface", 1552);//타이틀 - 알림
				string strText = GlobalFunc.Get_TextMsg("PvP",769, "username", nickname);

                ChatManager.tChatInfo chatinfo = ChatManager.Instance.Add_ChatList_Client(3, strTitle, strText, false);
                Pro_Dlg.DisplayChatList(chatinfo);
			}
            else
            {
                NDebug.LogWarning("PVP_FreeRoomDlg dlg == null");
            }
        }

        /// <summary>
        /// Runs when one slot or one room setting changes. CPvproom is updated in every case, but
        /// the dialog is refreshed only if it is found and visible.
        /// </summary>
        public static void GS_PVP_TYPE_CHANGE_NFY(NkDeserializePacket kDeserializePacket)
        {
			GS_PVP_TYPE_CHANGE_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_TYPE_CHANGE_NFY>();		
            
			// Read before SetUserInfo overwrites the slot, so it still holds the nickname of the
			// user who was in that slot for the close message below.
			PVP_USER_INFO BeforeUserInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(kPacket.bySlotPos);

			//타입을 변경한다.
			NrTSingleton<CPvproom>.Instance.SetUserInfo(kPacket.userslot, kPacket.bySlotPos);

			// The same i32RoomChangeType field is compared against two different enums,
			// ChangeUserState and ePVP_CHANGETYPE.
			if(kPacket.i32RoomChangeType == (int)GlobalDefine.ChangeUserState.CHANGE_USER_STATE_CLOSE)
			{
				NrTSingleton<CPvproom>.Instance.CloseUserSlot(kPacket.bySlotPos);
			}

			// Init Ready State
			if(kPacket.i32RoomChangeType == (int)GlobalDefine.ePVP_CHANGETYPE.PVP_SWITCH_CHARACTER)
			{
				// Switching a character resets the ready state in CPvproom.
				NrTSingleton<CPvproom>.Instance.Init_Ready();
			}

			// UI Update
			PVP_FreeRoomDlg Pro_Dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
            
			if(Pro_Dlg != null)
			{
				if(Pro_Dlg.Visible == true)
				{
					// 클릭 오류 방지코드
					Pro_Dlg.Set_Click_Check(false);
	
					// UI 갱신
					PVP_USER_INFO UserInfo = new PVP_USER_INFO();
	                // All five rows are pushed through SetUserInfo rather than AddMemberInfo, and
	                // the chief is not re-derived here.
	                for (int i = 0; i < 5; ++i)
					{
						UserInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
	                    Pro_Dlg.SetUserInfo(UserInfo, (byte)i);
					}

					// For a map switch, the new ground map comes from i32SelectIndex.
					// CPvproom.GroundKind is written inside the visible-dialog branch, so it
					// changes only when the dialog is shown.
					if (kPacket.i32RoomChangeType == (int)GlobalDefine.ePVP_CHANGETYPE.PVP_SWITCH_MAP)
	                {	                 
						Pro_Dlg.SetGroundMapKind(kPacket.i32SelectIndex);
						NrTSingleton<CPvproom>.Instance.GroundKind = kPacket.i32SelectIndex;
	                }
					
					if(kPacket.i32RoomChangeType == (int)GlobalDefine.ChangeUserState.CHANGE_USER_STATE_CLOSE)
					{
						// The close notice is posted only if the slot held a user before the
						// change, meaning its UID was above 0, using PvP text 770 with that user's
						// nickname.
						if(BeforeUserInfo.UID > 0)
						{
			                string title = NTextManager.Instance.GetText("Interface", 1552);//타이틀 - 알림
							string nickname = TKString.NEWString(BeforeUserInfo.NickName);
			                string text = GlobalFunc.Get_TextMsg("PvP",770, "username", nickname);

                            ChatManager.tChatInfo chatinfo = ChatManager.Instance.Add_ChatList_Client(3, title, text, false);
							
							Pro_Dlg.DisplayChatList(chatinfo);
						}
					}

					Pro_Dlg.UpdateUI();
				}
			}
        }

        /// <summary>
        /// Replaces all five slots from the packet, then refreshes the dialog if it exists, whether
        /// visible or not. Rows are re-added, the chief is re-derived by byIsChief, and the UI is
        /// updated.
        /// </summary>
        public static void GS_PVP_FREEROOM_SLOT_CHANGE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_FREEROOM_SLOT_CHANGE_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_FREEROOM_SLOT_CHANGE_NFY>();

            for (int i = 0; i < 5; ++i)
            {
                NrTSingleton<CPvproom>.Instance.SetUserInfo(kPacket.SlotInfo[i], i);
            }

            PVP_FreeRoomDlg Pro_Dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");

            if (Pro_Dlg != null)
            {
                // UI 갱신
                PVP_USER_INFO UserInfo = new PVP_USER_INFO();
                for (int i = 0; i < 5; ++i)
                {
                    UserInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);

                    Pro_Dlg.AddMemberInfo(UserInfo, i);

                    if (UserInfo.byIsChief == 1)
                    {
                        Pro_Dlg.SetChiefUID(UserInfo.UID);
                    }
                }
                Pro_Dlg.UpdateUI();
            }
        }
		/// <summary>
		/// Runs when a PvP battle starts. If the move channel equals the current channel or is 0,
		/// the client stays and confirms with a move-complete packet carrying the chief UID and
		/// room id. Otherwise it starts a server move, so channel 3 on channel 3 confirms, while
		/// channel 5 on channel 3 moves.
		/// </summary>
		public static void GS_PVP_BATTLESTART_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_BATTLESTART_NFY	kPacket = kDeserializePacket.GetPacket<GS_PVP_BATTLESTART_NFY>();
			
			GameObject MainFramewoek 		= GameObject.Find("@MainFrameWork");
			MainFramework MainScript        = MainFramewoek.GetComponent<MainFramework>();
			
			if(kPacket.i16MoveChannelID == MainScript.m_channel || kPacket.i16MoveChannelID == 0)
			{
				GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY kSendPacket = new GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY();
				kSendPacket.i64ChiefUID = kPacket.i64ChiedUID;
				kSendPacket.i32RoomID = kPacket.i32RoomID;
			
				SendPacket.GetInstance().SendObject(GAME.ID.ePACKET_ID.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY, kSendPacket);
				
				Debug.Log("PVP MATCH SERVER - SAME");
			}
			else
			{
				// Auto relogin is turned off before CMovingServer starts the move, and
				// isMovingServer flags the move in a global.
				NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
				NrTSingleton<CMovingServer>.Instance.Activity(kPacket.i16MoveChannelID);
				
				GlobalFunc.isMovingServer = true;
				Debug.Log("PVP MATCH SERVER - DIFF");
			}
			
			// The room id and chief UID are saved globally in both branches. Note that the packet
			// field is spelled i64ChiedUID.
			GlobalFunc.init_rid = kPacket.i32RoomID;
			GlobalFunc.init_cuid = kPacket.i64ChiedUID;

			NrTSingleton<CPvproom>.Instance.RoomID = kPacket.i32RoomID;

			// The battle type is cast to E_PVP_BattleType only to produce readable log text; the
			// raw byte is what gets stored.
			string strLog = string.Format("GS_PVP_BATTLESTART_NFY : {0}", (GameDef.E_PVP_BattleType)kPacket.byBattleType);
			DebugMSG.Log(strLog);

			NrTSingleton<CPvproom>.Instance.BattleType = kPacket.byBattleType;
		}
        /// <summary>
        /// Runs on a purchase result; only a no-error result does anything. The inventory and the
        /// message are updated only when the item kind exists in the table, while cash, gold and
        /// the market refresh follow for every successful result.
        /// </summary>
        public static void GS_ITEM_BUY_ACK(NkDeserializePacket kDeserializePacket)
        {
	        GS_ITEM_BUY_ACK kPacket = kDeserializePacket.GetPacket<GS_ITEM_BUY_ACK>();
	
	        if(kPacket.Result == (int)GlobalDefine.ePVP_RESULT_CODE.ERRORCODE_NOERROR)
	        {
	        	BaseTable.NrItemInfo iTable =  NrTSingleton<BaseTable.TableItem>.Instance.Get(kPacket.ItemKind);
				if(iTable != null)
				{
		            NrTSingleton<Inventory>.Instance.SetItem(kPacket.ItemKind, kPacket.ItemLevel, kPacket.ItemNum);
                    NrTSingleton<ItemMake>.Instance.set_daily_item_make_count(kPacket.ItemKind, kPacket.Daily_Item_get_count);
					string strItemName = iTable.ITEM_NAME;
					// When an item is sold in bundles, the name becomes System text 185 with the
					// name and count. For example, SELL_COUNT 10 fills "param1" with 10, and that
					// combined text goes into "ItemName" of text 184.
					if (iTable.SELL_COUNT > 1)
					{
						string strSellFormat = NTextManager.Instance.GetText("System", "185");
						string strText = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, new object[]{
							strSellFormat, "param", iTable.ITEM_NAME, "param1", iTable.SELL_COUNT});
						strItemName = strText;
					}

					string strFormat = NTextManager.Instance.GetText("System", "184");
					string systemMsg = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref systemMsg, new object[]{
						strFormat, "ItemName", strItemName});

					GlobalFunc.SetSystemMessage(systemMsg, GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_SELL_MSG, 0);
				}
		
		        NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;
                // The gold value from the packet is passed to CTerritory through SetRice.
                NrTSingleton<CTerritory>.Instance.SetRice(kPacket.Gold);

				NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		        
		        // The market is refreshed last, after cash, gold and the resource UI have been
		        // updated.
		        MarketDlg kDLG = UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME);
		        kDLG.UpdateMarket();
	        }
        }

		/// <summary>
		/// Runs on a crafting result. The crafted item is looked up by both kind and level, and its
		/// message uses System text 189. The three material slots are then written back into the
		/// inventory.
		/// </summary>
		public static void GS_ITEM_MAKE_ACK(NkDeserializePacket kDeserializePacket)
        {
			GS_ITEM_MAKE_ACK kPacket = kDeserializePacket.GetPacket<GS_ITEM_MAKE_ACK>();
	
	        if(kPacket.Result == (int)GlobalDefine.ePVP_RESULT_CODE.ERRORCODE_NOERROR)
	        {
	        	BaseTable.NrItemInfo iTable = NrTSingleton<BaseTable.TableItem>.Instance.Get(kPacket.MakeItemKind, kPacket.MakeItemLevel);
				if(iTable != null)
				{
		            NrTSingleton<Inventory>.Instance.SetItem(kPacket.MakeItemKind, kPacket.MakeItemLevel, kPacket.MakeItemNum);
                    NrTSingleton<ItemMake>.Instance.set_daily_item_make_count(kPacket.MakeItemKind, kPacket.Daily_Item_get_count);

					string strItemName = iTable.ITEM_NAME;
					if (iTable.SELL_COUNT > 1)
					{
						string strSellFormat = NTextManager.Instance.GetText("System", "185");
						string strText = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, new object[]{
							strSellFormat, "param", iTable.ITEM_NAME, "param1", iTable.SELL_COUNT});
						strItemName = strText;
					}

					string strFormat = NTextManager.Instance.GetText("System", "189");
					string systemMsg = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref systemMsg, new object[]{
						strFormat, "ItemName", strItemName});

					GlobalFunc.SetSystemMessage(systemMsg, GameDef.eSYSTEM_MESSAGE_TYPE.SYSTEM_SELL_MSG, 0);
				}
		
		        NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;
		        
		        NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		        
		        // 사용한 재료 아이템을 Inventory에 setting
		        for(int i = 0; i < 3; ++i)
		        {
					BaseTable.NrItemInfo iTable2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(kPacket.ItemKind[i]);
					if(iTable2 != null)
					{
			            NrTSingleton<Inventory>.Instance.SetItem(kPacket.ItemKind[i], 1, kPacket.ItemNum[i]);
					}
		        }
	        }
        }

        /// <summary>
        /// Clears all daily make counts; the packet's type is only logged.
        /// </summary>
        public static void GS_DAY_ITEM_GETCOUNT_INIT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_DAY_ITEM_GETCOUNT_INIT_NFY kPacket = kDeserializePacket.GetPacket<GS_DAY_ITEM_GETCOUNT_INIT_NFY>();

            // 초기화
            NrTSingleton<ItemMake>.Instance.clear_daily_item_make_count();

            NDebug.Log("GS_DAY_ITEM_GETCOUNT_INIT_NFY " + kPacket.type.ToString());
        }

        public static void GS_ITEM_GET_COUNT_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEM_GET_COUNT_GET_NFY kPacket = kDeserializePacket.GetPacket<GS_ITEM_GET_COUNT_GET_NFY>();

            // GetPacket is called once per entry on the same deserializer, so the entries are read
            // in order after the header. An ItemKindCount of 0 reads none.
            for (int i = 0; i < kPacket.ItemKindCount; ++i)
            {
                ITEM_GET_COUNT_INFO info = kDeserializePacket.GetPacket<ITEM_GET_COUNT_INFO>();

                NrTSingleton<ItemMake>.Instance.set_daily_item_make_count(info.kind, info.daily_get_count);
            }
        }

        /// <summary>
        /// Refreshes the market order sheet in this order: cash, territory UI, building 48's
        /// production start time when that building exists, resource UI, then the rebuilt and
        /// sorted list. Finally it resets an open market dialog.
        /// </summary>
        public static void GS_ITEM_ORDER_SHEET_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEM_ORDER_SHEET_GET_NFY kPacket = kDeserializePacket.GetPacket<GS_ITEM_ORDER_SHEET_GET_NFY>();

            NrTSingleton<CUser>.Instance.Cash = kPacket.cash;
            NrTSingleton<CTerritory>.Instance.UpdateUI();

            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
            if (building != null)
            {
                building.set_production_start_time(kPacket.ProductionStartTime);
            }            
                        
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

            // 정보 갱신
            NrTSingleton<ItemMake>.Instance.market_order_sheet.Clear();

            // The packet carries ten fixed entries, and entries with a kind of 0 or less are empty
            // and dropped. For example, kinds {5, 0, 9, ...} keep 5 and 9, which are then sorted.
            for (int i = 0; i < 10; ++i)
            {
                int kind = kPacket.order_sheet[i].item_kind;

                if (kind <= 0)
                    continue;

                NrTSingleton<ItemMake>.Instance.market_order_sheet.Add(kPacket.order_sheet[i]);
            }

            NrTSingleton<ItemMake>.Instance.sort_market_odersheet();

            MarketDlg dlg = UIFormManager.Instance.FindUIForm<MarketDlg>(MarketDlg.PREFNAME);

            if (dlg != null)
            {
                // The selection is cleared before goods and toggles are rebuilt from the new list.
                dlg.select_item = null;
                dlg.InitMarketGoods();
                dlg.InitToggle();
                dlg.UpdateMarket();
            }
        }

        /// <summary>
        /// Same flow as the regular order sheet, but it fills the secret market list, uses its own
        /// sort and dialog, and has no building update.
        /// </summary>
        public static void GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY kPacket = kDeserializePacket.GetPacket<GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY>();

            NrTSingleton<CUser>.Instance.Cash = kPacket.cash;
            NrTSingleton<CTerritory>.Instance.UpdateUI();

            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

            // 정보 갱신
            NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Clear();

            for (int i = 0; i < 10; ++i)
            {
                int kind = kPacket.order_sheet[i].item_kind;

                if (kind <= 0)
                    continue;

                NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Add(kPacket.order_sheet[i]);
            }

            NrTSingleton<ItemMake>.Instance.sort_secret_market_odersheet();

            SecretmarketDlg dlg = UIFormManager.Instance.FindUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME);
            if (dlg != null)
            {
                dlg.select_item = null;
                dlg.InitMarketGoods();
                dlg.InitToggle();
                dlg.UpdateMarket();
            }
        }

        public static void GS_PVP_START_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_START_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_START_NFY>();

            // Turning off runCheck stops the network-alive check once the battle has started; the
            // chief UID is only logged.
            CheckNetAlive.Instance.runCheck = false;

            NDebug.Log("PVP 게임시작 " + kPacket.i64ChiedUID.ToString());
        }
	}
}
