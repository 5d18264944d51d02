/*
 * Static handlers for PvP and territory server packets, each reading its payload from the
 * NkDeserializePacket with GetPacket and applying it to shared singletons (CUser, CPvproom,
 * CTerritory), UI forms, analytics events or the battle simulator. The battle-entry handlers put
 * the packet, the deserializer, the room id and a battle_mode string into GlobalFunc fields before
 * reserving a SimBattleStage move, so the stage finds them after the switch. Some handlers keep
 * reading from the same deserializer after the header: the result handler reads SELECT_BOX_INFO
 * records after a ranked win, and the observer result reads OBSERVE_USER_INFO records. Dropout and
 * disconnect notices about other players are queued into the simulator with the server's frame
 * number, while the local player's own notice leads to a dialog or a move to the lobby. Territory
 * handlers walk id arrays that end at the first zero, and turn relative times into absolute ones
 * by adding server time.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;
using Simulator;
using System.Text;
using PROTOCOL;
using System;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using Teldetec.Framework.Stage;
using BaseTable;




using PROTOCOL.GAME.ID;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Runs at the end of a plunder battle, in this order: clears the cached rune info, works
		/// out the local team, closes the attack dialog, stores the winning team, fills and usually
		/// opens the result dialog, copies each player's rewards into the room and the local
		/// profile, then sends analytics for the battle type, plays a win or lose sound, resets
		/// reconnect and record state and, for user maps, asks for achievements again.
		/// </summary>
		public static void GS_PVP_PLUNDER_RESULT_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_PLUNDER_RESULT_SET_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_RESULT_SET_NFY>();
			string sendstring = string.Format("GS_PVP_PLUNDER_RESULT_SET_NFY - Result : {0} WinTeam : {1}", kPacket.i32Result, kPacket.byWinnerTeam);
			MPLOG.Log(sendstring);

			// The rune dictionary is filled by GS_USER_RUNE_INFO_NFY, so emptying it here keeps
			// this battle's entries out of the next one.
			GlobalFunc.gs_user_rune_info_nfys.Clear();

			// 0:우리 1:상대
			PVP_USER_INFO myuserinfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(NrTSingleton<CUser>.Instance.UID);
			// Team 0 is only a fallback; the simulator's teamID below replaces it whenever the
			// battle room still holds the local player.
			int iMyTeam = (myuserinfo != null) ? myuserinfo.Team : 0;

			Simulator.BattlePlayer pInfo = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			if (null != pInfo)
			{
				iMyTeam = pInfo.teamID;
			}

			// 게임끝났으니 부관이 긴박합니다 표시 창을 지운다.
			AttackMainPvPDlg attack_rt = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
			if (attack_rt != null && attack_rt.UIObject.activeInHierarchy)
				attack_rt.Close();

			// If the simulator has no player for the local UID, isWinner stays false, so the
			// dialog opening and the analytics below treat the result as a loss.
			bool isWinner = false;

			if (pInfo != null)
			{
				isWinner = (pInfo.teamID == kPacket.byWinnerTeam);
			}
			else
			{
				Debug.LogError(" UID " + NrTSingleton<CUser>.Instance.UID + " 를 가진 플레이어가 없습니다.");
			}

			// Snapshot taken before the reward loop; gainedExploit further down is the change in
			// CUser.Exploit across this handler, and the merit analytics fire only when that
			// change is positive.
			int prevExploit = NrTSingleton<CUser>.Instance.Exploit;

			// win team ID를 저장해둔다.
			// 만약 부활 대기중이라면 부활시 skip할 수 있다.
			NrTSingleton<CPvproom>.Instance.WinnerTeamID = kPacket.byWinnerTeam;

			PVP_BattleResultDlg battleresult_dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
			if (battleresult_dlg != null)
			{
				//내것만 그리면 된다.		
				//내 슬롯 인덱스 0 ~ 4 사이
				int iMySlotIdx = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(NrTSingleton<CUser>.Instance.UID);
				// -1 means the local UID has no room slot; the dialog then gets no reward data,
				// but the per-user loop below still runs.
				if (iMySlotIdx != -1)
				{
					PVP_RESULT_REWARD_INFO rewardInfo = new PVP_RESULT_REWARD_INFO();

					rewardInfo.LP = 0;
					rewardInfo.reward_Cash = 0;
					// The reward arrays are read at the local player's packet position, found
					// through i64UIDs, as the per-user loop below also does.
					int iMyPos = iMySlotIdx;
					// Example: slot index 1 but the UID sits at i64UIDs[3], so every reward array
					// is read at index 3; if the UID is not among the five entries, the slot index
					// is used unchanged.
					for (int j = 0; j < 5; ++j)
					{
						if (kPacket.i64UIDs[j] == NrTSingleton<CUser>.Instance.UID)
						{
							iMyPos = j;
							break;
						}
					}
					// The dialog receives each exploit part on its own, while LP and cash are
					// fixed at zero here.
					rewardInfo.reward_Exploit = kPacket.i32RewardExploit[iMyPos];
					rewardInfo.reward_GuildLeaguePoint = kPacket.i32guildleaguepoint[iMyPos];
					rewardInfo.BuffExploit = kPacket.i32BuffExploit[iMyPos];
					rewardInfo.BoostExploit = kPacket.i32BoostExploit[iMyPos];
					rewardInfo.VipExploit = kPacket.i32VipExploit[iMyPos];

					NDebug.Log("total : {0} myexploit : {1} boostbonus : {2}",
						kPacket.i32TotalExploit[iMyPos],
						NrTSingleton<CUser>.Instance.Exploit,
						kPacket.i32BoostExploit[iMyPos]);


					battleresult_dlg.SetReward(kPacket.byWinnerTeam, iMyTeam, rewardInfo);
				}// if (iMySlotIdx != -1)



				// The packet always carries five user entries; an entry whose UID has no room slot
				// is logged and skipped.
				for (int i = 0; i < 5; ++i)
				{
					int idx = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(kPacket.i64UIDs[i]);

					if (idx == -1)
					{
						NDebug.LogError("not room user : {0}", kPacket.i64UIDs[i]);
						continue;
					}

					//리워드에 필요한 정보를 저장해 둔다.
					int addExploit = kPacket.i32RewardExploit[i] +
								 kPacket.i32BuffExploit[i] +
								 kPacket.i32BoostExploit[i] +
								 kPacket.i32VipExploit[i];

					// The room stores the sum of the four exploit parts, for example 100 reward +
					// 20 buff + 30 boost + 10 VIP = 160.
					NrTSingleton<CPvproom>.Instance.SetRewardExploit(idx, addExploit);
					NrTSingleton<CPvproom>.Instance.SetRewardGuildLP(idx, kPacket.i32guildleaguepoint[i]);

					// Only the local player's entry changes the user profile, league and elevation
					// counters, territory exploit and boost limit.
					if (NrTSingleton<CUser>.Instance.UID == kPacket.i64UIDs[i])
					{
						NrTSingleton<CUser>.Instance.LeaguePoint = kPacket.i32Total_LeaguePoint[i];
						NrTSingleton<CUser>.Instance.GetLeaguePoint = kPacket.i32GetLeaguePoint[i];
						NrTSingleton<CUser>.Instance.ElevateTotalCnt = kPacket.byElevateTotalCnt[i];
						NrTSingleton<CUser>.Instance.ElevateWinCnt = kPacket.byElevateWinCnt[i];
						NrTSingleton<CUser>.Instance.ElevateStatus = kPacket.byElevateStatus[i];
						NrTSingleton<CTerritory>.Instance.SetExploit(kPacket.i32TotalExploit[i]);
						NrTSingleton<CUser>.Instance.TotalRankBattleCnt = kPacket.i32TotalRankBattleCnt[i];
						NrTSingleton<CUser>.Instance.WinRankBattleCnt = kPacket.i32WinRankBattleCnt[i];
						// The win limit of boost kind 1 is set only when that boost is already
						// known to the manager.
						if (NrTSingleton<ExploitBoostManager>.Instance.Is_ExistBoostInfo(1))
						{
							NrTSingleton<ExploitBoostManager>.Instance.Set_LimitWinCnt(1, kPacket.i32WinBoostCnt[i]);
						}

						// 위에서 세팅해준 정보로 다이얼로그를 업데이트 한다.
						PVP_MyInfoDlg myInfoDlg = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");
						if (null != myInfoDlg)
							myInfoDlg.UpdateResource();
					}
				}


				// After a ranked win the dialog has been filled but is not opened by this handler;
				// every other case opens it in normal mode.
				if (NrTSingleton<CPvproom>.Instance.BattleType != (byte)GameDef.E_PVP_BattleType.PVP_BATTLE_RANK || !isWinner)
					battleresult_dlg.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL);
			}// if (battleresult_dlg != null)

			int gainedExploit = NrTSingleton<CUser>.Instance.Exploit - prevExploit;
			// When the debug macro is running, it is told that the ranking battle has ended.
			if (DebugMacro.Instance.Get_IsMacro())
			{
				DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_END_RANKINGBATTLE);
			}

			// 랭크 여부에 따라 이벤트 던지기
			if (NrTSingleton<CPvproom>.Instance.BattleType == (byte)GameDef.E_PVP_BattleType.PVP_BATTLE_RANK)
			{
				if (isWinner)
				{
					NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(TableAchievement.eAchievementKind.PLAY_RANK_BATTLE);
					NrTSingleton<SocialServiceManager>.Instance.LeaderboardSetting(TableLeaderboard.eLeaderboardKind.RANK_SCORE);

					List<SELECT_BOX_INFO> SelectBoxKind = new List<SELECT_BOX_INFO>();

					// The count in the header says how many SELECT_BOX_INFO records follow in the
					// stream; they are read only on a ranked win, right after the header.
					for (int i = 0; i < kPacket.i32SelectBoxCnt; ++i)
					{
						SELECT_BOX_INFO info = kDeserializePacket.GetPacket<SELECT_BOX_INFO>();
						SelectBoxKind.Add(info);
					}

					SelectBoxManager.Instance.InsertRangeBoxList(SelectBoxKind);
					SelectBoxManager.Instance.SelectBoxCheck();

					FiveRocksEventManager.Instance.Placement("StrategyRankbattleWin", false);
				}
				else
				{
					FiveRocksEventManager.Instance.Placement("StrategyRankbattleLose", false);
				}


				FiveRocksEventManager.Instance.CustomEvent("Scenario", "모드 별", "Strategy-Ranked battle");
				if (isWinner)
				{
					FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Ranked battle",
															   kPacket.i32PVPGroundMapID.ToString(),
															   "전투 승리");
				}
				else
				{
					FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Ranked battle",
															   kPacket.i32PVPGroundMapID.ToString(),
															   "전투 패배");
				}

				// The "n0" format adds group separators and no decimals, so a gain of 1234 is sent
				// as "1,234" under an English culture.
				if (gainedExploit > 0)
				{
					FiveRocksEventManager.Instance.CustomEvent("Currency", "Merit point(획득)", "Ranked battle 보상", gainedExploit.ToString("n0"));
				}

				//	피닉스 재소환
				if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_SYSTEM))
				{
					string strMsg = NTextManager.Instance.GetText("Interface", "2905");
					GlobalFunc.SendLocalPush(53, 82810000, strMsg);
				}
			}
			else if (NrTSingleton<CPvproom>.Instance.BattleType == (byte)GameDef.E_PVP_BattleType.PVP_BATTLE_CPUFREE)
			{
				FiveRocksEventManager.Instance.CustomEvent("Scenario", "모드 별", "Strategy-Free battle");
				if (isWinner)
				{
					FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Free battle",
															   kPacket.i32PVPGroundMapID.ToString(),
															   "전투 승리");
				}
				else
				{
					FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Free battle",
															   kPacket.i32PVPGroundMapID.ToString(),
															   "전투 패배");
				}

				if (gainedExploit > 0)
				{
					FiveRocksEventManager.Instance.CustomEvent("Currency", "Merit point(획득)", "Free battle 보상", gainedExploit.ToString("n0"));
				}

				FiveRocksEventManager.Instance.Placement("StrategyFreebattleResult", false);
			}

			// The sound compares the room's team with the winner, not the simulator team behind
			// isWinner, so it needs the room user info and is skipped when that is missing.
			if (myuserinfo != null)
			{
				AudioManager.Instance.PlayUI(MainCameraController.FollowTarget,
											 myuserinfo.Team == kPacket.byWinnerTeam ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE",
											AudioManager.ePlayType.FORCE);
			}
			else
			{
				NDebug.LogError("NULL userinfo");
			}

			// Resetting the disconnect tick count and clearing the battle records stops stale PvP
			// state from carrying into the next battle.
			NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;
			NrTSingleton<PVP_BattleRecordManager>.Instance.clear();

			// For user-map battles the achievement list is requested from the server again, so
			// progress reflects this result.
			if (NrTSingleton<CPvproom>.Instance.BattleType == (byte)GameDef.E_PVP_BattleType.PVP_BATTLE_USEMAP)
			{
				NDebug.Log("유즈맵 달성도 재요청");

				// 사용자 맵 조건달성을 다시 요청
				GS_PVP_USEMAP_ACHIEVELIST_GET_REQ sendAchieveReqPacket = new GS_PVP_USEMAP_ACHIEVELIST_GET_REQ();
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_USEMAP_ACHIEVELIST_GET_REQ, sendAchieveReqPacket);
			}
		}

        /// <summary>
        /// Observer version of the result: only while the observe dialog is open, it reads
        /// i32UserInfoCnt trailing user records and lists the nicknames of the winning team in a
        /// message box.
        /// </summary>
        public static void GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY(NkDeserializePacket kDeserializePacket)
        {
			GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY>();
			
            if (UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>(PVP_ObserveMainDlg.FORM_NAME) != null)
            {
                List<string> StrList = new List<string>();
                for (int i = 0; i < kPacket.i32UserInfoCnt; ++i)
                {
                    OBSERVE_USER_INFO ObserveUserInfo = kDeserializePacket.GetPacket<OBSERVE_USER_INFO>();
                    // An entry is listed only when its team matches the winner and its UID is
                    // positive.
                    if (kPacket.byWinnerTeam == ObserveUserInfo.i32UsersTeamID && ObserveUserInfo.i64UID > 0)
                    {
                        StrList.Add(TKString.NEWString(ObserveUserInfo.NickName));
                    }

                }

                StringBuilder strbuilder = new StringBuilder();
                strbuilder.Append("[ ");

                // Names are joined with commas and no spaces: ["A","B"] gives "[ A,B ]", and an
                // empty list gives "[  ]".
                for (int i = 0; i < StrList.Count; ++i)
                {
                    if (i == 0)
                        strbuilder.Append(StrList[i]);
                    else
                    {
                        strbuilder.Append(",");
                        strbuilder.Append(StrList[i]);
                    }
                }

                strbuilder.Append(" ]");

                string strText = NTextManager.Instance.GetText("interface", 1632);
                string strMessage = string.Empty;
                // The "param" placeholder in the localized text is replaced with the bracketed
                // name list.
                NkUtil.TextRePlaceParam(ref strMessage, strText, "param", strbuilder.ToString());

                string strTitle = NTextManager.Instance.GetText("System", 19);
                // Pressing the button runs OnClickObservePVPStage, which leaves the observed
                // battle.
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(OnClickObservePVPStage), null, strTitle, strMessage, string.Empty);
            }
        }


	    /// <summary>
	    /// Leaves an observed battle: sends the exit request, then tells the server the scene is
	    /// moving to the lobby, then reserves the lobby stage.
	    /// </summary>
	    internal static void OnClickObservePVPStage(string strData)
	    {
			GS_PVP_PLUNDER_RESULT_EXIT_REQ sendPacket = new GS_PVP_PLUNDER_RESULT_EXIT_REQ();
			sendPacket.i64UID = NrTSingleton<CUser>.Instance.UID;
            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ, sendPacket);
	
            //OnClick OK
	      GS_MOVE_SCENE_POS_NFY noti = new GS_MOVE_SCENE_POS_NFY();
	      noti.ScenePos = (int)GAME.eMOVE_SCENE_POS.eMOVE_SCENE_LOBBY;
	      SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, noti);
	      StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
		}
		
		/// <summary>
		/// Entry into a CPU battle: records the battle type, stores this ack and the deserializer
		/// for the battle stage, copies all MAX_PLAYER_NUM user infos into the room, closes the
		/// free-room dialog, logs an entry event and reserves a SimBattleStage built with false.
		/// </summary>
		public static void GS_PVP_CPUBATTLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_CPUBATTLE_ACK kPacket = kDeserializePacket.GetPacket<GS_PVP_CPUBATTLE_ACK>();
			NDebug.Log("GS_PVP_CPUBATTLE_ACK : {0}", (GameDef.E_PVP_BattleType)kPacket.byBattleType);

			NrTSingleton<CPvproom>.Instance.BattleType = kPacket.byBattleType;

		    // gs_pvp_users_battleinfo_nfy and gs_pvp_cpubattle_ack are kept exclusive: each entry
		    // handler sets its own and nulls the other.
		    GlobalFunc.gs_pvp_users_battleinfo_nfy = null;
		    GlobalFunc.gs_pvp_cpubattle_ack = kPacket;
            GlobalFunc.MapVersionHash = kPacket.MapHash;

			GlobalFunc.battle_packet = kDeserializePacket;
			GlobalFunc.battle_mode = "cpu_battle";
			GlobalFunc.init_rid = kPacket.i32RoomId;
			GlobalFunc.Unload_GeneralPotBundle();

			// 유즈맵인 경우
			if (kPacket.GroundMapKind > 1000000)
			{
				// A GroundMapKind above 1000000 marks a user map, so "usemap" replaces the
				// "cpu_battle" mode set above.
				GlobalFunc.battle_mode = "usemap";
			}

			// save match result info PvProom class
			for (int i = 0; i < GameDef.MAX_PLAYER_NUM; ++i)
			{
				NrTSingleton<CPvproom>.Instance.SetUserInfo(kPacket.UserInfos[i], i);
			}

			PVP_FreeRoomDlg pvpFreeRoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>(PVP_FreeRoomDlg.FORM_NAME);
			if (pvpFreeRoomDlg != null && pvpFreeRoomDlg.Visible)
				pvpFreeRoomDlg.Close();

			// Type 2 is logged as a Free battle entry and type 1 as a Ranked battle entry; other
			// types send no entry event.
			if(NrTSingleton<CPvproom>.Instance.BattleType == 2)
			{
				FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Free battle",kPacket.GroundMapKind.ToString() ,"진입");
			}
			else if(NrTSingleton<CPvproom>.Instance.BattleType == 1)
			{
				FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Ranked battle", kPacket.GroundMapKind.ToString(), "진입");
			}
			StageSystem.ReserveMoveStage(new SimBattleStage(false));
		}


		/// <summary>
		/// Caches rune info per UserId; a second notice for the same user replaces the first, and
		/// the whole cache is cleared when a battle result arrives.
		/// </summary>
		public static void GS_USER_RUNE_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			DebugMSG.Log("GS_USER_RUNE_INFO_NFY - 유저들의 룬 정보 받기");

			GS_USER_RUNE_INFO_NFY kPacket = kDeserializePacket.GetPacket<GS_USER_RUNE_INFO_NFY>();
			
			if (!GlobalFunc.gs_user_rune_info_nfys.ContainsKey(kPacket.UserId))
			{
				GlobalFunc.gs_user_rune_info_nfys.Add( kPacket.UserId, kPacket);
			}
			else
			{
				GlobalFunc.gs_user_rune_info_nfys[kPacket.UserId] = kPacket;
			}
		}


		public static void GS_PVP_USERS_BATTLEINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			DebugMSG.Log("GS_PVP_USERS_BATTLEINFO_NFY - 채널이동 완료 전투 시작");

			GS_PVP_USERS_BATTLEINFO_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_USERS_BATTLEINFO_NFY>();

			// The sync interval is the frame time divided by 50 with integer division: 100 ms
			// gives 2, 75 ms gives 1 and anything under 50 ms gives 0.
			int iFrameMs = NrTSingleton<PVP_PingManager>.Instance.Get_FrameMs(kPacket.i8LatencyType);
			int iSyncframe = iFrameMs / 50;
			GameDef.SetSimulatorFPS(iFrameMs, iSyncframe);

			GlobalFunc.gs_pvp_users_battleinfo_nfy = kPacket;
			GlobalFunc.gs_pvp_cpubattle_ack = null;

			GlobalFunc.battle_packet = kDeserializePacket;
			// "pvp_battle" is kept unless the map kind marks a user map, and the stage is reserved
			// with true, unlike the CPU path.
			GlobalFunc.battle_mode = "pvp_battle";
			GlobalFunc.init_rid = kPacket.i32RoomId;

			// 유즈맵인 경우
			if (kPacket.GroundMapKind > 1000000)
			{
				GlobalFunc.battle_mode = "usemap";
			}

			if(NrTSingleton<CPvproom>.Instance.BattleType == 2)
			{
				FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Free battle",kPacket.GroundMapKind.ToString() ,"진입");
			}
			else if(NrTSingleton<CPvproom>.Instance.BattleType == 1)
			{
				FiveRocksEventManager.Instance.CustomEvent("Scenario", "Strategy-Ranked battle", kPacket.GroundMapKind.ToString(), "진입");
			}
			StageSystem.ReserveMoveStage(new SimBattleStage(true));
		}

		/// <summary>
		/// User-map entry: closes the free-room dialog and stores the packet and deserializer under
		/// "usemap", without touching init_rid or the other battle-info fields.
		/// </summary>
		public static void GS_USEMAP_BATTLEINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_USEMAP_BATTLEINFO_NFY kPacket = kDeserializePacket.GetPacket<GS_USEMAP_BATTLEINFO_NFY>();

			UIFormManager.Instance.CloseUIForm<PVP_FreeRoomDlg>();

			GlobalFunc.gs_usemap_battleinfo_nfy = kPacket;

			GlobalFunc.battle_packet = kDeserializePacket;
			GlobalFunc.battle_mode = "usemap";

			StageSystem.ReserveMoveStage(new SimBattleStage(true));
		}

		/// <summary>
		/// The recent-player list is applied only while the party invite dialog is open; otherwise
		/// the packet is dropped.
		/// </summary>
		public static void GS_RECENT_BATTLE_USERLIST_ONLINE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RECENT_BATTLE_USERLIST_ONLINE_ACK kPacket = kDeserializePacket.GetPacket<GS_RECENT_BATTLE_USERLIST_ONLINE_ACK>();
			PVP_PartyInviteDlg dlg = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
			if (null != dlg)
			{
				dlg.UpdateRecentBattlePlayer(kPacket);
			}
		}

		public static void GS_PVP_ROOMLIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ROOMLIST_ACK gs_packet = kDeserializePacket.GetPacket<GS_PVP_ROOMLIST_ACK>();

			PVP_FreeRoomListDlg dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>(PVP_FreeRoomListDlg.UI_NAME);
			if (dlg != null)
			{
				dlg.Active_Roomin_Info(false);
                // The map type byte is cast to E_PVP_MAPTYPE and passed on with the page numbers
                // for the room list.
                dlg.Update_UI(gs_packet.sRoomInfos, (GameDef.E_PVP_MAPTYPE)gs_packet.byMapType, gs_packet.i32CurPage, gs_packet.i32MaxPage);
            }
		}
	
		//건물 강제 이동.
		public static void GS_BARRICADE_LINE_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// On success, up to 50 buildings are moved to their new cells, stopping at the first
			// zero building index; any other result shows a system message and moves nothing.
			GS_BARRICADE_LINE_MOVE_ACK kPacket = kDeserializePacket.GetPacket<GS_BARRICADE_LINE_MOVE_ACK>();

			if (kPacket.Result == 0)
			{
				for (int i = 0; i < 50; ++i)
				{
					if (kPacket.bidx[i] == 0)
						break;

					NrTSingleton<CTerritory>.Instance.MoveBuilding(kPacket.bidx[i], kPacket.cell_x[i], kPacket.cell_y[i]);
				}
			}
			else
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "396"), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
			}
		}

		/// <summary>
		/// Ignored when no simulator exists. For the local player it turns off RTS mode, and an
		/// observer also sends the exit request and returns to the lobby; another player's dropout
		/// is queued with its frame number so the simulator applies it at that frame.
		/// </summary>
		public static void GS_PVP_PLUNDER_DROPOUT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_PLUNDER_DROPOUT_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_DROPOUT_NFY>();
			if (SimBattleStage.simulator == null)
				return;

			if (NrTSingleton<CUser>.Instance.UID == kPacket.UID)
			{
				BattleRoomViewer.IsRTS = false;

				if (NrTSingleton<CUser>.Instance.IsObserveMode)
				{
					GS_PVP_PLUNDER_RESULT_EXIT_REQ sendPacket = new GS_PVP_PLUNDER_RESULT_EXIT_REQ();
					sendPacket.i64UID = NrTSingleton<CUser>.Instance.UID;
					SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ, sendPacket);

					StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
				}
			}
			else
			{
				SimBattleStage.simulator.EnqueSyncMessage(new SimMsgPlunderDropOut(kPacket.i32FrameSync, kPacket.UID));
			}
		}

		public static void GS_PVP_PLUNDER_RESULT_EXIT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_PLUNDER_RESULT_EXIT_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_RESULT_EXIT_NFY>();

			// The exit notice is shown only while the all-results dialog is open: the player's
			// nickname and a localized line go into the chat list and the dialog's chat area.
			PVP_BattleResultAllDlg battleresult_dlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("pvp_battleresultall2");

			if (battleresult_dlg != null)
			{
				// 메세지 창에 출력할 내용을 가진 채팅 정보 구조체를 만든다.
				ChatManager.tChatInfo chatInfo;
				chatInfo = new ChatManager.tChatInfo();
				chatInfo.UserName = kPacket.NickName;
				string str1 = NTextManager.Instance.GetText("PvP", "612");
				chatInfo.szMsg = str1.ToCharArray();

				// 채팅정보를 추가하고 메세지 창을 출력한다.
				ChatManager.Instance.AddChatList(chatInfo);
				ChatManager.Instance.RenderCurrentChat();

				// 결과창 채팅 메세지로 출력하기
				PVP_BattleResultAllDlg battleResultAll_dlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("pvp_battleresultall2");
				battleResultAll_dlg.DisplayChatList(chatInfo);
			}
		}

		/// <summary>
		/// If the local player is the one cut off, existing system messages close and a box appears
		/// with only the yes button, leading to the lobby. For other players the disconnect is
		/// queued into a running simulator, or shown as a system message when there is none.
		/// </summary>
		public static void GS_PVP_PLUNDER_DISCONNECT_NFY(NkDeserializePacket kDeserializePacket)
		{
			NDebug.LogError("GS_PVP_PLUNDER_DISCONNECT_NFY");
			GS_PVP_PLUNDER_DISCONNECT_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_DISCONNECT_NFY>();

			// 자기 자신이 끊긴 경우.
			if (NrTSingleton<CUser>.Instance.UID == kPacket.UID)
			{	
				GlobalFunc.CloseSystemMessage();

				string strTitle = NTextManager.Instance.GetText("PvP", "307");
				string strMessage = NTextManager.Instance.GetText("PvP", "613");
				// OnMovePVPLobbyScene runs when the button is pressed; the close button is hidden
				// so that is the only way out.
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(OnMovePVPLobbyScene), null, strTitle, strMessage, string.Empty);
				NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
				NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
				return;
			}

			if (SimBattleStage.simulator != null)
			{
				SimBattleStage.simulator.EnqueSyncMessage(new SimMsgPlunderDisconnect(kPacket.i32FrameSync, kPacket.UID));
				NDebug.LogError("Simulator.SimMsgPlunderDisconnect UID = " + kPacket.UID);
			}
			else
			{
				//채팅 메세지로 출력하기
				string strMessage = string.Format(NTextManager.Instance.GetText("System", "397"));
				GlobalFunc.SetSystemMessage(strMessage, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
			}
		}

		public static void GS_PVP_SYNC_WATING_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_SYNC_WATING_NFY kPacket = kDeserializePacket.GetPacket<GS_PVP_SYNC_WATING_NFY>();

			// Ignored outside a battle room, and also when the UID is not one of the room's
			// players.
			if (SimBattleStage.battleRoom == null)
				return;

			// 지연 네트웍을 겪고 있는 사람를 찾아 둔다.
			Simulator.BattlePlayer pPlayerInfo = SimBattleStage.battleRoom.GetPlayer(kPacket.UID);

			if (pPlayerInfo != null)
			{
				// Once a known player reports waiting, the room's delay-network flag is set; this
				// handler never clears it.
				NrTSingleton<CPvproom>.Instance.IsDelayNetwork = true;

				if (kPacket.UID == NrTSingleton<CUser>.Instance.UID)
				{
					//채팅 메세지로 출력하기
					string strMessage = NTextManager.Instance.GetText("PvP", "614");
					GlobalFunc.SetSystemMessage(strMessage, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
				}
				else
				{
					SpecialMsgBoxDlg dlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel");
					if (dlg != null)
					{
						// For another player's delay, the special dialog gets the accumulated wait
						// seconds and that player's nickname before it opens.
						dlg.Set_UpdateTime(kPacket.accumulate_sec);
						dlg.Set_StrData(pPlayerInfo.NickName);
						dlg.Open(1);
					}
				}
			}
		}

		/// <summary>
		/// On success, walks up to 30 recharged trap buildings, stopping at the first zero id, sets
		/// each one's new subkind, refreshes its trap display and drops the selection if that
		/// building is selected.
		/// </summary>
		public static void GS_TRAP_RECHARGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 재충전 완료
			GS_TRAP_RECHARGE_ACK kPacket = kDeserializePacket.GetPacket<GS_TRAP_RECHARGE_ACK>();

			if (kPacket.result != (Int32)GameDef.eRESULT.SUCC)
				return;

			CTerritoryBuilding building = null;
			for (int i = 0; i < 30; ++i)
			{
				if (kPacket.buildid[i] == 0)
					break;

				building = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildid[i]);
				building.subkind = kPacket.subkind[i];

				// Rice and cash come from packet-wide fields, so setting them again for each
				// building stores the same values.
				NrTSingleton<CTerritory>.Instance.SetRice(kPacket.rice_cur);
				NrTSingleton<CTerritory>.Instance.SetCash(kPacket.cash_cur);

				// 트랩 고르기 창이 뜬경우 업데이트를 한다.
				building.update_trap_active();

				if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null &&
					NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX == building.IDX)
				{
					NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
				}
			}
		}

		// 보관소 자원 인출
		public static void GS_DEPOSIT_RESOURCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_DEPOSIT_RESOURCE_ACK kPacket = kDeserializePacket.GetPacket<GS_DEPOSIT_RESOURCE_ACK>();

			if (kPacket.result != (Int32)GameDef.eRESULT.SUCC)
				return;

			NrTSingleton<CTerritory>.Instance.SetRice(kPacket.rice_cur);
			NrTSingleton<CTerritory>.Instance.set_deposit_resource(kPacket.deposit_cur);

			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildid);
				// time_cur arrives relative to now; adding the server's current time turns it into
				// the absolute start time the building stores.
				kPacket.time_cur += PublicMethod.GetServerCurTime();

			building.set_production_start_time(kPacket.time_cur);

			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget,
										 "ETC/UI_SFX_GOLD_USE",
										 AudioManager.ePlayType.OVERLAP);
		}


        //제재목 건설
        public static void GS_START_MILL_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_START_MILL_ACK kPacket = kDeserializePacket.GetPacket<GS_START_MILL_ACK>();

            if (kPacket.result != (Int32)GameDef.eRESULT.SUCC)
                return;
			
			// The mill sound plays, and a negative time_cur cancels the selection, only when this
			// building is the one currently selected.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildid);
			if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null &&
				building.buildingObj == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj)
			{
				AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO,
											 "ETC/ui_sfx_watermaill_work", 
											 true,
											 AudioManager.ePlayType.OVERLAP);

				if (kPacket.time_cur < 0)
					NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();

			}
			
			// As in the deposit handler, the relative time becomes absolute by adding server time
			// before it is stored as the production start.
			kPacket.time_cur += PublicMethod.GetServerCurTime();
			building.set_production_start_time(kPacket.time_cur);
        }
    }
}
