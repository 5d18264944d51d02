/*
 * Holds the client-side copy of another player's territory during a visit. SetTerritory stores the
 * summary and updates the main UI, AddBuilding and AddUnitGroup fill the building and unit
 * dictionaries from protocol records, and the CreateAll methods later turn those records into
 * scene objects. CreateAllUnitObject spreads defensive units over camp buildings through a
 * CampUnitDeployer that uses the plan given to SetCampUnitPlan, so that plan should be set first.
 * Beacon units are stored separately and placed only into the kind 19 building. Initialize empties
 * the collections between visits, and the query methods derive capacities and resource shares from
 * the stored buildings and the building table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teldetec.Framework.Stage;
using UnityEngine;
using static GameDef;
using BaseTable;
using ValtaNix;
using BaseTable;

class CVisitTerritory : NrTSingleton<CVisitTerritory>
{
    /// <summary>
    /// Keyed by building IDX; _addBuildingList keeps the first entry for an IDX and ignores any
    /// later one.
    /// </summary>
    private Dictionary<long, CTerritoryBuilding> BuildingList = new Dictionary<long, CTerritoryBuilding>();
    /// <summary>
    /// Keyed by unit kind; GetUnitGroup adds an empty group on first lookup, so a kind can be
    /// present with a count of zero.
    /// </summary>
    private Dictionary<int, CTerritoryUnitGroup> UnitList = new Dictionary<int, CTerritoryUnitGroup>();
    public short MapUniq;
    public long UID;

    //현재 영지 검색에 따른 파견 정보.
    private Dictionary< long, List<CampUnitData> > campunitdatas;
    /// <summary>
    /// Neither plan dictionary has an initializer, so both stay null until SetCampUnitPlan assigns
    /// them; they are handed unchanged to CampUnitDeployer.
    /// </summary>
    private Dictionary< long, CampGeneralData > campgeneralinfo;
    
    /// <summary>
    /// Set true by AddUnitGroup, and cleared by Initialize or through the AllDataReceived setter.
    /// </summary>
    private bool bAllDataReceived = false;

    // 영지 정보
    private PROTOCOL.COMMON.TERRITORY_INFO info;
    /// <summary>
    /// Keyed by beacon ID, and AddBeaconUnitInfo keeps the first record per ID. These records live
    /// apart from UnitList, so beacon units never count in GetUnitCount or GetTotalUnitCapacity.
    /// </summary>
    private Dictionary<long, PROTOCOL.COMMON.BEACON_UNIT_INFO> BeaconUnitList = new Dictionary<long, PROTOCOL.COMMON.BEACON_UNIT_INFO>();

    private CVisitTerritory()
    {
    }

    /// <summary>
    /// Replaced by each SetTerritory call; Initialize leaves it unchanged.
    /// </summary>
    public PROTOCOL.COMMON.TERRITORY_INFO Info
    {
        get
        {
            return info;
        }
    }

    public bool AllDataReceived
    {
        get
        {
            return bAllDataReceived;
        }
        set
        {
            bAllDataReceived = value;
        }
    }

    /// <summary>
    /// Resets the map id, the received flag and the three lists for a new visit, while UID, Info
    /// and the camp plan keep their previous values. Always returns true.
    /// </summary>
    public bool Initialize()
    {
        MapUniq = 0;
        bAllDataReceived = false;

        UnitList.Clear();
        BuildingList.Clear();
        BeaconUnitList.Clear();

        return true;
    }

    public void Update()
    {
    }

    public void SetTerritory(PROTOCOL.GAME.GS_TERRITORY_VISIT_ACK ack)
    {
        MapUniq = ack.MapUniq;
        // A new object is built on each visit, so any TERRITORY_INFO field not copied from the ack
        // keeps its default value.
        info = new PROTOCOL.COMMON.TERRITORY_INFO();
        info.i16MapUniq = ack.MapUniq;
        info.i32Score = ack.Score;
        info.i32Rice = ack.Rice;
        info.i32Tree = ack.Tree;
        info.i64GuardTime = ack.GuardTime;

        // When GetUIForm returns null the territory data is still stored, but the visitor name,
        // score and ranking group are not shown.
        MainDlg dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9", "UI Root (2D)", TsLoadRequest.LoadType.None );
        if (dlg != null)
        {
            string userName = TKString.NEWString(ack.NickName);
            dlg.SetVisitName(userName);
            dlg.SetVisitScore(ack.Score);
            dlg.SetVisitRankingGroup(ack.RankingGroupKind);
        }
    }
    /// <summary>
    /// Drops the record with a log line when its kind is missing from the building table or its
    /// cell coordinates give no map cell. Otherwise it builds a CTerritoryBuilding and stores it
    /// under its IDX. No scene object is created here; CreateAllBuildingObject does that later.
    /// </summary>
    public void AddBuilding(PROTOCOL.COMMON.BUILD_INFO info)
    {
        BaseTable.NrBuildingInfo nrBuildingInfo = BaseTable.TableBuildingInfo.Instance.Get(info.i32BuildKind, NrBuildingInfoType.NONE );
        if (nrBuildingInfo == null)
        {
            //현재 테이블에 존재하지 않는 건물
            NDebug.Log("Kind를 찾을수 없습니다 = {0}.", info.i32BuildKind);
            return;
        }

        CTerritoryBuilding building = new CTerritoryBuilding();

        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
        if (cell == null)
        {
            NDebug.Log("허용되지 않는 셀 좌표 입니다. = {0},{1}", info.i16Cell_X, info.i16Cell_Y);
            return;
        }

        building.Set(info.i64IDX, info.i32BuildKind, info.i32SubKind, info.i32Level, cell
                    , (CTerritoryBuilding.Status)info.uiStatus
                    , info.i64Production_StartTime, info.accelerate_start, info.accelerate_end);
        building.SetCollectCount(info.i32CollectCnt, 0);

        // A duplicate IDX is logged and the new building discarded.
        _addBuildingList(building);
    }


    /// <summary>
    /// An IDX that is not stored is ignored.
    /// </summary>
    public void DeleteBuilding(long BIDX)
    {
        CTerritoryBuilding building = GetBuilding(BIDX);
        if (building == null)
            return;

        // Selection is released first because once the building leaves BuildingList,
        // GetSelectedBuilding would return null while the selection manager still held its object.
        if (GetSelectedBuilding() == building)
            ReleaseSelectedBuilding();

        _delBuildingList(building);
    }
    /// <summary>
    /// Adds info.i32Cnt new units to the group for the kind and creates the group if needed. A
    /// count of zero or less adds nothing but still leaves an empty group. Units get no scene
    /// object here, and any call marks the territory data as fully received.
    /// </summary>
    public CTerritoryUnitGroup AddUnitGroup(PROTOCOL.COMMON.UNIT_INFO info)
    {
        CTerritoryUnitGroup unit_group = GetUnitGroup(info.i32UnitKind);

        // 치료 남은 시간 설정
        unit_group.SetTreatmentCompleteSec(info.TreatmentCompleteTime);

        for (int i = 0; i < info.i32Cnt; i++)
        {
            unit_group.Add(new CTerritoryUnit(info.i32UnitKind));
        }
        bAllDataReceived = true;

        return unit_group;

    }

    /// <summary>
    /// Lookup with create-on-miss: a new group for the kind is built with arguments 1 and 0 and
    /// stored. Callers that only want to read should use GetUnitCount(kind), which checks
    /// ContainsKey first.
    /// </summary>
    public CTerritoryUnitGroup GetUnitGroup(int kind)
    {
        CTerritoryUnitGroup nGroup = null;
        if (UnitList.ContainsKey(kind))
        {
            nGroup = UnitList[kind];
        }
        else
        {
            nGroup = new CTerritoryUnitGroup(kind, 1, 0);
            UnitList.Add(kind, nGroup);
        }

        return nGroup;
    }


    /// <summary>
    /// Unlike AddUnit, this creates the scene object whatever the current scene is. The unit joins
    /// its group before the table check, so an unknown kind still raises the count but gets no
    /// object.
    /// </summary>
    public void AddGeneral(int kind, int x, int y)
    {
        CTerritoryUnitGroup group = GetUnitGroup(kind);

        CTerritoryUnit unit = new CTerritoryUnit(kind);
        group.Add(unit);

        BaseTable.NrUnitInfo nrUnitInfo = BaseTable.TableUnitInfo.Instance.Get(kind, NrUnitInfoType.NONE);
        if (nrUnitInfo == null)
            return;

        TBaseObj tObj = TObjectManager.CreateUnit(0, -1, x, y, kind, 0, 1, true, true, 1);

        unit.Create(tObj);
    }
    
    public void AddUnit(int kind, int x, int y)
    {
        CTerritoryUnitGroup group = GetUnitGroup(kind);

        CTerritoryUnit unit = new CTerritoryUnit(kind);
        group.Add(unit);

        // Outside the territory scene the unit is only counted and no object is made.
        if (Scene.CurScene != Scene.Type.TERRITORY)
            return;

        BaseTable.NrUnitInfo nrUnitInfo = BaseTable.TableUnitInfo.Instance.Get(kind, NrUnitInfoType.NONE);
        if (nrUnitInfo == null)
            return;

        TBaseObj tObj = TObjectManager.CreateUnit(0, -1, x, y, kind, 0, 1, true, true, 1);

        unit.Create(tObj);
    }

    public int GetUnitCount(int kind)
    {
        if (!UnitList.ContainsKey(kind))
            return 0;

        return UnitList[kind].Count;
    }
    /// <summary>
    /// Sums every group, and empty groups add zero; beacon units are not included.
    /// </summary>
    public int GetUnitCount()
    {
        int count = 0;
        foreach (CTerritoryUnitGroup group in UnitList.Values)
        {
            count += group.Count;
        }

        return count;
    }
    
    #region Select Building
    public void ReleaseSelectedBuilding()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
    }

    /// <summary>
    /// Maps the selection manager's object back to a CTerritoryBuilding by IDX. Returns null when
    /// nothing is selected, when the selection is not a TBuildingObj, or when its IDX is not in
    /// BuildingList.
    /// </summary>
    public CTerritoryBuilding GetSelectedBuilding()
    {
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
            return null;
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj is TBuildingObj == false)
            return null;

        return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
    }
    #endregion

    #region Building List
    private bool _addBuildingList(CTerritoryBuilding building)
    {
        if (BuildingList.ContainsKey(building.IDX) == true)
        {
            NDebug.Log("이미 생성되어있는 건물입니다.");
            return false;
        }

        BuildingList.Add(building.IDX, building);

        return true;
    }


    /// <summary>
    /// Returns false when the IDX is not stored. Otherwise it removes the entry, frees the map
    /// block at the scene object's position and size when the kind and level exist in the table,
    /// and deletes the scene object by IDX. The block step reads buildingObj, so it relies on
    /// CreateAllBuildingObject having attached an object.
    /// </summary>
    private bool _delBuildingList(CTerritoryBuilding building)
    {
        if (BuildingList.ContainsKey(building.IDX) == false)
            return false;

        BuildingList.Remove(building.IDX);

        BaseTable.NrBuildingInfo nrBuildingInfo = BaseTable.TableBuildingInfo.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
        if (nrBuildingInfo != null)
        {

            NrTSingleton<TerritoryMap>.Instance.RemoveBlock(
                                NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z),
                                building.buildingObj.sizeX, building.buildingObj.sizeY);
        }

        TObjectManager.DeleteBuilding(building.IDX);

        return true;
    }

    public CTerritoryBuilding GetBuilding(long BuildingIDX)
    {

        if (BuildingList.ContainsKey(BuildingIDX) == false)
            return null;


        return BuildingList[BuildingIDX];
    }

    /// <summary>
    /// Returns the first stored building of that kind, or null when none matches, because
    /// FirstOrDefault on a dictionary yields a default pair whose Value is null. Which building
    /// counts as first follows dictionary enumeration order. An int argument such as a literal
    /// picks this overload rather than the IDX one.
    /// </summary>
    public CTerritoryBuilding GetBuilding(int kind)
    {
        return BuildingList.FirstOrDefault(v => v.Value.kind == kind).Value;
    }

    /// <summary>
    /// Returns null instead of an empty list when no building has the kind, so callers must check
    /// for null.
    /// </summary>
    public List<CTerritoryBuilding> GetBuildings(int kind)
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();

        foreach (CTerritoryBuilding building in BuildingList.Values)
        {
            if (building.kind != kind)
            {
                continue;
            }

            buildings.Add(building);
        }

        if (buildings.Count == 0)
            return null;

        return buildings;
    }

    /// <summary>
    /// Follows the same null-on-empty rule as the one-argument overload. Each except flag skips
    /// buildings in that state, and with all flags false the result matches GetBuildings(kind).
    /// </summary>
    public List<CTerritoryBuilding> GetBuildings(int kind   // 건물 종류
                                                , bool except_building // 건설 중인 건물 제외
                                                , bool except_upgrading // 업그레이드 중인 건물 제외
                                                , bool except_inforcing // 강화 중인 건물 제외)
        )
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();

        foreach (CTerritoryBuilding building in BuildingList.Values)
        {
            if (except_building && building.IsBuilding()) // 건설 중이면 넘어간다, 완공이라면 포함한다
                continue;

            if (except_upgrading && building.IsUpgrading()) // 업그레이드 중이면 넘어간다
                continue; 
     
            if (except_inforcing && building.IsReinforcing()) // 강화 중이면 넘아간다
                continue;
            
            if (building.kind != kind) // 종류 맞지 않으면 넘어간다
            {
                continue;
            }

            buildings.Add(building);
        }

        if (buildings.Count <= 0)
            return null;

        return buildings;
    }

    /// <summary>
    /// Collects camp-kind buildings after the same state filters; with isIncludeBeacon true,
    /// buildings of kind 9 pass as well. Returns null when nothing passes.
    /// </summary>
    public List<CTerritoryBuilding> GetCampBuildings(bool except_building    // 건설 중인 건물 제외
                                                    , bool except_upgrading  // 업그레이드 중인 건물 제외
                                                    , bool except_inforcing  // 강화 중인 건물 제외)
                                                    , bool isIncludeBeacon=false
        )
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();

        foreach (CTerritoryBuilding building in BuildingList.Values)
        {
            if (except_building && building.IsBuilding()) // 건설 중이면 넘어간다, 완공이라면 포함한다
                continue;

            if (except_upgrading && building.IsUpgrading()) // 업그레이드 중이면 넘어간다
                continue;

            if (except_inforcing && building.IsReinforcing()) // 강화 중이면 넘아간다
                continue;

            if (isIncludeBeacon == false)
            {
                if ( !BaseTable.TableBuildingInfo.IsCamp(building.kind)) // 부대건물 종류 맞지 않으면 넘어간다
                {
                    continue;
                }
            }
            else
            {
                if (!BaseTable.TableBuildingInfo.IsCamp(building.kind) && building.kind != 9) // 부대건물 종류 맞지 않으면 넘어간다
                {
                    continue;
                }
            }

            buildings.Add(building);
        }

        if (buildings.Count <= 0)
            return null;

        return buildings;
    }

    /// <summary>
    /// Creates a scene object at the stored cell for each building whose kind is in the table and
    /// attaches it with SetObject. A building whose kind is missing, or whose object creation
    /// returns null, stays in BuildingList without an object. Always returns true.
    /// </summary>
    public bool CreateAllBuildingObject()
    {
        foreach (CTerritoryBuilding building in BuildingList.Values)
        {
            BaseTable.NrBuildingInfo nrBuildingInfo = BaseTable.TableBuildingInfo.Instance.Get(building.kind, NrBuildingInfoType.NONE);
            if (nrBuildingInfo == null)
            {
                continue;
            }

            TBuildingObj buildingObj = TObjectManager.CreateBuilding(0, -1, building.IDX, building.cell.X, building.cell.Y, building.kind, building.subkind, building.level, true, true, 1);
            if (buildingObj == null)
                continue;

            buildingObj.kind = building.kind;


            building.SetObject(buildingObj);
        }

        return true;
    }

    /// <summary>
    /// Places defensive units into camps in rounds. Returns false only when there is no camp;
    /// otherwise it returns true, even if the loop guard stopped it early.
    /// </summary>
    public bool CreateAllUnitObject()
    {
        // 파견 가능한 건물 리스트 만들기
        List< CTerritoryBuilding > camps = GetCampBuildings(true, true, true, true);
        if (camps == null)
            return false;

        // 영지 부대 파견 계획 세우기.
        Dictionary<int, int> units_available  = new Dictionary<int, int>();
        // units_available counts the remaining units per kind, and ugroups maps the same kinds to
        // their groups so a planned kind can create its object. Only kinds whose table entry has a
        // nonzero EnterDefense and whose group count is above zero enter both.
        Dictionary<int, CTerritoryUnitGroup> ugroups = new Dictionary<int,CTerritoryUnitGroup>();
        foreach (CTerritoryUnitGroup ugroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(ugroup.kind, NrUnitInfoType.NONE);
            if( unitinfo == null )
            {
                continue;
            }

            // 유닛 종류별 파견 가능 여부
            if( unitinfo.EnterDefense == 0 )
            {
                // 방어 유닛 아니면 넘어가기
                continue;
            }

            // 유닛 종류별 파견할 유닛 수
            if ( 0 >= ugroup.Count )
            {
                continue;
            }

            // 없으면 추가
            units_available.Add( ugroup.kind, ugroup.Count );
            ugroups.Add(ugroup.kind, ugroup);
        }

        // 건물 만들기
        List< CampUnitDeplyer_CampInfo > campinfo = new List<CampUnitDeplyer_CampInfo>();
        foreach (CTerritoryBuilding building in camps)
        {
            campinfo.Add( new CampUnitDeplyer_CampInfo( building.IDX, building.kind ) );
        }

        // 영지 내 파견 계획에 따라서 부대 생성 위치 계획 
        CampUnitDeployer plan = new CampUnitDeployer(units_available, campinfo, this.campunitdatas, this.campgeneralinfo );

        // 유닛 만들기
        int campbuilding_iter = 0;
        int loop_count = 0;
        // Worked example: 3 units and 2 camps give a limit of 3 + 2 + 1 = 6 passes.
        int loop_limit = units_available.Values.Sum() + camps.Count + 1;

        while (true)
        {
            ++loop_count;
            // Each pass places a unit or drops a camp, so more passes than that mean the plan never finishes.
            if (loop_limit < loop_count)   // 유닛 수와 야영지 수보다 많이 돌면 로직 오류로 보고 탈출
            {
                NDebug.LogError("CreateAllUnitObject() LOOP EXIT units_available:{0}, camps.Count:{1}", units_available.Count, camps.Count);
                break;
            }

            // 잔여 유닛이 0보다 커? 예 / 아니오
            if (0 >= units_available.Count)
                break;

            // 출력할 야영지가 있어? 예 / 게임 끝. 부대 만들기 끝.
            if ( 0 >= camps.Count )
                break;

            // 출력할 야영지의 출력 가능한 최대 유닛이 1개 보다 커? 예 -> 아니오 야영지 리스트에서 지우기, 같은 건물 기준 다시 검사
            // 오는 유닛 종류를 받아온다. 야영지가 가질 수 있는 용량이 받아온 유닛의 유닛 한개 설치 가능 용량보다 크다.
            CTerritoryBuilding currentbuilding = camps[campbuilding_iter % camps.Count];   // 리스트 참조
            ++campbuilding_iter;

            CTerritoryCampData campdata = currentbuilding.GetCampData();

            // 한개의 야영지에 놓을 유닛 종류와 수량을 계획에 물어보자.
            int unitneedtodeploy = plan.GetDeployUnit( currentbuilding.IDX );
            // A camp leaves the rotation when the plan has nothing for it (-1) or when its
            // remaining capacity is below the Space of the planned unit kind.
            if (-1 == unitneedtodeploy || campdata.GetRemainedCapacity() < TableUnitInfo.Instance.Get(unitneedtodeploy, NrUnitInfoType.NONE).Space)
            {
                camps.Remove(currentbuilding);
                // Stepping the counter back undoes the advance, so a pass that removes a camp does
                // not move the rotation forward.
                --campbuilding_iter; 
                continue;
            }

            // 야영지에 건설하기. 야영지에 그 유닛의 설치 용량 합친거만큼 설치.
            ugroups[unitneedtodeploy].CreateUnitObject(currentbuilding);

            // A kind whose count reaches zero is removed, and the loop ends once no kind remains.
            units_available[unitneedtodeploy]--;
            if (0 == units_available[unitneedtodeploy])
                units_available.Remove(unitneedtodeploy);
        }

        return true;
    }

    /// <summary>
    /// Places beacon units into the kind 19 building one at a time until the deployer returns -1 or
    /// the camp lacks capacity for the next unit's Space. Nothing happens when that building or
    /// every beacon record is missing. The units are created through the static
    /// CTerritoryUnitGroup.CreateUnitObject and join no group in UnitList.
    /// </summary>
    public void CreateBeaconUnitObject()
    {
        // 비콘 야영지에만 가능
        CTerritoryBuilding beaconcamp = GetBuilding(19);
        // 19 is an int literal, so the call above uses the kind overload of GetBuilding, not the
        // IDX one.
        if (beaconcamp == null)
            return;

        if (BeaconUnitList.Count <= 0)
        {
            return;
        }
        List<PROTOCOL.COMMON.BEACON_UNIT_INFO> units_available = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
        // Each record is copied into a new object. The loop below decrements i32UnitCount through
        // the list indexer, which only compiles for a reference type, so the copies keep the
        // counts in BeaconUnitList unchanged.
        foreach (PROTOCOL.COMMON.BEACON_UNIT_INFO bcunit in BeaconUnitList.Values)
        {
            PROTOCOL.COMMON.BEACON_UNIT_INFO beacon_unit_info = new PROTOCOL.COMMON.BEACON_UNIT_INFO();
            beacon_unit_info.i64BeaconID = bcunit.i64BeaconID;
            beacon_unit_info.i64UserID = bcunit.i64UserID;
            beacon_unit_info.i64SendID = bcunit.i64SendID;
            beacon_unit_info.i32UnitKind = bcunit.i32UnitKind;
            beacon_unit_info.i32UnitLevel = bcunit.i32UnitLevel;
            beacon_unit_info.i32UnitCount = bcunit.i32UnitCount;
            beacon_unit_info.i32Capacity = bcunit.i32Capacity;

            units_available.Add(beacon_unit_info);
        }
        BeaconUnitDeployer beacon_unit_deployer = new BeaconUnitDeployer(units_available);

        // 비콘 카드 야영지의 CAMPDATA 불러온다
        CTerritoryCampData campdata = beaconcamp.GetCampData();

        int loop_count = 0;
        while (true)
        {
            if (200 <= loop_count)
            {
                NDebug.LogError("CreateAllBeaconUnitObject() LOOP EXIT units_available:{0}", units_available.Count);
                break;
            }

            // 넣을 유닛의 종류와 갯수를 받아와야 함, 비콘 카드 야영지가 수용 가능한 용량이 넣을 전투병 유닛의 수용 용량보다는 크거나 같아야함.
            int unitneedtodeploy = beacon_unit_deployer.GetDeployUnit();
            if (-1 == unitneedtodeploy)
                break;
            if (campdata.GetRemainedCapacity() < TableUnitInfo.Instance.Get(unitneedtodeploy, NrUnitInfoType.NONE).Space)
            {
                break;
            }

            // 빈 베이스 유닛 클래스 생성
            CTerritoryUnit unit = new CTerritoryUnit(unitneedtodeploy);

            // 유닛의 object 생성
            CTerritoryUnitGroup.CreateUnitObject(unit, beaconcamp);

            // 해당 UI에 보여지는 갯수를 한개 줄이자.
            for (int i = 0; i < units_available.Count; i++)
            {
                // Only the first entry with the deployed kind is decremented, and it is removed
                // when it reaches zero. With two entries of the same kind, the second is reached
                // only after the first is gone.
                if (units_available[i].i32UnitKind == unitneedtodeploy)
                {
                    units_available[i].i32UnitCount--;
                    if (units_available[i].i32UnitCount <= 0)
                    {
                        units_available.RemoveAt(i);
                    }
                    break;
                }
            }
        }
    }
    #endregion
    #region 기타
    /// <summary>
    /// Returns a live view of the dictionary values, so groups added later by GetUnitGroup also
    /// show up in it.
    /// </summary>
    public Dictionary<int, CTerritoryUnitGroup>.ValueCollection GetUnitList()
    {
        return UnitList.Values;
    }

    public short GetMapUniq()
    {
        return MapUniq;
    }

    /// <summary>
    /// Estimates one storage building's share of the territory's rice or wood. Only the table codes
    /// warehouse and lumber_depot have a resource; any other code, an empty stock, or a kind
    /// missing from the table gives 0.
    /// </summary>
    public float GetResourceAmount(CTerritoryBuilding building)
    {
        BaseTable.NrBuildingInfo buildingInfo = BaseTable.TableBuildingInfo.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
        if (buildingInfo == null)
            return 0;

        long resource = 0;

        if (buildingInfo.Code == "warehouse")
            resource = Info.i32Rice;
        else if (buildingInfo.Code == "lumber_depot")
            resource = Info.i32Tree;

        if (resource == 0)
            return 0;

        List<CTerritoryBuilding> buildings = GetBuildings(building.kind);
        if (buildings == null)
            return 0;

        // Lower levels are served first, so buildings that hit their cap pass the surplus on to
        // higher ones.
        buildings.Sort(_sort_building_level);

        // Each pass splits the remaining stock evenly over the buildings left, using integer
        // division, caps the share at the first building's capacity, and stops at the building
        // asked for. Example: 1000 rice over levels 1, 2, 3 with capacities 200, 500, 900 gives
        // shares of 200, then min(400, 500) = 400, then 400.
        for (; Convert.ToBoolean(buildings.Count); )
        {
            long temp = resource / buildings.Count;
            CTerritoryBuilding b = buildings[0];

            BaseTable.NrBuildingInfo info = BaseTable.TableBuildingInfo.Instance.Get(b.kind, b.level, NrBuildingInfoType.NONE);
            if (info.CapacityResource < temp)
                temp = info.CapacityResource;

            resource -= temp;
            buildings.Remove(b);
            if (b == building)
                return temp;
        }
        return 0;
    }

    /// <summary>
    /// Sorts ascending by level. List.Sort is not stable, so buildings of equal level may come in
    /// either order.
    /// </summary>
    private int _sort_building_level(CTerritoryBuilding _bd1, CTerritoryBuilding _bd2)
    {
        return _bd1.level - _bd2.level;
    }

    /// <summary>
    /// R_RESOURCE and EXTRACTION_DEFENCE read buildings of kind 4, and W_RESOURCE and
    /// EXTRACTION_ATTACK read kind 5; any other type gives 0. Buildings still under construction
    /// are left out, while ones that are upgrading or reinforcing count at their current level.
    /// </summary>
    public int GetMaxResource(eResourceType type)
    {
        int Result = (int)0;
        int iKind = -1;
        switch (type)
        {
            case eResourceType.R_RESOURCE:
            case eResourceType.EXTRACTION_DEFENCE: iKind = 4; break;
            case eResourceType.W_RESOURCE: 
            case eResourceType.EXTRACTION_ATTACK: iKind = 5; break;
            default: return 0;
        }

        List<CTerritoryBuilding> buildings = GetBuildings(iKind, true, false, false);
        if (buildings == null)
            return (int)0;

        foreach (CTerritoryBuilding building in buildings)
        {
            BaseTable.NrBuildingInfo buildingInfo = BaseTable.TableBuildingInfo.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
            Result += (int)buildingInfo.CapacityResource;
        }
        return Result;
    }

    /// <summary>
    /// Matches on the table row's Kind rather than building.kind, counts buildings in every state,
    /// and skips buildings whose row is missing from the table.
    /// </summary>
    public int GetMaxResourceStorage(int BuildKind)
    {
        int Result = (int)0;
        foreach (CTerritoryBuilding building in BuildingList.Values)
        {
            BaseTable.NrBuildingInfo buildingInfo = BaseTable.TableBuildingInfo.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
            if (null != buildingInfo && buildingInfo.Kind == BuildKind )
            {
                Result+= (int)buildingInfo.CapacityResource;
            }
        }
        return Result;
    }

    /// <summary>
    /// Sums count times Space per group; for example, 5 units of Space 2 and 3 of Space 4 give 10 +
    /// 12 = 22. Kinds absent from the table add nothing.
    /// </summary>
    public int GetTotalUnitCapacity()
    {
        int Result = (int)0;
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo unitInfo = BaseTable.TableUnitInfo.Instance.Get(unitGroup.kind, NrUnitInfoType.NONE);
            if (unitInfo != null)
                Result += (int)(unitGroup.Count * unitInfo.Space);
        }
        return Result;
    }

    /// <summary>
    /// Adds the CapacitySoldier of each kind 9 building that is not under construction, and gives 0
    /// when there are none.
    /// </summary>
    public long GetMaxSoldier()
    {
        long Result = (long)0;
        List<CTerritoryBuilding> buildings = GetBuildings(9, true, false, false);
        if (buildings == null)
            return (long)0;

        foreach (CTerritoryBuilding building in buildings)
        {
            BaseTable.NrBuildingInfo buildingInfo = BaseTable.TableBuildingInfo.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
            Result += buildingInfo.CapacitySoldier;
        }

        return Result;
    }

    /// <summary>
    /// Adds the levels of all kind 15 buildings that are not under construction, so two such
    /// buildings at levels 3 and 4 give 7.
    /// </summary>
    public int GetPalaceLevel()
    {
        int Result = 0;
        List<CTerritoryBuilding> buildings = GetBuildings(15, true, false, false);
        if (buildings == null)
            return 0;

        foreach ( CTerritoryBuilding building in buildings )
        {
            Result += building.level;
        }
        return Result;
    }

    /// <summary>
    /// Stores the dictionaries by reference. CreateAllUnitObject reads them when it builds its
    /// CampUnitDeployer, so call this first.
    /// </summary>
    public void SetCampUnitPlan(Dictionary< long, List<CampUnitData> > _campunitdatas, Dictionary< long, CampGeneralData > _campgeneralinfo)
    {
        this.campunitdatas = _campunitdatas;
        this.campgeneralinfo = _campgeneralinfo;
    }

    #endregion
    #region 생명비콘
    // 건물의 야영지의 유닛을 담을 수 있게 한다
    public void AddBeaconUnitInfo(long BeaconID, PROTOCOL.COMMON.BEACON_UNIT_INFO info)
    {
        // A BeaconID already present is ignored, so the first record is kept.
        if (!BeaconUnitList.ContainsKey(BeaconID))
        {
            BeaconUnitList.Add(BeaconID, info);
        }
    }

    // 생명의 비콘 해체 시에 건물의 야영지의 유닛을 다 파괴한다.
    public void DestroyBeaconInfo()
    {
        // Destroys only the units in the kind 19 camp data and then clears that data.
        // BeaconUnitList keeps its records until Initialize clears them.
        CTerritoryBuilding beaconcamp = GetBuilding(19);
        if (null == beaconcamp)
            return;

        CTerritoryCampData campdata = beaconcamp.GetCampData();
        for ( int i = 0 ; i < campdata.units.Count ; i++ )
        {
            CTerritoryUnit unit = campdata.units[i];
            unit.Destroy();
        }
        beaconcamp.GetCampData().Clear();
    }
    #endregion
}
