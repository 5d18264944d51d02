/*
 * Keeps a target count for each unit kind and tops the army up to those targets automatically.
 * Once a second, while both activity and auto_make are set, it compares each target with the units
 * that exist plus those in training. It then spreads the shortfall over training buildings,
 * earliest-free first, limited by the soldier cap, building capacity, rice and horses. Finally it
 * sends one training-start request per building. Targets come from set_unit_objects followed by
 * init_unit_objects, which must run before Update. A preallocated pool of 100 UnitObject entries
 * is reused for both the shortfall list and the per-building reservations, and
 * calc_insufficient_units clears it on every pass.
 */
using BaseTable;
using static GameDef;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AutoUnitMakeManager : NrTSingleton<AutoUnitMakeManager>
{
    /// <summary>
    /// Building kinds passed to CTerritory.GetBuildings to find training buildings, both in Update
    /// and in able_begin_automake.
    /// </summary>
    private List<int> trainigBuildingKinds;

    /// <summary>
    /// Working targets, one entry per unit kind. The plus, minus and zero setters edit these
    /// entries in place.
    /// </summary>
    private List<AutoUnitMakeManager.UnitObject> unit_objects;
    /// <summary>
    /// Reference stored by set_unit_objects. init_unit_objects copies its entries, so later edits
    /// to the targets leave this list unchanged.
    /// </summary>
    private List<AutoUnitMakeManager.UnitObject> init_settting_unit_objects;

    private bool auto_make;

    private bool activity;

    private float time_update;

    /// <summary>
    /// Shortfall per kind, rebuilt by calc_insufficient_units from pool entries.
    /// reserve_insufficient_units decreases these counts as it reserves units.
    /// </summary>
    private List<AutoUnitMakeManager.UnitObject> insufficient_units;

    /// <summary>
    /// Reusable entries, where kind 0 marks a free slot. find_empty_unitobjects hands them out, and
    /// they return to free only when clear_unitobjects_pool runs.
    /// </summary>
    private AutoUnitMakeManager.UnitObject[] unitobjects_pool;

    /// <summary>
    /// Units reserved per building during one reserve pass. It is cleared at the start of each pass
    /// and sent by send_packets_reserve_unit.
    /// </summary>
    private Dictionary<CTerritoryBuilding, List<AutoUnitMakeManager.UnitObject>> local_reserve_units;

    /// <summary>
    /// Capacity reserved per building in the current pass, measured as Space times count. It is
    /// added to live training capacity so that later reservations see the space already taken.
    /// </summary>
    private Dictionary<CTerritoryBuilding, int> local_reserve_units_capacity;

    private AutoUnitMakeManager()
    {
        this.unit_objects = new List<AutoUnitMakeManager.UnitObject>();
        List<int> list = new List<int>();
        list.Add(10);
        list.Add(12);
        list.Add(13);
        list.Add(40);
        this.trainigBuildingKinds = list;
        this.insufficient_units = new List<AutoUnitMakeManager.UnitObject>(100);
        this.unitobjects_pool = new AutoUnitMakeManager.UnitObject[100];
        this.local_reserve_units = new Dictionary<CTerritoryBuilding, List<AutoUnitMakeManager.UnitObject>>(100);
        this.local_reserve_units_capacity = new Dictionary<CTerritoryBuilding, int>(100);
        for (int i = 0; i < this.unitobjects_pool.Length; i++)
        {
            this.unitobjects_pool[i] = new AutoUnitMakeManager.UnitObject(0, 0);
        }
    }

    public bool Initialize()
    {
        return true;
    }

    public void Destroy()
    {
        this.unit_objects = null;
        this.init_settting_unit_objects = null;
        this.auto_make = false;
    }

    public void set_activity(bool _activity)
    {
        this.activity = _activity;
        // Resets the timer, so Update waits a full second after any activity change before
        // working.
        this.time_update = Time.time;
    }

    public void set_unit_objects(List<AutoUnitMakeManager.UnitObject> _unit_objects)
    {
        this.init_settting_unit_objects = _unit_objects;
    }

    /// <summary>
    /// Copies the configured targets into new UnitObject entries. A null configured list makes
    /// GetEnumerator throw, so set_unit_objects must be called first.
    /// </summary>
    public void init_unit_objects()
    {
        this.unit_objects.Clear();
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.init_settting_unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                this.unit_objects.Add(new AutoUnitMakeManager.UnitObject(current.kind, current.num));
            }
        }
        // With no configured targets, the fallback takes every Game unit of Type 1 or 4 that has a
        // territory unit group. The target becomes the group's current Count, which holds the
        // present army size.
        if (0 >= this.unit_objects.Count)
        {
            using (List<int>.Enumerator enumerator2 = NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.Game).GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    int current2 = enumerator2.Current;
                    NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(current2, NrUnitInfoType.Game);
                    if (nrUnitInfo == null)
                    {
                    }
                    else
                    {
                        if (nrUnitInfo.Type != 1 && nrUnitInfo.Type != 4)
                        {
                            continue;
                        }

                        CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(current2);
                        if (unitGroup == null)
                        {
                            continue;
                        }
                        this.unit_objects.Add(new AutoUnitMakeManager.UnitObject(current2, unitGroup.Count));
                    }
                }
            }
        }
    }

    public int get_unit_object_num(int _kind)
    {
        // Returns the target of the first entry with this kind, or 0 when no entry has it.
        int result = 0;
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                if (_kind == current.kind)
                {
                    result = current.num;
                    break;
                }
            }
        }
        return result;
    }

    public void set_unit_object_num_plus(int _kind)
    {
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                if (_kind == current.kind)
                {
                    eSOLIDER_TYPE soldier_type = NrTSingleton<TableUnitInfo>.Instance.get_soldier_type(_kind, NrUnitInfoType.Game);
                    // Adds one only if the result stays within the soldier cap. Example: cap 50,
                    // current capacity of this soldier type 48 and Space 2 gives 50 ≤ 50, so the
                    // target rises. The next call gives 52, so it stays.
                    if (this.get_prev_unit_object_capacity(current) <= NrTSingleton<CTerritory>.Instance.GetMaxSoldier(soldier_type))
                    {
                        current.num++;
                    }
                    break;
                }
            }
        }
    }

    public void set_unit_object_num_minus(int _kind)
    {
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                if (_kind == current.kind)
                {
                    // Targets stop at zero and never go negative.
                    if (0 < current.num)
                    {
                        current.num--;
                    }
                    break;
                }
            }
        }
    }

    public void set_unit_object_zero()
    {
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                current.num = 0;
            }
        }
    }

    /// <summary>
    /// Sums num × Space over the targets, skipping kinds with no unit info. NONE counts every
    /// soldier type. Example: three units of Space 2 and one of Space 5 give 11.
    /// </summary>
    public int get_unit_object_capacity(eSOLIDER_TYPE _soldierType)
    {
        int num = 0;
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(current.kind, NrUnitInfoType.Game);
                if (nrUnitInfo == null)
                {
                }
                else
                {
                    int num2 = current.num * nrUnitInfo.Space;
                    if (_soldierType == eSOLIDER_TYPE.NONE)
                    {
                        num += num2;
                    }
                    else
                    {
                        if (NrTSingleton<TableUnitInfo>.Instance.get_soldier_type(current.kind, NrUnitInfoType.Game) == _soldierType)
                        {
                            num += num2;
                        }
                    }
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Gives the capacity this kind's soldier type would reach with one more such unit, or 0 when
    /// the kind has no unit info.
    /// </summary>
    public int get_prev_unit_object_capacity(AutoUnitMakeManager.UnitObject _unitObject)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(_unitObject.kind, NrUnitInfoType.Game);
        if (unitInfo == null)
        {
            return 0;
        }
        return this.get_unit_object_capacity(
            NrTSingleton<TableUnitInfo>.Instance.get_soldier_type(_unitObject.kind, NrUnitInfoType.Game)) + unitInfo.Space;
    }

    public void set_auto_make(bool _auto_make)
    {
        this.auto_make = _auto_make;
    }

    /// <summary>
    /// Checks whether at least one target unit can be made now, showing a system message when rice
    /// or horses block a whole group. Each kind with a positive target and rice cost that
    /// IsCreateUnit allows falls into exactly one branch, depending on whether it uses horses. The
    /// return value is true when any unit passes all limits.
    /// </summary>
    public bool check_resource()
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        bool flag = false;
        bool flag2 = false;

        int num4 = 0;
        int num5 = 0;
        int num6 = 0;

        int num7 = 0;
        int num8 = 0;

        int num9 = 0;
        int num10 = 0;

        int num11 = 0;
        int num12 = 0;
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(current.kind, NrUnitInfoType.Game);
                if (nrUnitInfo == null)
                {
                }
                else
                {
                    if (0 >= current.num)
                    {
                        continue;
                    }

                    num8 = current.num;

                    eSOLIDER_TYPE soldier_type = NrTSingleton<TableUnitInfo>.Instance.get_soldier_type(current.kind, NrUnitInfoType.Game);
                    // Free room under the soldier cap for this type, floored at 0.
                    num7 = (int)(NrTSingleton<CTerritory>.Instance.GetMaxSoldier(soldier_type) - NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(soldier_type));
                    if (0 >= num7)
                    {
                        num7 = 0;
                    }

                    if (0L < nrUnitInfo.MakeCostRice && 0 >= nrUnitInfo.useHorse
                        && NrTSingleton<CTerritory>.Instance.IsCreateUnit(current.kind) == true)
                    {
                        num9 = (int)(NrTSingleton<CTerritory>.Instance.GetRice() / nrUnitInfo.MakeCostRice);

                        // Example: target 5, room 3 and rice enough for 2. The room-limited 3 is
                        // added to the wanted sum, then min(3, 2) = 2 is added to the makeable
                        // sum.
                        num8 = Math.Min(num8, num7);
                        
                        num4 += num8; //대기열중 1슬롯 차지하는 수치 때문에 모두 일괄처리는 불가능하여 합산만 해둔다.

                        num8 = Math.Min(num8, num9);
                        
                        num += num8;
                        
                        num10 += num9; //대기열중 1슬롯 차지하는 수치 때문에 모두 일괄처리는 불가능하여 합산만 해둔다.
                        flag = true;
                    }
                    if (0L < nrUnitInfo.MakeCostRice && 0 < nrUnitInfo.useHorse
                        && NrTSingleton<CTerritory>.Instance.IsCreateUnit(current.kind) == true)
                    {
                        num11 = (int)(NrTSingleton<CTerritory>.Instance.GetRice() / nrUnitInfo.MakeCostRice);
                        num12 = NrTSingleton<CTerritory>.Instance.get_horse_num() / nrUnitInfo.useHorse;

                        num8 = Math.Min(num8, num7);
                        
                        num6 += num8; //대기열중 1슬롯 차지하는 수치 때문에 모두 일괄처리는 불가능하여 합산만 해둔다.
                        num8 = Math.Min(num8, num11);
                        num8 = Math.Min(num8, num12);

                        num5 += num8;
                        
                        num2 += num11; //대기열중 1슬롯 차지하는 수치 때문에 모두 일괄처리는 불가능하여 합산만 해둔다.
                        num3 += num12; //대기열중 1슬롯 차지하는 수치 때문에 모두 일괄처리는 불가능하여 합산만 해둔다.
                        flag2 = true;
                    }
                }
            }
        }

        if (flag == true)
        {
            // Shows text 330 only when units were wanted but the summed rice-affordable count is
            // zero.
            if (0 < num4 && 0 >= num10)
            {
                string text = ValtaNix.NTextManager.Instance.GetText("System", "330");
                GlobalFunc.SetSystemMessage(text, eSYSTEM_MESSAGE_TYPE.PVP_MESSAGE, 0L);
            }
        }
        if (flag2 == true)
        {
            if (0 < num6)
            {
                // For horse units, a rice shortfall takes priority and shows text 330. Only when
                // rice suffices does a horse shortfall show text 265.
                if (0 >= num2)
                {
                    string text2 = ValtaNix.NTextManager.Instance.GetText("System", "330");
                    GlobalFunc.SetSystemMessage(text2, eSYSTEM_MESSAGE_TYPE.PVP_MESSAGE, 0L);
                }
                else if (0 >= num3)
                {
                    string text3 = ValtaNix.NTextManager.Instance.GetText("System", "265");
                    GlobalFunc.SetSystemMessage(text3, eSYSTEM_MESSAGE_TYPE.PVP_MESSAGE, 0L);
                }
            }
        }

        // Returns false when no unit passed every limit in either branch.
        if (0 >= (num + num5))
        {
            return false;
        }
        return true;
    }

    private void clear_unitobjects_pool()
    {
        for (int i = 0; i < this.unitobjects_pool.Length; i++)
        {
            this.unitobjects_pool[i].kind = 0;
            this.unitobjects_pool[i].num = 0;
        }
    }

    private AutoUnitMakeManager.UnitObject find_empty_unitobjects()
    {
        for (int i = 0; i < this.unitobjects_pool.Length; i++)
        {
            if (this.unitobjects_pool[i].kind == 0)
            {
                return this.unitobjects_pool[i];
            }
        }
        // When all pool slots are taken, a new entry is returned, so more than 100 entries still
        // work, outside the pool.
        return new AutoUnitMakeManager.UnitObject(0, 0);
    }

    public void Update()
    {
        // Runs at most once per second. The timer is refreshed before the activity and auto_make
        // checks, so the wait restarts even when nothing is done.
        if (this.time_update + 1f > Time.time)
        {
            return;
        }
        this.time_update = Time.time;
        if (!this.activity)
        {
            return;
        }
        if (!this.auto_make)
        {
            return;
        }

        List<CTerritoryBuilding> trainingBuildings = NrTSingleton<CTerritory>.Instance.GetBuildings(this.trainigBuildingKinds, true, true, true);
        this.calc_insufficient_units(trainingBuildings);
        // When every target is already met by existing and training units, auto make switches
        // itself off.
        if (this.insufficient_units.Count <= 0)
        {
            this.auto_make = false;

            return;
        }
        this.reserve_insufficient_units(trainingBuildings);
    }

    private void calc_insufficient_units(List<CTerritoryBuilding> trainingBuildings)
    {
        // Clearing the pool here frees every entry previously used by the shortfall list or the
        // reservations, so those lists must not be used across passes.
        this.insufficient_units.Clear();
        this.clear_unitobjects_pool();
        for (int i = 0; i < this.unit_objects.Count; i++)
        {
            AutoUnitMakeManager.UnitObject unitObject = this.unit_objects[i];
            int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount(unitObject.kind);
            int trainingUnitNum = this.GetTrainingUnitNum(trainingBuildings, unitObject.kind);
            // Example: target 10, 6 existing and 2 in training gives a shortfall of 2. A kind with
            // 8 or more counted is skipped.
            if (unitCount + trainingUnitNum >= unitObject.num)
            {
                continue;
            }

            AutoUnitMakeManager.UnitObject unitObject2 = this.find_empty_unitobjects();
            unitObject2.kind = unitObject.kind;
            unitObject2.num = unitObject.num - (unitCount + trainingUnitNum);
            this.insufficient_units.Add(unitObject2);
        }
    }

    private int GetTrainingUnitNum(List<CTerritoryBuilding> trainingBuildings, int unitKind)
    {
        int result = 0;
        // Adds up the queued count of this kind across the training buildings, skipping any
        // building without a training worker.
        for (int i = 0; i < trainingBuildings.Count; i++)
        {
            CTerritoryBuilding cTerritoryBuilding = trainingBuildings[i];
            TerritoryUnitTrainingWorker unitTrainingWorker = cTerritoryBuilding.getUnitTrainingWorker();
            if (unitTrainingWorker == null)
            {
            }
            else
            {
                result += unitTrainingWorker.GetTrainingUnitNum(unitKind);
            }
        }
        return result;
    }

    private int _sort_buildings_by_finishTrainingTime(AutoUnitMakeManager.ReserveTrainingUnitBuilding building1, AutoUnitMakeManager.ReserveTrainingUnitBuilding building2)
    {
        // Orders buildings by when they would finish: remaining work plus the time reserved in
        // this pass. The earliest-free building sorts first. Each sum is cast to int before the
        // subtraction.
        long num = building1.building.GetWorkRemainTime() + building1.reservedTrainingTime;
        long num2 = building2.building.GetWorkRemainTime() + building2.reservedTrainingTime;
        return (int)num - (int)num2;
    }

    /// <summary>
    /// Sums the capacity reserved in this pass over buildings whose soldier type matches.
    /// </summary>
    private int get_all_reserve_units_capacity(Dictionary<CTerritoryBuilding, int> reserve_units_capacity, eSOLIDER_TYPE soldier_type)
    {
        int num = 0;
        using (Dictionary<CTerritoryBuilding, int>.Enumerator enumerator = reserve_units_capacity.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<CTerritoryBuilding, int> current = enumerator.Current;
                CTerritoryBuilding key = current.Key;
                int value = current.Value;
                if (TableBuildingInfo.get_soldier_type(key.kind) != soldier_type)
                {
                }
                else
                {
                    num += value;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the capacity reserved for one building in this pass, or 0 if none is reserved yet.
    /// </summary>
    private int get_building_reserve_units_capacity(Dictionary<CTerritoryBuilding, int> reserve_units_capacity, CTerritoryBuilding building)
    {
        if (reserve_units_capacity.ContainsKey(building))
        {
            return reserve_units_capacity[building];
        }
        return 0;
    }

    private void reserve_insufficient_units(List<CTerritoryBuilding> unit_makeable_buildings)
    {
        this.local_reserve_units.Clear();
        this.local_reserve_units_capacity.Clear();

        List<AutoUnitMakeManager.ReserveTrainingUnitBuilding> list = new List<AutoUnitMakeManager.ReserveTrainingUnitBuilding>();
        for (int i = 0; i < unit_makeable_buildings.Count; i++)
        {
            AutoUnitMakeManager.ReserveTrainingUnitBuilding reserveTrainingUnitBuilding = new AutoUnitMakeManager.ReserveTrainingUnitBuilding();
            reserveTrainingUnitBuilding.building = unit_makeable_buildings[i];
            reserveTrainingUnitBuilding.reservedTrainingTime = 0L;
            list.Add(reserveTrainingUnitBuilding);
        }
        // Local copies of rice and horses, reduced as units are reserved, so that later kinds only
        // see what earlier kinds left.
        long rice = NrTSingleton<CTerritory>.Instance.GetRice();
        int horse_num = NrTSingleton<CTerritory>.Instance.get_horse_num();
        for (int j = 0; j < this.insufficient_units.Count; j++)
        {
            AutoUnitMakeManager.UnitObject unitObject = this.insufficient_units[j];
            int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitObject.kind);
            NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitObject.kind, unitLevel, NrUnitInfoType.Game);
            int num = 0;
            int num2 = 0;
            // Fills in the building kind and minimum building level that can train this unit.
            NrTSingleton<TableUnitInfo>.Instance.GetTrainingBuild(unitObject.kind, ref num, ref num2, NrUnitInfoType.Game);
            // The list is sorted again for each kind, because the reservations just made change
            // each building's finish time.
            list.Sort(new Comparison<AutoUnitMakeManager.ReserveTrainingUnitBuilding>(this._sort_buildings_by_finishTrainingTime));
            for (int k = 0; k < list.Count; k++)
            {
                AutoUnitMakeManager.ReserveTrainingUnitBuilding reserveTrainingUnitBuilding2 = list[k];
                CTerritoryBuilding building = list[k].building;
                if (building.kind != num)
                {
                    continue;
                }
                if (building.level < num2)
                {
                    continue;
                }
                eSOLIDER_TYPE eSOLIDER_TYPE = TableBuildingInfo.get_soldier_type(building.kind);
                int num3 = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(eSOLIDER_TYPE) + this.get_all_reserve_units_capacity(this.local_reserve_units_capacity, eSOLIDER_TYPE);
                int num4 = building.GetTrainigUnitCapacity() + this.get_building_reserve_units_capacity(this.local_reserve_units_capacity, building);
                // Free capacity for the soldier type is the cap minus existing, training and
                // already-reserved capacity. Free capacity for the building is its own limit minus
                // its training and reserved capacity.
                long num5 = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(eSOLIDER_TYPE) - (long)(num3 + NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(eSOLIDER_TYPE));
                long num6 = building.GetCapacitySol() - (long)num4;
                int num7 = unitObject.num;
                int num8 = (int)(num5 / (long)nrUnitInfo.Space);
                int num9 = (int)(num6 / (long)nrUnitInfo.Space);
                int num10 = (int)(rice / nrUnitInfo.MakeCostRice);
                // Kinds that use no horses get no horse limit: the shortfall itself takes that
                // place in the minimum.
                int num11 = (nrUnitInfo.useHorse <= 0) ? num7 : horse_num / nrUnitInfo.useHorse;
                int num12 = num7;
                num12 = Math.Min(num12, num8);
                num12 = Math.Min(num12, num9);
                num12 = Math.Min(num12, num10);
                // Example: shortfall 5, type room 12/2 = 6, building room 6/2 = 3, rice 1000/250 =
                // 4 and no horse use gives min = 3 units here. The remaining 2 go to the next
                // matching building.
                num12 = Math.Min(num12, num11);
                if (num12 <= 0)
                {
                }
                else
                {
                    if (!this.local_reserve_units.ContainsKey(building))
                    {
                        this.local_reserve_units.Add(building, new List<AutoUnitMakeManager.UnitObject>());
                    }
                    if (!this.local_reserve_units_capacity.ContainsKey(building))
                    {
                        this.local_reserve_units_capacity.Add(building, 0);
                    }
                    List<AutoUnitMakeManager.UnitObject> list2 = this.local_reserve_units[building];
                    bool flag = true;
                    // A kind that is already reserved for this building is merged into its entry,
                    // so each building lists each kind once.
                    for (int l = 0; l < list2.Count; l++)
                    {
                        if (list2[l].kind == unitObject.kind)
                        {
                            list2[l].num += num12;
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                    {
                        AutoUnitMakeManager.UnitObject unitObject2 = this.find_empty_unitobjects();
                        unitObject2.kind = unitObject.kind;
                        unitObject2.num = num12;
                        list2.Add(unitObject2);
                    }
                    Dictionary<CTerritoryBuilding, int> dictionary = this.local_reserve_units_capacity;
                    dictionary[building] += nrUnitInfo.Space * num12;
                    reserveTrainingUnitBuilding2.reservedTrainingTime += nrUnitInfo.MakeTime * (long)num12;
                    rice -= nrUnitInfo.MakeCostRice * (long)num12;
                    horse_num -= nrUnitInfo.useHorse * num12;
                    // Lowers the shortfall entry, not the target. Once the shortfall is met, no
                    // further buildings are tried for this kind.
                    unitObject.num -= num12;
                    if (unitObject.num <= 0)
                    {
                        break;
                    }
                }
            }
        }
        if (this.local_reserve_units.Count > 0)
        {
            this.send_packets_reserve_unit(this.local_reserve_units);
        }
        else
        {
            // Turns auto make off when no building could take any unit this pass.
            this.auto_make = false;
        }
    }

    public bool get_auto_make()
    {
        return this.auto_make;
    }

    public bool is_unitobjects_emtpy()
    {
        // True both after Destroy, which nulls the list, and when no targets are set.
        return this.unit_objects == null || this.unit_objects.Count == 0;
    }

    public bool able_begin_automake()
    {
        if (this.is_unitobjects_emtpy())
        {
            return false;
        }
        List<CTerritoryBuilding> trainingBuildings = NrTSingleton<CTerritory>.Instance.GetBuildings(this.trainigBuildingKinds, true, true, true);
        // Runs calc_insufficient_units as a side effect, which rebuilds the shortfall list and
        // frees the pool.
        this.calc_insufficient_units(trainingBuildings);
        return this.insufficient_units.Count > 0;
    }

    private void send_packets_reserve_unit(Dictionary<CTerritoryBuilding, List<AutoUnitMakeManager.UnitObject>> reserve_units)
    {
        // Sends one request per building that lists its whole queue. Existing training entries
        // come first, each topped up with the reserved count of its kind, followed by the reserved
        // kinds not already queued.
        foreach (KeyValuePair<CTerritoryBuilding, List<AutoUnitMakeManager.UnitObject>> current in reserve_units)
        {
            CTerritoryBuilding key = current.Key;
            List<AutoUnitMakeManager.UnitObject> value = current.Value;
            List<TerritoryUnitTrainingData> unitTrainingDatas = key.getUnitTrainingWorker().getUnitTrainingDatas();
            GS_UNIT_TRAINING_START_REQ gS_UNIT_TRAINING_START_REQ = new GS_UNIT_TRAINING_START_REQ();
            gS_UNIT_TRAINING_START_REQ.buildID = key.IDX;
            int num = 0;
            foreach (TerritoryUnitTrainingData current2 in unitTrainingDatas)
            {
                int num2 = current2.unitNum;
                foreach (AutoUnitMakeManager.UnitObject current3 in value)
                {
                    if (current2.unitKind != current3.kind)
                    {
                    }
                    else
                    {
                        num2 += current3.num;
                        // A merged reservation is removed so it is not appended again below. The
                        // break right after Remove ends enumeration of the modified list.
                        value.Remove(current3);
                        break;
                    }
                }
                gS_UNIT_TRAINING_START_REQ.unitkind[num] = current2.unitKind;
                gS_UNIT_TRAINING_START_REQ.unitnum[num] = num2;
                num++;
            }
            foreach (AutoUnitMakeManager.UnitObject current4 in value)
            {
                gS_UNIT_TRAINING_START_REQ.unitkind[num] = current4.kind;
                gS_UNIT_TRAINING_START_REQ.unitnum[num] = current4.num;
                num++;
            }
            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_START_REQ, gS_UNIT_TRAINING_START_REQ);
        }
    }

    public void send_packet_auto_make_unit_info_set()
    {
        GS_AUTO_MAKE_UNIT_INFO_SET_REQ gS_AUTO_MAKE_UNIT_INFO_SET_REQ = new GS_AUTO_MAKE_UNIT_INFO_SET_REQ();
        // At most as many entries as the request array holds are sent, and later targets are
        // dropped.
        int num = gS_AUTO_MAKE_UNIT_INFO_SET_REQ.unitkind.Length;
        int num2 = 0;
        using (List<AutoUnitMakeManager.UnitObject>.Enumerator enumerator = this.unit_objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AutoUnitMakeManager.UnitObject current = enumerator.Current;
                if (num2 >= num)
                {
                    break;
                }
                NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(current.kind, NrUnitInfoType.Game);
                if (nrUnitInfo == null)
                {
                }
                else
                {
                    // Kinds with all four required make levels at zero are left out of the saved
                    // set.
                    if (nrUnitInfo.RequireSoldierMakeLevel == 0 && nrUnitInfo.RequireHorseHouseMakeLevel == 0 
                        && nrUnitInfo.RequireTempleLevel == 0 && nrUnitInfo.RequireSpecialMakeLevel == 0)
                    {
                        continue;
                    }
                    gS_AUTO_MAKE_UNIT_INFO_SET_REQ.unitkind[num2] = current.kind;
                    gS_AUTO_MAKE_UNIT_INFO_SET_REQ.unitnum[num2] = current.num;
                    num2++;
                }
            }
        }
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_SET_REQ, gS_AUTO_MAKE_UNIT_INFO_SET_REQ);
    }

    /// <summary>
    /// Mutable pair of unit kind and count, used for targets, shortfalls and reservations. In pool
    /// entries, kind 0 means free.
    /// </summary>
    public class UnitObject
    {
        public int kind;

        public int num;

        public UnitObject(int _kind, int _num)
        {
            this.kind = _kind;
            this.num = _num;
        }
    }

    /// <summary>
    /// Pairs a training building with the MakeTime × count it has been given during the current
    /// reserve pass, for use by the sort.
    /// </summary>
    public class ReserveTrainingUnitBuilding
    {
        public CTerritoryBuilding building;

        public long reservedTrainingTime;
    }
}
