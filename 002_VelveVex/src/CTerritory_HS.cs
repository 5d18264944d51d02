/*
 * Extends the same CTerritory singleton with worker accounting, time-reduction queries and
 * natural-object bookkeeping. Regular worker capacity is m_i8AddWorkerCount plus one, and
 * isRegularWorkerAvailable and isCashWorkerAvailable count busy works on BuildingList and
 * m_NaturalObject from the main part of the class. GetSubtractTimeAbleWorks and
 * ExistSubtractTimeAbleWorks share one filter, by command type and by the bits of the
 * time-subtract type. The NO_ methods manage the 20-slot m_NaturalObject array by each object's
 * i64Idx, creating game objects only in the MAIN scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL.GAME;
using ValtaNix;
using BaseTable;
using Quest;

using P = PROTOCOL;

internal partial class CTerritory : NrTSingleton<CTerritory>
{
    #region Field

    /// <summary>
    /// Extra regular workers beyond the base one; the byte addition in AddAddWorkerCount wraps past
    /// 255.
    /// </summary>
    private byte m_i8AddWorkerCount = 0;

    private DateTime _lastUpdatedChatTime;

    /// <summary>
    /// Command types whose remaining time can be reduced; the subtract-time methods skip building
    /// works of any other type.
    /// </summary>
    private List<GameDef.eCOMMAND_TYPE> m_subtractTimeable_workTypes = new List<GameDef.eCOMMAND_TYPE>()
    {
        GameDef.eCOMMAND_TYPE.CREATE,
        GameDef.eCOMMAND_TYPE.UPGRADE,
        GameDef.eCOMMAND_TYPE.REPAIR,
        GameDef.eCOMMAND_TYPE.EXPAND,
        GameDef.eCOMMAND_TYPE.HIRE_GENERAL
    };
    #endregion

    #region Method

    /// <summary>
    /// Horse capacity from the table row attached to each finished kind-40 building.
    /// </summary>
    public int GetMaxHorseCapacity()
    {
        int capacity = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding building = BuildingList[i];
            if(building.kind != 40)
            {
                continue;
            }
            if(building.IsBuilding())
            {
                continue;
            }
            capacity += building.buildinginfo.CAPACITY_HORSE;
        }
        return capacity;
    }

    public DateTime LastUpdatedChatTime
    {
        get { return _lastUpdatedChatTime; }
        set { _lastUpdatedChatTime = value; }
    }

    /// <summary>
    /// Walks the quest packages that match the scene (RTS campaign in RTS, siege otherwise), then
    /// their groups and quests, until a unit reward of generalKind is found. resultQuestKind is
    /// added to rather than reset, so callers pass 0. resultPackageKind ends as the last package
    /// looked at, found or not.
    /// </summary>
    public void GetQuestRewardGeneralInfo(int generalKind, ref int resultPackageKind, ref int resultQuestKind)
    {
        bool found = false;
        for(int i = 0; i < NrTSingleton<QuestManager>.Instance.GetPackageCount(); i++)
        {
            byte packageKind = NrTSingleton<QuestManager>.Instance.GetPackageKindByIndex(i);
            resultPackageKind = packageKind;

            if(Scene.CurScene == Scene.Type.RTS)
            {
                if(!NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(packageKind))
                {
                    continue;
                }
            }
            else if(!NrTSingleton<QuestManager>.Instance.IsSIEGE(packageKind))
            {
                continue;
            }

            Quest.QuestPackage package = NrTSingleton<QuestManager>.Instance.GetPackage(packageKind);
            if(package == null)
            {
                continue;
            }

            for(int j = 0; j < package.GetQuestGroupCount(); j++)
            {
                byte groupKind = package.GetQuestGroupKindByIndex(j);
                if(groupKind <= 0)
                {
                    continue;
                }

                Quest.QuestGroup group = package.GetGroup(groupKind);
                if(group == null)
                {
                    continue;
                }

                for(int k = 0; k < group.GetQuestCount(); k++)
                {
                    short questKind = group.GetQuestKindByIndex(k);
                    if(questKind <= 0)
                    {
                        continue;
                    }

                    Quest.Quest quest = group.GetQuest(questKind);
                    if(quest == null)
                    {
                        continue;
                    }

                    // Counts each quest visited, including the one holding the reward, so finding
                    // it in the third quest visited adds 3.
                    resultQuestKind = resultQuestKind + 1;

                    Quest.QuestReward[] rewards = quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
                    foreach(Quest.QuestReward reward in rewards)
                    {
                        if(reward == null)
                        {
                            continue;
                        }

                        // Reward codes resolve to unit kinds in the origin table for siege and in
                        // the PVP table otherwise.
                        BaseTable.NrUnitInfoType infoType = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? BaseTable.NrUnitInfoType.Origin : BaseTable.NrUnitInfoType.PVP;
                        int unitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(reward.Param1, infoType);
                        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, infoType);
                        if(unitInfo == null)
                        {
                            continue;
                        }

                        if(unitInfo.Type != 2)  // 장수
                        {
                            continue;
                        }

                        if(unitKind == generalKind)
                        {
                            found = true;
                        }

                        if(found) break;
                    }

                    if(found) break;
                }

                if(found) break;
            }

            if(found) break;
        }
    }

    /// <summary>
    /// True for a kind-15 upgrade whose completion time has passed. The building must have a work,
    /// since GetWork's result is used directly.
    /// </summary>
    public bool isWaitingManualExtend(CTerritoryBuilding building)
    {
        CWork work = building.GetWork();
        if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE && building.kind == 15 && work.GetCompleteTime() < PublicMethod.GetServerCurTime())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears and fills three lists for the time-reduction type: building works (bit 1 for create,
    /// upgrade and repair, 8 for expand, 4 for hiring), groups under treatment (bit 2) and
    /// buildings training units (bit 16). ALL takes everything, and completed kind-15 upgrades are
    /// left out.
    /// </summary>
    public void GetSubtractTimeAbleWorks(GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType, List<CTerritoryBuilding> works, List<CTerritoryUnitGroup> generalKind, List<CTerritoryBuilding> unitTraining)
    {
        works.Clear();
        generalKind.Clear();
        unitTraining.Clear();

        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding building = BuildingList[i];
            CWork work = building.GetWork();
            if(work == null)
            {
                continue;
            }

            if(!m_subtractTimeable_workTypes.Contains(work.GetCommandType()))
            {
                continue;
            }

            if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.CREATE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.REPAIR)
            {
                // Example: a type value of 6 has bits 2 and 4, so construction and expansion works
                // are skipped while hiring and treatment are kept.
                if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 1) == 0)
                {
                    continue;
                }
            }
            else if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.EXPAND)
            {
                if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 8) == 0)
                {
                    continue;
                }
            }
            else if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.HIRE_GENERAL && timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 4) == 0)
            {
                continue;
            }

            if(isWaitingManualExtend(building))
            {
                continue;
            }

            works.Add(building);
        }

        foreach(CTerritoryUnitGroup unitgroup in UnitList.Values)
        {
            if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 2) == 0)
            {
                continue;
            }

            if(unitgroup.GetTreatmentCompleteSec() == 0)
            {
                continue;
            }

            generalKind.Add(unitgroup);
        }

        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 16) == 0)
            {
                continue;
            }

            CTerritoryBuilding building = BuildingList[i];
            TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
            if(worker == null)
            {
                continue;
            }

            if(worker.getTrainingUnitKindNum() <= 0)
            {
                continue;
            }

            unitTraining.Add(building);
        }
    }

    /// <summary>
    /// Same filter as GetSubtractTimeAbleWorks but returns at the first match; it has no
    /// isWaitingManualExtend step, so completed kind-15 upgrades count here.
    /// </summary>
    public bool ExistSubtractTimeAbleWorks(GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType)
    {
        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding building = BuildingList[i];
            CWork work = building.GetWork();
            if(work == null)
            {
                continue;
            }

            if(!m_subtractTimeable_workTypes.Contains(work.GetCommandType()))
            {
                continue;
            }

            if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.CREATE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.REPAIR)
            {
                if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 1) == 0)
                {
                    continue;
                }
            }
            else if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.EXPAND)
            {
                if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 8) == 0)
                {
                    continue;
                }
            }
            else if(work.GetCommandType() == GameDef.eCOMMAND_TYPE.HIRE_GENERAL && timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 4) == 0)
            {
                continue;
            }

            return true;
        }

        foreach(CTerritoryUnitGroup unitgroup in UnitList.Values)
        {
            if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 2) == 0)
            {
                continue;
            }

            if(unitgroup.GetTreatmentCompleteSec() == 0)
            {
                continue;
            }

            return true;
        }

        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.ALL && ((int)timeSubtractType & 16) == 0)
            {
                continue;
            }

            CTerritoryBuilding building = BuildingList[i];
            TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
            if(worker == null)
            {
                continue;
            }

            if(worker.getTrainingUnitKindNum() <= 0)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the list and adds buildings whose training worker has at least one unit kind in
    /// training.
    /// </summary>
    public void GetNowTrainingBuildings(List<CTerritoryBuilding> buildings)
    {
        buildings.Clear();
        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding building = BuildingList[i];
            TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
            if(worker == null)
            {
                continue;
            }

            if(worker.getTrainingUnitKindNum() <= 0)
            {
                continue;
            }

            buildings.Add(building);
        }
    }

    public void AddDisposableUnit(int unitKind, int unitCount)
    {
        m_disposableUnit.Add(new CDisposableUnit(unitKind, unitCount));
    }

    /// <summary>
    /// Counts regular workers busy on create, upgrade, repair or reinforce works that use neither
    /// prisoners nor the cash worker, plus natural-object works without the cash worker.
    /// Availability means that count is below the base plus added workers.
    /// </summary>
    public bool isRegularWorkerAvailable()
    {
        byte usedCount = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding building = BuildingList[i];
            CWork work = building.GetWork();
            if(work == null)
            {
                continue;
            }

            GameDef.eCOMMAND_TYPE type = work.GetCommandType();
            if(type == GameDef.eCOMMAND_TYPE.CREATE || type == GameDef.eCOMMAND_TYPE.UPGRADE || type == GameDef.eCOMMAND_TYPE.REPAIR || type == GameDef.eCOMMAND_TYPE.REINFORCE)
            {
                if(!work.Prisoner_used() && !work.cashWorker_used())
                {
                    usedCount++;
                }
            }
        }

        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] == null)
            {
                continue;
            }

            List<CWork> list = m_NaturalObject[i].GetWorkList();
            for(int j = 0; j < list.Count; j++)
            {
                if(!list[j].cashWorker_used())
                {
                    usedCount++;
                }
            }
        }

        if(usedCount >= GetMaxRegularWorkerCount())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The cash worker is available when CashTerritoryWorker accepts the work length and no
    /// building or natural-object work already uses it; when it is busy, needExtend is cleared.
    /// </summary>
    public bool isCashWorkerAvailable(long workTime, ref bool needExtend)
    {
        bool canWork = NrTSingleton<CashTerritoryWorker>.Instance.canWork(PublicMethod.GetServerCurTime(), workTime, ref needExtend);
        bool cashWorkerUsed = false;

        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding building = BuildingList[i];
            CWork work = building.GetWork();
            if(work == null)
            {
                continue;
            }

            GameDef.eCOMMAND_TYPE type = work.GetCommandType();
            if(type == GameDef.eCOMMAND_TYPE.CREATE || type == GameDef.eCOMMAND_TYPE.UPGRADE || type == GameDef.eCOMMAND_TYPE.REPAIR || type == GameDef.eCOMMAND_TYPE.REINFORCE)
            {
                if(work.cashWorker_used())
                {
                    cashWorkerUsed = true;
                    break;
                }
            }
        }

        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] == null)
            {
                continue;
            }

            List<CWork> list = m_NaturalObject[i].GetWorkList();
            for(int j = 0; j < list.Count; j++)
            {
                if(list[j].cashWorker_used())
                {
                    cashWorkerUsed = true;
                    // Breaks only the inner loop; the outer loop goes on, but the flag stays set.
                    break;
                }
            }
        }

        if(cashWorkerUsed)
        {
            needExtend = false;
        }

        if(canWork && !cashWorkerUsed)
        {
            return true;
        }

        return false;
    }

    public int GetDisposableGeneralCount(int kind)
    {
        for(int i = 0; i < m_disposableUnit.Count; i++)
        {
            if(m_disposableUnit[i].m_kind == kind)
            {
                return m_disposableUnit[i].m_count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Limit from the LIMIT_CONQUEST_KING constant, or 3 when that row is missing; with limit 3 and
    /// a count of 3 the general is at max.
    /// </summary>
    public bool isDisposableGeneralMax(int kind)
    {
        int limit = 3;
        BaseTable.NrSiegeConstant constant = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("LIMIT_CONQUEST_KING");
        if(constant != null)
        {
            limit = (int)constant.PARAM[0];
        }
        return limit <= GetDisposableGeneralCount(kind);
    }

    public bool existGeneral(int kind)
    {
        return GetUnitCount(kind) > 0;
    }

    /// <summary>
    /// Appends the stored reinforcements, clamping level at the PVP max with exp set to 0, then one
    /// entry per general group with its level and exp. The stored entries are changed in place by
    /// the clamp.
    /// </summary>
    public void GetPVPReinforcementData(List<Simulator.PVP_REINFORCEMENT_INFO> reinforcements)
    {
        foreach(Simulator.PVP_REINFORCEMENT_INFO reinforcement in NrTSingleton<MyInfoManager>.Instance.GetInfoList().Values)
        {
            if(reinforcement.Kind < 0)
            {
                continue;
            }

            int maxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(reinforcement.Kind, BaseTable.NrUnitInfoType.PVP);
            if(reinforcement.Level >= maxLevel)
            {
                reinforcement.Level = maxLevel;
                reinforcement.Exp = 0;
            }
            reinforcements.Add(reinforcement);
        }

        foreach(CTerritoryUnitGroup unitgroup in UnitList.Values)
        {
            if(!GameDef.IsGeneral(unitgroup.kind))
            {
                continue;
            }

            Simulator.PVP_REINFORCEMENT_INFO general = new Simulator.PVP_REINFORCEMENT_INFO();
            general.Kind = unitgroup.kind;
            general.Level = unitgroup.level;
            general.Exp = unitgroup.exp;
            reinforcements.Add(general);
        }
    }

    /// <summary>
    /// Runs only when open condition 30000 is met: starts the enemy search and, outside tutorials,
    /// moves the selected quest into PrevSelectedQuest and clears the selection.
    /// </summary>
    public void onclick_deployme()
    {
        if(!NrTSingleton<QuestManager>.Instance.Check_Limit_Open(30000))
        {
            return;
        }

        NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(null);

        if(!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
            NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
        }
    }

    #region Natural Object

    /// <summary>
    /// Shows a progress bar only on objects with a removal time above 0 and hides it on the rest.
    /// </summary>
    public void NO_CheckRemove()
    {
        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] != null)
            {
                if(m_NaturalObject[i].GetInfo().i64RemoveTime > 0)
                {
                    m_NaturalObject[i].ShowProgressBar(true);
                }
                else
                {
                    m_NaturalObject[i].ShowProgressBar(false);
                }
            }
        }
    }

    public void NO_ClearList()
    {
        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            m_NaturalObject[i] = null;
        }
    }

    /// <summary>
    /// Stores the object in the first free slot; when all 20 are used it is dropped. The game
    /// object is created only in the MAIN scene.
    /// </summary>
    public void NO_AddList(P.COMMON.NATURAL_OBJECT_INFO info)
    {
        CNaturalObj naturalObj = new CNaturalObj();
        naturalObj.Set(info);

        int index = NO_GetEmptyIDX();
        if(index < 0)
        {
            return;
        }

        m_NaturalObject[index] = naturalObj;

        if(Scene.CurScene == Scene.Type.MAIN)
        {
            naturalObj.CreateGameObject();
        }
    }

    public void NO_ReleaseAllSelectEffect()
    {
        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] != null && null != m_NaturalObject[i].GetComponent())
            {
                m_NaturalObject[i].GetComponent().ReleaseSelect();
            }
        }
    }

    /// <summary>
    /// Removes every slot holding this index, not only the first.
    /// </summary>
    public void NO_RemoveComplete(long i64Idx)
    {
        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] != null && m_NaturalObject[i].GetInfo().i64Idx == i64Idx)
            {
                m_NaturalObject[i].Remove();
                m_NaturalObject[i] = null;
            }
        }
    }

    /// <summary>
    /// Loops to 20, the array's length.
    /// </summary>
    private int NO_GetEmptyIDX()
    {
        int index = -1;
        for(int i = 0; i < 20; i++)
        {
            if(m_NaturalObject[i] == null)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private int NO_GetCnt(CNaturalObj.eNaturalObjectType eType)
    {
        int count = 0;
        for(int i = 0; i < 20; i++)
        {
            if(m_NaturalObject[i] != null && m_NaturalObject[i].GetInfo().i32Type == (int)eType)
            {
                count++;
            }
        }
        return count;
    }

    public void NO_SetState(long i64Idx, CNaturalObj.eObjectState eState)
    {
        CNaturalObj naturalObj = NO_GetObject(i64Idx);
        if(naturalObj != null)
        {
            naturalObj.SetState(eState);
        }
    }

    public void NO_SetWorker(long i64WorkerIDX, long i64TargetIDX, int i32Kind, int i32SkillKind, GameDef.eCOMMAND_TYPE eCommandtype, long i64Completetime, bool bPrisoner_used, bool bCashWorker_used)
    {
        CNaturalObj naturalObj = NO_GetObject(i64TargetIDX);
        if(naturalObj != null)
        {
            naturalObj.SetWork(i64WorkerIDX, NrTSingleton<CUser>.Instance.UID, i64TargetIDX, i32Kind, i32SkillKind, eCommandtype, i64Completetime, bPrisoner_used, bCashWorker_used);
        }
    }

    public void NO_DeleteWorker(long i64TargetIDX, long i64WorkerIDX)
    {
        CNaturalObj naturalObj = NO_GetObject(i64TargetIDX);
        if(naturalObj != null)
        {
            naturalObj.DeleteWork(i64WorkerIDX);
        }
    }

    public void NO_SetRemoveTime(long i64IDX, long i64RemoveTime)
    {
        CNaturalObj naturalObj = NO_GetObject(i64IDX);
        if(naturalObj != null)
        {
            naturalObj.SetRemoveTime(i64RemoveTime);
        }
    }

    public CNaturalObj NO_GetObject(long i64Idx)
    {
        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] != null && m_NaturalObject[i].GetInfo().i64Idx == i64Idx)
            {
                return m_NaturalObject[i];
            }
        }
        return null;
    }

    #endregion

    #region Worker Count

    /// <summary>
    /// Called from SetTerritory with the packet's added worker count.
    /// </summary>
    public void SetAddWorkerCount(byte nWorkerCount)
    {
        m_i8AddWorkerCount = nWorkerCount;
    }

    public void AddAddWorkerCount(byte nAddCount)
    {
        m_i8AddWorkerCount += nAddCount;
    }

    /// <summary>
    /// One base worker plus the added ones, cast to byte.
    /// </summary>
    public byte GetMaxRegularWorkerCount()
    {
        return (byte)(m_i8AddWorkerCount + 1);
    }

    public byte GetAddWorkerCount()
    {
        return m_i8AddWorkerCount;
    }

	#endregion
	
    #endregion
}
