/*
 * Handles server replies about territory building work, resource production and item crafting.
 * Each static handler deserializes one packet type and writes the server's values into shared
 * singletons such as CTerritory, Inventory, ItemMake and CUser, then refreshes the UI. Most
 * handlers return at once when the packet's Result is nonzero, so local state only changes on
 * success. GS_COMMAND_ACK branches on CommandType to start work on a building, may schedule a
 * local push for when that work completes, and then applies resources and cash. The production
 * handlers reconcile resource totals and collect counters and play coin effects. The move,
 * reposition and castle-extend handlers relocate buildings, and the last two of these reload the
 * territory stage.
 */
namespace PROTOCOL
{
	using System;
	using BaseTable;
	using ValtaNix;
	using PROTOCOL.COMMON;
	using PROTOCOL.GAME;
	using UnityEngine;

	internal partial class NrReceiveGame
	{
		/// <summary>
		/// CommandType이 
		/// 1이라면 건설 명령 결과
		/// 2라면 건설증축 명령 결과
		/// 3-성벽해체명령
		/// 5-병력 업그레이드명령이다.
		/// </summary>
		public static void GS_COMMAND_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_COMMAND_ACK kGS_COMMAND_ACK = kDeserializePacket.GetPacket<GAME.GS_COMMAND_ACK>();
			// Rice is read before SetResources overwrites it further down. This keeps usedRice as
			// the amount spent; for example, 500 before and 300 in the packet gives 200.
			int oldRice = NrTSingleton<CTerritory>.Instance.GetRice();
			int usedRice = oldRice - kGS_COMMAND_ACK.Rice;
			// Only CreateBuildingFromTemp in the build branch can change this through ref. When it
			// is true, the selection UI step near the end is skipped.
			bool noflow = false;

			// A nonzero Result is a rejected command. For a build, the temporary building placed
			// for the request is deleted, and nothing else (resources, cash, UI) is touched.
			if (0 != kGS_COMMAND_ACK.Result)
			{
				if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_BUILD == kGS_COMMAND_ACK.CommandType)
				{
					NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
				}

				return;
			}
			
			// CompleteTime becomes absolute by adding the current server time. This happens after
			// the failure check and before any SetWork, so every branch stores the adjusted value.
			kGS_COMMAND_ACK.CompleteTime += PublicMethod.GetServerCurTime();

			if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_BUILD == kGS_COMMAND_ACK.CommandType)
			{
				// Status 1 and the kind, target index and sub kind from the ack describe the new
				// building handed to CreateBuildingFromTemp.
				BUILD_INFO kBUILD_INFO = new BUILD_INFO();
				kBUILD_INFO.i32BuildKind = kGS_COMMAND_ACK.Kind;
				kBUILD_INFO.i64IDX = kGS_COMMAND_ACK.TARGETIDX;
				kBUILD_INFO.uiStatus = 1;
				kBUILD_INFO.i32SubKind = kGS_COMMAND_ACK.SkillKind;
				NrTSingleton<CTerritory>.Instance.CreateBuildingFromTemp(kGS_COMMAND_ACK, kBUILD_INFO, ref noflow);
				// The remaining building count is recalculated after the temporary building
				// becomes real, so it includes the new one.
				NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();

				//퀘스트 체크
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();

				if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_BUILD))
				{
					// Build time for a new building is read from the level-1 row of the building
					// table.
					NrBuildingInfo pInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(kBUILD_INFO.i32BuildKind, 1, NrBuildingInfoType.NONE);
					if (null != pInfo)
					{
						
						// A push is only scheduled when the VIP-adjusted build time is nonzero.
						// The same sum is recomputed for the delay below.
						if(pInfo.BuildTime + (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * pInfo.BuildTime)	!= 0)
						{
							string text = NTextManager.Instance.GetText("notify", 346);
							string message = string.Format("{0}{1}", pInfo.Name, text);

							string val = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, message);

							// The work index doubles as the push id. The delay is the adjusted
							// time, truncated to long, times 1000 plus 10000; BuildTime 100 with
							// rate 0.25 gives 125, then 135000.
							GlobalFunc.SendLocalPush((int)kGS_COMMAND_ACK.WORKIDX, (long)(pInfo.BuildTime + NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * pInfo.BuildTime)  * 1000 + 10000, val);
						}
					}
				}
			}
			else if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_EXTEND == kGS_COMMAND_ACK.CommandType)
			{
				// Extension works on an existing building found by TARGETIDX. If it is missing,
				// nothing in this branch runs, but resources are still applied below.
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				if (null != pkBuilding)
				{
					// Builder-type commands pass 0 as the second argument, while upgrade, research
					// and item upgrade pass the user's UID. IsPrisoner counts as true only when
					// positive.
					pkBuilding.SetWork(kGS_COMMAND_ACK.WORKIDX, 0, kGS_COMMAND_ACK.TARGETIDX, kGS_COMMAND_ACK.Kind, kGS_COMMAND_ACK.SkillKind, kGS_COMMAND_ACK.CommandType, kGS_COMMAND_ACK.CompleteTime, (kGS_COMMAND_ACK.IsPrisoner > 0), kGS_COMMAND_ACK.useCashWorker);
					pkBuilding.SetStatus(CTerritoryBuilding.Status.EXTENDING);

					AudioManager.Instance.PlaySFX(pkBuilding.buildingObj.baseGO, "BUILDING/UI_SFX_BUILD_START");

					NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();

					// The event gets the building kind and the level being built toward, one above
					// the current level.
					EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_ExtendBuildStart), new object[] { kGS_COMMAND_ACK.Kind, pkBuilding.level + 1 });
				}

				// This block and the Show_BuildHeadup call below only run when the building was
				// found.
				if (null != pkBuilding && NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_BUILD))
				{
					// Push text and timing use the table row for the next level, since that is
					// what the extension produces.
					NrBuildingInfo pInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(pkBuilding.kind, pkBuilding.level + 1, NrBuildingInfoType.NONE);
					if (null != pInfo)
					{
						if(pInfo.BuildTime + (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * pInfo.BuildTime)	!= 0)
						{
							string buildText = NTextManager.Instance.GetText("notify", 347);
							string levelttext = NTextManager.Instance.GetText("notify", 348);
							// The message is name, text 347, target level and text 348. The
							// reinforce and upgrade pushes use 349 as the last part instead.
							string message = string.Format("{0}{1}{2}{3}", pInfo.Name, buildText, pkBuilding.level + 1, levelttext);

							string val = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, message);
							
							GlobalFunc.SendLocalPush((int)kGS_COMMAND_ACK.WORKIDX, (long)(pInfo.BuildTime + NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * pInfo.BuildTime)  * 1000 + 10000, val);
						}
					}
				}
				if (null != pkBuilding)
					pkBuilding.buildingObj.Show_BuildHeadup(false);
			}
			else if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_REINFORCE == kGS_COMMAND_ACK.CommandType)		// 성벽 보강
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				// A missing building returns from the whole handler. Resources, cash, prisoner
				// count, guide and selection UI are then not updated for this reinforce ack.
				if (null == pkBuilding)
					return;
				
				pkBuilding.SetWork(kGS_COMMAND_ACK.WORKIDX, 0, kGS_COMMAND_ACK.TARGETIDX, kGS_COMMAND_ACK.Kind, kGS_COMMAND_ACK.SkillKind, kGS_COMMAND_ACK.CommandType, kGS_COMMAND_ACK.CompleteTime, (kGS_COMMAND_ACK.IsPrisoner > 0), kGS_COMMAND_ACK.useCashWorker);
				pkBuilding.SetStatus(CTerritoryBuilding.Status.REINFORCING);
				
				if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_BUILD))
				{
					NrBuildingInfo pInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(pkBuilding.kind, pkBuilding.level + 1, NrBuildingInfoType.NONE);
					if (null != pInfo)
					{
						if(pInfo.BuildTime + (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * pInfo.BuildTime)	!= 0)
						{
							string buildText = NTextManager.Instance.GetText("notify", 347);
							string levelttext = NTextManager.Instance.GetText("notify", 349);
							string message = string.Format("{0}{1}{2}{3}", pInfo.Name, buildText, pkBuilding.level + 1, levelttext);

							string val = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, message);
							
							GlobalFunc.SendLocalPush((int)kGS_COMMAND_ACK.WORKIDX, (long)(pInfo.BuildTime + NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * pInfo.BuildTime)  * 1000 + 10000, val);
						}
					}
				}
			}
			else if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_REMOVE == kGS_COMMAND_ACK.CommandType)
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				// As with reinforce, a missing building here returns before the resource and cash
				// update further down.
				if (pkBuilding == null)
					return;
				
				pkBuilding.SetWork(kGS_COMMAND_ACK.WORKIDX, 0, kGS_COMMAND_ACK.TARGETIDX, kGS_COMMAND_ACK.Kind, kGS_COMMAND_ACK.SkillKind, kGS_COMMAND_ACK.CommandType, kGS_COMMAND_ACK.CompleteTime, (kGS_COMMAND_ACK.IsPrisoner > 0), kGS_COMMAND_ACK.useCashWorker);
				// Removal schedules no push and does not reopen the selection UI below, because
				// COMMAND_REMOVE is not in that list.
				pkBuilding.SetStatus(CTerritoryBuilding.Status.REMOVEING);
			}
			else if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_UPGRADE == kGS_COMMAND_ACK.CommandType)
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				if (null != pkBuilding)
				{
					// Convert.ToBoolean treats any nonzero IsPrisoner as true, unlike the > 0 test
					// used by the builder commands above.
					pkBuilding.SetWork(kGS_COMMAND_ACK.WORKIDX, NrTSingleton<CUser>.Instance.UID, kGS_COMMAND_ACK.TARGETIDX, kGS_COMMAND_ACK.Kind, kGS_COMMAND_ACK.SkillKind, kGS_COMMAND_ACK.CommandType, kGS_COMMAND_ACK.CompleteTime, Convert.ToBoolean(kGS_COMMAND_ACK.IsPrisoner), kGS_COMMAND_ACK.useCashWorker);

					if (pkBuilding.kind == 15)
					{
					}
					else
					{
						// The upgrade dialog is refreshed only if it is open, and only for kinds
						// 21 and 22. Other kinds leave it unchanged.
						UnitUpgradeDlg DlgInfo = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
						if (null != DlgInfo)
						{
							if (pkBuilding.kind == 21)
							{
								DlgInfo.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
							}
							else if (pkBuilding.kind == 22)
							{
								DlgInfo.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
							}
						}

						if (0 < usedRice)
						{
							// Rice spent is reported as an upgrade currency event. The general
							// block after the branches reports usedRice again under its own label.
							MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(사용)", "Upgrade(병력,공성병기 업그레이드)", usedRice.ToString("n0"), 0L);
						}
					}

					// The building status changes whichever kind the building is.
					pkBuilding.SetStatus(CTerritoryBuilding.Status.UPGRADING);

					if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_UPGRADE))
					{
						// The push uses the unit's next level and the table's UPGRADE_TIME, with
						// no VIP rate applied. The delay is UPGRADE_TIME * 1000 + 10000.
						NrUpgradeInfo pInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(kGS_COMMAND_ACK.Kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(kGS_COMMAND_ACK.Kind) + 1);
						NrUnitInfo pUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kGS_COMMAND_ACK.Kind, NrUnitInfoType.NONE);
						if (null != pInfo && null != pUnitInfo)
						{
							string buildText = NTextManager.Instance.GetText("notify", 347);
							string levelttext = NTextManager.Instance.GetText("notify", 349);
							string name = NTextManager.Instance.GetText(pUnitInfo.NameLangType, pUnitInfo.NameLangIDX);
							string message = string.Format("{0}{1}{2}{3}", name, buildText, NrTSingleton<CTerritory>.Instance.GetUnitLevel(kGS_COMMAND_ACK.Kind) + 1, levelttext);

							string val = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, message);
							
							GlobalFunc.SendLocalPush((int)kGS_COMMAND_ACK.WORKIDX, pInfo.UPGRADE_TIME * 1000 + 10000, val);
						}
					}
				}
			}
			else if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_RESEARCH == kGS_COMMAND_ACK.CommandType)
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				if (null != pkBuilding)
				{
					pkBuilding.SetWork(kGS_COMMAND_ACK.WORKIDX, NrTSingleton<CUser>.Instance.UID, kGS_COMMAND_ACK.TARGETIDX, kGS_COMMAND_ACK.Kind, kGS_COMMAND_ACK.SkillKind, kGS_COMMAND_ACK.CommandType, kGS_COMMAND_ACK.CompleteTime, Convert.ToBoolean(kGS_COMMAND_ACK.IsPrisoner), kGS_COMMAND_ACK.useCashWorker);

					if (pkBuilding.kind == 15)
					{
						// For kind 15 the siege upgrade dialog is updated directly. Every other
						// kind skips this.
						SiegeUpgradeInfoDlg SiegeDlgInfo = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(SiegeUpgradeInfoDlg.UI_NAME);
						SiegeDlgInfo.update_siege();
					}

					pkBuilding.SetStatus(CTerritoryBuilding.Status.UPGRADING);

					// Research records its own currency event before the shared resource block
					// runs.
					if (0 < usedRice)
					{
						MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(사용)", "Research", usedRice.ToString("n0"), 0L);
					}
				}
			}
			else if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_ITEMUPGRADE == kGS_COMMAND_ACK.CommandType)		// 아이템 업그레이드
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				if (null != pkBuilding)
				{
					pkBuilding.SetWork(kGS_COMMAND_ACK.WORKIDX, NrTSingleton<CUser>.Instance.UID, kGS_COMMAND_ACK.TARGETIDX, kGS_COMMAND_ACK.Kind, kGS_COMMAND_ACK.SkillKind, kGS_COMMAND_ACK.CommandType, kGS_COMMAND_ACK.CompleteTime, Convert.ToBoolean(kGS_COMMAND_ACK.IsPrisoner), kGS_COMMAND_ACK.useCashWorker);

					// Item upgrades refresh the same upgrade dialog as unit upgrades. They set no
					// building status here.
					UnitUpgradeDlg DlgInfo = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
					if (null != DlgInfo)
					{
						if (pkBuilding.kind == 21)
						{
							DlgInfo.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
						}
						else if (pkBuilding.kind == 22)
						{
							DlgInfo.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
						}
					}
					
					if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_UPGRADE))
					{
						// The item's next level selects the table row, and the same level + 1
						// appears in the push text.
						NrItemInfo pInfo = NrTSingleton<TableItem>.Instance.Get(kGS_COMMAND_ACK.Kind, NrTSingleton<Inventory>.Instance.GetItemLevel(kGS_COMMAND_ACK.Kind) + 1);
						if (null != pInfo)
						{
							int level = NrTSingleton<Inventory>.Instance.GetItemLevel(kGS_COMMAND_ACK.Kind);
							string buildText = NTextManager.Instance.GetText("notify", 347);
							string levelttext = NTextManager.Instance.GetText("notify", 349);
							string message = string.Format("{0}{1}{2}{3}", pInfo.ITEM_NAME, buildText, level + 1, levelttext);

							string val = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, message);

							GlobalFunc.SendLocalPush((int)kGS_COMMAND_ACK.WORKIDX, pInfo.UPGRADE_TIME * 1000 + 10000, val);
						}
					}
				}
			}

			// Result is 0 here because nonzero results returned at the top. Every command type
			// that did not return early gets its resources and cash applied.
			if (0 == kGS_COMMAND_ACK.Result)
			{
				// This overwrites the rice read at the start, which is why usedRice had to be
				// taken first.
				NrTSingleton<CTerritory>.Instance.SetResources(kGS_COMMAND_ACK.Rice, kGS_COMMAND_ACK.Tree, kGS_COMMAND_ACK.Stone, kGS_COMMAND_ACK.Iron);
				if (0 < usedRice)
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(사용)", "Realm 내 건물", usedRice.ToString("n0"), 0L);
				}
				
				NrTSingleton<CTerritory>.Instance.SetCash(kGS_COMMAND_ACK.Cash);
				NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

				// Prisoner count is only updated for the four worker-based commands: build,
				// extend, reinforce and remove.
				if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_BUILD == kGS_COMMAND_ACK.CommandType || (GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_EXTEND == kGS_COMMAND_ACK.CommandType ||
					(GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_REINFORCE == kGS_COMMAND_ACK.CommandType || (GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_REMOVE == kGS_COMMAND_ACK.CommandType)
				{
					NrTSingleton<CTerritory>.Instance.SetPrisonerNum(kGS_COMMAND_ACK.PrisonerCnt);
				}
			}

			// The selection UI reopens on the target building only when CreateBuildingFromTemp did
			// not set noflow and nothing is already selected.
			if (false == noflow)
			{
				if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_BUILD == kGS_COMMAND_ACK.CommandType || (GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_EXTEND == kGS_COMMAND_ACK.CommandType ||
					(GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_REINFORCE == kGS_COMMAND_ACK.CommandType || (GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_UPGRADE == kGS_COMMAND_ACK.CommandType ||
					(GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_ITEMUPGRADE == kGS_COMMAND_ACK.CommandType)
				{
					if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
					{
						NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(kGS_COMMAND_ACK.TARGETIDX);
					}
				}
				
			}

			// Guide conditions are checked again and the guide button is shown after every
			// successful command.
			NrTSingleton<NpcGuide>.Instance.CheckCondition();
			MainDlg pkMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (null != pkMainDlg)
			{
				pkMainDlg.ShowGuideButton(true);

			}

			// After a build, extend or reinforce, camp units are repositioned when the target is a
			// camp or kind 19. The building is looked up again, because the earlier lookups were
			// scoped to each branch.
			if ((GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_BUILD == kGS_COMMAND_ACK.CommandType || (GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_EXTEND == kGS_COMMAND_ACK.CommandType
				|| (GameDef.eCOMMAND_TYPE)eCOMMAND_TYPE.COMMAND_REINFORCE == kGS_COMMAND_ACK.CommandType)
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_COMMAND_ACK.TARGETIDX);
				if (BaseTable.TableBuildingInfo.IsCamp(pkBuilding.kind) || pkBuilding.kind == 19)
				{
					// 최소 횟수의 군사 캠프 유닛 레이아웃 재배치
					NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
				}
			}
		}

		/// <summary>
		/// 자원 생산 결과
		/// </summary>
		public static void GS_PRODUCTION_ACK(NkDeserializePacket kDeserializePacket)
		{
			// Result is checked before the building lookup, so failed production acks change
			// nothing.
			GAME.GS_PRODUCTION_ACK kGS_PRODUCTION_ACK = kDeserializePacket.GetPacket<GAME.GS_PRODUCTION_ACK>();
			if (0 != kGS_PRODUCTION_ACK.Result)
			{
				return;
			}

			CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_PRODUCTION_ACK.BIDX);
			if (pkBuilding == null)
			{
				NDebug.Log("building is null. BIDX:{0}", kGS_PRODUCTION_ACK.BIDX);
				return;
			}

			// A positive ProduceItemKind means the building produced an item, and the inventory
			// gets that count. Otherwise the resource is chosen by building kind, and kinds not
			// listed change no totals.
			if (0 < kGS_PRODUCTION_ACK.ProduceItemKind)
			{
				NrTSingleton<Inventory>.Instance.SetItemNum(kGS_PRODUCTION_ACK.ProduceItemKind, 1, kGS_PRODUCTION_ACK.ProduceItemNum);
			}
			else
			{
				switch (pkBuilding.kind)
				{
					case 0:			// 민가
					case 46:		// 방앗간
						{
							// The gain is measured against the local total before SetRice replaces
							// it. For example, 1200 local and 1450 from the server gives nAddRice
							// 250.
							int nOldRice = NrTSingleton<CTerritory>.Instance.GetRice();
							int nAddRice = kGS_PRODUCTION_ACK.TotalResourceCnt - nOldRice;
							NrTSingleton<CTerritory>.Instance.SetRice(kGS_PRODUCTION_ACK.TotalResourceCnt);


							MainDlg pkMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
							if (null != pkMainDlg)
							{
								// The coin effect starts at the building's screen position,
								// halved, under the main UI object.
								Vector3 pos = GlobalFunc.GetCamera().WorldToScreenPoint(pkBuilding.buildingObj.CenterPos);
								UnityEngine.Object pkObj = TsLoaderManager.Instance.Load_Object("Prefabs/Effects/eff_ui_coin");
								GameObject finalPrefab = UnityEngine.Object.Instantiate(pkObj) as GameObject;
								if (null != finalPrefab)
								{
									finalPrefab.transform.parent = pkMainDlg.UIObject.transform;
									finalPrefab.transform.localPosition = (pos / 2f);

									ParticleSystem kParticleSystem = finalPrefab.GetComponentInChildren<ParticleSystem>();
									if (null != kParticleSystem)
									{
										// The coin count is based on the gain as a percent of the
										// building's capacity. A gain of 250 with capacity 1000
										// gives 25, which is truncated to int for the lookup by
										// level.
										float feager = ((float)nAddRice / (float)pkBuilding.buildinginfo.CapacityResource) * 100.0f;
										int coinNum = NrTSingleton<TableCoinEffect>.Instance.GetCoinNum(pkBuilding.level, (int)feager);
										kParticleSystem.Emit(coinNum);
										// The coin effect is destroyed after 1.5 seconds only when
										// a particle system was found in it.
										GameObject.Destroy(finalPrefab, 1.5f);
									}
								}
								
								// A second effect at the main UI resource icon lives for 2
								// seconds. Both effects need the main dialog to be open.
								UnityEngine.Object pkObj2 = TsLoaderManager.Instance.Load_Object("Prefabs/Effects/eff_ui_coin_target");
								if(null != pkObj2)
								{
									GameObject pkEffectPrefab = UnityEngine.Object.Instantiate(pkObj2) as GameObject;
									if (null != pkEffectPrefab)
									{
										pkEffectPrefab.transform.parent = pkMainDlg.trans_resource;
										pkEffectPrefab.transform.localPosition = pkMainDlg._icon_resource_pos;
										GameObject.Destroy(pkEffectPrefab, 2.0f);
									}
								}
							}

							// Analytics only record positive gains, under different labels for
							// kinds 0 and 46.
							if (0 < nAddRice)
							{
								if (pkBuilding.kind == 0)
								{
									MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currncy", "Gold(획득)", "Realm-민가", nAddRice.ToString("n0"), 0L);
								}
								else if (pkBuilding.kind == 46)
								{
									MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currncy", "Gold(획득)", "방앗간", nAddRice.ToString("n0"), 0L);
								}
							}
							break; 
						}
					case 1:			// 벌목장
						// Lumber and the kind-40 building just take the server total, with no
						// effect or analytics.
						NrTSingleton<CTerritory>.Instance.SetTree(kGS_PRODUCTION_ACK.TotalResourceCnt);
						break;
					case 40:		// 축사
						NrTSingleton<CTerritory>.Instance.set_horse_num(kGS_PRODUCTION_ACK.TotalResourceCnt);
						break;
				}
			}
			
			// A nonzero AddCoolect resets the building's collection state. The counter and start
			// time come from the server, and the accumulated amount returns to zero before
			// OnCollected refreshes the display.
			if (0 != kGS_PRODUCTION_ACK.AddCoolect)
			{
				pkBuilding.SetCollectCount(kGS_PRODUCTION_ACK.LastCoolect, kGS_PRODUCTION_ACK.AddCoolect);
				pkBuilding.set_production_start_time(kGS_PRODUCTION_ACK.productionStartTime);
			
				pkBuilding.fTotalCollectCount = 0.0f;
				pkBuilding.OnCollected();		// 수량 텍스트 표시, 텍스트 위치 재계산
			}
			// The resource UI is refreshed whether an item or a resource was produced.
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

			if (0 < kGS_PRODUCTION_ACK.ProduceItemKind)
			{
				// The crafting dialog is notified only for item production, since resource totals
				// do not affect inventory.
				NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();
			}

			MainDlg pkMainDlg2 = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (null != pkMainDlg2)
			{
				pkMainDlg2.ShowGuideButton(true);
			}
		}

		/// <summary>
		/// 새로운 자원 생산과 관리 명령에 대한 응답 처리
		/// </summary>
		public static void GS_PRODUCTION_ALL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PRODUCTION_ALL_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PRODUCTION_ALL_ACK>();
			if (0 != kPacket.Result)
				return;

			// The packet holds exactly 10 parallel slots of BIDX, CollectCount_Cur and
			// productionStartTime. Slots with no matching building are skipped.
			for (int i = 0; i < 10; ++i)
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.BIDX[i]);
				if (null == pkBuilding)
				{
					continue;
				}

				// The difference is local count minus server count. A local 7 against a server 0
				// gives 7, which is passed with the new count; equal counts leave the building
				// untouched.
				int collectDiff = (int)pkBuilding.CollectCount - kPacket.CollectCount_Cur[i];
				if (0 != collectDiff)
				{
					pkBuilding.SetCollectCount(kPacket.CollectCount_Cur[i], collectDiff);
					pkBuilding.set_production_start_time(kPacket.productionStartTime[i]);
			
					pkBuilding.fTotalCollectCount = 0.0f;
					pkBuilding.OnCollected();		// 수량 텍스트 표시, 텍스트 위치 재계산
				}
			}
			
			LobbyCastleDlg pkLobbyCastleDlg = UIFormManager.Instance.GetUIForm<LobbyCastleDlg>();
			// The coin effect plays at the lobby castle dialog's resource object for 3 seconds,
			// even if no rice was gained.
			InstantObjectManager.Make("Prefabs/Effects/eff_ui_lobbycoin", pkLobbyCastleDlg.GameobjGetResource().transform.position, 3.0f, null);

			int OldRice = NrTSingleton<CTerritory>.Instance.GetRice();
			NrTSingleton<CTerritory>.Instance.SetRice(kPacket.TotalResourceCnt);
			// The gain is computed after SetRice using the total saved before it. The system
			// message is only shown when the gain is positive.
			int nAddRice = kPacket.TotalResourceCnt - OldRice;
			if (0 < nAddRice)
			{
				string msg = NTextManager.Instance.GetText("Notify", 356);
				string val = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, msg, "param", nAddRice);

				// Text 356 has its "param" placeholder replaced with the rice gained.
				GlobalFunc.SetSystemMessage(val, GameDef.eSYSTEM_MESSAGE_TYPE.UI_MESSAGE1, 0);
			}
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			
			MainDlg pkMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
			if (null != pkMainDlg)
			{
				pkMainDlg.ShowGuideButton(true);
			}
		}

		/// <summary>
		/// 건물 이동 응답 처리
		/// </summary>
		public static void GS_BUILD_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BUILD_MOVE_ACK kGS_BUILD_MOVE_ACK = kDeserializePacket.GetPacket<GAME.GS_BUILD_MOVE_ACK>();
			if (0 != kGS_BUILD_MOVE_ACK.Result)
			{
				return;
			}

			// The building is moved first and then fetched again, so the effect is placed at its
			// new center.
			NrTSingleton<CTerritory>.Instance.MoveBuilding(kGS_BUILD_MOVE_ACK.BIDX, kGS_BUILD_MOVE_ACK.Target_Cell_X, kGS_BUILD_MOVE_ACK.Target_Cell_Y);
			CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_BUILD_MOVE_ACK.BIDX);
			if (null != pkBuilding.buildingObj)
			{
				// Kinds 20 and 27 get no move effect. For others the effect is sized by the
				// building's SizeX.
				if(pkBuilding.kind != 20 && pkBuilding.kind != 27 )
					InstantObjectManager.Make("Prefabs/Effects/eff_bg_buildmove", pkBuilding.buildingObj.CenterPos, 1f, null, pkBuilding.buildinginfo.SizeX);
			}
		}

		/// <summary>
		/// 건물 재배치 응답 처리
		/// </summary>
		public static void GS_REPOSITION_BUILD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_REPOSITION_BUILD_NFY kGS_REPOSITION_BUILD_NFY = kDeserializePacket.GetPacket<GAME.GS_REPOSITION_BUILD_NFY>();
			
			// Repositioning arrives as a series of notifications. Each one with IsLast 0 moves one
			// building, and other IsLast values move nothing.
			if (0 == kGS_REPOSITION_BUILD_NFY.IsLast)
			{
				NrTSingleton<CTerritory>.Instance.MoveBuilding(kGS_REPOSITION_BUILD_NFY.BIDX, kGS_REPOSITION_BUILD_NFY.CELLX, kGS_REPOSITION_BUILD_NFY.CELLY);
			}

			if (1 == kGS_REPOSITION_BUILD_NFY.IsLast)
			{
				// The final notification reloads the territory stage so the whole layout is
				// rebuilt from the moved data.
				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
			}
		}

		/// <summary>
		/// 성 확장 응답 처리
		/// </summary>
		public static void GS_CASTLE_EXTEND_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_CASTLE_EXTEND_ACK kGS_CASTLE_EXTEND_ACK = kDeserializePacket.GetPacket<GAME.GS_CASTLE_EXTEND_ACK>();
			if (0 != kGS_CASTLE_EXTEND_ACK.Result)
			{
				return;
			}
			
			// The packet carries 4 gate slots as parallel arrays of index, X and Y. Slots whose
			// building is not found are skipped.
			for (short i = 0; i < 4; ++i)
			{
				CTerritoryBuilding pkBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_CASTLE_EXTEND_ACK.CASTLEGATE_BIDX[i]);
				
				if(null != pkBuilding)
				{		
					pkBuilding.SetCell(kGS_CASTLE_EXTEND_ACK.CASTLEGATE_CELLX[i], kGS_CASTLE_EXTEND_ACK.CASTLEGATE_CELLY[i]);
				}
			}

			// The new castle index and tree total are applied before the territory stage reload,
			// so the reloaded map uses them.
			NrTSingleton<CTerritory>.Instance.SetMapUniq(kGS_CASTLE_EXTEND_ACK.CASTLEIDX);
			NDebug.Log("SetMapUniq = " + kGS_CASTLE_EXTEND_ACK.CASTLEIDX);

			NrTSingleton<CTerritory>.Instance.SetTree(kGS_CASTLE_EXTEND_ACK.TotalTreeCnt);

			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage()); ;
		}

		/// <summary>
		/// 아이템 생산 큐 요청 응답 처리
		/// </summary>
		public static void GS_ITEM_WAITQUE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_ITEM_WAITQUE_ACK kGS_ITEM_WAITQUE_ACK = kDeserializePacket.GetPacket<GAME.GS_ITEM_WAITQUE_ACK>();
			if (0 != kGS_ITEM_WAITQUE_ACK.Result)
			{
				return;
			}

			// A positive count sets the item's wait queue. Zero or less removes it, and also
			// clears the current work if that work was making this item.
			if (0 < kGS_ITEM_WAITQUE_ACK.WAITQUECNT)
			{
				NrTSingleton<ItemMake>.Instance.SetItemWaitQue(kGS_ITEM_WAITQUE_ACK.ITEMKIND, kGS_ITEM_WAITQUE_ACK.WAITQUECNT, kGS_ITEM_WAITQUE_ACK.FirstRegTime);
			}
			else
			{
				NrTSingleton<ItemMake>.Instance.RemoveItemWaitQue(kGS_ITEM_WAITQUE_ACK.ITEMKIND);

				if (true == NrTSingleton<ItemMake>.Instance.IsWorkCreateItem(kGS_ITEM_WAITQUE_ACK.ITEMKIND))
				{
					NrTSingleton<ItemMake>.Instance.WorkClear();
				}
			}

			// Up to 3 recipe ingredients are updated. An ingredient kind of 0 marks an empty slot.
			for (int i=0; i<3; ++i)
			{
				if (0 == kGS_ITEM_WAITQUE_ACK.RecipeItemKind[i])
				{
					continue;
				}

				NrTSingleton<Inventory>.Instance.SetItemNum(kGS_ITEM_WAITQUE_ACK.RecipeItemKind[i], 1, kGS_ITEM_WAITQUE_ACK.RecipeItemCnt[i]);
			}

			// The crafting dialog is refreshed after both the queue and the ingredient counts are
			// updated.
			NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();
		}

		/// <summary>
		/// 아이템 제작 명령 응답
		/// </summary>
		public static void GS_ITEM_WORK_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_ITEM_WORK_SET_ACK kGS_ITEM_WORK_SET_ACK = kDeserializePacket.GetPacket<GAME.GS_ITEM_WORK_SET_ACK>();
			if (0 != kGS_ITEM_WORK_SET_ACK.Result)
			{
				return;
			}

			// As in GS_COMMAND_ACK, CompleteTime becomes absolute before it is stored in the work
			// record.
			kGS_ITEM_WORK_SET_ACK.CompleteTime += PublicMethod.GetServerCurTime();

			NrTSingleton<ItemMake>.Instance.SetWork(kGS_ITEM_WORK_SET_ACK.WORKIDX, NrTSingleton<CUser>.Instance.UID, kGS_ITEM_WORK_SET_ACK.Kind, kGS_ITEM_WORK_SET_ACK.CompleteTime);
			
			// Result is 0 at this point, so cash is always taken from the packet after the work is
			// set.
			if (0 == kGS_ITEM_WORK_SET_ACK.Result)
			{
				NrTSingleton<CTerritory>.Instance.SetCash(kGS_ITEM_WORK_SET_ACK.Cash);
				NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			}

			NrTSingleton<NpcGuide>.Instance.CheckCondition();
		}

		/// <summary>
		/// 아이템 제작 명령 완료
		/// </summary>
		public static void GS_ITEM_WORK_COMPLETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			// This notification is applied without a Result check.
			GAME.GS_ITEM_WORK_COMPLETE_NFY kGS_ITEM_WORK_COMPLETE_NFY = kDeserializePacket.GetPacket<GAME.GS_ITEM_WORK_COMPLETE_NFY>();

			// Completing crafting clears the current work and lowers the item's wait count by one
			// before the dialog refresh.
			NrTSingleton<ItemMake>.Instance.WorkClear();

			NrTSingleton<ItemMake>.Instance.RemoveItemWaitCount(kGS_ITEM_WORK_COMPLETE_NFY.Kind, 1);
			NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();

			NrTSingleton<Inventory>.Instance.SetItemNum(kGS_ITEM_WORK_COMPLETE_NFY.Kind, 1, kGS_ITEM_WORK_COMPLETE_NFY.Num);
			// Cash is written straight to CUser here, while the other handlers go through
			// CTerritory.SetCash.
			NrTSingleton<CUser>.Instance.Cash = kGS_ITEM_WORK_COMPLETE_NFY.Cash_Cur;

			// Both the territory UI and the resource UI are refreshed, so the new item count and
			// cash both show.
			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

		}
	}
}
