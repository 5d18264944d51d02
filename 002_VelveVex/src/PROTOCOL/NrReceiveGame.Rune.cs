/*
 * Handles server packets for territory production, automatic unit making, units, siege upgrades
 * and missions, runes and beacon friends. Each static handler reads a typed packet from the
 * NkDeserializePacket and writes its values into client singletons such as CTerritory, Inventory,
 * MyInfoManager, AutoUnitMakeManager and CSiegeMission. It then refreshes the UI forms involved.
 * Handlers that carry a result code return early when it is non-zero, and several of them log that
 * code. Count-driven handlers read further sub-packets from the same deserializer after the
 * header, so their read order has to follow the packet layout exactly.
 */
using BaseTable;
using static GameDef;
using Simulator;
using ValtaNix;
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// On success, finds the building by buildid and stores its production start time. The
		/// packet's time_cur is relative: adding the server's current time makes it absolute, so an
		/// offset of -30 with server time 1000 stores 970.
		/// </summary>
		public static void GS_MAKE_HORSE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAKE_HORSE_ACK gs_MAKE_HORSE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAKE_HORSE_ACK>();
			if (gs_MAKE_HORSE_ACK.result != 0)
			{
				return;
			}
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(gs_MAKE_HORSE_ACK.buildid);
			// This selection check reads the raw relative time_cur, so it has to run before the
			// addition below shifts that value by the server time. The selection is released only
			// when this building is the selected object and the offset is negative.
			if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null && building.buildingObj == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj && gs_MAKE_HORSE_ACK.time_cur < 0L)
			{
				NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
			}
			// This line writes the absolute time back into the packet field in place, and the next
			// line passes on that adjusted value.
			gs_MAKE_HORSE_ACK.time_cur += PublicMethod.GetServerCurTime();
			building.set_production_start_time(gs_MAKE_HORSE_ACK.time_cur);
		}

		/// <summary>
		/// Follows the same time handling as GS_MAKE_HORSE_ACK. It then shows a system message with
		/// the number of horses gained and stores the new horse count and cash from the packet.
		/// </summary>
		public static void GS_MAKE_HORSE_COMPLETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAKE_HORSE_COMPLETE_NFY gs_MAKE_HORSE_COMPLETE_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAKE_HORSE_COMPLETE_NFY>();
			if (gs_MAKE_HORSE_COMPLETE_NFY.result != 0)
			{
				return;
			}
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(gs_MAKE_HORSE_COMPLETE_NFY.buildid);
			if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null && building.buildingObj == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj && gs_MAKE_HORSE_COMPLETE_NFY.time_cur < 0L)
			{
				NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
			}
			gs_MAKE_HORSE_COMPLETE_NFY.time_cur += PublicMethod.GetServerCurTime();
			building.set_production_start_time(gs_MAKE_HORSE_COMPLETE_NFY.time_cur);
			string text = NTextManager.Instance.GetText("System", "320", string.Empty);
			string text2 = string.Empty;
			// The gain is horseCnt minus the count still held locally, so this has to run before
			// set_horse_num below. With a local count of 4 and a packet value of 7, the message
			// gets 3, but after the update it would get 0. The "param" placeholder in the text is
			// filled into text2.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
			{
				text, 
				"param", 
				gs_MAKE_HORSE_COMPLETE_NFY.horseCnt - NrTSingleton<CTerritory>.Instance.get_horse_num()
			});
			GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.REMOVE_TIME_PACK, 0L);
			NrTSingleton<CTerritory>.Instance.set_horse_num(gs_MAKE_HORSE_COMPLETE_NFY.horseCnt);
			NrTSingleton<CTerritory>.Instance.SetCash(gs_MAKE_HORSE_COMPLETE_NFY.cash);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
		}

		public static void GS_WITHDRAW_RESOURCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_WITHDRAW_RESOURCE_ACK gs_WITHDRAW_RESOURCE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WITHDRAW_RESOURCE_ACK>();
			if (gs_WITHDRAW_RESOURCE_ACK.result != 0)
			{
				return;
			}
			// Rice and deposit are set to the server's totals rather than changed by a delta, so
			// repeating the packet gives the same state.
			NrTSingleton<CTerritory>.Instance.SetRice(gs_WITHDRAW_RESOURCE_ACK.rice_cur, null, true);
			NrTSingleton<CTerritory>.Instance.set_deposit_resource(gs_WITHDRAW_RESOURCE_ACK.deposit_cur);
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_GOLD_USE", AudioManager.ePlayType.OVERLAP);
		}

		/// <summary>
		/// Rebuilds the auto-make unit list from the parallel arrays unitkind and unitnum. This
		/// handler has no result check. Mode values above zero switch auto-make on, and zero or
		/// below switch it off.
		/// </summary>
		public static void GS_AUTO_MAKE_UNIT_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_NFY gs_AUTO_MAKE_UNIT_INFO_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_NFY>();
			var list = new System.Collections.Generic.List<AutoUnitMakeManager.UnitObject>();
			for (int i = 0; i < gs_AUTO_MAKE_UNIT_INFO_NFY.unitkind.Length; i++)
			{
				// The first kind of zero or less ends the list, and later entries are ignored even
				// if they are non-zero. For example, kinds [5, 8, 0, 3] produce two objects.
				// unitnum is read at the same index, so it has to be at least as long as the used
				// part of unitkind.
				if (gs_AUTO_MAKE_UNIT_INFO_NFY.unitkind[i] <= 0)
				{
					break;
				}
				list.Add(new AutoUnitMakeManager.UnitObject(gs_AUTO_MAKE_UNIT_INFO_NFY.unitkind[i], gs_AUTO_MAKE_UNIT_INFO_NFY.unitnum[i]));
			}
			NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(gs_AUTO_MAKE_UNIT_INFO_NFY.mode > 0);
			NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_objects(list);
		}

		/// <summary>
		/// Parses the unit list in the same way as GS_AUTO_MAKE_UNIT_INFO_NFY and replaces the
		/// manager's objects, then shows a notice. Auto-make is switched on here only when
		/// check_resource passes, and this handler never switches it off.
		/// </summary>
		public static void GS_AUTO_MAKE_UNIT_INFO_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_SET_ACK gs_AUTO_MAKE_UNIT_INFO_SET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_SET_ACK>();
			if (gs_AUTO_MAKE_UNIT_INFO_SET_ACK.result != 0)
			{
				return;
			}
			var list = new System.Collections.Generic.List<AutoUnitMakeManager.UnitObject>();
			for (int i = 0; i < gs_AUTO_MAKE_UNIT_INFO_SET_ACK.unitkind.Length; i++)
			{
				if (gs_AUTO_MAKE_UNIT_INFO_SET_ACK.unitkind[i] <= 0)
				{
					break;
				}
				list.Add(new AutoUnitMakeManager.UnitObject(gs_AUTO_MAKE_UNIT_INFO_SET_ACK.unitkind[i], gs_AUTO_MAKE_UNIT_INFO_SET_ACK.unitnum[i]));
			}
			NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_objects(list);
			string text = NTextManager.Instance.GetText("Notify", "155", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.REMOVE_TIME_NORMAL, 0L);
			if (NrTSingleton<AutoUnitMakeManager>.Instance.check_resource())
			{
				NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(true);
				text = NTextManager.Instance.GetText("Notify", "230", string.Empty);
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.REMOVE_TIME_NORMAL, 0L);
			}
		}

		public static void GS_AUTO_MAKE_UNIT_MODE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_MODE_SET_ACK gs_AUTO_MAKE_UNIT_MODE_SET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_MODE_SET_ACK>();
			if (gs_AUTO_MAKE_UNIT_MODE_SET_ACK.result != 0)
			{
				return;
			}
			NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(gs_AUTO_MAKE_UNIT_MODE_SET_ACK.mode > 0);
			// The message key follows the same test as the mode: a mode of zero or below picks
			// "156" and any positive mode picks "154".
			string text = NTextManager.Instance.GetText("Notify", (gs_AUTO_MAKE_UNIT_MODE_SET_ACK.mode <= 0) ? "156" : "154", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.REMOVE_TIME_NORMAL, 0L);
		}

		/// <summary>
		/// Rebuilds the territory's units from a header followed by unitNum UNIT_INFO sub-packets
		/// and then disposableUntiNum DISPOSABLE_UNIT_INFO sub-packets. The two loops have to read
		/// in this order because they consume the same stream one after the other.
		/// </summary>
		public static void GS_UNIT_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_UNIT_INFO_NFY gs_UNIT_INFO_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_UNIT_INFO_NFY>();
			// Both stores are emptied first, so the packet replaces the unit state instead of
			// adding to it.
			NrTSingleton<CTerritory>.Instance.DestroyAllUnit();
			NrTSingleton<CTerritory>.Instance.RemoveAllDisposableUnit();
			for (int i = 0; i < gs_UNIT_INFO_NFY.unitNum; i++)
			{
				NrTSingleton<CTerritory>.Instance.AddUnitGroup(kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>());
			}
			// Objects are created between the two loops, when the unit groups have been added but
			// the disposable units have not yet been read.
			if (gs_UNIT_INFO_NFY.IsObjCreate)
			{
				NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
			}
			for (int j = 0; j < gs_UNIT_INFO_NFY.disposableUntiNum; j++)
			{
				PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO disposable_UNIT_INFO = kDeserializePacket.GetPacket<PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddDisposableUnit(disposable_UNIT_INFO.unitKind, disposable_UNIT_INFO.unitCount);
			}
		}

		/// <summary>
		/// Reads Cnt SIEGE_UPGRADE_INFO entries, stores the level for each siege kind and then
		/// refreshes the upgrade dialog. Kinds that are not listed keep their current level,
		/// because nothing is cleared first.
		/// </summary>
		public static void GS_SIEGE_UPGRADE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_SIEGE_UPGRADE_GET_NFY gs_SIEGE_UPGRADE_GET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGE_UPGRADE_GET_NFY>();
			for (var i = 0; i < gs_SIEGE_UPGRADE_GET_NFY.Cnt; i++)
			{
				var siege_UPGRADE_INFO = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SIEGE_UPGRADE_INFO>();
				
				NrTSingleton<CTerritory>.Instance.SetSiegeLevel(
					siege_UPGRADE_INFO.siege_kind,
					siege_UPGRADE_INFO.siege_level
				);
			}
			
			var siegeUpgradeInfoDlg = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(
				SiegeUpgradeInfoDlg.UI_NAME,
				"UI Root (2D)",
				TsLoadRequest.LoadType.None
			);
			
			siegeUpgradeInfoDlg.update_siege();
		}

		/// <summary>
		/// Handles the result of opening a rune box. It adds the received runes to the inventory,
		/// updates cash, exploit, the build dialog, the lobby notice and the box buy time. It then
		/// fills RuneAcquireDlg and plays a presentation chosen by the box type.
		/// </summary>
		public static void GS_RUNE_MAKE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RUNE_MAKE_ACK gs_RUNE_MAKE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RUNE_MAKE_ACK>();
			// Button 9 is released before the result check, so it is freed on failure as well as
			// on success.
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(9);
			if (gs_RUNE_MAKE_ACK.result != 0)
			{
				NDebug.Log("GS_RUNE_MAKE_ACK Result:{0}", new object[]
				{
					gs_RUNE_MAKE_ACK.result
				});
				return;
			}
			// num counts the runes actually placed in the inventory: slots among the fixed 11 with
			// a non-zero id whose basic item info has type RUNE.
			int num = 0;
			for (int i = 0; i < 11; i++)
			{
				if (gs_RUNE_MAKE_ACK.rune_id[i] != 0L)
				{
					NrItemBasicInfo nrItemBasicInfo = NrTSingleton<TableItemBasicInfo>.Instance.Get(gs_RUNE_MAKE_ACK.rune_kind[i], gs_RUNE_MAKE_ACK.rune_level[i]);
					if (nrItemBasicInfo.itemType == eITEM_TYPE.RUNE)
					{
						num++;
						NrTSingleton<Inventory>.Instance.AddRune(gs_RUNE_MAKE_ACK.rune_id[i], gs_RUNE_MAKE_ACK.rune_kind[i], gs_RUNE_MAKE_ACK.rune_level[i]);
						// The new rune's id is recorded in NewRunes as both key and value.
						NrTSingleton<Inventory>.Instance.NewRunes.Add(gs_RUNE_MAKE_ACK.rune_id[i], gs_RUNE_MAKE_ACK.rune_id[i]);
					}
				}
			}
			NrTSingleton<CTerritory>.Instance.SetCash(gs_RUNE_MAKE_ACK.cash);
			NrTSingleton<CTerritory>.Instance.SetExploit(gs_RUNE_MAKE_ACK.exploit, null, true);
			PVP_BuildSelectDlg pvp_BuildSelectDlg = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
			pvp_BuildSelectDlg.UpdateWindow();
			LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			// The rune bag notice is set only when the Lobby3 form is open and at least one rune
			// was added.
			if (lobbyMainDlg != null && num > 0)
			{
				lobbyMainDlg.SetRuneBagNotice(true);
			}
			NrTSingleton<MyInfoManager>.Instance.SetRuneBoxBuyTime(gs_RUNE_MAKE_ACK.item_box_kind, gs_RUNE_MAKE_ACK.item_box_buy_time);
			PVP_BuildSelectDlg pvp_BuildSelectDlg2 = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
			if (pvp_BuildSelectDlg2 != null)
			{
				pvp_BuildSelectDlg2.SettingRuneTab();
			}
			RuneAcquireDlg runeAcquireDlg = UIFormManager.Instance.GetUIForm<RuneAcquireDlg>(RuneAcquireDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			// The dialog is emptied before new entries are added, so runes from an earlier result
			// are not carried over.
			runeAcquireDlg.runes_clear();
			NrItemBoxInfo nrItemBoxInfo2 = NrTSingleton<TableItemBoxInfo>.Instance.Get(gs_RUNE_MAKE_ACK.item_box_kind);
			// Without box info the handler stops here. Inventory, cash and the other dialogs are
			// already updated, but the acquire dialog is not opened.
			if (nrItemBoxInfo2 == null)
			{
				return;
			}
			runeAcquireDlg.set_item_box_kind(gs_RUNE_MAKE_ACK.item_box_kind);
			// num2 counts the runes shown in the dialog. This first loop puts the first
			// description entry that equals fix_item_kind at the front of the list.
			int num2 = 0;
			for (int j = 0; j < 11; j++)
			{
				if (gs_RUNE_MAKE_ACK.description_rune_kind[j] != 0 && gs_RUNE_MAKE_ACK.fix_item_kind == gs_RUNE_MAKE_ACK.description_rune_kind[j])
				{
					num2++;
					runeAcquireDlg.add_rune(gs_RUNE_MAKE_ACK.description_rune_kind[j], 1);
					break;
				}
			}
			// Adds the remaining non-zero entries in order and skips only the first match of
			// fix_item_kind, which is already shown. With descriptions [7, 3, 7] and fix 7, the
			// dialog shows 7, 3, 7 and num2 is 3. If no entry matches, every non-zero entry is
			// added here.
			bool flag = false;
			for (int k = 0; k < 11; k++)
			{
				if (gs_RUNE_MAKE_ACK.description_rune_kind[k] != 0)
				{
					if (!flag && gs_RUNE_MAKE_ACK.description_rune_kind[k] == gs_RUNE_MAKE_ACK.fix_item_kind)
					{
						flag = true;
					}
					else
					{
						num2++;
						runeAcquireDlg.add_rune(gs_RUNE_MAKE_ACK.description_rune_kind[k], 1);
					}
				}
			}
			// FIXED, RANDOM and BUNDLE boxes get the draw presentation. It has a single-rune
			// variant when exactly one rune is shown and a longer variant otherwise.
			if (nrItemBoxInfo2._type == eITEM_BOX.FIXED || nrItemBoxInfo2._type == eITEM_BOX.RANDOM || nrItemBoxInfo2._type == eITEM_BOX.BUNDLE)
			{
				runeAcquireDlg.ActiveBackSprite(true);
				if (num2 == 1)
				{
					AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_RUNES_PLUCK_SOLO", AudioManager.ePlayType.FORCE);
					InstantObjectManager.Make("Prefabs/Effects/eff_ui_runes_gacha_single", Vector3.zero, 3f, null);
					runeAcquireDlg.Open();
					runeAcquireDlg.ActiveRunes(2f, true);
					// A mail notice is scheduled only when the number of runes shown differs from
					// the number placed in the inventory.
					if (num != num2)
					{
						runeAcquireDlg.DelayActiveNoticeMail(3f);
					}
					// Non-BUNDLE boxes reveal the button grid and BUNDLE boxes reveal the rune-get
					// label, both after the same delay.
					if (nrItemBoxInfo2._type != eITEM_BOX.BUNDLE)
					{
						runeAcquireDlg.DelayActiveBtnGrid(3f);
					}
					else
					{
						runeAcquireDlg.DelayActiveLabelRuneGet(3f);
					}
				}
				else
				{
					AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_RUNES_PLUCK_PLURAL", AudioManager.ePlayType.FORCE);
					InstantObjectManager.Make("Prefabs/Effects/eff_ui_runes_gacha", Vector3.zero, 6f, null);
					runeAcquireDlg.Open();
					// The plural variant uses longer delays than the single one: the effect lives
					// 6 instead of 3, the runes are activated at 4 and 5 instead of 2, and the
					// follow-ups come at 5.7 instead of 3.
					runeAcquireDlg.ActiveRunes(4f, false);
					runeAcquireDlg.ActiveRunes(5f, true);
					if (num != num2)
					{
						runeAcquireDlg.DelayActiveNoticeMail(5.7f);
					}
					if (nrItemBoxInfo2._type != eITEM_BOX.BUNDLE)
					{
						runeAcquireDlg.DelayActiveBtnGrid(5.7f);
					}
					else
					{
						runeAcquireDlg.DelayActiveLabelRuneGet(5.7f);
					}
				}
			}
			else if (nrItemBoxInfo2._type == eITEM_BOX.COMPOSE)
			{
				// COMPOSE boxes turn the back sprite off and open the dialog after a delay with
				// the success sequence. A box type that matches neither branch leaves the dialog
				// cleared but not opened.
				AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_RUNES_COMP", AudioManager.ePlayType.FORCE);
				InstantObjectManager.Make("Prefabs/Effects/eff_ui_runes_comp", Vector3.zero, 6f, null);
				InstantObjectManager.Make("Prefabs/Effects/eff_ui_runes_comp_success", Vector3.zero, 6f, null);
				runeAcquireDlg.ActiveBackSprite(false);
				runeAcquireDlg.Open(3.5f);
				runeAcquireDlg.ActiveRunes(3.5f, true);
				runeAcquireDlg.PlayComposeSuccessSound(4f);
				runeAcquireDlg.ActiveSuccessInfo(5.2f);
			}
		}

		/// <summary>
		/// Applies up to 6 rune moves. State 0 moves a rune from a unit into the inventory, and
		/// state 1 moves it from the inventory into a unit slot. In both cases the add comes before
		/// the remove. Slots with another state move nothing but still set num.
		/// </summary>
		public static void GS_RUNE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RUNE_SET_NFY gs_RUNE_SET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RUNE_SET_NFY>();
			int num = 0;
			for (int i = 0; i < 6; i++)
			{
				if (gs_RUNE_SET_NFY.rune_id[i] != 0L)
				{
					if (gs_RUNE_SET_NFY.rune_state[i] == 0)
					{
						NrTSingleton<Inventory>.Instance.AddRune(gs_RUNE_SET_NFY.rune_id[i], gs_RUNE_SET_NFY.rune_kind[i], gs_RUNE_SET_NFY.rune_level[i]);
						NrTSingleton<MyInfoManager>.Instance.RemoveRune(gs_RUNE_SET_NFY.unit_kind[i], gs_RUNE_SET_NFY.rune_id[i]);
					}
					else if (gs_RUNE_SET_NFY.rune_state[i] == 1)
					{
						NrTSingleton<MyInfoManager>.Instance.AddRune(gs_RUNE_SET_NFY.unit_kind[i], gs_RUNE_SET_NFY.unit_slot_num[i], gs_RUNE_SET_NFY.rune_id[i], gs_RUNE_SET_NFY.rune_kind[i], gs_RUNE_SET_NFY.rune_level[i]);
						NrTSingleton<Inventory>.Instance.RemoveRune(gs_RUNE_SET_NFY.rune_id[i]);
					}
					// num ends as the unit_kind of the last non-empty slot, and that is the only
					// unit the dialogs refresh. Slots for units 12 and then 15 pass 15.
					num = gs_RUNE_SET_NFY.unit_kind[i];
				}
			}
			// Each dialog is refreshed only if FindUIForm returns it, and forms that are not open
			// are skipped.
			LobbyGeneralListDlg lobbyGeneralListDlg = UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>(string.Empty);
			if (lobbyGeneralListDlg != null)
			{
				lobbyGeneralListDlg.UpdateRunes(num);
			}
			GeneralListDlg generalListDlg = UIFormManager.Instance.FindUIForm<GeneralListDlg>(string.Empty);
			if (generalListDlg != null)
			{
				generalListDlg.Update_strategy_runes(num);
			}
			RunesInventoryDlg runesInventoryDlg = UIFormManager.Instance.FindUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME);
			if (runesInventoryDlg != null)
			{
				runesInventoryDlg.update_runes_list();
			}
			SelectedGeneralInfoDlg selectedGeneralInfoDlg = UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>(string.Empty);
			if (selectedGeneralInfoDlg != null)
			{
				selectedGeneralInfoDlg.UpdateSelectUnit();
			}
			PVP_MyUnitSelectDlg pVP_MyUnitSelectDlg = UIFormManager.Instance.FindUIForm<PVP_MyUnitSelectDlg>(string.Empty);
			if (pVP_MyUnitSelectDlg != null)
			{
				pVP_MyUnitSelectDlg.Update_UI();
			}
			GeneralInfoHalfDlg generalInfoHalfDlg = UIFormManager.Instance.FindUIForm<GeneralInfoHalfDlg>(string.Empty);
			if (generalInfoHalfDlg != null)
			{
				generalInfoHalfDlg.UpdateAllGeneral();
			}
		}

		/// <summary>
		/// Applies cash and exploit, then removes up to 6 runes from the inventory. It then drives
		/// RunesInventoryDlg according to delete_type.
		/// </summary>
		public static void GS_RUNE_DELETE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RUNE_DELETE_SET_ACK gs_RUNE_DELETE_SET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RUNE_DELETE_SET_ACK>();
			NrTSingleton<CTerritory>.Instance.SetCash(gs_RUNE_DELETE_SET_ACK.cash);
			NrTSingleton<CTerritory>.Instance.SetExploit(gs_RUNE_DELETE_SET_ACK.exploit, null, true);
			int grade = 0;
			for (int i = 0; i < 6; i++)
			{
				if (gs_RUNE_DELETE_SET_ACK.rune_id[i] != 0L)
				{
					// The rune is looked up before RemoveRune because it is no longer in the
					// inventory afterwards. grade keeps the last grade found, and if the table has
					// no entry the previous value, initially 0, stays.
					RUNE_INFO rune = NrTSingleton<Inventory>.Instance.GetRune(gs_RUNE_DELETE_SET_ACK.rune_id[i]);
					NrRuneDetailInfo nrRuneDetailInfo = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune.kind, rune.level);
					if (nrRuneDetailInfo != null)
					{
						grade = nrRuneDetailInfo.grade;
					}
					NrTSingleton<Inventory>.Instance.RemoveRune(gs_RUNE_DELETE_SET_ACK.rune_id[i]);
				}
			}
			RunesInventoryDlg runesInventoryDlg = UIFormManager.Instance.GetUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			// Type 2 clears the compose rune and refreshes the list with delays. Type 3 does the
			// same and adds the failure sequence. Type 0 refreshes at once and plays the exploit
			// animation. Any other type does nothing further.
			if (gs_RUNE_DELETE_SET_ACK.delete_type == 2)
			{
				runesInventoryDlg.clear_compose_rune(3f);
				runesInventoryDlg.update_runes_list(6f);
				runesInventoryDlg.UnActiveComposeBlock(6f);
				return;
			}
			if (gs_RUNE_DELETE_SET_ACK.delete_type == 3)
			{
				runesInventoryDlg.clear_compose_rune(3f);
				runesInventoryDlg.update_runes_list(6f);
				runesInventoryDlg.UnActiveComposeBlock(6f);
				AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_RUNES_COMP", AudioManager.ePlayType.FORCE);
				InstantObjectManager.Make("Prefabs/Effects/eff_ui_runes_comp", Vector3.zero, 6f, null);
				InstantObjectManager.Make("Prefabs/Effects/eff_ui_runes_comp_fail", Vector3.zero, 6f, null);
				RuneAcquireDlg runeAcquireDlg = UIFormManager.Instance.GetUIForm<RuneAcquireDlg>(RuneAcquireDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
				// The failure display uses the grade of the last removed rune that had a detail
				// entry.
				runeAcquireDlg.SetComposeGrade(grade);
				runeAcquireDlg.Open(3.5f);
				runeAcquireDlg.PlayComposeFailSound(4.7f);
				runeAcquireDlg.ActiveFailInfo(5.2f);
				runeAcquireDlg.ActiveBackSprite(false);
				return;
			}
			if (gs_RUNE_DELETE_SET_ACK.delete_type == 0)
			{
				runesInventoryDlg.clear_compose_rune();
				runesInventoryDlg.ActiveComposeBlock(false);
				runesInventoryDlg.update_runes_list();
				runesInventoryDlg.play_exploit_get();
			}
		}

		/// <summary>
		/// Stores the new cash and rune slot maximum and refreshes the slot display.
		/// </summary>
		public static void GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK gs_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK>();
			NrTSingleton<CTerritory>.Instance.SetCash(gs_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK.cash);
			NrTSingleton<Inventory>.Instance.RuneSlotMaxCount = gs_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK.slotcount;
			RunesInventoryDlg runesInventoryDlg = UIFormManager.Instance.GetUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			runesInventoryDlg.update_rune_slotcount();
			NrBattleConstant nrBattleConstant = NrTSingleton<TableBattleConstant>.Instance.Get("RUNES_BAG_BASIC_SLOTCOUNT");
			// The message appears only when the new count is above the basic slot constant. If
			// that constant were 50, a count of 60 would show message 78 with the enlarge step,
			// the new count and the maximum, and a count of 50 would show nothing.
			if (gs_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK.slotcount > (int)nrBattleConstant.Value)
			{
				NrBattleConstant nrBattleConstant2 = NrTSingleton<TableBattleConstant>.Instance.Get("RUNES_BAG_ENLARGE_SLOTCOUNT");
				NrBattleConstant nrBattleConstant3 = NrTSingleton<TableBattleConstant>.Instance.Get("RUNES_BAG_MAX_SLOTCOUNT");
				GlobalFunc.SetSystemMessage_exp(78, nrBattleConstant2.Value.ToString(), gs_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK.slotcount.ToString(), nrBattleConstant3.Value.ToString(), string.Empty);
			}
		}

		public static void GS_RUNE_LIST_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RUNE_LIST_GET_NFY gs_RUNE_LIST_GET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RUNE_LIST_GET_NFY>();
			// Both rune stores are cleared first, so the list fully replaces them.
			NrTSingleton<Inventory>.Instance.RuneClear();
			NrTSingleton<MyInfoManager>.Instance.RuneListClear();
			for (int i = 0; i < gs_RUNE_LIST_GET_NFY.cnt; i++)
			{
				RUNE_INFO rune_info = kDeserializePacket.GetPacket<RUNE_INFO>();
				// State 0 goes to the Inventory and state 1 goes to MyInfoManager. Runes with any
				// other state are read but dropped.
				if (rune_info.state == 0)
				{
					NrTSingleton<Inventory>.Instance.AddRune(rune_info);
				}
				else if (rune_info.state == 1)
				{
					NrTSingleton<MyInfoManager>.Instance.AddRune(rune_info);
				}
			}
		}

		/// <summary>
		/// Reads cnt RUNE_BOX_TIME_INFO entries and sets each box kind's buy time. Nothing is
		/// cleared, so box kinds that are not listed keep their earlier time.
		/// </summary>
		public static void GS_RUNE_BUY_TIME_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RUNE_BUY_TIME_GET_NFY gs_RUNE_BUY_TIME_GET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RUNE_BUY_TIME_GET_NFY>();
			for (int i = 0; i < gs_RUNE_BUY_TIME_GET_NFY.cnt; i++)
			{
				PROTOCOL.COMMON.RUNE_BOX_TIME_INFO rune_BOX_TIME_INFO = kDeserializePacket.GetPacket<PROTOCOL.COMMON.RUNE_BOX_TIME_INFO>();
				NrTSingleton<MyInfoManager>.Instance.SetRuneBoxBuyTime(rune_BOX_TIME_INFO.i32_box_kind, rune_BOX_TIME_INFO.i64_buy_time);
			}
		}

		/// <summary>
		/// On success, adds the action flag to the user and refreshes the MakeUnit_New4 form if it
		/// is open.
		/// </summary>
		public static void GS_USER_ACTION_FLAG_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_ACK gs_USER_ACTION_FLAG_SET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_ACK>();
			if (gs_USER_ACTION_FLAG_SET_ACK.result != 0)
			{
				NDebug.Log("GS_USER_ACTION_FLAG_SET_ACK Result:{0}", new object[]
				{
					gs_USER_ACTION_FLAG_SET_ACK.result
				});
				return;
			}
			NrTSingleton<CUser>.Instance.AddActionFlag(gs_USER_ACTION_FLAG_SET_ACK.actionFlag);
			MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
			if (null != makeUnitDlg)
			{
				makeUnitDlg.UpdateMakeUnit();
			}
		}

		/// <summary>
		/// Clears the beacon friend list and then reads FriendCnt entries, each keyed by its friend
		/// UID, before refreshing the settings form if it is open.
		/// </summary>
		public static void GS_BEACON_FRIEND_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BEACON_FRIEND_LIST_GET_ACK gs_BEACON_FRIEND_LIST_GET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACON_FRIEND_LIST_GET_ACK>();
			NrTSingleton<CTerritory>.Instance.ClearBeaconFriendList();
			for (int i = 0; i < gs_BEACON_FRIEND_LIST_GET_ACK.FriendCnt; i++)
			{
				PROTOCOL.COMMON.BEACON_FRIEND_INFO beacon_FRIEND_INFO = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BEACON_FRIEND_INFO>();
				NrTSingleton<CTerritory>.Instance.AddBeaconFriendInfo(beacon_FRIEND_INFO.i64FriendUID, beacon_FRIEND_INFO);
			}
			BeaconSettingDlg beaconSettingDlg = UIFormManager.Instance.FindUIForm<BeaconSettingDlg>("Beacon_Setting_New3");
			if (null != beaconSettingDlg)
			{
				beaconSettingDlg.UpdateBeaconFriendList();
			}
		}

		public static void GS_SIEGE_MISSION_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_SIEGE_MISSION_INFO_NFY gs_SIEGE_MISSION_INFO_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGE_MISSION_INFO_NFY>();
			for (int i = 0; i < gs_SIEGE_MISSION_INFO_NFY.Cnt; i++)
			{
				PROTOCOL.COMMON.SIEGE_MISSION_INFO siege_MISSION_INFO = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SIEGE_MISSION_INFO>();
				// Only a byte value of 1 counts as true, and any other value reads as false.
				bool i32Enable = siege_MISSION_INFO.ui8Enable == 1;
				bool i32Complete = siege_MISSION_INFO.ui8Complete == 1;
				NrTSingleton<CSiegeMission>.Instance.Add(siege_MISSION_INFO.i32Kind, i32Enable, i32Complete, siege_MISSION_INFO.i32Value);
				// A positive kind sets the mission menu notice when the mission is enabled or when
				// its reward can be claimed.
				if (0 < siege_MISSION_INFO.i32Kind && NrTSingleton<CSiegeMission>.Instance.IsEnable(siege_MISSION_INFO.i32Kind))
				{
					NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, true);
				}
				if (0 < siege_MISSION_INFO.i32Kind && NrTSingleton<CSiegeMission>.Instance.CanGetReward(siege_MISSION_INFO.i32Kind))
				{
					NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, true);
				}
			}
			if (0 <= gs_SIEGE_MISSION_INFO_NFY.Cnt)
			{
				NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, true);
			}
		}

		public static void GS_SIEGE_MISSION_INFO_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_SIEGE_MISSION_INFO_UPDATE_NFY gs_SIEGE_MISSION_INFO_UPDATE_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGE_MISSION_INFO_UPDATE_NFY>();
			if (gs_SIEGE_MISSION_INFO_UPDATE_NFY.Result != 0)
			{
				NDebug.Log("GS_SIEGE_MISSION_INFO_UPDATE_NFY Result:{0}", new object[]
				{
					gs_SIEGE_MISSION_INFO_UPDATE_NFY.Result
				});
				return;
			}
			// On success, updates the mission's enable state and value first, so the mission text
			// refreshed below reads the new state.
			NrTSingleton<CSiegeMission>.Instance.SetEnable(gs_SIEGE_MISSION_INFO_UPDATE_NFY.Kind, gs_SIEGE_MISSION_INFO_UPDATE_NFY.IsEnable, gs_SIEGE_MISSION_INFO_UPDATE_NFY.i32Value);
			LobbyMainDlg lobbyMainDlg = UIFormManager.Inst.FindUIForm<LobbyMainDlg>("Lobby3");
			if (null != lobbyMainDlg)
			{
				lobbyMainDlg.UpdateMainMissionText();
			}
			// The menu notice is set for a positive kind when the packet marks the mission enabled
			// or when CSiegeMission reports that its reward can be claimed.
			if (0 < gs_SIEGE_MISSION_INFO_UPDATE_NFY.Kind && gs_SIEGE_MISSION_INFO_UPDATE_NFY.IsEnable)
			{
				NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, true);
			}
			if (0 < gs_SIEGE_MISSION_INFO_UPDATE_NFY.Kind && NrTSingleton<CSiegeMission>.Instance.CanGetReward(gs_SIEGE_MISSION_INFO_UPDATE_NFY.Kind))
			{
				NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, true);
			}
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (null != mainDlg)
			{
				mainDlg.UpdateMainMissionText();
			}
		}

		public static void GS_SIEGE_MISSION_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_SIEGE_MISSION_COMPLETE_ACK gs_SIEGE_MISSION_COMPLETE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGE_MISSION_COMPLETE_ACK>();
			if (gs_SIEGE_MISSION_COMPLETE_ACK.Result != 0)
			{
				NDebug.Log("GS_SIEGE_MISSION_COMPLETE_ACK Result:{0}", new object[]
				{
					gs_SIEGE_MISSION_COMPLETE_ACK.Result
				});
				return;
			}
			// The packet's Gold field goes to SetRice. Resources and the resource UI are updated
			// before the mission is marked complete.
			NrTSingleton<CTerritory>.Instance.SetCash(gs_SIEGE_MISSION_COMPLETE_ACK.Cash);
			NrTSingleton<CTerritory>.Instance.SetRice(gs_SIEGE_MISSION_COMPLETE_ACK.Gold, null, true);
			NrTSingleton<CTerritory>.Instance.SetExploit(gs_SIEGE_MISSION_COMPLETE_ACK.Exploit, null, true);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			NrTSingleton<CSiegeMission>.Instance.SetComplete(gs_SIEGE_MISSION_COMPLETE_ACK.Kind, gs_SIEGE_MISSION_COMPLETE_ACK.IsComplete, gs_SIEGE_MISSION_COMPLETE_ACK.i32Value);
			// The lobby form and the main form each run their own effect and sound if open, so
			// both play when both are open. The menu notice is set on every success.
			LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
			if (null != lobbyMainDlg)
			{
				lobbyMainDlg.InvalidateUserData();
				lobbyMainDlg.UpdateMainMissionText();
				lobbyMainDlg.ShowMainMissionRewardGetEffect(gs_SIEGE_MISSION_COMPLETE_ACK.Kind);
				AudioManager.Instance.PlayUI(lobbyMainDlg.gameObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
			}
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, true);
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (null != mainDlg)
			{
				mainDlg.UpdateMainMissionText();
				mainDlg.ShowMainMissionRewardGetEffect(gs_SIEGE_MISSION_COMPLETE_ACK.Kind);
				AudioManager.Instance.PlayUI(mainDlg.gameObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
			}
		}
	}
}
