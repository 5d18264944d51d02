/*
 * Runs the production queue of a barrack-type unit and several other per-unit battle behaviours.
 * AddWaitUnit charges the player's resource and appends an entry to waitlist, and RemoveWaitUnit
 * lowers an entry's count, refunding it when the removal was ordered. The queue accessors treat
 * the first entry with a positive count as the one in production. MakeUnit_Ai_Execute counts the
 * production timer down every tick but runs the Barrack_AiUpdate state delegate only every half
 * second. The rest covers vehicle boarding, path and angle finding, enemy search, buff-object
 * capture, pulling, fog-of-war sight counting (AddFogSight and SubtractFogSight must pair up) and
 * timed stat growth.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
//-----------------defines-----------------

#region unitscript

//------------------class-------------------
namespace Simulator
{
    // 유닛 개체
    public partial class BattleUnit
    {
        /// <summary>
        /// Remaining production time of the unit being made. MakingUnitCancel sets it to -1 when
        /// nothing is in production, and MakeUnit_CheckTimer counts it down only while it is zero
        /// or more.
        /// </summary>
        public double Barrack_MakeUnitTime
        {
            get { return barrack_makeUnitTime; }
        }

        #region [[유닛 대기열(병영)]] 
        /// <summary>
        /// Returns the live list itself, so callers that change it change this barrack's queue
        /// directly.
        /// </summary>
        public List<WaitUnitInfo> GetWaitList() { return waitlist; }    // 대기리스트 가져오기
        /// <summary>
        /// Queues unitcount units of unitkind, charges cost × unitcount up front and adds make time
        /// × unitcount to totalwaittime. Kinds missing from the make-unit table are treated as tech
        /// upgrades. A new entry is always appended, so the same kind can appear in several
        /// entries.
        /// </summary>
        public void AddWaitUnit(int unitkind, int unitcount, long hostID)     // 대기열 추가
        {
            // When nothing with a positive count is queued, leftover zero-count entries and the
            // accumulated wait time are cleared, so the new order starts from zero.
            if (GetWaitUnitTotalCount() <= 0)
            {
                RemoveAllWaitUnit();
                totalwaittime = 0;
            }

            // These three hold either the tech row values or the make-unit values, depending on
            // which table knows the kind.
            double UpgradeTime = 0;
            int UpgradeAmount = 0;
            int UnitSpace = 0;

            BaseTable.NrPvPMakeUnitInfo makeunitinfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(unitkind, battleRoom.Type);
            if (makeunitinfo == null)
            {
                // Tech path: cost and time come straight from the tech row, and the space is the
                // sum of the Space of every unit kind named by a MAKE_UNIT parameter.
                BaseTable.NrPvpTech pvptechinfo_upgrade = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(unitkind, battleRoom.Type);
                UpgradeAmount = pvptechinfo_upgrade.upgrade_amount;
                UpgradeTime = pvptechinfo_upgrade.upgrade_time;

                // 업그레이드 비용
                for (int i = 0; i < pvptechinfo_upgrade.param_type.Length; i++)
                {
                    if (pvptechinfo_upgrade.param_type[i] == BaseTable.NrPvpTech.eParamType.MAKE_UNIT)
                    {
                        // MAKE_UNIT parameter values are stored as strings and parsed as unit
                        // kinds. A kind missing from the unit table is logged and adds no space.
                        int t_kind = int.Parse(pvptechinfo_upgrade.param_value[i]);
                        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(t_kind, battleRoom.Type);
                        if (unitInfo != null)
                            UnitSpace += unitInfo.Space;
                        else
                            MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + t_kind + " kind 가 Unitinfo에 없습니다.");
                    }
                }
            }
            else
            {
                // Unit path: space comes from the unit table for this room's info type, and cost
                // and time come from the player, which may adjust the raw table values.
                BaseTable.NrUnitInfoType infotype = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
                BaseTable.NrUnitInfo uniteepProduceInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitkind, infotype);
                UnitSpace = uniteepProduceInfo.Space;

                UpgradeAmount = CurPlayer.GetUnitMakeCost(makeunitinfo);
                UpgradeTime = CurPlayer.GetUnitMakeTime(makeunitinfo);
            }

            // Generals are charged differently from other kinds. On a first purchase the make cost
            // and the first-make time apply. On a repeat purchase the remake cost applies, and the
            // time set above is kept.
            if (GameDef.IsGeneral(unitkind))
            {
                if (curPlayer.isFirstGeneral(unitkind) == true)
                {//최초 영웅 구매와 영웅 재구매 차액 책정
                    curPlayer.SubtractAmount(CurPlayer.GetUnitMakeCost(makeunitinfo) * unitcount);
                    UpgradeTime = CurPlayer.GetUnitFirstMakeTime(makeunitinfo);
                }
                else
                    curPlayer.SubtractAmount(CurPlayer.GetUnitRemakeCost(makeunitinfo) * unitcount);
            }
            else
                curPlayer.SubtractAmount(UpgradeAmount * unitcount);

            // Example: a make time of 10 and a unitcount of 3 add 30 to totalwaittime.
            // RemoveWaitUnit subtracts the same per-unit amount on an ordered removal.
            totalwaittime += UpgradeTime * unitcount;

            // 영웅 유닛에 의한 유닛 스폰일 때만
            if (hostID > 0)
            {
                // A hostID above zero marks units spawned for a general. That general's
                // generalUnitSpace grows by one per order, not per unit, and RemoveWaitUnit undoes
                // it per ordered removal.
                BattleUnit hostUnit = curPlayer.GetGeneral(hostID);
                if (hostUnit != null)
                    hostUnit.generalUnitSpace++;
            }

            WaitUnitInfo info2 = new WaitUnitInfo();
            info2.UnitKind = unitkind;
            info2.UnitCount = unitcount;
            info2.UnitSpace = UnitSpace;
            info2.HostID = hostID;
            waitlist.Add(info2);
        }

        /// <summary>
        /// Rebuilds waitlist keeping only entries with a positive count, in their original order.
        /// This is how emptied entries leave the queue.
        /// </summary>
        private void RemoveCountZeroKind()
        {
            List<WaitUnitInfo> nameList = new List<WaitUnitInfo>();

            for (int i = 0; i < waitlist.Count; i++)
            {
                if (waitlist[i].UnitCount <= 0)
                    continue;

                nameList.Add(waitlist[i]);
            }

            waitlist.Clear();

            for (int i = 0; i < nameList.Count; i++)
            {
                waitlist.Add(nameList[i]);
            }
        }

        /// <summary>
        /// Relabels every entry of prekind as changekind. Count, space and HostID stay as recorded
        /// at order time.
        /// </summary>
        public void ChangeWaitUnit(int prekind, int changekind)
        {
            for (int i = 0; i < waitlist.Count; i++)
            {
                if (waitlist[i].UnitKind == prekind)
                {
                    waitlist[i].UnitKind = changekind;
                }
            }
        }

        /// <summary>
        /// Drains every queued unit of removeUnitKind one at a time, each with a refund. The index
        /// is not advanced after a removal: either the entry is gone and the next one has moved
        /// into slot i, or it still matches and loses another unit.
        /// </summary>
        public void UpgradeRemoveChangeUnit(int removeUnitKind)
        {
            if (GameDef.IsTargetDead(this))
                return;

            int i = 0;
            while (i < waitlist.Count)
            {
                if (waitlist[i].UnitKind == removeUnitKind)
                {
                    // When the entry is the front kind with one unit or fewer left, production is
                    // cancelled first, so the timer and the player's space or upgrade state are
                    // reset before the entry disappears.
                    if (isMakingUnit(i))
                        MakingUnitCancel(false);

                    RemoveWaitUnit(i, 1, true);
                    continue;
                }

                i++;
            }
            // The UI is refreshed once, after all removals.
            simViewer.UpdateMakeUnitUI(CurPlayer.uid);
        }

        /// <summary>
        /// 선택한 기술 트리의 페널티에 의한 업그레이드 아이템을 삭제합니다.
        /// </summary>
        /// <param name="choiceTechKind"></param>
        public void UpgradeRemoveChoiceTech(int choiceTechKind)
        {
            // Same draining loop as UpgradeRemoveChangeUnit. The match here is any queued tech
            // whose choiceTech equals choiceTechKind. Entries that are not techs return null from
            // the tech table and are stepped over.
            if (GameDef.IsTargetDead(this))
                return;

            int i = 0;
            while (i < waitlist.Count)
            {
                // Entries whose kind has no tech row skip the check and advance i.
                BaseTable.NrPvpTech data = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(waitlist[i].UnitKind, battleRoom.Type);
                if (data != null)
                {
                    if (data.choiceTech == choiceTechKind)
                    {
                        if (isMakingUnit(i))
                            MakingUnitCancel(false);
                        RemoveWaitUnit(i, 1, true);
                        continue;
                    }
                }
                i++;
            }
            simViewer.UpdateMakeUnitUI(CurPlayer.uid);
        }

        /// <summary>
        /// Removes unitcount units from the entry at index and returns how many remain in it, never
        /// below zero. An out-of-range index returns 0 and changes nothing. Example: an ordered
        /// removal of 1 from an entry of 3 refunds one unit's cost, lowers totalwaittime by one
        /// make time and returns 2.
        /// </summary>
        public int RemoveWaitUnit(int index, int unitcount, bool isOrder)   // 대기열 제거(index)
        {
            if (waitlist.Count <= index)
                return 0;

            int resultCnt = 0;
            int key = waitlist[index].UnitKind;
            double upgrade_cost_time = 0;
            int upcost_amount = 0;

            // The cost and time are looked up again the same way AddWaitUnit charges them, so an
            // ordered removal refunds what an order of the same kind costs now.
            BaseTable.NrPvPMakeUnitInfo makeunitinfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(key, battleRoom.Type);
            if (makeunitinfo == null)
            {
                BaseTable.NrPvpTech pvptechinfo_upgrade = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(key, battleRoom.Type);
                // Techs with the "offering" cost type refund nothing. Any other costType besides
                // "default" also leaves the refund at 0.
                if (pvptechinfo_upgrade.costType == "default")
                    upcost_amount = pvptechinfo_upgrade.upgrade_amount;
                else if (pvptechinfo_upgrade.costType == "offering")
                    upcost_amount = 0;
                upgrade_cost_time = pvptechinfo_upgrade.upgrade_time;
            }
            else
            {
                upcost_amount = CurPlayer.GetUnitMakeCost(makeunitinfo);
                upgrade_cost_time = CurPlayer.GetUnitMakeTime(makeunitinfo);
            }

            // The general first-purchase and repurchase split mirrors AddWaitUnit. The refund,
            // like the charge, uses the player's current first-general state.
            if (GameDef.IsGeneral(key))
            {
                if (curPlayer.isFirstGeneral(key) == true)
                {
                    if (isOrder == true)
                        curPlayer.AddAmount(CurPlayer.GetUnitMakeCost(makeunitinfo) * unitcount);
                    upgrade_cost_time = CurPlayer.GetUnitFirstMakeTime(makeunitinfo);
                }
                else
                {
                    if (isOrder == true)
                        curPlayer.AddAmount(CurPlayer.GetUnitRemakeCost(makeunitinfo) * unitcount);
                }
            }
            else
            {
                if (isOrder == true)
                    curPlayer.AddAmount(upcost_amount * unitcount);
            }

            // Only ordered removals give back wait time and host space. A removal with isOrder
            // false still lowers the count, but refunds nothing and leaves totalwaittime and the
            // host's generalUnitSpace alone.
            if (isOrder == true)
            {
                totalwaittime -= upgrade_cost_time * unitcount;

                // 영웅 유닛에 의한 유닛 스폰일 때만
                if (waitlist[index].HostID > 0)
                {
                    BattleUnit hostUnit = curPlayer.GetGeneral(waitlist[index].HostID);
                    if (hostUnit != null)
                        hostUnit.generalUnitSpace--;
                }
            }

            // The count can go below zero when unitcount exceeds it. The entry is then purged, and
            // the returned value is clamped below.
            waitlist[index].UnitCount = waitlist[index].UnitCount - unitcount;
            resultCnt = waitlist[index].UnitCount;
            if (waitlist[index].UnitCount <= 0)
            {
                RemoveCountZeroKind();
            }

            if (resultCnt < 0)
                resultCnt = 0;

            // Once this entry is empty, the building effect is switched off.
            if (resultCnt == 0)
            {
                simViewer.PlayBuildingEffect(false);
            }
            return resultCnt;
        }
        /// <summary>
        /// Clears every entry with no refund and no change to totalwaittime.
        /// </summary>
        public void RemoveAllWaitUnit() { waitlist.Clear(); }                 // 대기열 전체 제거

        /// <summary>
        /// Sums the counts across every entry of unitkind, because AddWaitUnit can create several
        /// entries for one kind.
        /// </summary>
        public int GetWaitUnitCount(int unitkind)           // 해당 유닛 대기열 카운트 가져오기
        {
            int count = 0;

            for (int i = 0; i < waitlist.Count; i++)
            {
                if (waitlist[i].UnitKind == unitkind)
                    count = count + waitlist[i].UnitCount;
            }

            if (count < 0)
                count = 0;

            return count;
        }

        /// <summary>
        /// Counts queued entries of general kinds, not units, so a single entry of 3 generals
        /// counts as 1.
        /// </summary>
        public int Get_WaitGeneralCount()
        {
            int count = 0;

            for (int i = 0; i < waitlist.Count; i++)
            {
                if (GameDef.IsGeneral(waitlist[i].UnitKind) == true)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Total queued units over all entries. AddWaitUnit treats 0 as an empty queue and resets
        /// it.
        /// </summary>
        public int GetWaitUnitTotalCount()                  // 대기열 토탈 카운트 가져오기
        {
            int count = 0;

            for (int i = 0; i < waitlist.Count; i++)
            {
                count = count + waitlist[i].UnitCount;
            }

            if (count < 0)
                count = 0;

            return count;
        }

        /// <summary>
        /// Space is per unit. Example: 2 units of space 3 plus 1 unit of space 5 give 11.
        /// </summary>
        public int GetWaitUnitTotalSpace()                  // 대기열 토탈 스페이스 가져오기
        {
            int totalSpace = 0;

            for (int i = 0; i < waitlist.Count; i++)
            {
                totalSpace += waitlist[i].UnitCount * waitlist[i].UnitSpace;
            }

            if (totalSpace < 0)
                totalSpace = 0;

            return totalSpace;
        }

        /// <summary>
        /// The front of the queue is the first entry with a positive count. -1 means nothing is
        /// queued.
        /// </summary>
        public int GetMakingUnitKind()                              // 현재 생산되는 유닛 종류 가져오기
        {
            for (int i = 0; i < waitlist.Count; i++)
            {
                if (waitlist[i].UnitCount > 0)
                {
                    return waitlist[i].UnitKind;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the count of the last entry whose kind equals the front kind, not a sum over all
        /// such entries. Returns 0 when the queue is empty.
        /// </summary>
        public int GetMakingUnitCount()                             // 현재 생산되는 유닛 카운트 가져오기
        {
            int kind = GetMakingUnitKind();

            if (kind == -1)
                return 0;

            int count = 0;

            for (int i = 0; i < waitlist.Count; i++)
            {
                if (waitlist[i].UnitKind == kind)
                    count = waitlist[i].UnitCount;
            }
            return count;
        }

        /// <summary>
        /// Does no bounds check, so index must be valid. A negative count reads as 0.
        /// </summary>
        public int GetMakingUnitCnt(int index)                             // 현재 생산되는 유닛 카운트 가져오기
        {
            int count = 0;
            count = waitlist[index].UnitCount;
            if (count < 0)
                count = 0;

            return count;
        }

        /// <summary>
        /// Like GetMakingUnitCount, this takes the HostID of the last entry matching the front
        /// kind. Returns 0 when nothing is queued.
        /// </summary>
        public long GetMakingUnitHostID()                             // 현재 생산되는 유닛의 HostID 가져오기
        {
            int kind = GetMakingUnitKind();

            if (kind == -1)
                return 0;

            long hostID = 0;

            for (int i = 0; i < waitlist.Count; i++)
            {
                if (waitlist[i].UnitKind == kind)
                    hostID = waitlist[i].HostID;
            }

            return hostID;
        }

        /// <summary>
        /// True only when the entry's kind equals the front kind and that entry holds one unit or
        /// fewer. Only in that case does removing one unit end the current production. The match is
        /// by kind, so a later entry of the front kind also qualifies.
        /// </summary>
        public bool isMakingUnit(int _index)                                // 제거 대상이 생산중인 유닛인지 확인
        {
            if (waitlist.Count <= _index)
                return false;

            int checkKind = waitlist[_index].UnitKind;
            if (GetMakingUnitKind() == checkKind)
            {
                if (GetMakingUnitCnt(_index) > 1)
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// 유닛 생산을 중지 처리
        /// </summary>
        /// <param name="isBuildingDead"></param>
        public void MakingUnitCancel(bool isBuildingDead)
        {
            // Stops the current production without touching waitlist itself, so callers remove the
            // entry separately. Techs are cancelled through the player. For units, the made kind's
            // space is taken off the player's Total_UnitSpace.
            if (waitlist.Count <= 0)
                return;

            // barrack_makingUnitKind selects the cancel route: a tech row means an upgrade cancel,
            // otherwise a unit-space rollback. isBuildingDead plays no part in the logic here.
            BaseTable.NrPvpTech Info = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);
            if (Info != null)
            {
                curPlayer.UpgradeCancel(ID, barrack_makingUnitKind);
            }
            else
            {
                BaseTable.NrUnitInfoType type = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
                BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(barrack_makingUnitKind, type);
                if (info != null)
                {
                    curPlayer.Total_UnitSpace -= info.Space;
                }
            }

            // These three values mark the barrack as idle, and MakeUnit_CheckTimer stops counting
            // while barrack_makeUnitTime is negative.
            barrack_makingUnitKind = -1;
            barrack_makingUnitCount = 0;
            barrack_makeUnitTime = -1;

            // The gauge is hidden only when at most one unit is left in the whole queue, meaning
            // the one being cancelled.
            if (GetWaitUnitTotalCount() <= 1)
                Show_PVP_BuildingGuage(false, -1, -1);
            // Switching the delegate back to the idle state lets the next AI tick pick the next
            // queued entry.
            Barrack_AiUpdate = Barrack_State_Idle;
        }

        #endregion

        #region [[유닛 대기열(병영) AI]] 
        /// <summary>
        /// Called per logic tick. Returns false only when this is not a barrack or it is dead. A
        /// true return covers ticks that were throttled, frozen or actually processed.
        /// </summary>
        private bool MakeUnit_Ai_Execute()
        {
            // 병영 ai가 아니면
            if (GameDef.IsBarrack(kind) == false)
                return false;

            // 건물이 파괴되었으면
            if (Dead == true)
                return false;

            // In the FREEZING state even the production timer is held.
            if (State == eState.FREEZING)
                return true;

            // The timer runs before the half-second throttle, so production time drains every tick
            // while queue decisions are made at most twice a second.
            MakeUnit_CheckTimer();

            // Example: if the last AI step ran at 10.0, nothing further happens until ElapsedTime
            // reaches 10.5.
            if (BattleRoom.ElapsedTime < barrack_ai_start + 0.5)
                return true;

            // The throttle time is moved forward before the BeFreezing check, so a frozen barrack
            // also waits a full half second before its next attempt.
            barrack_ai_start = BattleRoom.ElapsedTime;

            // 냉각됐으면
            if (BeFreezing == true)
                return true;

            // 생산 유닛을 처리한다.
            Barrack_AiUpdate();

            return true;
        }

        /// <summary>
        /// Counts the production timer down by logicDeltaTime and redraws the gauge from a total
        /// time and the time left. IsWaitTimeStop records whether a production was running this
        /// tick.
        /// </summary>
        private void MakeUnit_CheckTimer()
        {
            // 생산시간이 돌아갈 때 한번만
            if (barrack_makeUnitTime >= 0)
            {
                barrack_makeUnitTime -= logicDeltaTime;

                // A general's total time depends on whether the player has bought that general
                // before, matching the time AddWaitUnit charged.
                if (GameDef.IsGeneral(barrack_makingUnitKind) == true)
                {
                    if (curPlayer.isFirstGeneral(barrack_makingUnitKind) == true)   //최초 영웅 구매와 영웅 재구매 차액 책정
                        Show_PVP_BuildingGuage(true, curPlayer.GetUnitFirstMakeTime(PvPMakeUnitInfo), barrack_makeUnitTime);
                    else
                        Show_PVP_BuildingGuage(true, curPlayer.GetUnitMakeTime(PvPMakeUnitInfo), barrack_makeUnitTime);
                }
                else
                {
                    double makeTime = 0;
                    // A null PvPMakeUnitInfo means the item in production is a tech. Its total
                    // time is the tech's upgrade_time.
                    if (PvPMakeUnitInfo == null)
                    {
                        BaseTable.NrPvpTech data = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);
                        makeTime = data.upgrade_time;
                        // When the player records progress for this barrack and tech, the
                        // remaining time is recomputed from it rather than from the countdown.
                        // Example: an upgrade_time of 30 with 12 recorded gives 18, and recorded
                        // progress of 30 or more gives 0.
                        if (curPlayer.upgrade_time.ContainsKey(ID) == true)
                            if (curPlayer.upgrade_time[ID].ContainsKey(barrack_makingUnitKind) == true)
                            {
                                barrack_makeUnitTime = makeTime - curPlayer.upgrade_time[ID][barrack_makingUnitKind];
                                if (barrack_makeUnitTime < 0)
                                    barrack_makeUnitTime = 0;
                            }
                    }
                    else
                    {
                        makeTime = CurPlayer.GetUnitMakeTime(PvPMakeUnitInfo);
                    }

                    Show_PVP_BuildingGuage(true, makeTime, barrack_makeUnitTime);
                }

                // False while a production timer is running, true when the barrack is idle (time
                // below 0).
                IsWaitTimeStop = false;
            }
            else
                IsWaitTimeStop = true;
        }

        /// <summary>
        /// Caches the make-unit row for the current barrack_makingUnitKind and builds the spawn
        /// slots. It sets isInitialize so that this setup can be told apart from an uninitialized
        /// barrack.
        /// </summary>
        private void AI_Initialize()
        {
            // The row is null when the current kind is a tech. MakeUnit_CheckTimer uses that null
            // to pick the tech timing path.
            PvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(barrack_makingUnitKind, battleRoom.Type);

            SettingBarrackPlacementInfo();

            isInitialize = true;
        }

        /// <summary>
        /// Appends 16 spawn slots around the barrack, starting at its truncated position and
        /// walking a square ring counter to the axis order +X, +Y, -X, -Y. Calling it again appends
        /// a second set.
        /// </summary>
        private void SettingBarrackPlacementInfo()
        {
            int X = (int)Pos.x;
            int Y = (int)Pos.z;
            // Size is the truncated sizeX, and it sets how many steps are taken along each side.
            int Size = (int)sizeX;
            bool isEmpty = true;

            // 주둔소
            if (kind != 15)
            {
                // Example with Size 4: slot 0 is (X,Y), slots 1–4 step X up to X+4, slots 5–8 step
                // Y up to Y+4, slots 9–12 step back to X, and slots 13–15 step Y down to Y+1.
                for (int i = 0; i < 16; i++)
                {
                    UnitPlacementInfo placementInfo = new UnitPlacementInfo();

                    if (i == 0)
                    {
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else if (i <= Size)
                    {
                        X++;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else if (i <= Size * 2)
                    {
                        Y++;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else if (i <= Size * 3)
                    {
                        X--;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else
                    {
                        Y--;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }

                    // Every slot starts empty. isEmpty is never changed in this method.
                    placementInfo.IsEmpty = isEmpty;

                    BarrackPlacementInfo.Add(placementInfo);
                }
            }
            // 좀비 생성기
            else
            {
                // For kind 15 the ring starts three cells lower on Y and every step moves three
                // cells instead of one, giving a wider grid of slots on the same walk order.
                Y -= 3;

                for (int i = 0; i < 16; i++)
                {
                    UnitPlacementInfo placementInfo = new UnitPlacementInfo();

                    if (i == 0)
                    {
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else if (i <= Size)
                    {
                        X += 3;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else if (i <= Size * 2)
                    {
                        Y += 3;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else if (i <= Size * 3)
                    {
                        X -= 3;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }
                    else
                    {
                        Y -= 3;
                        placementInfo.X = X;
                        placementInfo.Y = Y;
                    }

                    placementInfo.IsEmpty = isEmpty;

                    BarrackPlacementInfo.Add(placementInfo);
                }
            }
        }

        /// <summary>
        /// Puts this unit into _target. A unit already riding something is ignored. The unit is
        /// taken out of normal updating and hidden, and its targeting state is dropped so it finds
        /// new targets after leaving.
        /// </summary>
        public void GetOnVehicle(BattleUnit _target)
        {
            if (isGetOnVehicle != null)
                return;

            // Frame-hash logging records the boarding with the player's nickname and the vehicle's
            // ID and name, only while the logger is active.
            if (battleRoom.simulator.FrameHashLogger.active == true)
            {
                String str = String.Format("[GetOnVehicle] {0} unit:{1} {2}]", curPlayer.NickName, _target.ID, _target.Info.Name);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, str);
            }

            // The pending vehicle target and reservation are cleared, since boarding completes
            // them.
            vehicleTarget = null;
            isGetOnVehicle = _target;
            isReservedVehicle = null;
            createFinish = false;                               //생성 완료 상태 끄기.: 유닛 매니저가 업데이트 하지 않음. 버튼 클릭 이동과정에서 오류 발생하고 있어서 추가.
            // stopUpdate and createFinish are both reset by GetOffVehicle, so the two calls must
            // pair up.
            stopUpdate = true;

            // 모든 타겟을 잊는다.
            // Unit을 이동시키기 전에 반드시 이 함수를 실행 되어야 합니다!
            // 한번 공격한 Target은 이렇게 Clear해 줘야 합니다. 다른 유닛에 도착했다면 find를 다시 할 것이기 때문입니다.
            Target = null;
            // The targeting position is zeroed along with Target, so no movement order survives
            // the boarding.
            targetingPosition = Vector3d.zero;
            // Magic cast and called soldiers are cancelled before Stop, leaving nothing in
            // progress while the unit is hidden.
            GeneralUseMagicCancel();
            ResetCallSoldier();
            Stop(); // 정지
            //Unit을 Simulator에 등록 해제해야 한다.
            simViewer.SetActive(false);
            // vehicleRideCnt changes only for riders whose Info.canControl is positive, and
            // GetOffVehicle decrements it under the same test, so the count stays balanced.
            if (Info.canControl > 0) // 주인에 의해서 조작 가능한 운송 수단은 룸에서 움직인다.
                _target.vehicleRideCnt++;
        }

        // 유닛을 탈것에서 꺼냅니다.
        public void GetOffVehicle(BattleUnit _target, Vector3d pos)
        {
            // Logged in the same format as boarding, so the two show up as a pair in the
            // frame-hash log.
            if (battleRoom.simulator.FrameHashLogger.active == true)
            {
                String str = String.Format("[GetOffVehicle] {0} unit:{1} {2}]", curPlayer.NickName, _target.ID, _target.Info.Name);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, str);
            }

            isGetOnVehicle = null;
            createFinish = true;    //생성 완료 정상으로 설정: 유닛매니저가 업데이트 하게함.
            stopUpdate = false;
            // The unit is taken off the vehicle's rider list before warping, so a rider that dies
            // on a failed warp is no longer listed.
            _target.vehicleRide.Remove(this);          //탈것에서 제거.
            // Warp returning false means pos could not take the unit. The unit is then killed
            // rather than left at an unusable spot.
            if (Warp(pos, string.Empty, 0, 0) == false)  // 이동할 위치에 Warp를 하지 못했다면
                Die();  // 유닛을 죽입니다.

            // Zeroing lastTargetingPosition keeps the unit from heading back to an old move target
            // on its own after leaving the vehicle.
            lastTargetingPosition = Vector3d.zero; //배치할때도 사용하는 값, 배치는 움직이구 하는 명렁이 있으면 그곳을 스스로 이동하도록 맞춰져있음

            //Unit을 Simulator에 등록하기 전에 강제로 이동시켜야 한다.
            simViewer.SetPositionForce(CenterPos);
            //Unit을 Simulator에 등록한다.
            simViewer.SetActive(true);
            ResetCallSoldier();
            Stop(); // 일단 멈춥니다.
            // Uses the same Info.canControl test as GetOnVehicle, so each decrement matches an
            // increment.
            if (Info.canControl > 0) // 주인에 의해서 조작 가능한 운송 수단은 룸에서 움직인다.
                _target.vehicleRideCnt--;
        }

        // 타겟 길찾기
        public void GetTargetPath(Vector3d _targetPos)
        {
            // The path is rebuilt from scratch on every call. With no RPMain the list stays empty,
            // because copying an empty list back into itself adds nothing.
            targetPath.Clear();
            // maxCount is passed to SearchPath as 1.
            int maxCount = 1;

            if (battleRoom.RPMain != null)
            {
                bool _isSearchFail;
                targetPath.AddRange(battleRoom.RPMain.SearchPath(Pos, _targetPos, false, maxCount, -1, out _isSearchFail));
            }
            else
            {
                targetPath.AddRange(targetPath.ToArray());
            }
        }

        // 자동으로 타겟을 찾아 각도 리턴
        public double AutoFindAngle()
        {
            double findAngle = -1;

            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return findAngle;

            List<Vector3d> Startlocation = new List<Vector3d>();
            Dictionary<long, BattlePlayer> dic = battleRoom.GetPlayerDic();

            // Only players on other teams who are not yet GameOver count. startLocation's x and y
            // become the world x and z.
            foreach (BattlePlayer val in dic.Values)
            {
                if (!val.GameOver && val.teamID != teamID)
                {
                    Vector3d targetLocation = new Vector3d(val.startLocation.x, 0, val.startLocation.y);
                    Startlocation.Add(targetLocation);
                }
            }

            // When no enemy qualifies, GetTargetPath is not called and targetPath keeps whatever
            // an earlier call left in it.
            if (Startlocation.Count > 0)
            {
                // The choice uses the room's simRandom, so it stays part of the simulation's
                // synced random sequence.
                int randomValue = battleRoom.simRandom.Range(0, Startlocation.Count - 1);
                Vector3d pos = Startlocation[randomValue];

                // 목표를 향한다.
                GetTargetPath(pos);
            }

            // Because of the Count > 1 test, the angle is always taken toward targetPath[1].
            if (targetPath != null && targetPath.Count > 1)
            {
                if (targetPath.Count > 1)
                    findAngle = GetTargetAngle(targetPath[1]);
                else
                    findAngle = GetTargetAngle(targetPath[0]);
            }

            return findAngle;
        }

        /// <summary>
        /// Tests whether any edge of this unit's footprint, shifted by movePos on both axes,
        /// crosses the segment from startLinePos to endLinePos.
        /// </summary>
        public bool IsInLine(Vector2d startLinePos, Vector2d endLinePos, double movePos)              // 사면 중 하나라도 선분에 닿는지 체크
        {
            // The footprint is shrunk on every side by an inset chosen from sizeX: 0 up to size 2,
            // 0.5 above 2 and 0.7 above 4. Example: sizeX 3 and sizeY 3 leave a 2×2 rectangle. The
            // Y edges use the same inset, taken from sizeX.
            double safetySpace = 0;

            if (sizeX > 2)
                safetySpace = 0.5f;
            if (sizeX > 4)
                safetySpace = 0.7f;

            Vector2d LeftupPos = new Vector2d(Pos.x + movePos + safetySpace, Pos.z + movePos + safetySpace);
            Vector2d RightupPos = new Vector2d(Pos.x + movePos + sizeX - safetySpace, Pos.z + movePos + safetySpace);
            Vector2d LeftdownPos = new Vector2d(Pos.x + movePos + safetySpace, Pos.z + movePos + sizeY - safetySpace);
            Vector2d RightdownPos = new Vector2d(Pos.x + movePos + sizeX - safetySpace, Pos.z + movePos + sizeY - safetySpace);

            // The four edges in order: top, right, bottom and left of the inset rectangle.
            bool a = NkArithmeticD.IsIntersection(LeftupPos, RightupPos, startLinePos, endLinePos);
            bool b = NkArithmeticD.IsIntersection(RightupPos, RightdownPos, startLinePos, endLinePos);
            bool c = NkArithmeticD.IsIntersection(RightdownPos, LeftdownPos, startLinePos, endLinePos);
            bool d = NkArithmeticD.IsIntersection(LeftdownPos, LeftupPos, startLinePos, endLinePos);

            if (a == false && b == false && c == false && d == false)
                return false;

            return true;
        }

        /// <summary>
        /// Chooses this unit's Target. A rescan happens at most once a second unless the current
        /// target is dead. When the room's FindEnemy finds nothing, the fallbacks follow the aggro
        /// unit, then the host's target, then SubTarget. Each fallback needs a positive
        /// battle-priority entry.
        /// </summary>
        public void BattleUnitFindEnemy(BattleUnit obj, bool findForce = false)
        {
            if (isAttackTypeNormal == false)  //공격 타입이 독이면, 공격하지 않고 return.
                return;

            // 팔랑크스의 경우 NonAttack이 켜있는 동안 공격하지 않는다.
            if (NonAttack == true || Casting == true)
                return;

            // 팔랑크스의 패시브 스킬에 의해 대상을 determine으로 걸어놓지 않는 한, 유닛은 초당 1회만 재검색을 한다. 동시에 여러 명이 대상을 찾으려고 하며 생기는 트래픽을 줄이는 원리이다.
            if (SyncData.IsT1OverT2(elapsedTime, lastSearchTime))
                searchTarget = true;

            // With no pending rescan and a live Target, the current target is kept and FindEnemy
            // is not called.
            if (searchTarget == false && GameDef.IsTargetDead(Target) == false)   // Target이 정해져 있고 살아있으면 교체할 필요가 없다.
                return;

            // obj and findForce are passed straight to the room search. A null result means no new
            // enemy was found.
            BattleUnit target = battleRoom.FindEnemy(obj, findForce);

            // 완전 새로운 타겟을 발견하지 못했다면
            if (target == null)
            {
                // 추가된 유닛의 owner가 나를 공격해서 추가된 유닛.최우선 타겟
                if (GameDef.IsTargetLive(targetAggroUnit) && targetAggroUnit.invincible == false)
                {
                    // The fallbacks form an else-if chain. A live aggro unit with priority 0
                    // blocks the host-target and SubTarget options for this call, and Target stays
                    // as it was.
                    int priority = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(Kind, targetAggroUnit.Kind, battleRoom.Type);
                    if (priority > 0)
                        Target = targetAggroUnit;
                }
                else if (GameDef.IsTargetLive(hostTarget) && GameDef.IsTargetLive(hostTarget.Target) && hostTarget.Target.invincible == false)
                {
                    int priority = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(Kind, hostTarget.Target.Kind, battleRoom.Type);
                    if (priority > 0)
                        Target = hostTarget.Target;
                }
                else if (GameDef.IsTargetLive(SubTarget) && SubTarget.invincible == false)
                {
                    // SubTarget 이 안개 속에 있으면 SubTarget 에서 제외
                    if (this.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && isTargetInFog(SubTarget))
                        SubTarget = null;
                    else if (SubTarget.teamID != teamID)
                    {
                        int priority = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriority(Kind, SubTarget.Kind, battleRoom.Type);
                        if (priority > 0)
                            Target = SubTarget;
                    }
                }
                else if (GameDef.IsTargetDead(Target))     // 이전 가지고 있던 타겟도 죽었다면
                    Target = null;
            }
            // Target도 새로 찾았거나 이전 Target이 아직 죽지 않았다면
            else if (GameDef.IsTargetDead(Target) || target != Target)
            {
                // A new find replaces a dead Target or one that differs from it. The exception:
                // while the current Target is alive, switching to the live ObstacleTarget is
                // refused.
                bool changeTarget = true;
                if (GameDef.IsTargetLive(Target) && GameDef.IsTargetLive(ObstacleTarget))       // 타겟을 바꾸려 한다면.. 막는 유닛으로 바꾸는지 체크
                {
                    if (ObstacleTarget == target)                                                 // 막는 유닛도 바꿀려 한다면..
                    {
                        changeTarget = false;
                    }
                }

                // On a switch ObstacleTarget is cleared, so the blocking unit no longer holds back
                // later changes.
                if (changeTarget == true)
                {
                    ObstacleTarget = null;
                    Target = target;
                }
            }

            // An invincible target is dropped whatever path chose it.
            if (GameDef.IsTargetLive(Target))
                if (Target.invincible == true)
                    Target = null;

            // The one-second wait starts only when a live target is held. Without one, the next
            // call searches again.
            if (GameDef.IsTargetLive(Target))
            {
                lastSearchTime = elapsedTime + 1; // 1초뒤에 다시 검색을 한다
                searchTarget = false;
            }

            // The log line shows the room search result itself, not the Target that was finally
            // kept.
            if (battleRoom.simulator.FrameHashLogger.active == true)
            {
                if (target != null)
                {
                    String str = String.Format("[Find : {0} {1}.{2} > {3}.{4}]", CurPlayer.NickName, ID, Info.Name, target.ID, target.Info.Name);
                    battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, str);
                }
                else
                {
                    String str = String.Format("[Find : {0} {1}.{2} > null]", CurPlayer.NickName, ID, Info.Name);
                    battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, str);
                }
            }
        }

        /// <summary>
        /// 유이쪽 Magic을 사용 중이라면 해당 Magic데이터를 가져온다.
        /// </summary>
        /// <returns></returns>
        public BaseTable.NrMagicInfo GetUseMagicInfo()
        {
            // Only the first entry in magics is reported as the magic in use. Returns null when
            // there is none.
            if (magics.Count > 0)
                return magics[0].GetMagicInfo();

            return null;
        }

        /// <summary>
        /// 유이쪽에 마법 객체를 가져온다.
        /// </summary>
        /// <returns></returns>
        public BattleMagicObj GetMagics(int magicKind)
        {
            // Returns the first magic object whose magicKind matches, or null.
            for (int i = 0; i < magics.Count; i++)
            {
                if (magics[i].magicKind == magicKind)
                    return magics[i];
            }

            return null;
        }

        /// <summary>
        /// Polled on a unit that carries a buffObject, at most every 0.5 s of elapsed time. After a
        /// capture it waits for the removal time and then removes the unit. Before that it looks
        /// for a General of another uid touching the object.
        /// </summary>
        public void BuffObjectCheck()
        {
            if (buffObject == null)
                return;

            // lastBuffObjectCheck holds the next allowed check time, not the last one.
            if (lastBuffObjectCheck > elapsedTime)
                return;

            lastBuffObjectCheck = elapsedTime + 0.5f;

            // Once BuffObjectAction has set a removal time, capture checks stop. The unit is
            // removed on the first check after that time.
            if (buffObjectRemoveTime > 0)
            {
                if (buffObjectRemoveTime < elapsedTime)
                {
                    buffObjectRemoveTime = 0f;
                    buffObject = null;
                    RemoveUnit();
                }
                return;
            }

            bool isCatch = false;
            BattleUnit catchUnit = null;

            // 활성화 주체가 유닛일 경우
            if (buffObject.captureType == BaseTable.NrPvpBuffObject.eCaptureType.UNIT)
            {
                // Candidates come from the room's spatial query around CenterPos with 2 as its
                // distance argument. The edge-distance test below then decides actual contact.
                List<BattleUnit> lists = battleRoom.GetUnitInDivideDist(CenterPos, 2);
                for (int i = 0; i < lists.Count; i++)
                {
                    BattleUnit obj = lists[i];

                    if (GameDef.IsTargetDead(obj) == true)
                        continue;

                    // Only living Generals whose uid differs from this object's can capture it.
                    if (obj.unitType != GameDef.eUnitType.General)
                        continue;

                    if (obj.uid == uid)
                        continue;

                    // Distance is measured between rectangle sides, not centres, so large units
                    // touch sooner. The first candidate under 0.5 wins and the scan stops.
                    double distanceToTarget = GetRectSideDistance(CenterPos, sizeX, sizeY, obj.CenterPos, obj.sizeX, obj.sizeY);
                    if (SyncData.IsT1OverT2(0.5, distanceToTarget) == true)
                    {
                        isCatch = true;
                        catchUnit = obj;
                        break;
                    }
                }
            }

            // Capture needs a capture type of UNIT. For any other captureType isCatch stays false
            // and nothing happens here.
            if (isCatch == true)
            {
                if (GameDef.IsTargetLive(catchUnit) == true)
                    BuffObjectAction(catchUnit);
            }
        }

        /// <summary>
        /// Triggers the buff object for activeUnit. The call refuses (false) when there is no
        /// object, the activator is dead, the object already fired, a team restriction fails or the
        /// magic row is missing. On success it fires the magic once, then makes the object
        /// invincible and untargetable until its scheduled removal.
        /// </summary>
        public bool BuffObjectAction(BattleUnit activeUnit)
        {
            if (buffObject == null || GameDef.IsTargetDead(activeUnit) == true)
                return false;

            // A positive buffObjectRemoveTime means it already fired, which keeps the object
            // single-use.
            if (buffObjectRemoveTime > 0)
                return false;

            // 지정한 팀만 걸릴 수 있게 설정되어 있을 경우
            if (buffObject.captureTeamID >= 0)
                if (buffObject.captureTeamID != activeUnit.teamID)
                    return false;

            if (buffObject.notifyMessageKey >= 0)
                battleRoom.simBattleViewer.SetSystemNotifyMessage(buffObject.notifyMessageKey, "", "", activeUnit.uid);

            BaseTable.NrMagicInfo magicData = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(buffObject.magicKind, BattleRoom.Type);
            if (magicData == null)
            {
                MPLOG.LogServerError("[BuffObjectAction] buff object is NULL " + buffObject.magicKind);
                return false;
            }

            // When the activator has a live host, the magic is created for the host instead.
            if (GameDef.IsTargetLive(activeUnit.hostTarget) == true)
                activeUnit = activeUnit.hostTarget;

            BattleMagicAction magicAction = new BattleMagicAction(activeUnit, buffObject.magicKind);
            // The magic is launched from the object's CenterPos as a bullet, through the shared
            // bullet manager.
            bulletMgr.Create(new BattleBullet_Magic(activeUnit, CenterPos, buffObject.magicKind, magicAction));
            // The lingering visual plays for buffObject.removeTime, the same span used for the
            // removal schedule below.
            battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(magicData.MAGIC_EFFECT, CenterPos, magicData.TARGET_AREA * 2, magicData.KEEPTIME, (float)buffObject.removeTime);
            // Example: elapsedTime 40 and removeTime 5 schedule removal at 45. BuffObjectCheck
            // removes the unit on its first half-second check after 45.
            buffObjectRemoveTime = elapsedTime + buffObject.removeTime;
            simViewer.DeActiveTarget(true);
            invincible = true;
            return true;
        }

        /// <summary>
        /// Per call, moves this unit toward a live pullTarget by logicDeltaTime × pullPower.
        /// Example: a pullPower of 2 and a delta of 0.1 move it 0.2 units.
        /// </summary>
        public void CheckPullOption()
        {
            if (GameDef.IsTargetLive(pullTarget) == true)
            {
                // The direction is measured from CenterPos, but the step below is added to Pos, so
                // the footprint keeps its shape.
                Vector3d pullDir = (pullTarget.CenterPos - CenterPos).normalized * (logicDeltaTime * pullPower);
                pullDir += Pos;
                // The agent adjusts the raw step before the warp, so the final position is the
                // agent's choice rather than the exact pulled point.
                pullDir = agent.AdjustPosition(pullDir, pullTarget.CenterPos);
                agent.Warp(pullDir);
            }
        }
        /// <summary>
        /// 이 유닛 바로 주변의 모든 유닛에게 시야 범위를 추가함.
        /// </summary>
        /// <param name="coordX">시야 범위를 추가할 좌표 X</param>
        /// <param name="coordY">시야 범위를 추가할 좌표 Y</param>
        /// <param name="_sight">추가할 범위</param>
        /// <param name="_teamID">시야 범위를 추가할 팀 ID</param>
        public void AddFogSight(int coordX, int coordY, int _sight, int _teamID)
        {
            // Fog sight is kept only in RTS rooms.
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            // Zero or negative sight, or a negative coordinate, records nothing, and checkAddFog
            // stays false.
            if (_sight <= 0 || coordX < 0 || coordY < 0)
                return;

            // checkAddFog allows one active contribution per unit. A second add before
            // SubtractFogSight is ignored.
            if (checkAddFog == true)
                return;

            // The arguments are stored so SubtractFogSight can undo exactly the same cells, even
            // if the unit has moved since.
            checkAddFog = true;
            checkFogCoodX = coordX;
            checkFogCoodY = coordY;
            checkFogSight = _sight;
            checkTeamID = _teamID;

            int _startX, _startY, _colX, _rowY, _posX, _posY;

            // teamSight holds per-team counts of how many sources see each cell. exploreSight
            // marks cells ever seen. sightTable holds precomputed circle masks indexed by radius.
            short[][,] teamSight = battleRoom.GetTeamSight();
            bool[][,] exploreSight = battleRoom.GetTeamExploreSight();
            bool[][,] sightTable = battleRoom.GetSightTable();

            Vector3d unitCurPos = new Vector3d(checkFogCoodX, 0, checkFogCoodY);
            int navSize = battleRoom.NavService.GetSize();

            // Offsets run from -sight to sight-1 on each axis. Example: sight 3 covers offsets
            // -3..2, a 6×6 block.
            _startX = -checkFogSight;

            for (_colX = 0; _startX < checkFogSight; ++_startX, ++_colX)
            {
                _startY = -checkFogSight;
                for (_rowY = 0; _startY < checkFogSight; ++_startY, ++_rowY)
                {
                    bool isInSight = false;
                    // _colX and _rowY index into the cached mask, and _posX and _posY are the map
                    // cells. Cells outside 0..navSize-1 are skipped, while the mask indices still
                    // advance.
                    _posX = checkFogCoodX + _startX;
                    _posY = checkFogCoodY + _startY;
                    if (_posX < 0 || _posX >= navSize || _posY < 0 || _posY >= navSize)
                        continue;

                    // A cached mask is used when the table has an entry for this radius. Otherwise
                    // the cell counts as seen when its 2D distance from the centre is at most
                    // sight.
                    if (sightTable.Length > checkFogSight) // 계산을 하지 않고 캐싱 된 데이터를 이요함
                    {
                        if (sightTable[checkFogSight][_colX, _rowY])
                            isInSight = true;
                    }
                    else
                    {
                        Vector3d posVec3 = new Vector3d(_posX, 0, _posY);
                        if (NkArithmeticD.Distance2DFromVec3(posVec3, unitCurPos) <= checkFogSight)
                            isInSight = true;
                    }
                    if (isInSight)
                    {
                        // Counting instead of setting a flag lets overlapping sources each add and
                        // later remove their own share.
                        teamSight[checkTeamID][_posX, _posY]++;
                        exploreSight[checkTeamID][_posX, _posY] = true;
                    }
                }
            }
        }

        /// <summary>
        /// 이 유닛 바로 주변의 모든 유닛에게 시야 범위를 빼기함.
        /// </summary>
        public void SubtractFogSight()
        {
            // Undoes the last AddFogSight using the stored centre, radius and team, and only when
            // an add is active.
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (checkFogSight <= 0 || checkFogCoodX < 0 || checkFogCoodY < 0)
                return;

            if (checkAddFog == false)
                return;

            // The flag is cleared first, so a second call does nothing until the next add.
            checkAddFog = false;

            int _startX, _startY, _colX, _rowY, _posX, _posY;

            short[][,] teamSight = battleRoom.GetTeamSight();
            bool[][,] sightTable = battleRoom.GetSightTable();

            Vector3d unitCurPos = new Vector3d(checkFogCoodX, 0, checkFogCoodY);
            int navSize = battleRoom.NavService.GetSize();

            _startX = -checkFogSight;

            // The same square and the same mask test as AddFogSight, so each cell it raised is
            // lowered once.
            for (_colX = 0; _startX < checkFogSight; ++_startX, ++_colX)
            {
                _startY = -checkFogSight;
                for (_rowY = 0; _startY < checkFogSight; ++_startY, ++_rowY)
                {
                    bool isInSight = false;
                    _posX = checkFogCoodX + _startX;
                    _posY = checkFogCoodY + _startY;
                    if (_posX < 0 || _posX >= navSize || _posY < 0 || _posY >= navSize)
                        continue;

                    if (sightTable.Length > checkFogSight) // 계산을 하지 않고 캐싱 된 데이터를 이요함
                    {
                        if (sightTable[checkFogSight][_colX, _rowY])
                            isInSight = true;
                    }
                    else
                    {
                        Vector3d posVec3 = new Vector3d(_posX, 0, _posY);
                        if (NkArithmeticD.Distance2DFromVec3(posVec3, unitCurPos) <= checkFogSight)
                            isInSight = true;
                    }
                    if (isInSight)
                    {
                        // Counts never go below zero. Explored flags stay set.
                        if (teamSight[checkTeamID][_posX, _posY] > 0)
                            teamSight[checkTeamID][_posX, _posY]--;
                    }
                }
            }
        }

        /// <summary>
        /// 시간 훈련을 업데이트한다.
        /// </summary>
        public void UpdateTimeStat()
        {
            // Grows this unit's attack and HP in steps over match time. It runs only in PVP rooms
            // for units with a time-stat row, and is checked at most once a second.
            if (battleRoom.Type != SimBattleRoom.eType.PVP)
                return;

            if (nrPvpTimeStat == null)
                return;

            // lastTimeStatTime holds the next allowed check time.
            if (SyncData.IsT1OverT2(lastTimeStatTime, elapsedTime) == true)
                return;

            lastTimeStatTime = elapsedTime + 1;

            // No growth happens until the table's start time has passed.
            double gapTime = elapsedTime - BaseTable.TablePvpTimeStat.rts_elapsedTime;
            if (gapTime < 0)
                return;

            // Example: a start time of 60, an interval of 30 and an elapsed time of 125 give a gap
            // of 65 and a checkStack of 3. A timeStatStack of 1 then applies 2 steps at once.
            int checkStack = (int)(gapTime / BaseTable.TablePvpTimeStat.rts_intervalTime) + 1;

            // timeStatStack is the number of steps already applied, so each step is granted only
            // once, even after skipped checks.
            if (timeStatStack >= checkStack)
                return;

            // 몇번째 카운트가 진행되었는지 확인한다.
            int apply_cnt = checkStack - timeStatStack;
            timeStatStack = checkStack;

            // Each listed stat gets value × steps, truncated to int. Example: 2.5 × 2 adds 5. Stat
            // types other than AP_ADD and HP_ADD are ignored.
            for (int i = 0; i < nrPvpTimeStat.stat_type.Length; i++)
            {
                switch (nrPvpTimeStat.stat_type[i])
                {
                    // 공격력이 추가될 경우
                    case BaseTable.NrPvpTimeStat.eParamType.AP_ADD:
                        AttackPower += (int)((double)nrPvpTimeStat.stat_value[i].value * apply_cnt);
                        break;
                    // 체력이 추가될 경우
                    case BaseTable.NrPvpTimeStat.eParamType.HP_ADD:
                        // HP_ADD raises both MaxHP and current HP by the same amount, so the
                        // unit's missing HP stays the same.
                        MaxHP += (int)((double)nrPvpTimeStat.stat_value[i].value * apply_cnt);
                        HP += (int)((double)nrPvpTimeStat.stat_value[i].value * apply_cnt);
                        break;
                }
            }
        }
        #endregion

    }
}
#endregion
