/*
 * Handles PvP packets from the game server. Room-level notices (a member leaving, quick start,
 * ping checks, latency type changes) update the CPvproom singleton, the chat list and the
 * free-room dialog. Battle events arrive bundled inside GS_CLIENT_PVP_FRAME_SYNC_NFY. That handler
 * reads one SYNC_HEADER_INFO per event from the same NkDeserializePacket and hands the reader to
 * the matching handler, which reads its own body in sequence. Each battle handler turns its body
 * into a Simulator message stamped with the server frame and queues it with EnqueSyncMessage. The
 * frame-sync handler passes the new key frame to the simulator only after every bundled event has
 * been queued.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		#region PVP 
		
		/// <summary>
		/// Removes a departed member from the free room and refreshes the room dialog, unless a
		/// channel move or an unfinished battle is in progress.
		/// </summary>
		public static void GS_PVP_LEAVEROOM_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_LEAVEROOM_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_LEAVEROOM_NFY>();
			// While IsNowBattle is set, the notice is dropped after logging. CPvproom keeps the
			// leaving user, and no chat line is added.
			if (global::NrTSingleton<global::CPvproom>.Instance.IsNowBattle)
			{
				Debug.Log("채널이동 중입니다");
				return;
			}
			//전투까지 들어갔다면
			if (global::SimBattleStage.battleRoom != null && !global::SimBattleStage.battleRoom.IsEndGame)
			{
				// The second early return covers a battle room that exists but has not reached
				// IsEndGame. A finished battle room lets the leave go through.
				Debug.Log("전투중입니다");
				return;
			}

			// The nickname is looked up before ExitUser is called with the same UID, and that name
			// is what the leave message shows.
			string szNickName = NrTSingleton<CPvproom>.Instance.GetUserNickName((long)nfy.LeaveUID);
			NrTSingleton<global::CPvproom>.Instance.ExitUser((long)nfy.LeaveUID);
			string szSystemtext = NTextManager.Instance.GetText("Interface", 1552);
			string szChat = global::GlobalFunc.Get_TextMsg("PvP", 770, "username", szNickName);
			// The system line is added to the chat list whether or not the dialog is open.
			// ChatInfo is kept so a visible dialog can show the same entry.
			global::ChatManager.tChatInfo ChatInfo = global::ChatManager.Instance.Add_ChatList_Client((int)GS_CHAT_SUCCESS_CHANNEL.CUCT_SYSTEM, szSystemtext, szChat, false);

			PVP_FreeRoomDlg Dlg = global::UIFormManager.Instance.FindUIForm<global::PVP_FreeRoomDlg>("PVP_FreeRoom2");

			if( Dlg != null )
			{
				if( Dlg.Visible )
				{
					// The dialog is touched only when it exists and is visible. Setting
					// m_bCountCancel happens before the member slots are redrawn.
					Dlg.m_bCountCancel = true;
					// All five slots are rebuilt from CPvproom after the exit, so the remaining
					// members are shown as CPvproom now holds them.
					for( int i=0; i<5; ++i)
					{
						Dlg.AddMemberInfo(NrTSingleton<CPvproom>.Instance.GetUserInfo(i), i);
					}
					// Slot 0 is taken as the chief only when it holds a non-zero UID. If slot 0 is
					// empty (UID 0), SetChiefUID is not called and the dialog keeps its previous
					// chief.
					if( NrTSingleton<CPvproom>.Instance.GetUserInfo(0).UID != 0)
					{
						Dlg.SetChiefUID(NrTSingleton<CPvproom>.Instance.GetUserInfo(0).UID);
					}
					Dlg.UpdateUI();
					Dlg.DisplayChatList(ChatInfo);
				}
			}
		}
        
		/// <summary>
		/// On a quick-start reply, closes the room list and opens the make-room dialog. ack.byType
		/// is only written to the log.
		/// </summary>
		public static void GS_PVP_QUICKSTART_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_QUICKSTART_ACK ack = kDeserializePacket.GetPacket< GS_PVP_QUICKSTART_ACK >();
		 
			UIFormManager.Instance.CloseUIForm<PVP_FreeRoomListDlg>(string.Empty);
			
			global::UIFormManager.Instance.OpenUIForm<global::PVP_MakeRoomDlg>("PVP_MakeRoom2", TsLoadRequest.LoadType.None, "UI Root (2D)");
			NDebug.Log("GS_PVP_QUICKSTART_ACK " + ack.byType.ToString());
		}

		public static void GS_PING_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PING_ACK ack = kDeserializePacket.GetPacket<GS_PING_ACK>();

			// The server's param is passed straight to PVP_PingManager, which holds the ping
			// value.
			NrTSingleton<PVP_PingManager>.Instance.Set_Ping(ack.param);

		}

		//Ping 보내줌
		public static void GS_CLIENT_PING_CHECK_NFY(NkDeserializePacket kDeserializePacket)
		{
			// The notice has two roles, chosen by its Ping field. A zero Ping with this client's
			// UID is a request to reply. A non-zero Ping with a positive UID reports that user's
			// measured ping. Because the two tests need opposite Ping values, at most one of them
			// runs.
			PROTOCOL.GAME.GS_CLIENT_PING_CHECK_NFY nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_CLIENT_PING_CHECK_NFY >();

			if (null == NrTSingleton<CPvproom>.Instance)
			{
				return;
			}

			// Example: own UID with Ping 0 sends CLIENT_GS_PING_CHECK_NFY carrying the current
			// RoomID and ChiefUid. The second branch is then skipped because Ping is 0.
			if (NrTSingleton<CUser>.Instance.UID == nfy.UID && nfy.Ping == 0)
			{
				PROTOCOL.GAME.CLIENT_GS_PING_CHECK_NFY new_nfy = new PROTOCOL.GAME.CLIENT_GS_PING_CHECK_NFY();
				new_nfy.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
				new_nfy.i64ChiefUID = NrTSingleton<CPvproom>.Instance.ChiefUid;

				SendPacket.GetInstance().SendObject( ePACKET_ID.CLIENT_GS_PING_CHECK_NFY, new_nfy );
			}

			if (nfy.Ping != 0 && nfy.UID > 0)
			{
				int index = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex((long)nfy.UID);
				// GetUserSlotIndex returns -1 when the UID is not in the free room. The report is
				// then logged as an error and discarded without touching any ping.
				if (index == -1)
				{
					Debug.LogError( string.Format("해당 유저가 자유방에 없습니다. UID : {0}", nfy.UID));
					return;
				}

				Debug.Log(string.Format("UID : {0}, ping : {1}", nfy.UID, nfy.Ping));
				// The ping is stored per slot index, and only that slot's ping widget is
				// refreshed, only when the dialog is visible.
				NrTSingleton<CPvproom>.Instance.SetLobbyRoomPing(index, nfy.Ping);

				PVP_FreeRoomDlg Dlg = global::UIFormManager.Instance.FindUIForm<global::PVP_FreeRoomDlg>("PVP_FreeRoom2");
				if (null != Dlg && Dlg.Visible)
				{
					Dlg.UpdatePingUI(index);
				}
			}

		}

		//네트워크 타입 
		public static void GS_PVP_SYNCFRAME_CHANGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_SYNCFRAME_CHANGE_ACK ack = kDeserializePacket.GetPacket< GS_PVP_SYNCFRAME_CHANGE_ACK >();

			// An unchanged latency type returns here, so repeated notices do not add duplicate
			// system and chat messages.
			if( NrTSingleton<PVP_PingManager>.Instance.Get_LatencyType() == ack.latencytype )
			{
				return;
			}
            
			NrTSingleton<PVP_PingManager>.Instance.Set_LatencyType(ack.latencytype);
			

			string szSystemtext = NTextManager.Instance.GetText("Interface", 1552);
			// The latency type is turned into display text before being put into the "system" 493
			// message under the "param" key.
			string szNetworkType = NrTSingleton<PVP_PingManager>.Instance.Get_LatencyString((int)ack.latencytype);
			string szChat = global::GlobalFunc.Get_TextMsg("system", 493, "param", szNetworkType);
			// The same text goes out both as a system message and as a chat entry. The dialog is
			// refreshed whenever it exists, even when hidden.
			GlobalFunc.SetSystemMessage( szChat, GameDef.eSYSTEM_MESSAGE_TYPE.NONE_TYPE, 0);
			global::ChatManager.tChatInfo ChatInfo = global::ChatManager.Instance.Add_ChatList_Client((int)GS_CHAT_SUCCESS_CHANNEL.CUCT_SYSTEM, szSystemtext, szChat, false);

			PVP_FreeRoomDlg Dlg = global::UIFormManager.Instance.FindUIForm<global::PVP_FreeRoomDlg>("PVP_FreeRoom2");
			if( Dlg != null)
			{
				Dlg.Set_Label_Network();
				Dlg.DisplayChatList(ChatInfo);
			}
		}
		#endregion

		/// <summary>
		/// Applies one server frame. It refreshes pings, dispatches every bundled battle event,
		/// then advances the simulator's sync frame and records latency.
		/// </summary>
		public static void GS_CLIENT_PVP_FRAME_SYNC_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CLIENT_PVP_FRAME_SYNC_NFY nfy = kDeserializePacket.GetPacket< GS_CLIENT_PVP_FRAME_SYNC_NFY >();
			// The disconnect tick is refreshed before the battle-room check, so the timer is reset
			// even when no battle room exists.
			NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = PublicMethod.GetTick();

			if (global::SimBattleStage.battleRoom == null)
			{
				Debug.LogError("방이 없습니다");
				return;
			}

			// Accounts with MasterLevel 100 or more also get the raw ping array shown in the
			// MemoryCheck form.
			if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
			{
				MemoryCheckDlg checkDlg = global::UIFormManager.Instance.GetUIForm<global::MemoryCheckDlg>("MemoryCheck", "UI Root (2D)");
				checkDlg.Set_Ping(nfy.i32Ping);
			}
			
			// The first four entries of i32Ping are copied into the battle-room ping slots 0–3.
			for (int i = 0; i < 4; i++)
			{
				NrTSingleton<CPvproom>.Instance.SetBattleRoomPing(i, nfy.i32Ping[i]);
			}

			// Both lookups use the form name "AttackMain_PVP11" but with different form types.
			// Each is updated only if found.
			AttackMainPvPDlg TempDlg = global::UIFormManager.Instance.FindUIForm<global::AttackMainPvPDlg>("AttackMain_PVP11");
			if (null != TempDlg)
			{
				TempDlg.ShowPingUI();
			}

			PVP_PingUIDlg pvp_pingui_dlg = global::UIFormManager.Instance.FindUIForm<global::PVP_PingUIDlg>("AttackMain_PVP11");
			if (null != pvp_pingui_dlg)
			{
				pvp_pingui_dlg.Update_UI();
			}

			// For each event, a header is read first to learn its packet ID. The chosen handler
			// then reads that event's body from the same deserializer, so the bodies must follow
			// in the order their headers announce them.
			if (nfy.i16EventCount > 0)
			{
				for (short i = 0; i < nfy.i16EventCount; i++)
				{
					PROTOCOL.COMMON.SYNC_HEADER_INFO info = kDeserializePacket.GetPacket< PROTOCOL.COMMON.SYNC_HEADER_INFO > ();
					
					switch ((ePACKET_ID)info.i32HeaderID)
					{
						case ePACKET_ID.GS_PVP_DEPLOY_UNIT_ACK:
							GS_PVP_DEPLOY_UNIT_ACK(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_ATTACK_TARGET_SELECT_ACK:
							GS_PVP_ATTACK_TARGET_SELECT_ACK(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_NFY:
							GS_PVP_CAMP_ATTACK_ORDER_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_NFY:
							GS_PVP_PLUNDER_DROPOUT_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_PLUNDER_DISCONNECT_NFY:
							GS_PVP_PLUNDER_DISCONNECT_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_SYNC_WATING_NFY:
							GS_PVP_SYNC_WATING_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_ITEM_USE_ACK:
							GS_PVP_ITEM_USE_ACK(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_BUILD_NFY:
							GS_PVP_BUILD_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_BUILD_CANCEL_NFY:
							GS_PVP_BUILD_CANCEL_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_BUILD_REMOVE_NFY:
							GS_PVP_BUILD_REMOVE_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_REFILL_UNIT_NFY:
							GS_REFILL_UNIT_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_ATTACK_ANGLE_NFY:
							GS_ATTACK_ANGLE_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_CAMPUNITPLAN_NFY:
							GS_PVP_CAMPUNITPLAN_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_UNIT_CREATE_NFY:
							GS_PVP_UNIT_CREATE_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_GENERAL_TARGETING_NFY:
							GS_PVP_GENERAL_TARGETING_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_GENERAL_TARGETING2_NFY:
							GS_PVP_GENERAL_TARGETING2_NFY(kDeserializePacket);
							break;
						case ePACKET_ID.GS_PVP_UNIT_UPGRADE_NFY:
							GS_PVP_UNIT_UPGRADE_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_UNIT_CALL_NFY:
							GS_UNIT_CALL_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_USE_MAGIC_NFY:
							GS_USE_MAGIC_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_CPUMODE_ACK:
							GS_PVP_CPUMODE_ACK(kDeserializePacket);
							break;

						case ePACKET_ID.GS_PVP_GM_COMMAND_NFY:
							GS_PVP_GM_COMMAND_NFY(kDeserializePacket);
							break;
						case ePACKET_ID.GS_PVP_HASHKEY_FAILED_NFY:
							GS_PVP_HASHKEY_FAILED_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_USE_SMART_PING_ACK:
							GS_USE_SMART_PING_ACK(kDeserializePacket);
							break;
						case ePACKET_ID.GS_PVP_CHEAT_NFY:
							GS_PVP_CHEAT_NFY(kDeserializePacket);
							break;

						case ePACKET_ID.GS_USEMAP_COMMON_20_NFY:
							GS_USEMAP_COMMON_20_NFY(kDeserializePacket); 
							break;
						case ePACKET_ID.GS_USEMAP_VALUE_GET_ACK:
							GS_USEMAP_VALUE_GET_ACK(kDeserializePacket); 
							break;
						case ePACKET_ID.GS_USEMAP_VALUE_PARAM_GET_ACK:
							GS_USEMAP_VALUE_PARAM_GET_ACK(kDeserializePacket); 
							break;
						case ePACKET_ID.GS_USEMAP_VALUE_PARAM_SET_ACK:
							GS_USEMAP_VALUE_PARAM_SET_ACK(kDeserializePacket); 
							break;
						case ePACKET_ID.GS_USEMAP_VALUE_SET_ACK:
							GS_USEMAP_VALUE_SET_ACK(kDeserializePacket); 
							break;

						default:
							// An unlisted header ID is logged as an error, and the loop moves on
							// to the next header.
							Debug.LogError("해당 패킷이 없습니다.");
							break;
					}
				}
			}

			// This check runs after the events are processed. It only logs and does not limit how
			// many events were handled.
			if (nfy.i16EventCount > 50)
			{
				Debug.LogError("nfy.i16EventCount > 50" );
			}
		
			if (global::BattleRoomViewer.viewer != null)
			{
				global::BattleRoomViewer.viewer.SetFrameSyncTiming(nfy.i32SrvFrame);
			}

			// The key-frame step runs only for a frame not seen before. A repeated i32SrvFrame
			// still has its events queued, but it does not resend RecvSyncKeyFrame or add another
			// latency sample.
			if (global::SimBattleStage.battleRoom.recentsyncframe != nfy.i32SrvFrame)
			{
				global::SimBattleStage.battleRoom.recentsyncframe = nfy.i32SrvFrame;
				global::SimBattleStage.simulator.RecvSyncKeyFrame(nfy.i32SrvFrame, 0);

				int iTargetPing = 0;

				// This client's ping is found by matching UIDs. Example: with i64UIDs {A, own, C,
				// D} and i32Ping {40, 75, 60, 90}, iTargetPing is 75. If no UID matches, the value
				// 0 is recorded.
				for (int i = 0; i < nfy.i32Ping.Length; i++)
				{
					if ((long)nfy.i64UIDs[i] == NrTSingleton<CUser>.Instance.UID)
					{
						iTargetPing = nfy.i32Ping[i];
						break;
					}
				}

				global::LatencyCounter.Instance.AddStat( iTargetPing );
			}

			// A pending network-delay flag is cleared by any frame-sync notice, and a visible
			// SpecialPanel box is closed with Close(1).
			if (NrTSingleton<CPvproom>.Instance.IsDelayNetwork)
			{
				NrTSingleton<CPvproom>.Instance.IsDelayNetwork = false;
				SpecialMsgBoxDlg dlg = global::UIFormManager.Instance.FindUIForm<global::SpecialMsgBoxDlg>("SpecialPanel");
				if( dlg != null )
				{
					if( dlg.Visible )
					{
						dlg.Close(1);
					}
				}
			}
		}
		
		/// <summary>
		/// Queues a unit drop. The unit type comes from the local reserve selection, the level is 0
		/// and the item flag is false. simReadyDeployReserveUnit is cleared first.
		/// </summary>
		public static void GS_PVP_DEPLOY_UNIT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_DEPLOY_UNIT_ACK ack = kDeserializePacket.GetPacket< GS_PVP_DEPLOY_UNIT_ACK >();
			NDebug.Log( "ACK Time = {0}, CurFrame = {1}, DropFrame = {2}", Time.time, SimBattleStage.simulator.curSimFrame, ack.i32SrvFrame );

			BattleRoomViewer.viewer.simReadyDeployReserveUnit = false;

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgDrop( 
					ack.i32SrvFrame, ack.i64OwnerUID, (int)BattleRoomViewer.GetSelectReserveUnitType(),
					ack.i32UnitKind, 0, ack.fX, ack.fY, false ) );
		}

		/// <summary>
		/// Queues an aggro change for a building, with the server's aggro count, at the server
		/// frame.
		/// </summary>
		public static void GS_PVP_ATTACK_TARGET_SELECT_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ATTACK_TARGET_SELECT_ACK ack = kDeserializePacket.GetPacket< GS_PVP_ATTACK_TARGET_SELECT_ACK >();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgAggro(
					ack.i32SrvFrame, ack.i64OwnerUID, ack.i16BuildID, ack.i32AggroCnt ) );

		}

		/// <summary>
		/// Queues an attack order for one camp unit at the server frame.
		/// </summary>
		public static void GS_PVP_CAMP_ATTACK_ORDER_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_CAMP_ATTACK_ORDER_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_CAMP_ATTACK_ORDER_NFY >();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgCampAttackOrder(
					nfy.i32SrvFrame, nfy.i32UnitID ) );

		}

		/// <summary>
		/// Only logs the frame and owner; nothing is queued to the simulator.
		/// </summary>
		public static void GS_REFILL_UNIT_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_REFILL_UNIT_NFY nfy = kDeserializePacket.GetPacket< GS_REFILL_UNIT_NFY >();
			NDebug.Log( "GS_REFILL_UNIT_NFY {0} {1}", nfy.i32SrvFrame.ToString(), nfy.i64OwnerUID.ToString() );
		}

		/// <summary>
		/// Queues a building's attack angle change at the server frame.
		/// </summary>
		public static void GS_ATTACK_ANGLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ATTACK_ANGLE_NFY nfy = kDeserializePacket.GetPacket< GS_ATTACK_ANGLE_NFY >();
		
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgBattleAngle(
					nfy.i32SrvFrame, nfy.i32BuildID, nfy.fAngle ) );
		}

		public static void GS_PVP_BUILD_CANCEL_NFY(NkDeserializePacket kDeserializePacket)
		{
			// The build type is narrowed to byte and the build ID widened to long to fit
			// SimMsgBuildCancle's parameters.
			PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_NFY nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_NFY >();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgBuildCancle(
					nfy.i32SrvFrame, (byte)nfy.Type, (long)nfy.i64BuildID, nfy.i32TechKind ) );
		}

		public static void GS_PVP_BUILD_REMOVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_BUILD_REMOVE_NFY nfy = kDeserializePacket.GetPacket<GS_PVP_BUILD_REMOVE_NFY>();

			int demolishframe = 0;
			// Without a PVP_DEMOLISH_TIME constant in the table, the removal is dropped and
			// nothing is queued.
			BaseTable.NrBattleConstant demolish = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_DEMOLISH_TIME");
			if (demolish == null)
			{
				return;
			}

			// The finish frame is the constant times 20, offset from the server frame. Example: a
			// value of 3 at server frame 1000 gives 1060.
			demolishframe = ((int)demolish.Value) * 20 + nfy.i32SrvFrame;

			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgBuildRemove(nfy.i32SrvFrame, (byte)nfy.Type, demolishframe, nfy.i32BuildID));
		}

		public static void GS_PVP_BUILD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_BUILD_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_BUILD_NFY >();
            
			// With no battle room, the build notice is dropped, since the room type is needed for
			// the building lookup.
			if(SimBattleStage.battleRoom == null)
				return;

			int icreateframe = 0;
			// Building data is looked up by both build kind and the room's Type. A missing entry,
			// or a missing owner, logs an error and queues nothing.
			BaseTable.NrPvpBuilding build = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(nfy.i32BuildKind, SimBattleStage.battleRoom.Type);
			if (build == null)
			{
				global::NDebug.LogError("[GS_PVP_BUILD_NFY] buildinfo [ {0} {1} ]is null", nfy.i32BuildKind, SimBattleStage.battleRoom.Type);
				return;
			}

			Simulator.BattlePlayer owner = SimBattleStage.battleRoom.GetPlayer(nfy.i64OwnerUID);
			if (owner == null)
			{
				global::NDebug.LogError("[GS_PVP_BUILD_NFY] player {0} is null", nfy.i64OwnerUID);
				return;
			}

			// The owner's make time is multiplied by SIMULATOR_FPS, truncated to int and added to
			// the server frame. Example: if make time times FPS comes to 50.7, frame 1000
			// completes at 1050.
			icreateframe = (int)(owner.GetBuildingMakeTime(build) * global::GameDef.SIMULATOR_FPS) + nfy.i32SrvFrame;
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimAddBuilding(
					nfy.i32SrvFrame, icreateframe, nfy.i64OwnerUID, 0, nfy.i16PosX, 
					nfy.i16PosY, nfy.i32BuildKind, 1, 0, 0, 0, 1, false) );
		}

		//새로 추가되는 유닛들을 싱크에 맞추어 생성시킴
		public static void GS_PVP_UNIT_CREATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Queues units waiting at a building: kind, count and host ID, starting at the server
			// frame.
			GS_PVP_UNIT_CREATE_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_UNIT_CREATE_NFY >();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgAddWaitUnit( 
					nfy.i32SrvFrame, (byte)nfy.Type, (long)nfy.i64BuildID, 
					nfy.i32UnitKind, nfy.i32UnitCnt, (long)nfy.i64HostID ) );
		}

		//대표장군 포커스 타게팅 (세로형)
		public static void GS_PVP_GENERAL_TARGETING_NFY( NkDeserializePacket kDeserializePacket )
		{
			// Queues one general's focus target, with the selected unit ID and position.
			GS_PVP_GENERAL_TARGETING_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_GENERAL_TARGETING_NFY >();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgUnitTargeting(
					nfy.i32SrvFrame, nfy.i32UnitID, nfy.i32SelUnitID, nfy.x, nfy.y ) );
		}

		//대표장군 포커스 타게팅 (가로형)
		public static void GS_PVP_GENERAL_TARGETING2_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_GENERAL_TARGETING2_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_GENERAL_TARGETING2_NFY >();

			// The packet carries ten fixed entries. Entries whose i32UnitID is -1 are skipped, and
			// each other entry queues its own targeting message at the same server frame.
			for ( int i = 0; i < 10; i++ )
			{
				if ( nfy.general_targeting[i].i32UnitID != -1 )
				{
					SimBattleStage.simulator.EnqueSyncMessage(
						new Simulator.SimMsgUnitTargeting(
							nfy.i32SrvFrame, nfy.general_targeting[i].i32UnitID, nfy.general_targeting[i].i32SelUnitID, nfy.general_targeting[i].x, nfy.general_targeting[i].y ) );
				}
			}
		}

		public static void GS_PVP_UNIT_UPGRADE_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_UNIT_UPGRADE_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_UNIT_UPGRADE_NFY >();

			// Queues a tech upgrade for a building at the server frame.
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgUpgradeUnit(
					nfy.i32SrvFrame, nfy.i32BuildID, nfy.i32TechKind ) );
		}

		public static void GS_PVP_ITEM_USE_ACK( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_ITEM_USE_ACK ack = kDeserializePacket.GetPacket< GS_PVP_ITEM_USE_ACK >();

			// Item use reuses the drop message with the item flag set to true. The item kind and
			// level take the places of unit kind and level.
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgDrop(
					ack.i32SrvFrame, ack.i64OwnerUID, (int)BattleRoomViewer.GetSelectReserveUnitType(),
					ack.ItemKind, ack.ItemLevel, ack.i16PosX, ack.i16PosY, true ) );
		}

	

		//대표장군 확률 설정
		public static void GS_PVP_CAMPUNITPLAN_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_PVP_CAMPUNITPLAN_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_CAMPUNITPLAN_NFY >();
			// The packet carries twenty unit slots. Slots with kind 0 are skipped, and each
			// remaining one queues its rate for the packet's general.
			for ( int i = 0; i < 20; i++ )
			{
				if ( nfy.i32UnitKind[i] != 0 )
				{
					SimBattleStage.simulator.EnqueSyncMessage(
						new Simulator.SimMsgGeneralUnitProbability(
							nfy.i64UserID, nfy.i32SrvFrame, nfy.i32GeneralKind, nfy.i32UnitKind[i], nfy.i16Rate[i] ) );
				}
			}
		}

		//일시 정지 유닛 재 가동
		public static void GS_UNIT_CALL_NFY( NkDeserializePacket kDeserializePacket )
		{
			GS_UNIT_CALL_NFY nfy = kDeserializePacket.GetPacket< GS_UNIT_CALL_NFY >();

			// Queues a call for one unit at the server frame.
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgUnitCall( 
					nfy.SrvFrame, nfy.UnitID ) );
		}

		public static void GS_PVP_CPUMODE_ACK( NkDeserializePacket kDeserializePacket )
		{
			// Queues the owner's CPU-mode on/off state at the server frame.
			GS_PVP_CPUMODE_ACK ack = kDeserializePacket.GetPacket< GS_PVP_CPUMODE_ACK >();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimCPUMode(
				ack.i32SrvFrame, ack.i64OwnerUID, ack.iscpumode ) );
		}

		public static void GS_PVP_GM_COMMAND_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GM_COMMAND_NFY nfy = kDeserializePacket.GetPacket<GS_PVP_GM_COMMAND_NFY>();
		
			// Queues the command index for the simulator to apply at the server frame.
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgGMCommand(
					nfy.i32SrvFrame, nfy.CommandIDX ) );
		}

		/// <summary>
		/// Starts the ranking-battle macro only when result is 1 and the PvP main UI is found and
		/// active in the hierarchy. In any other case it does nothing.
		/// </summary>
		public static void GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY nfy = kDeserializePacket.GetPacket<GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY>();
			if (nfy.result == 1)
			{
				PVP_MainUIDlg Dlg = global::UIFormManager.Instance.GetUIForm<global::PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
				if (Dlg != null)
				{
					if (Dlg.gameObject.activeInHierarchy)
					{
						GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "395", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NONE_TYPE, 0);
						DebugMacro.Instance.Set_Macro_Start(true);
						DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_MATCHING_RANKINGBATTLE);
					}
				}
			}
		}

		public static void GS_USE_MAGIC_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_USE_MAGIC_NFY nfy = kDeserializePacket.GetPacket<GS_USE_MAGIC_NFY>();

			// The magic position values are cast to int, which drops any fraction, before the
			// message is queued.
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgUseMagic(
					nfy.SrvFrame, nfy.UnitID, nfy.MagicNum, (int)nfy.MagicPosX, (int)nfy.MagicPosY, nfy.TargetID ) );
		}

		public static void GS_USE_SMART_PING_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_USE_SMART_PING_ACK nfy = kDeserializePacket.GetPacket<GS_USE_SMART_PING_ACK>();

			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgUseSmartPing(
					nfy.SrvFrame, (long)(int)nfy.i64UID, nfy.i32Type, nfy.fPingPosX, nfy.fPingPosY));

			// After the ping is queued, the local smart-ping state is reset to PS_NONE.
			SmartPingManager.Instance.SetPingState(SmartPingManager.ePingState.PS_NONE);
		}

		public static void GS_PVP_UNIT_CALL_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Reads a GS_UNIT_CALL_NFY body and queues the same SimMsgUnitCall as
			// GS_UNIT_CALL_NFY. The frame-sync dispatcher routes only to the other one.
			GS_UNIT_CALL_NFY nfy = kDeserializePacket.GetPacket<GS_UNIT_CALL_NFY>();
			SimBattleStage.simulator.EnqueSyncMessage(
				new Simulator.SimMsgUnitCall(
					nfy.SrvFrame, nfy.UnitID));
		}

		public static void GS_PVP_ELEVATE_NOTIFY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ELEVATE_NOTIFY_NFY nfy = kDeserializePacket.GetPacket< GS_PVP_ELEVATE_NOTIFY_NFY >();
			// The whole packet is kept in GlobalFunc, and its grade and elevation counters are
			// copied onto CUser.
			GlobalFunc.gs_pvp_elevate_notify_nfy = nfy;

			NrTSingleton<CUser>.Instance.Grade = nfy.i16grade;
			NrTSingleton<CUser>.Instance.ElevateTotalCnt = nfy.byelevatetotalcnt;
			NrTSingleton<CUser>.Instance.ElevateWinCnt = nfy.byelevatewincount;
			NrTSingleton<CUser>.Instance.ElevateStatus = nfy.byelevatestatus;
		}

	}	
}
