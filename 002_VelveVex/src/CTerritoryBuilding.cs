/*
 * Holds the client-side state of one territory building: its identity, kind, level, status,
 * collected resources, queued work, and the optional camp, tower, doghouse and unit-training
 * helpers that its kind calls for. Set or UpdateBuildInfo load the server values, and SetObject
 * attaches the scene object (TBuildingObj); after that, the status, level and collect setters push
 * their changes into that object. The front entry of WorkList drives every work query: command
 * type, kind, complete time, remaining time. Per-frame Update* methods decide which head-up icons,
 * gauges and effects to show, and most of them keep a cached flag so the scene object is touched
 * only when visibility changes. The upgrade and build checks compare table costs and requirements
 * with the territory's resources and levels.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using BaseTable;

public class CTerritoryBuilding
{
	/// <summary>
	/// Backing field for IDX. Assign through the property so that an attached buildingObj gets the
	/// same index.
	/// </summary>
	private long idx;

	public int kind;
	public int subkind;
    public string buildingcode;
	/// <summary>
	/// Scene-side object for this building. It can be null until SetObject runs, and most visual
	/// methods return early when it is.
	/// </summary>
	public TBuildingObj buildingObj;
	public MapCell cell;
	public int level;
	/// <summary>
	/// Changed through SetStatus, which also updates IsReinforced and refreshes the scene object.
	/// </summary>
	public Status status = Status.BUILDED;
    /// <summary>
    /// Amount currently waiting to be collected. SetCollectCount sets it, and the resource-icon
    /// rules hide the icon while it is 0.
    /// </summary>
    public long CollectCount;
	public int hplevel;
	public byte RoofColor;
	public float ftotalcollectcount;
	/// <summary>
	/// Server time of the last collect request, written by OnCollected. Set resets it to 0, so the
	/// farm icon's recent-collect window does not apply until the first collect.
	/// </summary>
	public long time_resourceicon;
    public bool bcollectchanged;
    /// <summary>
    /// Table row for the current kind and level, reloaded by SetLevel only when the level actually
    /// changes. It stays null if the table has no row.
    /// </summary>
    public BaseTable.NrBuildingInfo buildinginfo;

	/// <summary>
	/// Per-item queue of waiting items. Each item-queue method below delegates to it.
	/// </summary>
	private CWaitQue itemWaitQue = new CWaitQue();

    public TerritoryType _territoryType = TerritoryType.Mine;
    public bool OnClickBuildCompleteButtonCheck = false;
    public bool OnClickButtonEffectCheck = false;
    public bool BuildingUpgradeEffectCheck = false;
    public float BuildingUpgradeEffectStartTime;
    
    /// <summary>
    /// Queued works for this building. Every getter reads only index 0, so the front entry defines
    /// the current command, kind and complete time.
    /// </summary>
    private List<CWork> WorkList = new List<CWork>();

    //this building Team
    public int TeamNumber = 1;

    /// <summary>
    /// Created in Set only for camp kinds and kind 19. It stays null otherwise, so SetCampUnit must
    /// be called only on those kinds.
    /// </summary>
    private CTerritoryCampData camp_data= null;
    public CTerritoryTowerData tower_data = null;
    public CTerritoryDogHouseData doghouse_data = null;

    /// <summary>
    /// Created in Set only for kinds 10, 12, 13 and 40. Methods that use it fall back to 0 or false
    /// when it is null.
    /// </summary>
    private TerritoryUnitTrainingWorker unitTrainingWorker;
    /// <summary>
    /// The show_* flags cache the last visibility pushed to buildingObj, so each Update* method
    /// calls into the object only on a change.
    /// </summary>
    private bool show_solidermake;
    private bool show_general_injured;
    private bool show_working_effect;
    private bool show_farmAccelerate_effect;
    private bool m_bReinforce;
    /// <summary>
    /// Acceleration window in server time. isAccelerate compares only against the end value.
    /// </summary>
    private long m_accelerateStart;
    private long m_accelerateEnd;
    /// <summary>
    /// Start time of the current production. The kind 46 icon and effect rules add
    /// SAFEMONEY_INSERTTIME to it to get the end of the waiting period.
    /// </summary>
    private long production_start_time;

    /// <summary>
    /// The setter keeps buildingObj.IDX in step with the stored index whenever an object is
    /// attached.
    /// </summary>
    public long IDX
    {
        set
        {
            idx = value;
            if(null != buildingObj)
            {
                buildingObj.IDX = value;
            }
        }
        get
        {
            return idx;
        }
    }

    public float fTotalCollectCount
    {
        set
        {
            ftotalcollectcount = value;
        }
        get
        {
            return ftotalcollectcount;
        }
    }

    public bool CollectChanged
    {
        set
        {
            bcollectchanged = value;
        }
        get
        {
            return bcollectchanged;
        }
    }

    public bool IsReinforced
    {
        set
        {
            m_bReinforce = value;
        }
        get
        {
            return m_bReinforce;
        }
    }

    public void set_production_start_time(long _production_start_time)
    {
        this.production_start_time = _production_start_time;
    }

    public long get_production_start_time()
    {
        return this.production_start_time;
    }

	/// <summary>
	/// Loads the server values into a fresh building. kind is assigned before SetLevel because the
	/// table lookup uses it. SetLevel returns without reloading buildinginfo when the level equals
	/// the current one; for a new instance the current level is 0, so a level-0 building gets no
	/// buildinginfo from here. SetStatus refreshes the scene object before tower_data and
	/// doghouse_data exist. SetObject later runs ChangeGameObjectByStatus again, which creates
	/// those objects.
	/// </summary>
	public void Set( long idx, int kind, int subkind, int level, MapCell cell, Status status, long _production_start_time, long accelerateStart, long accelerateEnd )
	{
		this.IDX = idx;
        this.kind = kind;
		this.subkind = subkind;
		this.SetLevel(level);
		this.cell = cell;
        this.SetStatus(status);
		this.time_resourceicon = 0;

        // The camp helper is sized by defense_num from the camp-capacity table row for this kind
        // and level.
        if (TableBuildingInfo.IsCamp(kind) == true || kind == 19)
        {
            NrTableCampCapacityInfo camp_capacity = NrTSingleton<TableCampCapacity>.Instance.Get(kind, level);

            this.camp_data = new CTerritoryCampData(camp_capacity.defense_num);
        }

        if (kind == 998)
        {
            tower_data = new CTerritoryTowerData(kind, level, cell.X, cell.Y);
        }
        else if (kind == 58)
        {
            doghouse_data = new CTerritoryDogHouseData(kind, level, cell.X, cell.Y);
        }

        set_production_start_time(_production_start_time);

        // Only these kinds get a training worker; for every other kind the training queries return
        // 0.
        if (kind == 10 || kind == 12 || kind == 13 || kind == 40)
        {
            unitTrainingWorker = new TerritoryUnitTrainingWorker();
        }

        m_accelerateStart = accelerateStart;
        m_accelerateEnd = accelerateEnd;
	}

	/// <summary>
	/// Refreshes an existing building from server data without recreating the camp, tower, doghouse
	/// or training helpers. When an object is attached, it also turns off the build-up flag and
	/// clears m_bIsFree, so UpdateFreeButton can show the free notice again for the new work.
	/// </summary>
	public void UpdateBuildInfo( long idx, int kind, int subkind, int level, MapCell cell, Status status, long _production_start_time, long accelerateStart, long accelerateEnd )
	{
        this.IDX = idx;
		this.kind = kind;
		this.subkind = subkind;
		this.cell = cell;
		this.SetLevel(level);
        this.SetStatus(status);
        set_production_start_time(_production_start_time);
        m_accelerateStart = accelerateStart;
        m_accelerateEnd = accelerateEnd;
        
        if (null != this.buildingObj)
        {
            buildingObj.IsBuildUpEnable = false;
			m_bIsFree = false;
        }
	}

    /// <summary>
    /// Looks the cell up on the territory map by coordinates and stores it. Nothing is moved on
    /// screen here.
    /// </summary>
    public void SetCell(short X, short Y)
    {
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(X, Y);
        this.cell = cell;
    }

    /// <summary>
    /// Appends a work to the back of the queue. Only the front entry is read by the getters, so a
    /// later work stays hidden until the earlier ones are removed.
    /// </summary>
    public void SetWork(long idx, long uid, long targetidx, int kind, int SkillKind, GameDef.eCOMMAND_TYPE commandtype, long completetime, bool prisoner_used, bool cashWorker_used)
    {
        CWork work = new CWork();
        work.Set(idx, uid, targetidx, kind, SkillKind, commandtype, completetime, prisoner_used, cashWorker_used);
        WorkList.Add(work);

    }
    public int GetWorkCnt()
    {

        return WorkList.Count;        
    }
    /// <summary>
    /// Clears each work before emptying the list. WorkClear below does the same with an index loop.
    /// </summary>
    public void WorkAllClear()
    {
        if (WorkList.Count == 0) return;

        foreach (CWork item in WorkList)
        {
            item.Clear();
        }
        WorkList.Clear();

    }
    public void WorkClear()
    {
        //지을건물이 없을 경우 -- 
        if (WorkList.Count == 0) return;

        for (int idx = 0; idx < WorkList.Count; idx++)
        {           
            WorkList[idx].Clear();        
        }
        WorkList.Clear();
     }
   

	/// <summary>
	/// REINFORCED turns IsReinforced on and BUILDED turns it off. Other statuses keep the previous
	/// flag, so a reinforcing building keeps its earlier value until it lands in one of those two.
	/// The scene object is refreshed in every case.
	/// </summary>
	public void SetStatus(Status status)
	{
        this.status = status;

        if (status == Status.REINFORCED)
        {
            IsReinforced = true;
        }
        else if (status == Status.BUILDED)
        {
            IsReinforced = false;
        }

        ChangeGameObjectByStatus();
	}

    /// <summary>
    /// Updates every queued work whose idx matches. If several share the idx, all are changed, and
    /// a missing idx changes nothing. The two setters below follow the same rule.
    /// </summary>
    public void SetWorkKind(long idx, int kind)
    {
        foreach (CWork item in WorkList)
        {
            if (item.GetIdx() == idx)
            {
                item.kind = kind;
            }
        }
    }


    public void SetWorkSkillKind(long idx, int skillkind)
    {
        foreach (CWork item in WorkList)
        {
            if (item.GetIdx() == idx)
            {
                item.SkillKind = skillkind;
            }
        }
    }

    public void SetCommandType(long idx, GameDef.eCOMMAND_TYPE _commandtype)
    {
        foreach (CWork item in WorkList)
        {
            if (item.GetIdx() == idx)
            {
                item.commandtype = _commandtype;
            }
        }
    }


    /// <summary>
    /// Sets the complete time only on works whose own idx is 0; works with any other idx keep their
    /// time.
    /// </summary>
    public void SetCompleteTime(long CompleteTime)
    {
        foreach (CWork item in WorkList)
        {
            if (item.GetIdx() == 0)
            {
                item.completetime = CompleteTime;
            }
        }
    }

    /// <summary>
    /// This and the getters below return a neutral value (false, 0 or NONE) when the queue is
    /// empty, so callers can query an idle building without checking the count.
    /// </summary>
    public bool IsWorkPrisoner_used()
    {
        if (WorkList.Count == 0) return false;
        return WorkList[0].prisoner_used;
    }

    public long GetWorkIdx()
    {
        if (WorkList.Count == 0) return 0;
        return WorkList[0].GetIdx();
    }

    public GameDef.eCOMMAND_TYPE GetCommandType()
    {
        if (WorkList.Count == 0) return GameDef.eCOMMAND_TYPE.NONE;
        //일 도중에 더 나중에 해야 하는 일이 들어 올 수도 있으므로 front를 리턴
        return WorkList[0].GetCommandType();
    }

    public long GetCompleteTime()
    {
        if (WorkList.Count == 0) return 0;

        return WorkList[0].completetime;
    }

    public int GetWorkKind()
    {
        if (WorkList.Count == 0) return 0;

        return WorkList[0].kind;
    }

    /// <summary>
    /// Runs only in the TERRITORY scene. It swaps the prefab to the path stored for the current
    /// kind and level, then recomputes the capacity bar. It does nothing if there is no table row
    /// or no scene object.
    /// </summary>
    public void ChangeGameObject()
    {
		if( Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY )
		{
			return;
		}

        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.DEFAULT);
        if (info == null) return;

        if (buildingObj == null)
            return;

        buildingObj.ChangeGameObject(info.PrefPath);
        
        this.ChangeResourceCapacity();
	}

    /// <summary>
    /// Redraws the scene object for the current status in the five listed scenes. Build-up, upgrade
    /// and reinforce markers are chosen by status, the tower or doghouse object is cleared during
    /// upgrade-type statuses and recreated at the cell otherwise, and then level, capacity bar and
    /// trap state are updated.
    /// </summary>
    public void ChangeGameObjectByStatus()
    {
		if( Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY 
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY_EDIT 
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.SIMBATTLE
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.INGAME
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY
			 )
		{
			return;
		}

		if (buildingObj == null) return;

		switch (status)
		{
		case Status.BUILDING:
			buildingObj.ShowBuildUp(true);
			break;
		// Both of these statuses remove the tower and doghouse objects and show the upgrade
		// marker.
		case Status.EXTENDING://증축중
		case Status.REINFORCING://세력강화중
            if (tower_data != null)
            {
                tower_data.Clear();
            }
            if (doghouse_data != null)
            {
                doghouse_data.Clear();
            }
			buildingObj.ShowUpgrade(true);
			break;

		// Every other status, including UPGRADING, REMOVEING and REMOVEED, lands here. The tower
		// and doghouse are repositioned to the current cell and recreated, and the reinforce
		// marker follows IsReinforced.
		default:
            if(tower_data != null)
            {
                tower_data.ChangePosition(cell.X, cell.Y);
                tower_data.CreateObject();
            }
            if (doghouse_data != null)
            {
                doghouse_data.ChangePosition(cell.X, cell.Y);
                doghouse_data.CreateObject();
            }
			buildingObj.ShowBuildUp(false);
			buildingObj.ShowUpgrade(false);
            buildingObj.ShowReinforce(IsReinforced);
			break;
		}

		// While extending, the upgrade marker is hidden again once the front work is kind 15 and
		// its complete time has passed. For example, complete 5000 and now 5000 gives 0, which is
		// not above 0, so the marker is hidden.
		if( status == Status.EXTENDING )//증축중
		{
			if(0 >= (GetCompleteTime() - PublicMethod.GetServerCurTime()) && GetWorkKind() == 15)
				buildingObj.ShowUpgrade(false);
		}

       buildingObj.UpdateLevel(level);
       this.ChangeResourceCapacity();
       update_trap_active();
	}

    /// <summary>
    /// The fill ratio is the current resource amount divided by the table's CapacityResource; for
    /// example, 300 of 1000 gives 0.3. The amount comes from the visited territory in the visit
    /// scene and from the player's own territory otherwise.
    /// </summary>
    public void ChangeResourceCapacity()
    {
        float resource_amount = 0;
		if( Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY )
		{
			resource_amount = NrTSingleton<CVisitTerritory>.Instance.GetResourceAmount(this);
		}
		else
		{
			resource_amount = NrTSingleton<CTerritory>.Instance.GetResourceAmount(this);
		}			

        NrBuildingInfo itemInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(this.kind, this.level, NrBuildingInfoType.DEFAULT);
        if (itemInfo == null)
        {
            Debug.LogError("해당 건물의 정보가 존재하지 않습니다. kind : " + this.kind + ", lv : " + this.level);
            return;
        }
        // The float amount makes this a float division, so the result is a fraction rather than a
        // truncated integer.
        float percentage = resource_amount / itemInfo.CapacityResource;

        if (null != buildingObj)
        {
            buildingObj.SetResourceCapcity(percentage);
        }
    }

    public Status GetStatus()
    {
        return status;
    }

	/// <summary>
	/// Attaching the object redraws it for the current status and replays the stored collect count
	/// with no added amount, so no count popup appears. It also resets the working and acceleration
	/// effect caches so the next update pushes them again.
	/// </summary>
	public void SetObject( TBuildingObj obj )
	{
		this.buildingObj = obj;

		this.ChangeGameObjectByStatus();
        this.SetCollectCount(this.CollectCount, 0);
        show_working_effect = false;
        show_farmAccelerate_effect = false;
	}

    public void SetItemWaitQue(int kind, short count, long FirstRegTime)
    {
        itemWaitQue.AddQue(kind, count, FirstRegTime);
    }

    public int GetItemWaitCount(int kind)
    {
        return itemWaitQue.GetWaitCount(kind);
    }

    public long GetItemRegTime(int ItemKind)
    {
        return itemWaitQue.GetFirstRegTime(ItemKind);
    }

    public int GetItemWaitCnt(int ItemKind)
    {
        return itemWaitQue.GetWaitCount(ItemKind);
    }
    
    public CWaitQue GetItemWaitQue()
    {
        return itemWaitQue;
    }

    public int GetTrainingUnitNum(int unitKind)
    {
        if (unitTrainingWorker == null)
        {
            return 0;
        }

        return unitTrainingWorker.GetTrainingUnitNum(unitKind);
    }

    public int GetTrainigUnitCapacity()
    {
        if(unitTrainingWorker == null)
        {
            return 0;
        }
        
        return unitTrainingWorker.GetTrainingUnitCapacity();
    }

    public void RemoveItemWaitAll()
    {
        itemWaitQue.RemoveAll();
    }

    public void RemoveItemWaitCount(int kind, short amount)
    {
        itemWaitQue.RemoveQue(kind, amount);
    }

    public void RemoveItemWaitQue(int kind)
    {
        itemWaitQue.RemoveQue(kind);
    }

    /// <summary>
    /// The popup appears only for a positive addCount, and CollectChanged is raised on every call.
    /// The collect bar is updated only for kind 0 with a nonzero capacity; for example, 250 of 1000
    /// gives 0.25.
    /// </summary>
    public void SetCollectCount(long collectCout, long addCount)
    {
        this.CollectCount = collectCout;

        if (0 < addCount)
        {
            if (null != buildingObj)
            {
                buildingObj.ShowCollectCount(addCount);
            }
        }

        this.CollectChanged = true;

        if (buildinginfo == null || buildinginfo.CapacityResource == 0)
            return;

        if (this.kind != 0 )
            return;

        if (null != buildingObj)
        {
            buildingObj.SetCollectCapacity((float)this.CollectCount / (float)buildinginfo.CapacityResource);
        }
    }

    /// <summary>
    /// The table variant comes from the simulated battle room's type when one exists, otherwise
    /// DEFAULT. It returns 0 when no row matches.
    /// </summary>
    public int GetCapacitySol()
    {
        BaseTable.NrBuildingInfoType buildinginfo_type = BaseTable.NrBuildingInfoType.DEFAULT;

        if (SimBattleStage.battleRoom != null)
        {
            buildinginfo_type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }

        NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, this.level, buildinginfo_type);
		
		if( null == info ) return 0;

		return info.CapacitySoldier;		
    }

    /// <summary>
    /// True only for kind 15 whose front work is an UPGRADE with no time left. The remaining time
    /// is clamped at 0, so any passed complete time counts.
    /// </summary>
    public bool IsPalaceUpgradeComplete()
    {
        if ( GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE 
			 && GetWorkRemainTime() == 0 
			 && kind == 15
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// With no command, the remaining time comes from the training worker when it has units queued.
    /// For the listed commands it is the complete time minus server time, clamped to 0; for
    /// example, complete 5000 and now 5300 gives -300, which becomes 0. Any other command, such as
    /// DESTROY, gives 0.
    /// </summary>
    public long GetWorkRemainTime()
    {
        if (GetCommandType() == GameDef.eCOMMAND_TYPE.NONE)
        {
            if (unitTrainingWorker != null &&
                unitTrainingWorker.getTrainingUnitKindNum() > 0)
            {
                return unitTrainingWorker.remainTrainingTime();
            }
        }
        else if (GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE_TROOPS
            || GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM
            || GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE
            || GetCommandType() == GameDef.eCOMMAND_TYPE.REINFORCE
            || GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING
            || GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE
            )
        {
            long remainTime = 0L;

            // 건설, 업그레이드 시간
            remainTime = GetCompleteTime() - PublicMethod.GetServerCurTime();
			remainTime = System.Math.Max(remainTime, 0);
            return remainTime;
        }

        return 0;
    }

    /// <summary>
    /// An empty queue reads as complete time 0, so an idle building reports false.
    /// </summary>
    public bool IsWork()
    {
        if (GetCompleteTime() == 0L)
            return false;

        return true;
    }

    public GameDef.eCOMMAND_TYPE GetWorkCommand()
    {
        return GetCommandType();
    }

    public int GetWorkUnitKind()
    {
        return GetWorkKind();
    }


    /// <summary>
    /// The soldier-make icon shows only for a built or reinforced building with fewer than 20
    /// soldiers, no training capacity (a building with no training worker counts as 0), not
    /// selected, and with no building in focus. The object is called only when the result differs
    /// from the cached flag.
    /// </summary>
    public void UpdateShowSoldierMake(int cur_solidernum)
    {
        if (null == buildingObj)
            return;

        bool is_show = true;
        if (Status.BUILDED != status
            && Status.REINFORCED != status)
        {
            is_show = false;
        }
        else if (cur_solidernum >= 20)
        {
            is_show = false;
        }
        else if(GetTrainigUnitCapacity() >= 1)
        {
            is_show = false;
        }

        if (this.buildingObj.IsShowSelectBuild == true)
        {
            is_show = false;
        }

        if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
        {
            is_show = false;
        }

        if (show_solidermake == is_show)
            return;

        show_solidermake = is_show;
        buildingObj.ShowSoldierMake(is_show);
    }

    public void UpdateDogHouse()
    {
        if (doghouse_data == null)
        {
            return;
        }

        doghouse_data.Update();
    }

    /// <summary>
    /// Shown while the territory reports a general in treatment and no building is focused; the
    /// object is called only on a change. Unlike most visual methods, this one has no null guard on
    /// buildingObj.
    /// </summary>
    public void UpdateShowGeneralInjured()
    {
        bool is_show = false;

        if (NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral() == true)
        {
            is_show = true;
        }

        if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
        {
            is_show = false;
        }

        if (show_general_injured == is_show)
            return;

        show_general_injured = is_show;
        buildingObj.ShowGeneralInjured(is_show);
    }

    /// <summary>
    /// Both helpers run, but each applies only to its own kinds, since kind 46 is taken by the
    /// second and skipped by the first.
    /// </summary>
    public void UpdateResourceIcon(bool isZoomin)
    {
        UpdateFarmResourceIcon(isZoomin);
        UpdateMillResourceIcon(isZoomin);
    }

    /// <summary>
    /// Builds the icon visibility from several vetoes: zoom, nothing collected, a recent collect
    /// with little stock, building or extending status, edit mode, a selected building whose
    /// resource is full, and any focus. The plus_resource flag, which comes from IsResourceFull for
    /// this building's resource type, is passed along to mark the icon full.
    /// </summary>
    public void UpdateFarmResourceIcon(bool isZoomIn)
    {
        if (this.kind == 46)
        {
            return;
        }

        bool is_show = true;

        BaseTable.NrBuildingInfoType buildinginfo_type = BaseTable.NrBuildingInfoType.DEFAULT;

        if (SimBattleStage.battleRoom != null)
        {
            buildinginfo_type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }
        var plus_resource = NrTSingleton<CTerritory>.Instance.IsResourceFull(BaseTable.TableBuildingInfo.GetResourceFromKind(this.kind, buildinginfo_type));

        
        long delta_time = PublicMethod.GetServerCurTime() - this.time_resourceicon;

        //확대 상태이면 비추기
        if (isZoomIn)
            is_show = false;

        //생산된 재료가 없을 경우
        if (this.CollectCount == 0)
            is_show = false;

        // The percentage is collected over capacity times 100, and 0 when there is no table row.
        // Within 600 server-time units of the last collect, the icon stays hidden below 10
        // percent. For example, 50 of 1000 is 5 percent and stays hidden, while 150 of 1000 is 15
        // percent and is not blocked by this rule.
        float percent = buildinginfo != null ? (float)this.CollectCount / (float)buildinginfo.CapacityResource * 100.0f : 0.0f;
        if (delta_time < 10 * 60 && percent < 10.0f)
        {
            is_show = false;
        }

        if (this.status == Status.BUILDING)
            is_show = false;

        if (this.status == Status.EXTENDING)
            is_show = false;

        bool old_is_show = false;
		bool old_Is_Full = false;

        if (buildingObj == null)
            return;

        if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
            is_show = false;

        // Reads the icon's current visibility and full flag from the object, so an unchanged state
        // is detected below and skipped.
        old_is_show = buildingObj.IsActiveResourceIcon(ref old_Is_Full);

        if (buildingObj.selected == true
            && plus_resource == true
            )
        {
            is_show = false;
        }

        if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
        {
            is_show = false;
        }

        //상태가 변경되지 않았고 풀상태도 변경되지 않았다면 넘어감.
        if (old_is_show == is_show
            && plus_resource == old_Is_Full)
        {
            return;
        }

        buildingObj.ShowResourceIcon(is_show, plus_resource);        
    }

    /// <summary>
    /// Same veto chain as the farm icon, but for kind 46 only. The recent-collect percentage rule
    /// is replaced by a waiting period measured from production_start_time.
    /// </summary>
    public void UpdateMillResourceIcon(bool isZoomIn)
    {
        if (this.kind != 46)
        {
            return;
        }

        bool is_show = true;

        BaseTable.NrBuildingInfoType buildinginfo_type = BaseTable.NrBuildingInfoType.DEFAULT;

        if (SimBattleStage.battleRoom != null)
        {
            buildinginfo_type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }
        var plus_resource = NrTSingleton<CTerritory>.Instance.IsResourceFull(BaseTable.TableBuildingInfo.GetResourceFromKind(this.kind, buildinginfo_type));

        //확대 상태이면 비추기
        if (isZoomIn)
            is_show = false;

        //생산후 대기 시간 체크
        long wait_time = buildinginfo != null ? production_start_time + buildinginfo.SAFEMONEY_INSERTTIME - PublicMethod.GetServerCurTime() : 0;
        if ( 0<wait_time )
            is_show = false;

        //생산된 재료가 없을 경우
        if (this.CollectCount == 0)
            is_show = false;

        if (this.status == Status.BUILDING)
            is_show = false;

        if (this.status == Status.EXTENDING)
            is_show = false;

        bool old_is_show = false;
        bool old_Is_Full = false; 

        if (buildingObj == null)
            return;

        if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
            is_show = false;

        old_is_show = buildingObj.IsActiveResourceIcon(ref old_Is_Full); 

        if (buildingObj.selected == true
            && plus_resource == true)
        {
            is_show = false;
        }

        if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
        {
            is_show = false;
        }

        //상태가 변경되지 않았고 풀상태도 변경되지 않았다면 넘어감.
        if (old_is_show == is_show
            && plus_resource == old_Is_Full)
        {
            return;
        }

        buildingObj.ShowResourceIcon(is_show, plus_resource);   
    }

    /// <summary>
    /// Chooses the gauge's end time, total duration and portrait from the front work's command.
    /// With no listed command, it uses the training worker's queue. The palace upgrade button and
    /// any focused building hide the gauge.
    /// </summary>
    public void UpdateWorkGauge()
    {
        int duration = 0;
        long lastTime = 0;
        string portraitId = string.Empty;
        bool isHeroCheckFail = false;

        bool show = false;
        GameDef.eCOMMAND_TYPE cmd = GetCommandType();
        if (cmd == GameDef.eCOMMAND_TYPE.BUILDING || cmd == GameDef.eCOMMAND_TYPE.UPGRADE )
        {
            show = true;

            // 현제 건물 레벨로 체크하려 했으나, 건설 대기시에는, 대기 건물 레벨(예를 들려 건설시에는 0)
            // 그래서 아예 벽을 제외하고는, 현재 레벨 +1( 건설인 경우는 현재 1)
            int info_level = 0;

            // BUILDING reads the table at the stored level and UPGRADE at level + 1, so the
            // duration matches the level being produced.
            if (cmd == GameDef.eCOMMAND_TYPE.BUILDING)
            {
                info_level = level;
            }
            else if (cmd == GameDef.eCOMMAND_TYPE.UPGRADE)
            {
                info_level = level + 1;
            }
            
            //현재 ui 상태
            NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(GetWorkKind(), info_level, NrBuildingInfoType.DEFAULT);
            if (null != info)
            {
                // The VIP rate is taken off the table build time and the result is truncated to
                // int; for example, 1000 with a rate of 0.2 gives 800.
                duration = (int)(info.BuildTime - NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * info.BuildTime);
            }
            
            lastTime = GetCompleteTime();
            portraitId = string.Empty;
            isHeroCheckFail = IsWorkPrisoner_used();
            
        }
        else if (cmd == GameDef.eCOMMAND_TYPE.REINFORCE)
        {
            show = true;
            NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(GetWorkKind(), this.level, NrBuildingInfoType.DEFAULT);
            duration = info.ENCAHNT_TIME;
            lastTime = GetCompleteTime();
            portraitId = string.Empty;
            isHeroCheckFail = IsWorkPrisoner_used();
        }
        else if (cmd == GameDef.eCOMMAND_TYPE.UPGRADE_TROOPS)
        {
            show = true;
            // Troop upgrades read the row for the next unit level of the work's kind; the portrait
            // name is built from that row's unit code.
            NrUpgradeInfo info = NrTSingleton<TableUpgradeInfo>.Instance.Get(GetWorkKind(), NrTSingleton<CTerritory>.Instance.GetUnitLevel(GetWorkKind()) + 1);
            if(null != info)
            {
                duration = info.UPGRADE_TIME;
            }
            lastTime = GetCompleteTime();
            portraitId = (null != info) ? string.Format("portrate_{0}", info.UNITCODE) : string.Empty;
            
        }
        else if (cmd == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
        {
            show = true;
            NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(GetWorkKind(), NrTSingleton<CTerritory>.Instance.GetSiegeLevel(GetWorkKind()) + 1);
            if (null != info)
            {
                duration = info.upgrade_time;
            }
            lastTime = GetCompleteTime();
            portraitId = (null != info) ? string.Format("Pot_{0}", info.upgrade_img) : string.Empty;
        }
        else if (cmd == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM)
        {
            show = true;
            NrItemInfo info = NrTSingleton<BaseTable.TableItem>.Instance.Get(GetWorkKind(), NrTSingleton<Inventory>.Instance.GetItemLevel(GetWorkKind()) + 1);
            duration = info.UPGRADE_TIME;
            lastTime = GetCompleteTime();
            portraitId = info.ITEM_IMAGE;           
        }
        else if (cmd == GameDef.eCOMMAND_TYPE.DESTROY)
        {
            show = true;
            NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(GetWorkKind(), this.level, NrBuildingInfoType.DEFAULT);
            duration = info.i32DestroyTime;
            lastTime = GetCompleteTime();
            portraitId = string.Empty;
            isHeroCheckFail = IsWorkPrisoner_used();
        }
        else
        {
            // Training fills the gauge only when units are queued. check_sendLog runs whenever a
            // worker exists, even with an empty queue.
            if (this.unitTrainingWorker != null)
            {
                if (unitTrainingWorker.getTrainingUnitKindNum() > 0)
                {
                    show = true;
                    duration = (int)unitTrainingWorker.GetTotalTrainingTime();
                    lastTime = unitTrainingWorker.finishTrainingTime();
                    portraitId = string.Empty;
                }
                this.unitTrainingWorker.check_sendLog(this);
            }
        }

        // Everything above runs even without a scene object, so the training log check still
        // happens before this return.
        if (null == buildingObj)
            return;

        if (buildingObj.kind == 15
            && buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
        {
            show = false;
        }

        if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
        {
            show = false;
        }

        if (show)
        {
            buildingObj.Show_BuildHeadup(true, lastTime, duration, portraitId, isHeroCheckFail);
        }
        else
        {
            buildingObj.Show_BuildHeadup(false, 0, 0, string.Empty, false);
        }
    }

    /// <summary>
    /// FOOD compares rice with its maximum, ETC is always collectable, and every other resource
    /// type compares tree with its maximum. When storage is full, a notify text is shown as an
    /// important system message and the method returns false.
    /// </summary>
    public bool IsCollect()
    {
        BaseTable.NrBuildingInfoType buildinginfo_type = BaseTable.NrBuildingInfoType.DEFAULT;

        if (SimBattleStage.battleRoom != null)
        {
            buildinginfo_type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }
        GameDef.eResourceType resourceType = BaseTable.TableBuildingInfo.GetResourceFromKind(this.kind, buildinginfo_type);

		if (resourceType == GameDef.eResourceType.FOOD)
		{
			if (NrTSingleton<CTerritory>.Instance.GetRice() < NrTSingleton<CTerritory>.Instance.GetMaxResource(resourceType))
			{
				return true;
			}
		}
		else if (resourceType == GameDef.eResourceType.ETC)
		{
			return true;
		}
		else
		{
            if (NrTSingleton<CTerritory>.Instance.GetTree() < NrTSingleton<CTerritory>.Instance.GetMaxResource(resourceType))
			{
				return true;
			}
		}

        string errmsg = ValtaNix.NTextManager.Instance.GetText("Notify", "64", string.Empty);
        GlobalFunc.SetSystemMessage(errmsg, GameDef.eSYSTEM_MESSAGE_TYPE.IMPORTANT_MSG, 0);
        return false;
    }

    /// <summary>
    /// Sends the production request for this building's index without waiting for a reply. It then
    /// plays a take sound chosen by resource type (only food and horse have one) and records the
    /// collect time that the farm icon's 600-unit window starts from.
    /// </summary>
    public void CollectRequest()
    {
        PROTOCOL.GAME.GS_PRODUCTION_REQ req = new PROTOCOL.GAME.GS_PRODUCTION_REQ();
        req.BIDX = this.IDX;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PRODUCTION_REQ, req);

        BaseTable.NrBuildingInfoType buildinginfo_type = BaseTable.NrBuildingInfoType.DEFAULT;

        if (SimBattleStage.battleRoom != null)
        {
            buildinginfo_type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }
        GameDef.eResourceType resourceType = BaseTable.TableBuildingInfo.GetResourceFromKind(this.kind, buildinginfo_type);

        if (null != this.buildingObj.baseGO)
        {
            if (resourceType == GameDef.eResourceType.FOOD)
            {
                AudioManager.Instance.PlaySFX(this.buildingObj.baseGO, "BUILDING/UI_SFX_TAKE_RICE", false, AudioManager.ePlayType.OVERLAP);
            }
            else if (resourceType == GameDef.eResourceType.HORSE)
            {
                AudioManager.Instance.PlaySFX(this.buildingObj.baseGO, "BUILDING/SFX_TAKE_HORSE", false, AudioManager.ePlayType.OVERLAP);
            }
        }
        

        this.OnCollected();
    }

    public void OnCollected()
    {
        this.time_resourceicon = PublicMethod.GetServerCurTime();
    }

	/// <summary>
	/// The fail flags are only ever set to true here, except that palace and resource are cleared
	/// when there is no next level. Callers must pass them in as false. The barracks-count rule for
	/// kind 10 is checked only after the other checks pass.
	/// </summary>
	public bool CanUpgrade(ref bool fail_palacelv, ref bool fail_resource, ref bool fail_groundlv, ref bool fail_barrack_count, bool notcheck_resource = false)
	{
		// No row for level + 1 means the building is at its maximum level, and the method returns
		// false with no failure flag raised.
		BaseTable.NrBuildingInfo nextinfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level + 1, BaseTable.NrBuildingInfoType.DEFAULT);
        if (nextinfo == null)
        {
            fail_palacelv = false;
            fail_resource = false;
            return false;
        }

		int palacelevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
        if(palacelevel < nextinfo.RequirePalaceLevel )
        {
            fail_palacelv = true;
        }

        // notcheck_resource skips the tree, rice and cash costs, so only the level requirements
        // decide.
        if (notcheck_resource == false)
        {
            if (NrTSingleton<CTerritory>.Instance.GetTree() < nextinfo.CostTree)
            {
                fail_resource = true;
            }

            if (NrTSingleton<CTerritory>.Instance.GetRice() < nextinfo.CostRice)
            {
                fail_resource = true;
            }

            if(NrTSingleton<CUser>.Instance.Cash < nextinfo.CostCash)
            {
                fail_resource = true;
            }

		}

        NrGroundInfo ground_info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
        if (ground_info.GROUNDLEVEL < nextinfo.RequireGroundLevel)
        {
            fail_groundlv = true;
        }

        if (fail_palacelv 
            || fail_resource 
            || fail_groundlv)
        {
            return false;
        }

        if (kind == 10)
        {
            int barrack_building_count = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(10);
            // A kind 10 building needs at least two finished kind 10 buildings before it can
            // upgrade.
            if (barrack_building_count < 2)
            {
                fail_barrack_count = true;

                return false;
            }
        }
		return true;
	}

	/// <summary>
	/// Same checks as CanUpgrade, with these differences: tree is not compared, resources are
	/// always checked, the worker check is reset and then evaluated, and the required ground level
	/// is returned when it is not met. It is meant for driving UI notices.
	/// </summary>
	public bool CheckUpgrade_UINotify(ref bool fail_palacelv, ref bool fail_resource, ref bool fail_wokercheck , ref bool fail_groundlv, ref bool fail_barrack_count, ref int nextRequireGroundLevel)
	{
		BaseTable.NrBuildingInfo nextinfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level + 1, BaseTable.NrBuildingInfoType.DEFAULT);
        if (null == nextinfo)
		{
            fail_palacelv = false;
            fail_resource = false;
            return false;
		}

        int palacelevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
        if(palacelevel < nextinfo.RequirePalaceLevel)
        {
			fail_palacelv = true;
		}

        if (NrTSingleton<CTerritory>.Instance.GetRice() < nextinfo.CostRice)
        {
            fail_resource = true;
        }

        if(NrTSingleton<CUser>.Instance.Cash < nextinfo.CostCash)
        {
            fail_resource = true;
        }

        fail_wokercheck = false;

        if(NrTSingleton<CTerritory>.Instance.IsWorkerCountCheck() == false)
        {
            fail_wokercheck = true;
        }

        NrGroundInfo ground_info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
        if (ground_info.GROUNDLEVEL < nextinfo.RequireGroundLevel)
        {
            fail_groundlv = true;
            nextRequireGroundLevel = nextinfo.RequireGroundLevel;
        }

        if (fail_palacelv 
            || fail_resource 
            || fail_groundlv
            || fail_wokercheck)
        {
			return false;
		}

        if (kind == 10)
        {
            int barrack_building_count = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(10);
            if (barrack_building_count < 2)
            {
                fail_barrack_count = true;
                return false;
            }
        }

		return true;
	}

	public bool IsBuilding()
	{
		if (this.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING)
		{
			return true;
		}

		return false;
	}

	public bool IsUpgrading()
	{
		if (this.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE)
		{
			return true;
		}

		return false;
	}

    public bool IsReinforcing()
    {
        if (this.GetCommandType() == GameDef.eCOMMAND_TYPE.REINFORCE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Available means the front work is none of build, upgrade or reinforce. Other commands, such
    /// as troop upgrades, still count as available.
    /// </summary>
    public bool IsAvailable()
    {
        if (IsBuilding() || IsUpgrading() || IsReinforcing())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns at once when the level is unchanged, so buildinginfo and buildingcode reload only on
    /// a real change. If no table row exists, level is already updated but the code, the object's
    /// level and the territory refresh are skipped.
    /// </summary>
    public void SetLevel(int _level)
    {
        if (this.level == _level)
            return;

        this.level = _level;

        this.buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(this.kind, this.level, NrBuildingInfoType.DEFAULT);
        if (null == this.buildinginfo)
        {
            NDebug.Log("buildinginfo is null " + this.kind + " " + this.level);
            return;
        }

        this.buildingcode = buildinginfo.Code;

        if (null != buildingObj)
        {
            buildingObj.level = _level;
        }

        NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();
    }


    /// <summary>
    /// The capacity label is active only while no build, upgrade or reinforce is queued and no
    /// building is focused; otherwise it is sent with the same counts but hidden.
    /// </summary>
    public void UpdateCampCapacity(int cur_soldier_num, int max_solider_num)
	{
		if( null == buildingObj )
		{
			return;
		}

		if( GetWorkCommand() != GameDef.eCOMMAND_TYPE.BUILDING
			&& GetWorkCommand() != GameDef.eCOMMAND_TYPE.UPGRADE
			&& GetWorkCommand() != GameDef.eCOMMAND_TYPE.REINFORCE
			&& NrTSingleton<TSelectBuildingManager>.Instance.FocusObj == null
			)
        {
            buildingObj.ShowCampCapacity(cur_soldier_num, max_solider_num, true);
		}
        else
        {
		    buildingObj.ShowCampCapacity(cur_soldier_num, max_solider_num, false);
        }
    }

    //=====================================
    bool beaconUnitPos(out float x, out float y, CTerritoryUnit _unit)
    {
        const int SIZE_WTIDTH = 5;
        const int SIZE_HEIGHT = 5;

        int[] table = 
              {1, 1, 1, 0, 0,
               1, 1, 1, 0, 0,
               1, 1, 1, 0, 0,
               1, 1, 1, 0, 0,
               1, 1, 1, 0, 0,};


        List<int> spots = new List<int>();
        for(int i=0; i<table.Length; i++)
        {
            if(table[i] > 0)
            {
                spots.Add(i);      
            }    
        }

        int index = spots[Random.Range(0, spots.Count)];

        x = cell.X + (index % SIZE_WTIDTH) + 0.5f;
        y = cell.Y + (index / SIZE_HEIGHT) + 0.5f;

        return true;
    }

    /// <summary>
    /// Picks a random cell inside the building footprint other than the middle one, offset by 0.5
    /// to the cell centre. When the unit's camp is kind 41, one ring is trimmed from each edge. For
    /// example, a 3 by 3 footprint fills 9 - 1 = 8 positions, and a 5 by 5 footprint with the trim
    /// also fills 8, from 1 to 3 on both axes without (2,2).
    /// </summary>
    bool campUnitPos(out float x, out float y, CTerritoryUnit _unit)
    {
        int sizeX = (int)buildingObj.sizeX;
        int sizeY = (int)buildingObj.sizeY;

        int reduce = 0;

        if (_unit != null &&
            _unit.GetCamp() != null &&
            _unit.GetCamp().kind == 41)
        {
            reduce = 1;
        }

        float[] posTableX = new float[((int)System.Math.Pow(sizeX - reduce * 2, 2) - (int)System.Math.Pow(1, 2))];
        float[] posTableY = new float[((int)System.Math.Pow(sizeY - reduce * 2, 2) - (int)System.Math.Pow(1, 2))];
        int index = 0;
        for (int i = reduce; i < sizeX - reduce; i++)
        {
            for (int j = reduce; j < sizeY - reduce; j++)
            {
                if (i == sizeY / 2 &&
                    j == sizeY / 2)
                {
                    continue;
                }

                posTableX[index] = i;
                posTableY[index] = j;
                index++;
            }
        }

        int rand = UnityEngine.Random.Range(0, posTableX.Length);
        x = cell.X + posTableX[rand] + 0.5f;
        y = cell.Y + posTableY[rand] + 0.5f;

        return true;
    }

    /// <summary>
    /// Kind 19 uses the fixed mask layout; every other kind spreads units over its own footprint.
    /// </summary>
    public bool GetCampUnitPos(out float x, out float y, CTerritoryUnit _unit)
    {
        if (kind == 19)
        {
            return beaconUnitPos(out x, out y, _unit);
        }

        return campUnitPos(out x, out y, _unit);
    }

	/// <summary>
	/// Registers the unit in the camp data first and then links the unit back to this building.
	/// </summary>
	public void SetCampUnit(CTerritoryUnit unit, bool disappear_arrive_camp, bool movecamp)
	{
        camp_data.Add(unit);

        unit.SetCamp(this, disappear_arrive_camp, movecamp);
	}

    public CTerritoryCampData GetCampData()
    {
        return camp_data;
    }

    /// <summary>
    /// Returns false only when there is no level-1 table row. A shortage of rice or tree sets
    /// fail_resource but still returns true, so callers must read the flag.
    /// </summary>
    public bool CanBuild(ref bool fail_resource)
    {
        NrBuildingInfo newinfo = NrTSingleton<TableBuildingInfo>.Instance.Get(this.kind, 1, NrBuildingInfoType.DEFAULT);
        if (null == newinfo)
        {
            fail_resource = false;
			return false;
        }

        if (NrTSingleton<CTerritory>.Instance.GetRice() < newinfo.CostRice)
        {
            fail_resource = true;
        }

        if (NrTSingleton<CTerritory>.Instance.GetTree() < newinfo.CostTree)
        {
            fail_resource = true;
        }
	
		return true;
    }

    public CWork GetWork()
    {
        if (WorkList.Count <= 0) return null;

        return WorkList[0];
    }

	/// <summary>
	/// Only kind 22 can upgrade items. Every out value starts from a neutral default, and checks
	/// stop at the first failure: running work, max level, availability, building level, then rice.
	/// </summary>
	public bool CanItemUpgrade(int itemkind, out int _fail_itemkind_upgrading , out bool _fail_maxlevel, out bool _fail_buildinglevel, out bool _fail_resource, out bool _fail_item_not_available, bool notcheck_resource = false, bool notcheck_upgrading = false)
	{
        int itemlevel = NrTSingleton<Inventory>.Instance.GetItemLevel(itemkind);
		int nextlevel = itemlevel + 1;

		_fail_itemkind_upgrading = -1;
		_fail_maxlevel = false;
		_fail_buildinglevel = false;
		_fail_resource = false;
		_fail_item_not_available = false;

        if (kind != 22)
			return false;

		// With work running, the kind being upgraded is reported for troop, siege and item
		// upgrades. notcheck_upgrading lets the check continue only when the running work is an
		// item upgrade of a different item, and in that case the reported kind is reset to 0.
		if (GetWorkCommand() != GameDef.eCOMMAND_TYPE.NONE)
		{
			if(    GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_TROOPS
				|| GetWorkCommand() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE
                || GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM )
			{
				_fail_itemkind_upgrading = GetWorkUnitKind();
			}

			if(notcheck_upgrading == true)
			{
				if(  GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM && itemkind != _fail_itemkind_upgrading )
					_fail_itemkind_upgrading = 0;
				else
					return false;
			}
			else
				return false;
		}

        // For example, an item at level 3 looks up level 4. If that row is missing, the item is at
        // its maximum.
        BaseTable.NrItemInfo nextinfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind, nextlevel);
        if (null == nextinfo)
        {
            _fail_maxlevel = true;
            return false;
        }

        if (NrTSingleton<CTerritory>.Instance.IsItemAvailable(itemkind, nextinfo.ITEM_LV) == false)
		{
			_fail_item_not_available = true;
			return false;
		}

		// The building level must reach the next row's UPGRADEBUILD_LV; for example, 5 required
		// with the building at 4 fails.
		if ( nextinfo.UPGRADEBUILD_LV > level )
		{
			_fail_buildinglevel = true;
			return false;
		}

		if( notcheck_resource == false )
		{
			if( nextinfo.UPGRADE_RICE > NrTSingleton<CTerritory>.Instance.GetRice() )
			{
				_fail_resource = true;
				return false;
			}
		}

		return true;
	}	

    /// <summary>
    /// Requires buildinginfo to be loaded; it is true when the row produces an item kind above 0.
    /// </summary>
    public bool IsTree()
    {
        if (this.buildinginfo.PRODUCE_ITEM_KIND > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Traps are active when subkind is above 0, and non-trap objects are left alone. It is reached
    /// from ChangeGameObjectByStatus after that method's null check on buildingObj.
    /// </summary>
    public void update_trap_active()
    {
        bool is_active = this.subkind > 0 ? true : false;

        if (this.buildingObj.IsTrap() == false)
        {
            return;
        }

        this.buildingObj.set_trap_active(is_active);
    }

    /// <summary>
    /// Kind 46 objects also drive their animator alongside the building effect.
    /// </summary>
    void PlayBuildingEffect(bool isPlay)
    {
        if (buildingObj == null)
        {
            return;
        }

        buildingObj.PlayBuildingEffect(isPlay);

        if (buildingObj.kind == 46)
        {
            buildingObj.PlayMillAnimator(isPlay);
        }
    }

    public TerritoryUnitTrainingWorker getUnitTrainingWorker()
    {
        return this.unitTrainingWorker;
    }

    /// <summary>
    /// The working effect plays during troop or siege upgrades, while idle training has units
    /// queued, or for kind 46 while its production wait is running and nothing has been collected.
    /// It is pushed to the object only on a change.
    /// </summary>
    public void UpdateWorkingEffect()
    {        
        bool isplayable = false;

        if (GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_TROOPS || GetWorkCommand() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
        {
            isplayable = true;
        }

        if (GetWorkCommand() == GameDef.eCOMMAND_TYPE.NONE)
        {
            if (unitTrainingWorker != null
                && unitTrainingWorker.getTrainingUnitKindNum() > 0)
            {
                isplayable = true;
            }
            if(this.kind == 46)
            {
                long wait_time = buildinginfo != null ? production_start_time + buildinginfo.SAFEMONEY_INSERTTIME - PublicMethod.GetServerCurTime() : 0;
                if (0 < wait_time && 0 == CollectCount)
                {
                    isplayable = true;
                }
            }            
        }

        if (isplayable == show_working_effect)
            return;

        show_working_effect = isplayable;
        PlayBuildingEffect(show_working_effect);
    }

    /// <summary>
    /// Only the end time is compared, so any time before the end counts as accelerated; for
    /// example, end 2000 and now 1500 gives true.
    /// </summary>
    public bool isAccelerate(long now)
    {
        return now < m_accelerateEnd;
    }

    public long GetAccelerateStart()
    {
        return m_accelerateStart;
    }

    public long GetAccelerateEnd()
    {
        return m_accelerateEnd;
    }

    public void SetAccelerate(long start, long end)
    {
        m_accelerateStart = start;
        m_accelerateEnd = end;
    }

    /// <summary>
    /// Unlike the other effect updates, this one calls ShowFarmAccelerate every time, even when the
    /// cached flag did not change.
    /// </summary>
    public void UpdateFarmAccelerateEffect()
    {
        bool isAccelerate = this.isAccelerate(PublicMethod.GetServerCurTime());

        if (show_farmAccelerate_effect != isAccelerate)
            show_farmAccelerate_effect = isAccelerate;

        buildingObj.ShowFarmAccelerate(show_farmAccelerate_effect);        
    }

	/// <summary>
	/// Free means there is work with a complete time and the cost computed from the remaining time
	/// is 0. An idle building is never free.
	/// </summary>
	public bool IsFree()
	{
		bool isFree = false;
		int costZem = 0;
		long remaintime = GetCompleteTime() - PublicMethod.GetServerCurTime();
        if (GetCompleteTime() != 0L)
        {
			costZem = GlobalFunc.GetCostZemFromBuild(remaintime, true);
			if(costZem == 0)
			{
				isFree = true;
			}
        }
		return isFree;
	}

	bool m_bIsFree = false;
	
	/// <summary>
	/// The head-up notice is requested only on a change into the free state; a change out of it
	/// just updates the flag.
	/// </summary>
	public void UpdateFreeButton()
	{
		if(m_bIsFree == IsFree())
			return;

		m_bIsFree = IsFree();
		if(m_bIsFree)
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(buildingObj.baseGO, "Building/get_resource_free", true);
		}
	}

    /// <summary>
    /// SetStatus maps REINFORCED and BUILDED to the IsReinforced flag. BAD has the same value as
    /// BUILDED, so any comparison with one also matches the other.
    /// </summary>
    public enum Status
    {
        BUILDED = 0,
        BUILDING = 1,
        EXTENDING = 2,
        REINFORCING = 3,
        REINFORCED = 4,
        REMOVEING = 5,
        REMOVEED = 6,
        UPGRADING = 7,
        // A built building with no work in progress (the state SelectBuildingDlg offers actions in).
        BAD = BUILDED,
    }

    public enum TerritoryType
    {
        Mine = 0,
        Visit = 1,
        End = 2,
    }
}
