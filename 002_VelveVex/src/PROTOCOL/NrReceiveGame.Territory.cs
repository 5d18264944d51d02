/*
 * Handles server packets for the territory, inventory, camp plans, territory visits, plunder
 * battle results and PVP reinforcement. Each handler first reads a header record from the
 * deserializer, then reads any trailing sub-records one by one, using the counts the header gives.
 * It writes the results into shared singletons such as CTerritory, CUser, Inventory,
 * CVisitTerritory and MyInfoManager, then refreshes any dialogs that are open. Records are read in
 * sequence from one stream, so a loop must call GetPacket before any continue, or every later read
 * shifts. Server times arrive as offsets and become absolute by adding the current server time.
 */
using System.Collections.Generic;
using Simulator;
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		public static void GS_COLLECTINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Only the collect count is applied, with zero as the second argument. A building
			// index the territory does not know is ignored.
			GAME.GS_COLLECTINFO_NFY gS_COLLECTINFO_NFY = kDeserializePacket.GetPacket<GAME.GS_COLLECTINFO_NFY>();
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(gS_COLLECTINFO_NFY.BIDX);
			if (building == null)
			{
				return;
			}
			// Runs only when the building lookup succeeded, so a packet for a building that has
			// since been removed changes nothing.
			building.SetCollectCount(gS_COLLECTINFO_NFY.CollectCnt, 0L);
		}

		/// <summary>
		/// Rebuilds the camp unit plan from two record groups that follow the header. General
		/// records come first and unit records second, and the reads must follow that order to
		/// match the stream.
		/// </summary>
		public static void GS_CAMPUNITPLAN_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_CAMPUNITPLAN_NFY gS_CAMPUNITPLAN_NFY = kDeserializePacket.GetPacket<GAME.GS_CAMPUNITPLAN_NFY>();

			int i = 0;
			Dictionary<long, CampGeneralData> dicGeneralInfo = new Dictionary<long, CampGeneralData>();
			// Each general record maps a build id to one general kind. Dictionary.Add throws if
			// the same build id appears twice in one packet.
			for (i = 0; i < gS_CAMPUNITPLAN_NFY.general_count; ++i)
			{
				CAMPGENERAL_INFO cAMPGENERAL_INFO = kDeserializePacket.GetPacket<CAMPGENERAL_INFO>();

				CampGeneralData kGeneralData = new CampGeneralData();
				kGeneralData.generalkind = cAMPGENERAL_INFO.unitkind;

				dicGeneralInfo.Add(cAMPGENERAL_INFO.buildid, kGeneralData);
			}

			Dictionary<long, List<CampUnitData>> dicUnitInfo = new Dictionary<long, List<CampUnitData>>();
			// Unit records are grouped by build id, so several entries for one building collect
			// into one list. For example, records with ids 7, 7 and 9 give two keys: key 7 holds
			// two CampUnitData and key 9 holds one.
			for (i = 0; i < gS_CAMPUNITPLAN_NFY.count; ++i)
			{
				CAMPUNIT_INFO cAMPUNIT_INFO = kDeserializePacket.GetPacket<CAMPUNIT_INFO>();

				if (!dicUnitInfo.ContainsKey(cAMPUNIT_INFO.i64rBuildID))
				{
					dicUnitInfo.Add(cAMPUNIT_INFO.i64rBuildID, new List<CampUnitData>());
				}

				dicUnitInfo[cAMPUNIT_INFO.i64rBuildID].Add(new CampUnitData(cAMPUNIT_INFO.i32rUnitKind, cAMPUNIT_INFO.i16rRate));
			}

			// The two maps are handed over together. A building can appear in one map without
			// appearing in the other.
			NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFormServer(dicUnitInfo, dicGeneralInfo);
		}

		/// <summary>
		/// Replaces the whole beacon unit limit list. It is cleared first, so the packet is the
		/// full set, and a count of zero leaves the list empty.
		/// </summary>
		public static void GS_BEACON_LIMITINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BEACON_LIMITINFO_NFY packet = kDeserializePacket.GetPacket<GAME.GS_BEACON_LIMITINFO_NFY>();
			int i = 0;
			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();
			for (i = 0; i < packet.count; ++i)
			{
				COMMON.BEACONUNIT_LIMITINFO beaconInfo = kDeserializePacket.GetPacket<COMMON.BEACONUNIT_LIMITINFO>();
				// Entries are keyed by the unit kind from each record.
				NrTSingleton<CTerritory>.Instance.AddBeaconUnitLimitInfo(beaconInfo.UnitKind, beaconInfo);
			}
		}

		/// <summary>
		/// Replaces the whole inventory from the packet. ItemClear runs before the loop, so items
		/// the server leaves out are dropped, not kept.
		/// </summary>
		public static void GS_USERITEM_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_USERITEM_NFY gS_USERITEM_NFY = kDeserializePacket.GetPacket<GAME.GS_USERITEM_NFY>();
			NrTSingleton<Inventory>.Instance.ItemClear();
			for (int i = 0; i < gS_USERITEM_NFY.num; i++)
			{
				COMMON.ITEM_INFO iTEM_INFO = kDeserializePacket.GetPacket<COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(iTEM_INFO.ItemKind, iTEM_INFO.ItemLevel, iTEM_INFO.ItemNum);
			}
		}

		/// <summary>
		/// Only raises the notify flag on the user. The Type field is logged but does not affect
		/// state.
		/// </summary>
		public static void GS_NOWBATTLETIME_NFY(NkDeserializePacket kDeserializePacket)
		{

			GAME.GS_NOWBATTLETIME_NFY gS_NOWBATTLETIME_NFY = kDeserializePacket.GetPacket<GAME.GS_NOWBATTLETIME_NFY>();
			NrTSingleton<CUser>.Instance.IsNowBattleNotify = true;
			NDebug.Log("GS_NOWBATTLETIME_NFY " + gS_NOWBATTLETIME_NFY.Type);
		}

		/// <summary>
		/// Restores unit training state in two passes. The first pass sets each building's worker
		/// timing and the second queues the units. The second pass depends on the first only
		/// through the shared worker found by building id.
		/// </summary>
		public static void GS_UNIT_TRAINING_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_UNIT_TRAINING_NFY gS_UNIT_TRAINING_NFY = kDeserializePacket.GetPacket<GAME.GS_UNIT_TRAINING_NFY>();

			// The current time is taken once, so every worker in this packet is offset from the
			// same base.
			long curTime = PublicMethod.GetServerCurTime();
			for (int i = 0; i < gS_UNIT_TRAINING_NFY.unitTrainingWorkerNum; ++i)
			{
				// The record is read before the building checks, so skipping an unknown building
				// with continue still keeps the stream aligned.
				COMMON.UNIT_TRAINING_WORKER_INFO rwi = kDeserializePacket.GetPacket<COMMON.UNIT_TRAINING_WORKER_INFO>();

				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(rwi.buildID);
				if (building == null)
				{
					continue;
				}

				TerritoryUnitTrainingWorker utw = building.getUnitTrainingWorker();
				if (utw == null)
				{
					continue;
				}

				// The server sends offsets from now. With curTime 1000 and latestTrainingCompleted
				// 120, the stored completion time is 1120.
				long latestTrainingCompleted = rwi.latestTrainingCompleted + curTime;
				long beginTrainingTime = rwi.beginTrainingTime + curTime;

				utw.Set(latestTrainingCompleted, beginTrainingTime);
			}

			for (int i = 0; i < gS_UNIT_TRAINING_NFY.unitTrainingUnitNum; ++i)
			{
				// As in the first loop, the record is read before the lookups, so skipped entries
				// do not misalign later reads.
				COMMON.UNIT_TRAINING_UNIT_INFO uwi = kDeserializePacket.GetPacket<COMMON.UNIT_TRAINING_UNIT_INFO>();

				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(uwi.buildID);
				if (building == null)
				{
					continue;
				}

				TerritoryUnitTrainingWorker utw = building.getUnitTrainingWorker();
				if (utw == null)
				{
					continue;
				}

				// The make time comes from the unit table at the level CTerritory currently holds
				// for that kind. Queue timing therefore follows the local level, not a value from
				// the packet.
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(uwi.unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(uwi.unitKind), BaseTable.NrUnitInfoType.HEROINFO);

				utw.AddUnit(uwi.unitKind, uwi.unitNum, unitInfo.MakeTime);
			}
		}

		public static void GS_PLUNDER_RESULT_HISTORY_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Battle records are cleared before anything is read, so the history shown is only
			// what this packet carries.
			NrTSingleton<BattleRecordManager>.Instance.clear();

			GAME.GS_PLUNDER_RESULT_HISTORY_NFY gS_PLUNDER_RESULT_HISTORY_NFY = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_RESULT_HISTORY_NFY>();
			List<COMMON.PLUNDER_RESULT_INFO> kInfo = new List<COMMON.PLUNDER_RESULT_INFO>();

			// The loop counter is a byte.
			for (byte i = 0; i < gS_PLUNDER_RESULT_HISTORY_NFY.PlunderResultCnt; ++i)
			{
				kInfo.Add(kDeserializePacket.GetPacket<COMMON.PLUNDER_RESULT_INFO>());
			}

			// The plunder history and bonus rice are handed over as one news entry, not stored in
			// the territory.
			NrTSingleton<NewsManager>.Instance.Add(new News_FirstBattleRecord(gS_PLUNDER_RESULT_HISTORY_NFY.BonusRice, kInfo));
		}
		
		/// <summary>
		/// A nonzero result leaves the user's scene position unchanged. Only a zero result stores
		/// the position the server sent.
		/// </summary>
		public static void GS_LAST_SHOW_STAGE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_LAST_SHOW_STAGE_NFY gS_LAST_SHOW_STAGE_NFY = kDeserializePacket.GetPacket<GAME.GS_LAST_SHOW_STAGE_NFY>();

			if (gS_LAST_SHOW_STAGE_NFY.result != 0)
			{
				return;
			}

			NrTSingleton<CUser>.Instance.scene_pos = gS_LAST_SHOW_STAGE_NFY.scene_pos;
		}
		/// <summary>
		/// Applies the result of spending cash. A nonzero result ignores the packet. The Type value
		/// picks which resource or building is updated, and the shared updates to cash and the UI
		/// run for every type.
		/// </summary>
		public static void GS_CASH_USE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_CASH_USE_SET_ACK gS_CASH_USE_SET_ACK = kDeserializePacket.GetPacket<GAME.GS_CASH_USE_SET_ACK>();
			if (gS_CASH_USE_SET_ACK.Result != 0)
			{
				return;
			}
			// Rice and cash are read before SetRice and SetCash below, so the differences compare
			// old against new. With cash 500 and TotalCash 380, num2 is 120 spent. With rice 2000
			// and TotalResourceCnt 2600, num3 is 600 gained.
			int rice = NrTSingleton<CTerritory>.Instance.GetRice();
			int num = NrTSingleton<CUser>.Instance.Cash;
			int num2 = num - gS_CASH_USE_SET_ACK.TotalCash;
			int num3 = gS_CASH_USE_SET_ACK.TotalResourceCnt - rice;
			// The Type 3 branch acts only when the building kind is 15 and the building is in the
			// EXTENDING status. It clears the completion times on both the building and its work,
			// so the build finishes at once, and it moves the tutorial along.
			if (gS_CASH_USE_SET_ACK.Type == 3)
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(gS_CASH_USE_SET_ACK.BIDX);
				if (building.kind == 15 && building.GetStatus() == CTerritoryBuilding.Status.EXTENDING)
				{
					building.buildingObj.Btn_PalaceUpagrade.gameObject.SetActive(true);
					building.buildingObj.ShowUpgrade(false);
					building.SetCompleteTime(0L);
					CWork work = building.GetWork();
					if (work != null)
					{
						work.SetCompleteTime(0L);
					}
					building.OnClickBuildCompleteButtonCheck = true;
					// The spend event is sent only when cash actually went down.
					if (num2 > 0)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(사용)", "시간단축", num2.ToString("n0"), 0L);
					}
					NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
				}
			}
			else if (gS_CASH_USE_SET_ACK.Type == 1)
			{
				// For Type 1, the spent and gained amounts are tracked as separate events. The
				// purchase percentage is part of each event label.
				if (num2 > 0)
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(사용)", string.Format("Gold {0}% 채우기", gS_CASH_USE_SET_ACK.i32BuyResourcePercent), num2.ToString("n0"), 0L);
				}
				if (num3 > 0)
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(획득)", string.Format("Gold {0}% 채우기", gS_CASH_USE_SET_ACK.i32BuyResourcePercent), num3.ToString("n0"), 0L);
				}
				NrTSingleton<CTerritory>.Instance.SetRice(gS_CASH_USE_SET_ACK.TotalResourceCnt, null, true);
			}
			else if (gS_CASH_USE_SET_ACK.Type == 2)
			{
				NrTSingleton<CTerritory>.Instance.SetTree(gS_CASH_USE_SET_ACK.TotalResourceCnt, null, true);
			}
			else if (gS_CASH_USE_SET_ACK.Type == 8)
			{
				NrTSingleton<CTerritory>.Instance.set_horse_num(gS_CASH_USE_SET_ACK.TotalResourceCnt);
			}
			// This starts a new if chain, not another else-if, so Type 4 is tested even after the
			// branches above. Only kinds 21 and 22 refresh the unit upgrade UI.
			if (gS_CASH_USE_SET_ACK.Type == 4)
			{
				CTerritoryBuilding building3 = NrTSingleton<CTerritory>.Instance.GetBuilding(gS_CASH_USE_SET_ACK.BIDX);
				if (building3 != null)
				{
					if (building3.kind == 21 || building3.kind == 22)
					{
						NrTSingleton<CTerritory>.Instance.UpdateUnitUpgradeUI(false);
					}
				}
			}
			// Cash is set for every accepted type, after the type-specific work, so num2 above was
			// computed from the old value.
			NrTSingleton<CTerritory>.Instance.SetCash(gS_CASH_USE_SET_ACK.TotalCash);
			MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
			if (null != makeUnitDlg)
			{
				makeUnitDlg.UpdateData();
			}
			// Type 8 is handled in two places. The horse count is set in the chain above, and here
			// the building selection UI is shown after the cash and dialog refresh.
			if (gS_CASH_USE_SET_ACK.Type == 8)
			{
				NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(gS_CASH_USE_SET_ACK.BIDX);
			}
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP);
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (null != mainDlg)
			{
				mainDlg.ShowGuideButton(true);
			}
		}

		/// <summary>
		/// Rebuilds every unit from the packet. Existing units are destroyed first, then the groups
		/// are added, then objects are created once for the whole set.
		/// </summary>
		public static void GS_QUICKMAKE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_QUICKMAKE_ACK gS_QUICKMAKE_ACK = kDeserializePacket.GetPacket<GAME.GS_QUICKMAKE_ACK>();
			NrTSingleton<CTerritory>.Instance.DestroyAllUnit();
			for (int i = 0; i < gS_QUICKMAKE_ACK.Cnt; i++)
			{
				COMMON.UNIT_INFO pInfo = kDeserializePacket.GetPacket<COMMON.UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddUnitGroup(pInfo);
			}
			NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
			MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
			if (null != makeUnitDlg)
			{
				makeUnitDlg.UpdateData();
			}
		}

		/// <summary>
		/// Loads another player's territory for viewing. The stage move is reserved first. Visit
		/// state is then reset and filled from the header and six record groups, read in this exact
		/// order: buildings, units, camp units, camp generals, beacon units and work.
		/// </summary>
		public static void GS_TERRITORY_VISIT_ACK(NkDeserializePacket kDeserializePacket)
		{
			UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>(string.Empty);
			GAME.GS_TERRITORY_VISIT_ACK gS_TERRITORY_VISIT_ACK = kDeserializePacket.GetPacket<GAME.GS_TERRITORY_VISIT_ACK>();
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new VisitTerritoryStage());
			NrTSingleton<CVisitTerritory>.Instance.Initialize();
			NrTSingleton<CVisitTerritory>.Instance.SetTerritory(gS_TERRITORY_VISIT_ACK);
			NrTSingleton<CVisitTerritory>.Instance.UID = gS_TERRITORY_VISIT_ACK.OwnerUID;
			NDebug.Log("ACK.OwnerUID = " + gS_TERRITORY_VISIT_ACK.OwnerUID);
			for (int i = 0; i < gS_TERRITORY_VISIT_ACK.BuildCnt; i++)
			{
				COMMON.BUILD_INFO building = kDeserializePacket.GetPacket<COMMON.BUILD_INFO>();
				// Buildings with no table entry, or whose entry has istrap above zero, are
				// skipped, so traps are never added to the visited territory. The record has
				// already been read, so skipping keeps the stream aligned.
				BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(building.i32BuildKind, BaseTable.NrUnitInfoType.HEROINFO);
				if (unit_info == null)
				{
					continue;
				}
				if (unit_info.istrap > 0)
				{
					continue;
				}
				NrTSingleton<CVisitTerritory>.Instance.AddBuilding(building);
			}
			for (int i = 0; i < gS_TERRITORY_VISIT_ACK.UnitCnt; i++)
			{
				COMMON.UNIT_INFO pInfo = kDeserializePacket.GetPacket<COMMON.UNIT_INFO>();
				NrTSingleton<CVisitTerritory>.Instance.AddUnitGroup(pInfo);
			}
			// Unlike GS_CAMPUNITPLAN_NFY, unit records come before general records here, and the
			// reads follow that order.
			Dictionary<long, List<CampUnitData>> dicUnitInfo = new Dictionary<long, List<CampUnitData>>();
			for (int i = 0; i < gS_TERRITORY_VISIT_ACK.CampUnitDataCnt; i++)
			{
				CAMPUNIT_INFO cAMPUNIT_INFO = kDeserializePacket.GetPacket<CAMPUNIT_INFO>();
				if (!dicUnitInfo.ContainsKey(cAMPUNIT_INFO.i64rBuildID))
				{
					dicUnitInfo.Add(cAMPUNIT_INFO.i64rBuildID, new List<CampUnitData>());
				}
				dicUnitInfo[cAMPUNIT_INFO.i64rBuildID].Add(new CampUnitData(cAMPUNIT_INFO.i32rUnitKind, cAMPUNIT_INFO.i16rRate));
			}
			Dictionary<long, CampGeneralData> dicGeneralInfo = new Dictionary<long, CampGeneralData>();
			for (int i = 0; i < gS_TERRITORY_VISIT_ACK.CampGeneralDataCnt; i++)
			{
				CAMPGENERAL_INFO cAMPGENERAL_INFO = kDeserializePacket.GetPacket<CAMPGENERAL_INFO>();
				CampGeneralData campGeneralData = new CampGeneralData();
				campGeneralData.generalkind = cAMPGENERAL_INFO.unitkind;
				dicGeneralInfo.Add(cAMPGENERAL_INFO.buildid, campGeneralData);
			}
			NrTSingleton<CVisitTerritory>.Instance.SetCampUnitPlan(dicUnitInfo, dicGeneralInfo);
			for (int i = 0; i < gS_TERRITORY_VISIT_ACK.beaconUnitCnt; i++)
			{
				COMMON.BEACON_UNIT_INFO beconInfo = kDeserializePacket.GetPacket<COMMON.BEACON_UNIT_INFO>();
				NrTSingleton<CVisitTerritory>.Instance.AddBeaconUnitInfo(beconInfo.i64BeaconID, beconInfo);
			}
			// Work entries are attached only to buildings already added above. Work that targets a
			// skipped trap or an unknown building is dropped.
			for (int i = 0; i < gS_TERRITORY_VISIT_ACK.workCnt; i++)
			{
				COMMON.WORK_INFO info = kDeserializePacket.GetPacket<COMMON.WORK_INFO>();
				// The completion time arrives as an offset from now and is turned into an absolute
				// time before SetWork.
				info.i64CompleteTime += PublicMethod.GetServerCurTime();
				CTerritoryBuilding building2 = NrTSingleton<CVisitTerritory>.Instance.GetBuilding(info.i64Target_IDX);
				if (building2 == null)
				{
					continue;
				}
				building2.SetWork(info.i64IDX, info.i64UID, info.i64Target_IDX, info.i32Kind, info.i32SkillKind, info.uiCommandType, info.i64CompleteTime, info.i8Prisoner > 0, info.CASH_WORKER > (char)0);
			}
			// Set only after every group has been read, so code waiting on this flag sees a
			// complete territory.
			NrTSingleton<CVisitTerritory>.Instance.AllDataReceived = true;
		}

		/// <summary>
		/// Queues an end-of-simulation message at the server's frame. The end is not applied at
		/// once; it is pushed onto the simulator's sync queue.
		/// </summary>
		public static void GS_BATTLE_ENDSIM_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BATTLE_ENDSIM_NFY gS_BATTLE_ENDSIM_NFY = kDeserializePacket.GetPacket<GAME.GS_BATTLE_ENDSIM_NFY>();
			SimBattleStage.simulator.EnqueSyncMessage(new SimMsgEndSimulate(gS_BATTLE_ENDSIM_NFY.SrvFrame));
			Debug.Log("Enqueue ----------- SimMsgEndSimulate : " + gS_BATTLE_ENDSIM_NFY.SrvFrame);
		}

		/// <summary>
		/// Applies the outcome of a plunder battle. A negative Result stops after hiding the
		/// spinner. A positive Result shows the result dialog and then clears battle records. Only
		/// a zero Result goes on to apply resources, inventory, protection time, ranking and select
		/// boxes.
		/// </summary>
		public static void GS_PLUNDER_RESULT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PLUNDER_RESULT_SET_ACK gS_PLUNDER_RESULT_SET_ACK = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_RESULT_SET_ACK>();

			NDebug.Log("GS_PLUNDER_RESULT_SET_ACK DestroyPercent = {0}", gS_PLUNDER_RESULT_SET_ACK.DestroyPercent);

			// The packet is ignored when no battle room exists, so the spinner and rune info are
			// left untouched in that case.
			if (SimBattleStage.battleRoom == null)
			{
				return;
			}

			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);

			GlobalFunc.gs_user_rune_info_nfys.Clear();

			if (gS_PLUNDER_RESULT_SET_ACK.Result < 0)
			{
				return;
			}

			// 약탈전 결과
			int prevRice = NrTSingleton<CTerritory>.Instance.GetRice();
			int addPrisonerNum = gS_PLUNDER_RESULT_SET_ACK.Prisoner - NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
			int addHorseNum = gS_PLUNDER_RESULT_SET_ACK.HorseNum - NrTSingleton<CTerritory>.Instance.get_horse_num();

			List<COMMON.ITEM_INFO> list_item = new List<COMMON.ITEM_INFO>();
			// Exactly three stolen-item slots are scanned. A kind of zero or less marks an empty
			// slot and is skipped.
			for (int i = 0; i < 3; ++i)
			{
				if (gS_PLUNDER_RESULT_SET_ACK.offense_steal_item_kind[i] <= 0) continue;
				COMMON.ITEM_INFO item = new COMMON.ITEM_INFO();
				item.ItemKind = gS_PLUNDER_RESULT_SET_ACK.offense_steal_item_kind[i];
				item.ItemLevel = gS_PLUNDER_RESULT_SET_ACK.offense_steal_item_level[i];
				item.ItemNum = gS_PLUNDER_RESULT_SET_ACK.offense_steal_item_num[i];
				list_item.Add(item);
			}

			// 사용한 유닛 정보 - 클라에 적용 하면 안된다.
			List<UsedUnitData> List_UsedUnitData = new List<UsedUnitData>();

			// Exactly thirty used-unit slots are scanned, and slots with a kind of zero or less
			// are skipped. This data is only shown in the result dialog and is never written back
			// to the client's unit state.
			for (int i = 0; i < 30; ++i)
			{
				if (0 >= gS_PLUNDER_RESULT_SET_ACK.UsedUnitKind[i]) continue;
				UsedUnitData data = new UsedUnitData();
				data._unitKind = gS_PLUNDER_RESULT_SET_ACK.UsedUnitKind[i];
				data._unitCnt = gS_PLUNDER_RESULT_SET_ACK.UsedUnitCnt[i];
				data._unitLevel = gS_PLUNDER_RESULT_SET_ACK.UsedUnitLevel[i];
				data._unitExpAdd = gS_PLUNDER_RESULT_SET_ACK.UsedUnitExpAdd[i];
				data._unitType = gS_PLUNDER_RESULT_SET_ACK.UsedUnitType[i];
				List_UsedUnitData.Add(data);
			}

			// 사용한 아이템.
			List<UsedItemData> List_UsedItemData = new List<UsedItemData>();
			// Used items scan the full array length, not a fixed count. A kind of zero is skipped,
			// and the UsedItemData made for that slot is discarded.
			for (int i = 0; i < gS_PLUNDER_RESULT_SET_ACK.offense_used_item_kind.Length; ++i)
			{
				UsedItemData data = new UsedItemData();
				if (gS_PLUNDER_RESULT_SET_ACK.offense_used_item_kind[i] == 0) continue;
				data.itemkind = gS_PLUNDER_RESULT_SET_ACK.offense_used_item_kind[i];
				data.itemlevel = gS_PLUNDER_RESULT_SET_ACK.offense_used_item_level[i];
				data.itemnum = gS_PLUNDER_RESULT_SET_ACK.offense_used_item_num[i];
				List_UsedItemData.Add(data);
			}

			// 싱글전 결과
			BattleResultDlg battle_DeployResultDlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != battle_DeployResultDlg)
			{
				BattleResultDlg.UIInfo kUIInfo = new BattleResultDlg.UIInfo();
				kUIInfo.DestroyRate = gS_PLUNDER_RESULT_SET_ACK.DestroyPercent;
				kUIInfo.GetScore = gS_PLUNDER_RESULT_SET_ACK.UpdateScore;
				kUIInfo.GetRice = gS_PLUNDER_RESULT_SET_ACK.AddRice;
				kUIInfo.TotalRice = gS_PLUNDER_RESULT_SET_ACK.TargetRice;
				kUIInfo.RiceBuff = gS_PLUNDER_RESULT_SET_ACK.RICEBUFF;
				kUIInfo.GetTree = gS_PLUNDER_RESULT_SET_ACK.AddTree;
				kUIInfo.TotalTree = gS_PLUNDER_RESULT_SET_ACK.TargetTree;
				kUIInfo.UsedUnitData = List_UsedUnitData;
				kUIInfo.UsedItemData = List_UsedItemData;
				kUIInfo.IsShowDestroyRate = true;
				kUIInfo.IsShowScore = true;
				kUIInfo.IsShowGetRice = true;
				kUIInfo.IsShowGetTree = true;
				kUIInfo.IsShowUsedResource = true;
				kUIInfo.IsShowUsedUnit = true;
				kUIInfo.IsShowBooty = true;
				kUIInfo.ItemInfo = list_item;
				kUIInfo.UpdatePrisonerNum = addPrisonerNum;
				kUIInfo.UpdateHorseNum = addHorseNum;

				battle_DeployResultDlg.ResetAndInitValue();
				battle_DeployResultDlg.SetAndActionUI(kUIInfo);

				// A destroy rate of 50 or more counts as a win. For example, 50 sets the flag and
				// 49 does not. On a win the dialog is not opened here; only the achievement count
				// and the win placement are triggered.
				bool bShowFlagSprite = 50 <= kUIInfo.DestroyRate;

				// 업적 - 승리 관련
				if (bShowFlagSprite)
				{
					NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.Count, 1);

					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("RealmDeployWin");
				}
				else
				{
					battle_DeployResultDlg.Open();
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("RealmDeployLose");
				}
			}

			// A positive Result returns after the dialog is shown. The item and select-box records
			// that follow in the stream are not read.
			if (gS_PLUNDER_RESULT_SET_ACK.Result > 0)
			{
				NrTSingleton<BattleRecordManager>.Instance.clear();
				return;
			}

			// 상단 터전 정보 변경
			NrTSingleton<CTerritory>.Instance.SetScore(gS_PLUNDER_RESULT_SET_ACK.TotalScore);
			NrTSingleton<CTerritory>.Instance.SetRice(gS_PLUNDER_RESULT_SET_ACK.TotalRice, null, true);
			NrTSingleton<CTerritory>.Instance.SetTree(gS_PLUNDER_RESULT_SET_ACK.TotalTree, null, true);
			NrTSingleton<CTerritory>.Instance.SetStone(gS_PLUNDER_RESULT_SET_ACK.TotalStone);
			NrTSingleton<CTerritory>.Instance.SetIron(gS_PLUNDER_RESULT_SET_ACK.TotalIron);
			NrTSingleton<CTerritory>.Instance.SetPrisonerNum(gS_PLUNDER_RESULT_SET_ACK.Prisoner);
			NrTSingleton<CTerritory>.Instance.set_horse_num(gS_PLUNDER_RESULT_SET_ACK.HorseNum);
			// A positive protection time is an offset and becomes absolute. Zero or a negative
			// value is stored as 0.
			if (gS_PLUNDER_RESULT_SET_ACK.ProtectTime_Attack > 0L)
			{
				gS_PLUNDER_RESULT_SET_ACK.ProtectTime_Attack += PublicMethod.GetServerCurTime();
			}
			else
			{
				gS_PLUNDER_RESULT_SET_ACK.ProtectTime_Attack = 0L;
			}
			NrTSingleton<CTerritory>.Instance.SetGuardTime(gS_PLUNDER_RESULT_SET_ACK.ProtectTime_Attack);
			// 방어 장수 업적
			NrTSingleton<CAchievement>.Instance.SetParam(22, gS_PLUNDER_RESULT_SET_ACK.DefenseGeneralKillCnt);
			// 약탈받은 아이템 갱신 정보
			NrTSingleton<Inventory>.Instance.ItemClear();
			// The inventory is cleared and rebuilt from the trailing item records. These must be
			// read before the select-box records that follow them in the stream.
			for (int i = 0; i < gS_PLUNDER_RESULT_SET_ACK.ItemNum; i++)
			{
				COMMON.ITEM_INFO iTEM_INFO = kDeserializePacket.GetPacket<COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(iTEM_INFO.ItemKind, iTEM_INFO.ItemLevel, iTEM_INFO.ItemNum);
			}

			// 퀘스트 수동연결에 들어가는 NpcGuide Instance 체크를 함
			NrTSingleton<NpcGuide>.Instance.CheckCondition();

			NrTSingleton<CUser>.Instance.AddActionFlag(gS_PLUNDER_RESULT_SET_ACK.ActionFlag1);
			NrTSingleton<CUser>.Instance.AddActionFlag(gS_PLUNDER_RESULT_SET_ACK.ActionFlag2);

			// A replay is saved only while the frame hash logger is active. The file name uses the
			// plunder id.
			if (SimBattleStage.simulator.FrameHashLogger.active)
			{
				string replayFullPath = string.Empty;
				MPLOG.Log("SAVE -------- REPLAY!");
				replayFullPath = string.Format("{0}/SimDbgLog/replay_{1}.json", Application.persistentDataPath, gS_PLUNDER_RESULT_SET_ACK.PlunderID);
				SimBattleStage.simulator.SaveReplay(replayFullPath, SimBattleStage.battleRoom.MapUnique);

				// The replay file is uploaded only when the server marks the simulation as invalid
				// and the build is a dev build.
				if (gS_PLUNDER_RESULT_SET_ACK.SIMULATEVALID == 0 && GlobalFunc.IsDev())
				{
					GlobalFunc.FTPUpload("ftp://replay-logs.example/ERROR/", "FTP_USER", "FTP_PASSWORD", replayFullPath, GlobalFunc.FTPFileType.Text);
				}
			}

			NrTSingleton<BattleRecordManager>.Instance.clear();

			// 자원 약탈시 이벤트 트랙킹
			if (0 == gS_PLUNDER_RESULT_SET_ACK.Result && 0 < (gS_PLUNDER_RESULT_SET_ACK.TotalRice - prevRice))
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(획득)", "Deploy을 통한 약탈", (gS_PLUNDER_RESULT_SET_ACK.TotalRice - prevRice).ToString("n0"), 0L);
			}

			// A change in plunder grade adds a ranking reset news entry, with an empty name and
			// icon when the table has no entry for the grade. An unchanged grade adds a ranking
			// change entry instead.
			if (NrTSingleton<CUser>.Instance.Plunder_Grade != gS_PLUNDER_RESULT_SET_ACK.i32Plunder_Grade)
			{
				NrTSingleton<CUser>.Instance.Plunder_Grade = gS_PLUNDER_RESULT_SET_ACK.i32Plunder_Grade;
				NrRankingGroupInfo pRankingInfo_Recv = NrTSingleton<TableRankingGroupInfo>.Instance.Get(gS_PLUNDER_RESULT_SET_ACK.i32Plunder_Grade);
				string rankingName = pRankingInfo_Recv != null ? NrTSingleton<RankingManager>.Instance.GetRankingName(NrTSingleton<CUser>.Instance.Plunder_Grade) : string.Empty;
				string rankingIcon = pRankingInfo_Recv != null ? pRankingInfo_Recv.SPRITENAME : string.Empty;
				NrTSingleton<NewsManager>.Instance.Add(new News_RankingReset(rankingName, rankingIcon));
			}
			else
				NrTSingleton<NewsManager>.Instance.Add(new News_RankingChange());

			List<PROTOCOL.COMMON.SELECT_BOX_INFO> list_box = new List<PROTOCOL.COMMON.SELECT_BOX_INFO>();
			// Select-box records are the last records in the packet. They are all collected before
			// one batch insert and a single check.
			for (int i = 0; i < gS_PLUNDER_RESULT_SET_ACK.i32SelectBoxCnt; ++i)
			{
				PROTOCOL.COMMON.SELECT_BOX_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SELECT_BOX_INFO>();
				list_box.Add(info);
			}
			
			MonoBehaviourSingleTon<SelectBoxManager>.Instance.InsertRangeBoxList(list_box);
			MonoBehaviourSingleTon<SelectBoxManager>.Instance.SelectBoxCheck();


			// [Pf Quest] FiveRock Tracking
			MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "모드 별", "Realm-Deploy");
		}

		/// <summary>
		/// Applies a PVP reinforcement result: it tracks the merit points spent, updates exploit,
		/// cash and the unit's level and experience, then refreshes any open PVP dialogs.
		/// </summary>
		public static void GS_PVP_REINFORCEMENT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PVP_REINFORCEMENT_SET_ACK gS_PVP_REINFORCEMENT_SET_ACK = kDeserializePacket.GetPacket<GAME.GS_PVP_REINFORCEMENT_SET_ACK>();

			// 버튼 체크
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(6);

			// 사용한 병과수효과 이벤트 트랙킹
			int nPrevExploit = NrTSingleton<CUser>.Instance.Exploit;
			// Spent points are the old exploit minus the new. With 300 before and 250 after, 50 is
			// spent. No event is sent if exploit did not fall.
			if (0 < (nPrevExploit - gS_PVP_REINFORCEMENT_SET_ACK.Exploit))
			{
				BaseTable.NrUnitInfo kUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(gS_PVP_REINFORCEMENT_SET_ACK.Kind, BaseTable.NrUnitInfoType.HEROINFO);
				if (kUnitInfo != null)
				{
					// The category is chosen in order: table Type 3 first, then the general check,
					// then the unit fallback.
					if (kUnitInfo.Type == 3)
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Merit point(건물)", (long)(nPrevExploit - gS_PVP_REINFORCEMENT_SET_ACK.Exploit));
					else if (GameDef.IsGeneral(gS_PVP_REINFORCEMENT_SET_ACK.Kind))
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Merit point(장수)", (long)(nPrevExploit - gS_PVP_REINFORCEMENT_SET_ACK.Exploit));
					else
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Merit point(유닛)", (long)(nPrevExploit - gS_PVP_REINFORCEMENT_SET_ACK.Exploit));
				}
			}

			// PVP용 데이터
			NrTSingleton<CTerritory>.Instance.SetExploit(gS_PVP_REINFORCEMENT_SET_ACK.Exploit, null, true);	// 병과

			// 캐쉬 정보 변경 - PVP는 Cash
			NrTSingleton<CUser>.Instance.Cash = gS_PVP_REINFORCEMENT_SET_ACK.Cash;

			// 레벨, 경험치 정보 변경
			Simulator.PVP_REINFORCEMENT_INFO info = new PVP_REINFORCEMENT_INFO();
			info.Kind = gS_PVP_REINFORCEMENT_SET_ACK.Kind;
			info.Level = gS_PVP_REINFORCEMENT_SET_ACK.Level;
			info.Exp = gS_PVP_REINFORCEMENT_SET_ACK.Exp;

			// The previous level is read before SetInfo overwrites it. Without this order, the
			// level-up check would always compare the new level with itself.
			int nPrevLevel = NrTSingleton<MyInfoManager>.Instance.GetLevel(gS_PVP_REINFORCEMENT_SET_ACK.Kind);
			bool bLevelup = (gS_PVP_REINFORCEMENT_SET_ACK.Level > nPrevLevel) ? true : false;

			NrTSingleton<MyInfoManager>.Instance.SetInfo(info);

			// 레벨업에 변경이 발생 되면 마이 유닛 선택창을 띄운다.
			if (bLevelup)
			{
				PVP_SelectedMyinfo pSelectedMyinfoDlg = UIFormManager.Instance.GetUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo", "UI Root (2D)", TsLoadRequest.LoadType.None);
				if (pSelectedMyinfoDlg != null)
				{
					pSelectedMyinfoDlg.Initailize(gS_PVP_REINFORCEMENT_SET_ACK.Kind, gS_PVP_REINFORCEMENT_SET_ACK.Level, true);
					pSelectedMyinfoDlg.Open();
					AudioManager.Instance.PlayUI(pSelectedMyinfoDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
				}
			}

			// 마이 유닛 선택창
			PVP_MyUnitSelectDlg myUnitSelectDlg = UIFormManager.Instance.FindUIForm<PVP_MyUnitSelectDlg>(string.Empty);
			// Both dialogs are refreshed only when they exist and are visible.
			if (myUnitSelectDlg != null && myUnitSelectDlg.Visible == true)
			{
				myUnitSelectDlg.Update_UI();
			}

			// 마이 유닛 정보창
			PVP_MyUnitListInfoDlg myUnitInfoDlg = UIFormManager.Instance.FindUIForm<PVP_MyUnitListInfoDlg>(string.Empty);
			if (myUnitInfoDlg != null && myUnitInfoDlg.Visible == true)
			{
				myUnitInfoDlg.Update_UI();
			}

			// 업적 - 장수 훈련 
			NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.PVP_TRAINING, 1);
		}

		/// <summary>
		/// Loads the full reinforcement list. Each record is stored through SetInfo in the order it
		/// arrives, and the server's count gives the number of records to read.
		/// </summary>
		public static void GS_PVP_REINFORCEMENT_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PVP_REINFORCEMENT_GET_ACK gS_PVP_REINFORCEMENT_GET_ACK = kDeserializePacket.GetPacket<GAME.GS_PVP_REINFORCEMENT_GET_ACK>();
			for (int i = 0; i < gS_PVP_REINFORCEMENT_GET_ACK.Reinforce_Cnt; i++)
			{
				Simulator.PVP_REINFORCEMENT_INFO info = kDeserializePacket.GetPacket<Simulator.PVP_REINFORCEMENT_INFO>();
				NrTSingleton<MyInfoManager>.Instance.SetInfo(info);

			}
		}
	}
}
