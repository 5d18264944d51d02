/*
 * Handles several game-server replies and notifications: quest completion, achievements,
 * attendance and instant production. Each handler reads its main packet from the deserializer and,
 * where the packet has a Result field, stops on any nonzero value before touching state. Follow-on
 * records (items, achievement entries) are read from the same deserializer right after the main
 * packet, in the order the packet's count fields give. Results are applied to shared singletons
 * (user, territory, inventory, quest manager, achievements), mostly as absolute totals rather than
 * deltas. The handlers then refresh open dialogs and send analytics events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PROTOCOL
{
    ///! <summary>
    ///! Game Zone Receive Class
    ///! </summary>
    ///! 
    internal partial class NrReceiveGame
    {
        /// <summary>
        /// Applies a quest result. A failed Result aborts before any state change. Otherwise it
        /// closes the battle start dialog and records first-time completion. It then replaces the
        /// inventory items and adds any rune reward. After that it takes one of two paths: the
        /// siege (territory) path, or the other path, which rewards generals and shows the
        /// PvP-style result dialog. Both paths end with the empty-slot check at the bottom.
        /// </summary>
        public static void GS_QUEST_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
        {
            var packet = kDeserializePacket.GetPacket<GAME.GS_QUEST_COMPLETE_ACK>();
            // Any nonzero Result counts as failure; the log and return come before the battle
            // start dialog is closed, so the client is left unchanged.
            if (packet.Result != 0)
            {
                NDebug.LogError("GS_QUEST_COMPLETE_ACK Result:{0}", packet.Result);
                return;
            }

            UIFormManager.Instance.GetUIForm<QuestBattleStartDlg>(QuestBattleStartDlg.PREFABNAME).Close();

            // Siege packages look units up in the INFO table and all others in the BATTLE table.
            // This one choice drives every TableUnitInfo lookup below, so a unit missing from the
            // chosen table is skipped in those loops.
            var unitType = NrTSingleton<QuestManager>.Instance.IsSIEGE((int)packet.QuestPackageKind) ? BaseTable.NrUnitInfoType.INFO : BaseTable.NrUnitInfoType.BATTLE;
            // Only the exact value 1 means completed; 0 or any other value is treated as not
            // completed.
            bool is_complete = packet.Complete == 1 ? true : false;
            // Read before SetComplete, so this is the state from before this packet. It gates the
            // completion flag update and later decides IsShowQuestCompleteUI.
            bool is_before_complete = NrTSingleton<QuestManager>.Instance.IsComplete(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);

            // The quest is marked complete only on the first success; a repeated success or a
            // failed attempt leaves the stored completion state untouched.
            if (is_complete && !is_before_complete)
            {
                NrTSingleton<QuestManager>.Instance.SetComplete(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind, is_complete);

                // The quest arrow is hidden only for a quest that counts as a pre-tutorial but not
                // as a tutorial.
                if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind)
                    && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsPreTutorial(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind))
                    NrTSingleton<QuestManager>.Instance.TutorialInfo.IsShowQuestArrow = false;
            }

            #region 보상 반영 1. 캐쉬 2. 아이템 3. 룬마법석 4. (영자, 연합군, 유닛) <- 영토 퀘스트 전용

            // Snapshot of the user's cash before any reward is applied. The non-siege path
            // subtracts it from TotalCash to get the cash shown as earned, e.g. 100 before and 150
            // total gives 50.
            int cash = NrTSingleton<CUser>.Instance.Cash;
            //cash 
            if (packet.TakeCash > 0)
                NrTSingleton<CTerritory>.Instance.SetCash(packet.TotalCash);

            //item
            NrTSingleton<Inventory>.Instance.ItemClear();
            // ItemClear above empties the inventory first, so the ItemNum records that follow the
            // main packet become the whole item list; an ItemNum of 0 leaves the inventory empty.
            // The records must be read here, before any other read from the deserializer.
            for (int i = 0; i < packet.ItemNum; i++)
            {
                var item = kDeserializePacket.GetPacket<COMMON.ITEM_INFO>();
                NrTSingleton<Inventory>.Instance.SetItem(item.ItemKind, item.ItemLevel, item.ItemNum);
            }
            
            //rune
            if (packet.Reward_Rune_ID > 0)
            {
                // A rune ID of 0 or less means no rune reward. Kind and level are only used when
                // an ID is present.
                NrTSingleton<Inventory>.Instance.AddRune(packet.Reward_Rune_ID, packet.Reward_Rune_kind, packet.Reward_Rune_level);

                // The rune list and the lobby rune-bag notice are refreshed only when FindUIForm
                // returns a dialog; a null result simply skips that refresh.
                RunesInventoryDlg runesInventoryDlg = UIFormManager.Instance.FindUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME);
                if (null != runesInventoryDlg)
                    runesInventoryDlg.update_runes_list();

                LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
                if (lobbyMainDlg != null)
                    lobbyMainDlg.SetRuneBagNotice(true);
            }
            

            //영토만홍보
            bool is_siege = NrTSingleton<QuestManager>.Instance.IsSIEGE((int)packet.QuestPackageKind);
            // The siege path applies territory totals, unit rewards and the battle result dialogs.
            // The else path handles general rewards, stored disconnect flags and the PvP result
            // dialog.
            if (is_siege)
            {
                // Rice and tree are set from server totals rather than added, so applying the same
                // packet twice gives the same values.
                NrTSingleton<CTerritory>.Instance.SetRice(packet.TotalRice);
                NrTSingleton<CTerritory>.Instance.SetTree(packet.TotalTree);
                NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

                // Compared against UInt64.MinValue, so the achievement parameter is written only
                // when the packet carries a value above zero.
                if (UInt64.MinValue < packet.AchieveCurParam)
                {
                    NrTSingleton<CAchievement>.Instance.SetParam((int)BaseTable.TableAchievement.eAchievementKind.ACHIEVE_KILLPRISONER, packet.AchieveCurParam);
                }

                //임무상태를 바꾸기전에 보상받고있는지 체크후.. 보상을 해준다.
                NrTSingleton<QuestManager>.Instance.SetTakenResources(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind,
                    packet.RewardRice, packet.RewardTree, packet.RewardStar);

                // Counts the reserve slots that hold a unit kind. It also bounds the new-general
                // and reward loops below and is the starting key for item rewards.
                int nUnitCnt = 0;

                // Walks every reservation slot; slots with kind 0 or less are empty and skipped.
                for (int i = 0; i < (int)global::GameDef.RESERVENATION.MAX_RESERVENATION_UNIT_NUM; ++i)
                {
                    if (packet.UnitInfo[i].i32UnitKind > 0)
                    {
                        NrTSingleton<CTerritory>.Instance.AddUnit(packet.UnitInfo[i].i32UnitKind, packet.UnitInfo[i].i32Cnt);
                        nUnitCnt++;
                    }
                }

                if (0 < nUnitCnt)
                {
                    // The unit production dialog is refreshed only when it is found open.
                    MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
                    if (null != makeUnitDlg)
                        makeUnitDlg.UpdateData();

                    // Holds the kind of the last rewarded unit whose table Type is 2. Later
                    // matches overwrite earlier ones, and 0 means no news item is added.
                    int newGeneralUnitKind = 0;
                    // Reads slots 0 to nUnitCnt-1 by position. Each kind is marked as a new
                    // arrival before its table type is checked.
                    for (int i = 0; i < nUnitCnt; ++i)
                    {
                        NrTSingleton<NewArrivalsPromotion>.Instance.UpdateNewArrivalGeneral(packet.UnitInfo[i].i32UnitKind);
                        BaseTable.NrUnitInfo _nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(packet.UnitInfo[i].i32UnitKind, unitType);
                        if (_nrUnitInfo != null)
                        {
                            if (_nrUnitInfo.Type == 2)
                            {
                                newGeneralUnitKind = packet.UnitInfo[i].i32UnitKind;

                                //더이상 추종은 없으므로 예외처리 안한다.
                            }
                        }
                    }

                    // 야전캠프 실시간 반영될 수 있도록, 퀘스트 클리어시 해당 유닛 이름 팝업 표시
                    NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();

                    // NEW 유닛이 반영될 수 있도록...
                    NrTSingleton<OwnedGenerals>.Instance.refresh();

                    //NEW영자 알림뉴스 추가
                    if (0 < newGeneralUnitKind)
                        NrTSingleton<NewsManager>.Instance.Add(new News_NewGeneralAvailable(newGeneralUnitKind));
                }

                //퀘스트 진행 값 초기화
                NrTSingleton<BattleRoom>.Instance.IsQuest = false;
                // The quest flag is cleared both on the BattleRoom singleton and on the static
                // viewer flag.
                BattleRoomViewer.IsQuest = false;

                // Tutorial quests use the simplified result dialog below instead of the full one.
                bool is_infantry_tutorial_complete = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
                if (is_infantry_tutorial_complete)
                {
                    if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsNextTutorial(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind))     // 보물찾기에서 경비대 승리 후 처리를 영토를 만드니까...ㅡㅡ
                    {
                        // The selected quest is cleared while the remaining building count is
                        // recomputed, so that call sees an empty selection. The saved value is
                        // then put back, so the selection survives.
                        string strQuestKind = NrTSingleton<QuestManager>.Instance.SelectedQuest;
                        NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
                        NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount(); // 컷신 재생이 다 끝나고 적용...
                        NrTSingleton<QuestManager>.Instance.SelectedQuest = strQuestKind;
                    }
                }

                // Quest completion runs before the territory and resource UI refreshes, so the UI
                // reflects the updated quest state.
                NrTSingleton<QuestManager>.Instance.Completed();
                NrTSingleton<CTerritory>.Instance.UpdateUI();
                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

                // 결과창에 뿌릴 값...
                #region

                // 쿼스트
                List<global::UsedUnitData> usedUnitDatas = new List<global::UsedUnitData>();
                // Builds the used-unit list for the result dialog from parallel arrays of kind,
                // count and level. Slots with kind 0 or less are skipped.
                for (int i = 0; i < (int)GameDef.MAX_DETECTION_COUNT; ++i)
                {
                    if (0 >= packet.UsedUnitKind[i])
                        continue;

                    UsedUnitData usedUnitData = new UsedUnitData();
                    usedUnitData._unitKind = packet.UsedUnitKind[i];
                    usedUnitData._unitCnt = packet.UsedUnitCnt[i];
                    usedUnitData._unitLevel = packet.UsedUnitLevel[i]; // 공격측 레벨 정보
                    usedUnitDatas.Add(usedUnitData);
                }

                // Used items come from three parallel arrays that share an index. An entry with
                // kind 0 is skipped, so the list holds only real items.
                List<global::UsedItemData> useditemDatas = new List<global::UsedItemData>();
                for (int i = 0; i < packet.offense_used_item_kind.Length; i++)
                {
                    UsedItemData usedItemData = new UsedItemData();

                    if (packet.offense_used_item_kind[i] == 0)
                        continue;

                    usedItemData.itemkind = packet.offense_used_item_kind[i];
                    usedItemData.itemlevel = packet.offense_used_item_level[i];
                    usedItemData.itemnum = packet.offense_used_item_num[i];
                    useditemDatas.Add(usedItemData);
                }

                List<global::SupportUnitData> supportUnitDatas = new List<global::SupportUnitData>();
                // Outside simulator integration, support units come from the BattleRoom
                // dictionary. Inside it, they come from the viewer's reserved list, whose counts
                // are read through the ACInt32 value field.
                if (!GlobalFunc.IsSimulatorIntegration())
                {
                    //퀘스트에서 보낸 가용병력
                    Dictionary<int, int> _supportUnit = NrTSingleton<BattleRoom>.Instance.GetQuestSupportUnit();
                    foreach (KeyValuePair<int, int> supportUnit in _supportUnit)
                    {
                        // Units not found in the chosen unit table are left out of the support
                        // list.
                        BaseTable.NrUnitInfo _unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(supportUnit.Key, unitType);

                        if (_unitInfo == null)
                            continue;

                        global::SupportUnitData supportUnitData = new SupportUnitData();
                        supportUnitData._unitKind = supportUnit.Key;
                        supportUnitData._unitCnt = supportUnit.Value;
                        // The level shown is the territory's current level for that unit kind, not
                        // a value from the packet.
                        supportUnitData._unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(supportUnit.Key);

                        supportUnitDatas.Add(supportUnitData);
                    }
                }
                else
                {
                    // With no viewer, the support list stays empty.
                    if (BattleRoomViewer.viewer != null)
                    {
                        //퀘스트에서 보낸 가용병력
                        Dictionary<int, AC.ACInt32> _reservedUnitList = BattleRoomViewer.viewer.GetReservedUnitList(global::GameDef.eReserveUnitType.QUEST_SUPPORT_UNIT);
                        foreach (KeyValuePair<int, AC.ACInt32> supportUnit in _reservedUnitList)
                        {
                            BaseTable.NrUnitInfo _unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(supportUnit.Key, unitType);

                            if (_unitInfo == null)
                                continue;

                            global::SupportUnitData supportUnitData = new SupportUnitData();
                            supportUnitData._unitKind = supportUnit.Key;
                            supportUnitData._unitCnt = supportUnit.Value.value;
                            supportUnitData._unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(supportUnit.Key);

                            supportUnitDatas.Add(supportUnitData);
                        }
                    }
                }

                // Reward entries are keyed by position: unit rewards use their slot index and item
                // rewards follow from nUnitCnt upward, so the two never share a key.
                Dictionary<int, global::RewardData> rewardDatas = new Dictionary<int, RewardData>();
                for (int i = 0; i < nUnitCnt; ++i)
                {
                    if (0 >= packet.UnitInfo[i].i32UnitKind)
                        continue;

                    RewardData rewardData = new RewardData();

                    rewardData._Type = RewardData.RewardType.Unit;
                    rewardData._Kind = packet.UnitInfo[i].i32UnitKind;
                    // The displayed count comes from RewardUnitCount, not from the i32Cnt that was
                    // added to the territory.
                    rewardData._Count = packet.RewardUnitCount[i];

                    rewardDatas.Add(i, rewardData);

                    BaseTable.NrUnitInfo _nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(packet.UnitInfo[i].i32UnitKind, unitType);
                    if (_nrUnitInfo != null)
                    {
                        if (_nrUnitInfo.Type == 2)
                        {
                            // Any rewarded unit of table Type 2 turns off the new-unit condition
                            // notice.
                            NrTSingleton<CTerritory>.Instance.ShowNewUnitConditionButtonNotice(false);
                        }
                    }
                }
                // The action flags are added on this path and again on the else path, so every
                // successful packet applies them.
                NrTSingleton<CUser>.Instance.AddActionFlag(packet.ActionFlage);

                // 아이템
                int iIndex = nUnitCnt;
                // Item kinds missing from the item table are skipped, but the key still advances
                // with i, so keys can have gaps. For example, with nUnitCnt 2 and items [valid,
                // unknown, valid], the keys are 2 and 4.
                for (int i = 0; i < packet.Reward_item_kind.Length; ++i)
                {
                    if (null == NrTSingleton<BaseTable.TableItem>.Instance.Get(packet.Reward_item_kind[i]))
                        continue;

                    RewardData rewardData = new RewardData();
                    rewardData._Type = RewardData.RewardType.Item;
                    rewardData._Kind = packet.Reward_item_kind[i];
                    rewardData._Count = packet.Reward_item_num[i];
                    rewardDatas.Add(iIndex + i, rewardData);
                }
                #endregion

                if (!is_infantry_tutorial_complete)
                {
                    // The full result dialog gets destroy rate, resources taken versus target,
                    // used units and items, rewards and support units. The score is fixed at 0.
                    BattleResultDlg battleResultDlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME);
                    if (null != battleResultDlg)
                    {
                        global::BattleResultDlg.UIInfo uiInfo = new global::BattleResultDlg.UIInfo();
                        uiInfo.DestroyRate = packet.DestroyPercent;
                        uiInfo.GetScore = 0;
                        uiInfo.GetRice = packet.TakeRice;
                        uiInfo.TotalRice = packet.TargetRice;
                        uiInfo.GetTree = packet.TakeTree;
                        uiInfo.TotalTree = packet.TargetTree;
                        uiInfo.UsedUnitData = usedUnitDatas;
                        uiInfo.UsedItemData = useditemDatas;
                        uiInfo.IsShowDestroyRate = true;
                        uiInfo.IsShowScore = true;
                        uiInfo.IsShowGetRice = true;
                        uiInfo.IsShowGetTree = true;
                        uiInfo.IsShowUsedResource = true;
                        uiInfo.IsShowUsedUnit = true;
                        uiInfo.IsQuest = true;
                        // The completion UI depends on the state before this packet, so it appears
                        // only when the quest had not been completed earlier.
                        uiInfo.IsShowQuestCompleteUI = !is_before_complete;
                        uiInfo.IsComplete = is_complete;
                        uiInfo.RewardData = rewardDatas;
                        uiInfo.SupportUnitData = supportUnitDatas;

                        uiInfo.Star = packet.TakeStar;
                        uiInfo.Cash = packet.TakeCash;
                        uiInfo.RuneKind = packet.Reward_Rune_kind;
                        uiInfo.RuneLevel = packet.Reward_Rune_level;
                        // Formats the quest ID as zero-padded parts, e.g. package 1, group 2,
                        // quest 5 gives 001.02.005.
                        uiInfo.QuestKind = string.Format("{0:D3}.{1:D2}.{2:D3}", packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);

                        // The dialog is reset before new values are set, so nothing from an
                        // earlier battle carries over.
                        battleResultDlg.ResetAndInitValue();
                        battleResultDlg.SetAndActionUI(uiInfo);

                        // Below 100 percent destruction the dialog opens directly. At 100 percent
                        // or more, opening is left to BattleResultDlgManager; the flag is false
                        // here and true in the tutorial branch.
                        if (packet.DestroyPercent < 100)
                            battleResultDlg.Open();
                        else
                            NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(false);
                    }
                }
                else
                {
                    // The tutorial dialog gets only destroy rate, completion, stars, cash and
                    // quest ID.
                    BattleResultTutoDlg battleResultTutoDlg = UIFormManager.Instance.GetUIForm<BattleResultTutoDlg>(BattleResultTutoDlg.FORM_NAME);
                    if (null != battleResultTutoDlg)
                    {
                        global::BattleResultTutoDlg.UIInfo uiInfo = new BattleResultTutoDlg.UIInfo();
                        uiInfo.DestroyRate = packet.DestroyPercent;
                        uiInfo.IsComplete = is_complete;
                        uiInfo.Star = packet.TakeStar;
                        uiInfo.Cash = packet.TakeCash;
                        uiInfo.QuestKind = string.Format("{0:D3}.{1:D2}.{2:D3}", packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
                        battleResultTutoDlg.SetUI(uiInfo);

                        if (packet.DestroyPercent < 100)
                            battleResultTutoDlg.Open();
                        else
                            NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(true);
                    }
                }

                // 튜토리얼 부분 업적 예외 처리
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.STRATUS_QUEST_SUCCESS, 1);

                // 퀘스트 진행 로그
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "모드 별", "Realm-Train");
                // The quest's position in its package. Position 0 adds a funnel event chosen by
                // quest kind 2 or 4; other kinds add none.
                int iRealmQuestIndex = NrTSingleton<QuestManager>.Instance.Order(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
                if (is_complete)
                {
                    // Success and failure each send their own scenario event and placement name.
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Realm-Train", iRealmQuestIndex.ToString(), "임무 성공");
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("RealmTrainWin");

                    if (0 == iRealmQuestIndex)
                    {
                        switch (packet.QuestKind)
                        {
                            case 2: //전투 퀘스트
                                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Realm 튜토리얼 1 종료 결과창"); break;
                            case 4: //기본 튜토리얼 3 만단위 유닛을 시즈
                                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Realm 튜토리얼 2 종료 결과창"); break;
                        }
                    }
                }
                else
                {
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Realm-Train", iRealmQuestIndex.ToString(), "임무 실패");
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("RealmTrainLose");
                }

                // Currency events are sent only for positive amounts. The n0 format uses the
                // current culture's group separators, e.g. 12345 becomes 12,345 under en-US.
                if (0 < packet.TakeCash)
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(획득)", "Realm-Train보상", packet.TakeCash.ToString("n0"));
                if (0 < packet.TakeRice)
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(획득)", "Realm-Train보상", packet.TakeRice.ToString("n0"));
                if (0 < packet.TakeExploit)
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Merit point(획득)", "Story 보상", packet.TakeExploit.ToString("n0"));
            }
            else
            {
                // Reads the stored before-disconnect flag; only a stored 1 counts. All four stored
                // completion keys are deleted right after, so the flag is used once.
                bool isBeforeDisconnect = (PlayerPrefs.HasKey("Complete_Quest_BeforeDisconnect") && PlayerPrefs.GetInt("Complete_Quest_BeforeDisconnect") == 1) ? true : false;
                NDebug.Log("저장되어있는 정보 지움 BeforeDisConnect : {0}", isBeforeDisconnect);
                PlayerPrefs.DeleteKey("Complete_Quest_BeforeDisconnect");
                PlayerPrefs.DeleteKey("Complete_Quest_Number");
                PlayerPrefs.DeleteKey("Complete_Quest_Status");
                PlayerPrefs.DeleteKey("Complete_Quest_UID");

                NrTSingleton<CUser>.Instance.AddActionFlag(packet.ActionFlage);

                // Exploit is set from the server total, and only when some was taken in this
                // result.
                if (0 < packet.TakeExploit)
                    NrTSingleton<CTerritory>.Instance.SetExploit(packet.TotalExploit);

                // PVP : 보상받은 영자 처리
                for (int i = 0; i < (int)global::GameDef.RESERVENATION.MAX_RESERVENATION_UNIT_NUM; ++i)
                {
                    // Each reservation slot holds at most one general reward. Empty slots are
                    // skipped; non-general kinds and counts other than 1 are logged and skipped.
                    int iUnitKind = packet.UnitInfo[i].i32UnitKind;
                    if (0 == iUnitKind)
                        continue;

                    if (false == global::GameDef.IsGeneral(iUnitKind))
                    {
                        UnityEngine.Debug.LogError("Error! " + iUnitKind + " is GeneralKind ??");
                        continue;
                    }

                    if (1 != packet.UnitInfo[i].i32Cnt)
                    {
                        UnityEngine.Debug.LogError("Error! " + packet.UnitInfo[i].i32Cnt + " Count is 1 ??");
                        continue;
                    }

                    Simulator.PVP_REINFORCEMENT_INFO ReinforceInfo = new Simulator.PVP_REINFORCEMENT_INFO();
                    ReinforceInfo.Kind = packet.UnitInfo[i].i32UnitKind;
                    // Level comes from i32Cnt, which the check above fixes at 1, and experience
                    // starts at 0.
                    ReinforceInfo.Level = packet.UnitInfo[i].i32Cnt;
                    ReinforceInfo.Exp = 0;

                    global::NrTSingleton<global::MyInfoManager>.Instance.SetInfo(ReinforceInfo);

                    // UI 테이블이 가지고 있는 데이타로 초기화 과정 필요. Fix 역할 담당.
                    global::PVP_MyInfoDlg myInfoDlg = global::UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");
                    // The info dialog is refreshed right after SetInfo so it shows the new
                    // general.
                    myInfoDlg.UpdateInfo(true);

                    // 배운 유닛을 등록했다가 Lobby에서 Dlg를 띄워준다.
                    global::NrTSingleton<global::HelpUnitUIManager>.Instance.AddHelpUnitQueue(ReinforceInfo.Kind);

                    // Movie도 동일, TableInfo에 Code로만 찾을 수 있음.
                    string _unitCode = string.Format("{0}.mp4", global::NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(ReinforceInfo.Kind,
                        BaseTable.NrUnitInfoType.INFO).Code);
                    // The movie file name is the unit's INFO table Code followed by .mp4. The
                    // movie is queued, not played here.
                    global::NrTSingleton<global::MoviePlayer>.Instance.AddMovieQueue(_unitCode);

                    // 영자 보유 수를 FiveRocks에 전달
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Character", "영웅 보유수"
                    , NrTSingleton<CTerritory>.Instance.GetGeneralCount().ToString()
                    , NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString());

                    // 테이블에도 적용해준다
                    NrTSingleton<GeneralInfoUtil>.Instance.AddGeneralInUserTable(packet.UnitInfo[i].i32UnitKind);
                }

                // Only the viewer's quest flag is cleared on this path; the BattleRoom flag is
                // left as it is.
                BattleRoomViewer.IsQuest = false;
                NrTSingleton<QuestManager>.Instance.Completed();

                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();


                // The sound and result dialog are skipped only when the result was stored before a
                // disconnect and no battle room exists.
                if (false == isBeforeDisconnect || null != SimBattleStage.battleRoom)
                {
                    // The win or lose sound is picked by completion and played in force mode.
                    AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, is_complete ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE);
                    UIFormManager.Instance.CloseForReleaseUIForm<AttackMainPvPDlg>();
                    PVP_BattleResultDlg battleResultDlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);

                    if (null != battleResultDlg)
                    {
                        // Campaign rewards are set only when the user has a slot in the PvP room;
                        // -1 means none. The dialog opens either way.
                        int UserSlot = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(NrTSingleton<CUser>.Instance.UID);
                        if (UserSlot != -1)
                        {
                            // Cash earned is total minus the snapshot taken before rewards,
                            // floored at 0. For example, 120 before and 100 total gives 0. Only
                            // the first reserve slot's unit kind is passed as the general reward.
                            int _addCash = packet.TotalCash - cash;
                            if (_addCash < 0)
                                _addCash = 0;

                            battleResultDlg.SetCampainReward(is_complete, 
                                0,
                                _addCash,
                                packet.TakeExploit,
                                packet.UnitInfo[0].i32UnitKind,
                                packet.Reward_Rune_kind,
                                packet.Reward_Rune_level);
                        }

                        battleResultDlg.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_QUEST);
                    }
                }
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.STORY_COMPLATE, 1);

                // 퀘스트 진행 로그
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "모드 별", "Strategy-Story");
                // Funnel events depend on the quest position: 0 is the tutorial, 1 to 5 are
                // chapters, and 10 sends two extra events. Other positions send none.
                int iQuestIndex = NrTSingleton<QuestManager>.Instance.Order(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
                if (0 == iQuestIndex)
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("Strategy 튜토리얼 종료 결과창");
                else if (iQuestIndex > 0 && iQuestIndex < 6)
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog(string.Format("Strategy Story {0}장 종료 결과창", iQuestIndex));
                else if (10 == iQuestIndex)
                {
                    MAT_TeldeTec.MATEventCall("Stategy_Story_10");
                    NrTSingleton<NPASDKManager>.Instance.FBLogEvent("EVENT_NAME_ACHIEVEMENT");
                }

                // Success and failure events are sent only for positions up to 5. The palace-level
                // event below is sent for every position.
                if (iQuestIndex <= 5)
                {
                    if (is_complete)
                        MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Strategy-Story", iQuestIndex.ToString(), "임무 성공");
                    else
                        MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Strategy-Story", iQuestIndex.ToString(), "임무 실패");
                }

                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Strategy-StroyVsLevel", iQuestIndex.ToString(), NrTSingleton<CTerritory>.Instance.GetPalaceLevel().ToString());

                if (0 < packet.TakeCash)
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(획득)", "Story 보상", packet.TakeCash.ToString("n0"));
                if (is_complete)
                {
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("StrategyStoryWin");
                }
                else
                    MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("StrategyStoryLose");
            }

            // Runs after both paths; generals are reinitialised only when EmptySlotSetting returns
            // true.
            if (NrTSingleton<CUser>.Instance.EmptySlotSetting())
            {
                NrTSingleton<GeneralInfoUtil>.Instance.InitGeneral();
            }
            #endregion
        }

        /// <summary>
        /// Adds Cnt achievement records that follow the main packet. The records must be read in
        /// order from the same deserializer. This packet has no Result check.
        /// </summary>
        public static void GS_ACHIEVEMENT_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            var packet = kDeserializePacket.GetPacket<GAME.GS_ACHIEVEMENT_INFO_NFY>();
            for (int i = 0; i < packet.Cnt; ++i)
            {
                var achievementInfo = kDeserializePacket.GetPacket<COMMON.ACHIEVEMENT_INFO>();
                NrTSingleton<CAchievement>.Instance.Add(achievementInfo.i32Kind, achievementInfo.ui8Step, achievementInfo.i32Param);
            }
        }

        /// <summary>
        /// Updates one achievement's parameter, then always raises the achievement notice and
        /// rechecks NPC guide conditions.
        /// </summary>
        public static void GS_ACHIEVEMENT_INFO_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_ACHIEVEMENT_INFO_UPDATE_NFY packet =
                kDeserializePacket.GetPacket<GAME.GS_ACHIEVEMENT_INFO_UPDATE_NFY>();
            // A nonzero Result is logged as a normal message, not an error, and nothing is
            // updated.
            if (packet.Result != 0)
            {
                NDebug.Log("GS_ACHIEVEMENT_INFO_UPDATE_NFY Result:{0}", packet.Result);
                return;
            }

            NrTSingleton<CAchievement>.Instance.SetParam(packet.Kind, packet.Param);

            // 달성했나 유무
            {
                NrTSingleton<CAchievement>.Instance.SetNotice(true);
            }

            NrTSingleton<NpcGuide>.Instance.CheckCondition();
        }

        /// <summary>
        /// Applies an achievement reward. Cash and rice are captured first, the new step,
        /// resources, experience, level and cash are set as absolute values, and the differences
        /// are logged as gains.
        /// </summary>
        public static void GS_ACHIEVEMENT_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_ACHIEVEMENT_COMPLETE_ACK ackPacket = kDeserializePacket.GetPacket<GAME.GS_ACHIEVEMENT_COMPLETE_ACK>();
            if (ackPacket.Result != 0)
            {
                NDebug.Log("GS_ACHIEVEMENT_COMPLETE_ACK Result:{0}", ackPacket.Result);
                return;
            }

            //이전값 저장
            int iBeforeCash = NrTSingleton<CUser>.Instance.Cash;
            // Captured before SetRice below; reading it later would make the rice gain always 0.
            int iBeforeRice = NrTSingleton<CTerritory>.Instance.GetRice();

            NrTSingleton<CAchievement>.Instance.SetStep(ackPacket.Kind, ackPacket.Step);

            NrTSingleton<CTerritory>.Instance.SetRice(ackPacket.Rice);
            NrTSingleton<CTerritory>.Instance.SetTree(ackPacket.Tree);
            NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

            NrTSingleton<CUser>.Instance.Exp = ackPacket.Exp;
            NrTSingleton<CUser>.Instance.Level = ackPacket.Level;
            NrTSingleton<CUser>.Instance.Cash = ackPacket.Cash;

            // Gains are new minus old, e.g. 500 before and 520 after gives 20. A gain of 0 or less
            // is not logged.
            int iAddCash = ackPacket.Cash - iBeforeCash;
            int iAddRice = ackPacket.Rice - iBeforeRice;

            // The achievement dialog is updated and told of completion only when GetUIForm returns
            // one.
            PvPAchievementDlg pvpDlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3");
            if(null != pvpDlg)
            {
                pvpDlg.SetData(false, ackPacket.Kind);
                pvpDlg.OnComplete_ContentsAchieve();
            }

            NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();


            LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
            if(null != lobbyMainDlg)
            {
                lobbyMainDlg.InvalidateUserData();
            }

            // Shows a system message taken from the text table.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "301"));

            // DESC : NPC가이드 표시
            NrTSingleton<NpcGuide>.Instance.CheckCondition();

            // Firerock 이벤트 수정
            if (0 < iAddCash)
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gem(획득)", "Goals", iAddCash.ToString("n0"));
            if (0 < iAddRice)
                MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Currency", "Gold(획득)", "Goals", iAddRice.ToString("n0"));
        }


        /// <summary>
        /// Stores the daily reward flag and refreshes the attendance dialog. There is no Result
        /// check, and the dialog is used without a null check.
        /// </summary>
        public static void GS_DAY_ATTENDANCE_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_DAY_ATTENDANCE_GET_NFY result = kDeserializePacket.GetPacket<GAME.GS_DAY_ATTENDANCE_GET_NFY>();
            NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete = result.IsRewardComplete;

            AttendanceDlg kAttendenceDlg = UIFormManager.Instance.GetUIForm<AttendanceDlg>(AttendanceDlg.PREFABNAME);
            kAttendenceDlg.update_attendance();
        }

        /// <summary>
        /// Stores the reward count and the next attendance time as given; no UI is refreshed here.
        /// </summary>
        public static void GS_ATTENDANCE_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_ATTENDANCE_GET_NFY result = kDeserializePacket.GetPacket<GAME.GS_ATTENDANCE_GET_NFY>();
            NrTSingleton<CUser>.Instance.attendance_reward_count = result.RewardCount;
            NrTSingleton<CUser>.Instance.next_attendance_time = result.next_attendance_time;
        }

        /// <summary>
        /// 캐시 즉시 생산 결과
        /// </summary>
        /// <param name="kDeserializePacke"></param>
        public static void GS_QUICKMAKECASH_ACK(NkDeserializePacket kDeserializePacke)
        {
            // On success the user's cash is replaced by the server total, then the territory and
            // resource UIs are refreshed.
            GAME.GS_QUICKMAKECASH_ACK kPacket = kDeserializePacke.GetPacket<GAME.GS_QUICKMAKECASH_ACK>();
            if (kPacket.Result != 0)
            {
                NDebug.Log("GS_QUICKMAKECASH_ACK Result:{0}", kPacket.Result);
                return;
            }

            NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;

            NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
        }


        /// <summary>
        /// 포로 즉시생산 결과 -0324
        /// </summary>
        /// <param name="kDeserializePacke"></param>
        public static void GS_QUICKMAKEPRISONER_ACK(NkDeserializePacket kDeserializePacke)
        {
            // On success the prisoner count is replaced by the server value. No UI refresh happens
            // here.
            GAME.GS_QUICKMAKEPRISONER_ACK kPacket = kDeserializePacke.GetPacket<GAME.GS_QUICKMAKEPRISONER_ACK>();
            if (kPacket.Result != 0)
            {
                NDebug.Log("GS_QUICKMAKEPRISONER_ACK Result:{0}", kPacket.Result);
                return;
            }

            NrTSingleton<CTerritory>.Instance.SetPrisonerNum(kPacket.i32PrisonerNum);
        }
    }
}
