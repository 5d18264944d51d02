/*
 * Tracks item crafting. CItemWaitQue holds waiting counts per kind along with their first
 * registration time. The ItemMake singleton holds the active work list, the market and
 * secret-market recipe sheets, a pharmacy sale list and daily craft counts. Timing methods combine
 * the queue, the first work entry and PublicMethodSimDll.time() with each item's CRAFT_TIME,
 * getting the level through Inventory. Recipe checks compare Inventory counts of a recipe's three
 * level-1 materials against the quantity asked for.
 */
using System;
using System.Collections.Generic;
using Simulator;
using UnityEngine;
using BaseTable;

/// <summary>
/// AddQue keeps one entry per kind, and every lookup is a linear scan over Kind.
/// </summary>
public class CItemWaitQue
{
    public class ObjWait
    {
        public int Kind;
        public short WaitCount;
        public long FirstRegTime;
    };
    public List<ObjWait> waitQue = new List<ObjWait>();

    public CItemWaitQue()
    {
    }

    /// <summary>
    /// Replaces an existing kind's count and registration time rather than adding to them; a new
    /// kind is appended.
    /// </summary>
    public void AddQue(int kind, short count, long FirstRegTime)
    {
        ObjWait wait = GetWaitQue(kind);
        if (wait != null)
        {
            wait.WaitCount = count;
            wait.FirstRegTime = FirstRegTime;
            return;
        }
        wait = new ObjWait();
        wait.Kind = kind;
        wait.WaitCount = count;
        wait.FirstRegTime = FirstRegTime;
        waitQue.Add(wait);
    }

    public void RemoveAll()
    {
        waitQue.Clear();
    }
    /// <summary>
    /// Lowers the count and drops the entry once it reaches zero or below. With 5 waiting, removing
    /// 2 leaves 3, and removing 3 more removes the entry. An unknown kind is ignored.
    /// </summary>
    public void RemoveQue(int kind, short count)
    {
        ObjWait wait = GetWaitQue(kind);
        if (wait == null)
            return;

        wait.WaitCount -= count;
        if (wait.WaitCount <= 0)
            waitQue.Remove(wait);
    }

    /// <summary>
    /// Removes the kind's entry; if the kind is absent, the list is left unchanged.
    /// </summary>
    public void RemoveQue(int kind) 
    {
        ObjWait wait = GetWaitQue(kind);

        waitQue.Remove(wait);
    }

    /// <summary>
    /// Returns 0 when the kind is not queued.
    /// </summary>
    public long GetFirstRegTime(int kind)
    {
        ObjWait wait = GetWaitQue(kind);
        if (wait == null)
        {
            return 0;
        }
        return wait.FirstRegTime;
    }

    /// <summary>
    /// Ranks UnitKind by registration order among kinds with items waiting. It starts from the
    /// number of kinds with a positive count. It then subtracts one for each other non-zero kind
    /// registered later, or registered at the same time with a larger kind number. With A at time
    /// 10, B at 20 and C at 30 all waiting, B's rank is 3 minus 1 for C, giving 2.
    /// </summary>
    public byte GetRankFirstRegTime(int UnitKind)
    {
        byte rank = GetTotalWaitPerKind();

        foreach(ObjWait obj in waitQue)
        {
            if (obj.Kind != UnitKind && obj.WaitCount != 0)
            {
                if(obj.FirstRegTime > GetFirstRegTime(UnitKind))
                {
                    --rank;
                }
                else if (obj.FirstRegTime == GetFirstRegTime(UnitKind) && obj.Kind > UnitKind)
                {
                    --rank;                    
                }
            }
        }
        return rank;
    }

    public int GetWaitCount(int kind)
    {
        ObjWait wait = GetWaitQue(kind);
        if (wait == null)
        {
            return 0;
        }
        return wait.WaitCount;
    }

    public ObjWait GetWaitQue(int kind)
    {
        foreach (ObjWait obj in waitQue)
        {
            if (obj.Kind == kind)
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts kinds that have a positive waiting count, not items, and returns the result as a
    /// byte.
    /// </summary>
    public byte GetTotalWaitPerKind()
    {
        byte TotalQueCount = 0;
        foreach (ObjWait obj in waitQue)
        {
            if (obj.WaitCount > 0)
            {
                ++TotalQueCount;
            }
        }
        return TotalQueCount;
    }

    /// <summary>
    /// Sums the raw counts of every entry, including any at zero or below.
    /// </summary>
    public int GetTotalWaitCount()
    {
        int TotalQueCount = 0;
        foreach (ObjWait obj in waitQue)
        {
            TotalQueCount += obj.WaitCount;
        }
        return TotalQueCount;
    }
    /// <summary>
    /// Total craft time of the queue: each entry's CRAFT_TIME, at the level Inventory reports,
    /// times its count. Kinds missing from the table are skipped. Two items at 60 plus three at 30
    /// give 210.
    /// </summary>
    public long GetTotalItemMakeTime()
    {
        long RestTime = 0;
        for (int i = 0; i < waitQue.Count; ++i)
        {
            ObjWait obj = waitQue[i];
            int ItemKind = obj.Kind;

            int level = Inventory.Instance.GetItemLevel(ItemKind);
            NrItemInfo iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(ItemKind, level);
            if (iteminfo == null)
            {
                continue;
            }

            int ItemCount = obj.WaitCount;
            RestTime += (long)(iteminfo.CRAFT_TIME * ItemCount);
        }
        return RestTime;
    }
}

/// <summary>
/// A craftable item with three materials: recipe_kind[i] is matched in Inventory at level 1, and
/// recipe_num[i] is the count needed per crafted item.
/// </summary>
public class ItemRecipe
{
	public int item_kind;
	public int item_level;
    
	public int[] recipe_kind = new int[3];
	public int[] recipe_num = new int[3];
    
};

public class ItemMake : NrTSingleton<ItemMake>
{

    /// <summary>
    /// Shared by the wait-queue wrappers below and by GetWorkRemainTime.
    /// </summary>
    CItemWaitQue    itemWaitQue = new CItemWaitQue();



    /// <summary>
    /// The accessors read only the first entry and treat it as the active work.
    /// </summary>
    List<CItemWork> WorkList = new List<CItemWork>();

    //약제상 판매 리스트
    public List<NrItemInfo> pharmacy_item_sells = new List<NrItemInfo>();

    //상점 아이템 거래 리스트
    public List<ItemRecipe> market_order_sheet = new List<ItemRecipe>();

	//암시장 아이템 거래 리스트
	public List<ItemRecipe> scretemarket_order_sheet = new List<ItemRecipe>();
	
   private Dictionary<int, int> _daily_item_make_count = new Dictionary<int, int>();
    //일일 아이템 제작 횟수 리스트
    public Dictionary<int, int> daily_item_make_count
    {
        get { return _daily_item_make_count; }
    }

    ItemMake()
    {
    }

    public bool Initialize()
    {
        return true;
    }
	
    /// <summary>
    /// Adds to an existing count, or starts the kind at _count; set_daily_item_make_count
    /// overwrites instead.
    /// </summary>
    public void add_daily_item_make_count( int _kind, int _count )
    {
        if (!_daily_item_make_count.ContainsKey(_kind))
        {
            _daily_item_make_count.Add( _kind, _count );
        }
        else
        {
            _daily_item_make_count[_kind] += _count;
        }        
    }

    public void set_daily_item_make_count(int _kind, int _count)
    {
        if (!_daily_item_make_count.ContainsKey(_kind))
        {
            _daily_item_make_count.Add(_kind, _count);
        }
        else
        {
            _daily_item_make_count[_kind] = _count;
        }        
    }

    public void clear_daily_item_make_count()
    {
        _daily_item_make_count.Clear();
    }

    /// <summary>
    /// Returns 0 for a kind that was never recorded.
    /// </summary>
    public int get_daily_item_make_count(int _kind)
    {
        int temp = 0;
        if (_daily_item_make_count.ContainsKey(_kind))
        {
            temp = _daily_item_make_count[_kind];
        }
        return temp;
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

    /// <summary>
    /// Gives the same result as GetItemWaitCount.
    /// </summary>
    public int GetItemWaitCnt(int ItemKind)
    {
        return itemWaitQue.GetWaitCount(ItemKind);
    }

    
    public CItemWaitQue GetItemWaitQue()
    {
        return itemWaitQue;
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
    /// Appends without checking for an existing idx.
    /// </summary>
    public void SetWork(long idx, long uid, int kind, long completetime)
    {
        CItemWork work = new CItemWork();
        work.Set(idx, uid, kind, completetime);
        WorkList.Add(work);
    }

    public int GetWorkCnt()
    {
        return WorkList.Count;
    }

    /// <summary>
    /// Removes and clears only the first entry. The break leaves the loop right after the removal,
    /// before the enumerator would move on.
    /// </summary>
    public void WorkClear()
    {
        if (WorkList.Count == 0)
            return;

        foreach (CItemWork work in WorkList)
        {
            WorkList.Remove(work);
            work.Clear();
            break;
        }
    }

    /// <summary>
    /// Updates every entry whose idx matches.
    /// </summary>
    public void SetWorkKind(long idx, int kind)
    {
        foreach (CItemWork work in WorkList)
        {
            if (work.GetIdx() == idx)
            {
                work.kind = kind;
            }
        }
    }

    /// <summary>
    /// Sets the time only on entries whose idx is 0.
    /// </summary>
    public void SetCompleteTime(long CompleteTime)
    {
        foreach (CItemWork work in WorkList)
        {
            if (work.GetIdx() == 0)
            {
                work.completetime = CompleteTime;
            }
        }
    }

    /// <summary>
    /// Reads the first entry, or returns 0 when the list is empty; GetCompleteTime and GetWorkKind
    /// follow the same pattern.
    /// </summary>
    public long GetWorkIdx()
    {
        if (WorkList.Count == 0)
            return 0;

        foreach (CItemWork work in WorkList)
        {
            return work.GetIdx();
        }
        return 0;
    }

    public long GetCompleteTime()
    {
        if (WorkList.Count == 0)
            return 0;

        foreach (CItemWork work in WorkList)
        {
            return work.completetime;
        }
        return 0;
    }

    public int GetWorkKind()
    {
        if (WorkList.Count == 0)
            return 0;

        foreach (CItemWork work in WorkList)
        {
            return work.kind;
        }
        return 0;
    }

    /// <summary>
    /// Fills in progress, kind and time left for the first work entry. Returns false, leaving the
    /// outputs untouched, when its kind and level are not in the table. Progress is (CRAFT_TIME -
    /// timeleft) / CRAFT_TIME, clamped to 0..1. CRAFT_TIME 100 with 30 left gives 0.7, a complete
    /// time already passed gives 1, and a time left above CRAFT_TIME clamps to 0.
    /// </summary>
    public bool GetWorkInfo(ref float progressrate, ref int kind, ref long timeleft)
    {
        long WORK_TIME = 0;
        
        int ItemKind = GetWorkKind();
        int level = Inventory.Instance.GetItemLevel(ItemKind);
        NrItemInfo iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(ItemKind, level);
        if (iteminfo == null)
        {
            return false;
        }

        WORK_TIME = iteminfo.CRAFT_TIME;

        kind        = GetWorkKind();

        // Time left never goes below zero, so finished work reads as 0.
        timeleft = GetCompleteTime() - PublicMethodSimDll.time();
        timeleft = Math.Max(timeleft, 0);
        
        long elapsedtime = WORK_TIME - timeleft;

        // Guards the division: a zero craft time counts as complete.
        if (WORK_TIME == 0)
        {
            progressrate = 1f;
        }
        else
            progressrate = (float)elapsedtime / (float)WORK_TIME;

        progressrate = Math.Max(progressrate, 0.0f);
        progressrate = Math.Min(progressrate, 1.0f);

        return true;
    }
    // 제작하여 끝내기까지 남은 시간
    public long GetWorkRemainTime()
    {
        // Starts from the whole queue's craft time, then swaps one full CRAFT_TIME of the working
        // kind for its real remaining time. A queue of 210 with the working kind at 60 and 20 left
        // gives 170. If the working kind has no table entry, the queue total is returned
        // unchanged.
        long restTime = itemWaitQue.GetTotalItemMakeTime();
        int ItemKind = GetWorkKind();
        int level = Inventory.Instance.GetItemLevel(ItemKind);
        NrItemInfo iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(ItemKind, level);
        if (iteminfo != null)
        {
            long time = 0;
            time = Math.Max(GetCompleteTime() - PublicMethodSimDll.time(), 0);

            restTime -= iteminfo.CRAFT_TIME;
            restTime += time;
        }
        return restTime;
    }	
	
    /// <summary>
    /// With an empty work list GetWorkKind returns 0, so kind 0 matches then.
    /// </summary>
    public bool IsWorkCreateItem(int ItemKind)
    {
        if (ItemKind == GetWorkKind())
            return true;

        return false;
    }

    /// <summary>
    /// Linear search by kind and level; returns null when absent.
    /// </summary>
    public ItemRecipe get_market_odersheet(int kind, int level)
    {
        for (int i = 0; i < market_order_sheet.Count; ++i)
        {
            if (market_order_sheet[i].item_kind == kind
                && market_order_sheet[i].item_level == level)
            {
                return market_order_sheet[i];
            }
        }
        return null;
    }
	
    public ItemRecipe get_secret_market_odersheet(int kind, int level)
    {
        for (int i = 0; i < scretemarket_order_sheet.Count; ++i)
        {
            if (scretemarket_order_sheet[i].item_kind == kind
                && scretemarket_order_sheet[i].item_level == level)
            {
                return scretemarket_order_sheet[i];
            }
        }
        return null;
    }

    public void sort_market_odersheet()
    {
        market_order_sheet.Sort(_sort_item);
    }
	
    public void sort_secret_market_odersheet()
    {
        scretemarket_order_sheet.Sort(_sort_item);
    }

    /// <summary>
    /// Orders recipes in ascending order of the table's SORT value for each recipe's kind and
    /// level.
    /// </summary>
    int _sort_item(ItemRecipe item_1, ItemRecipe item_2)
    {
        NrItemInfo item_info1 = NrTSingleton<TableItem>.Instance.Get(item_1.item_kind, item_1.item_level);
        NrItemInfo item_info2 = NrTSingleton<TableItem>.Instance.Get(item_2.item_kind, item_2.item_level);
        return item_info1.SORT - item_info2.SORT;
    }

    // 마켓에서 아이템을 만들 수 있는가를 확인한다
    public bool CanMakeItem(int itemkind, int itemlevel, int itemNum, out bool _fail_materialitem1, out bool _fail_materialitem2, out bool _fail_materialitem3 )
    {
        // Each material needs recipe_num times itemNum of its level-1 kind in Inventory. Each
        // shortfall sets its own flag, so every missing material is reported, not only the first.
        // With recipe_num[0] of 2 and itemNum 3, 6 are needed, so holding 5 sets
        // _fail_materialitem1 and returns false.
        ItemRecipe itemrecipe = get_market_odersheet(itemkind, itemlevel);

        // The flags are assigned first because out parameters must be set on every path.
        _fail_materialitem1 = false;
        _fail_materialitem2 = false;
        _fail_materialitem3 = false;

        if (Inventory.Instance.GetItemNum(itemrecipe.recipe_kind[0], 1) < itemrecipe.recipe_num[0] * itemNum)
        {
            _fail_materialitem1 = true;
        }
        if (Inventory.Instance.GetItemNum(itemrecipe.recipe_kind[1], 1) < itemrecipe.recipe_num[1] * itemNum)
        {
            _fail_materialitem2 = true;
        }
        if (Inventory.Instance.GetItemNum(itemrecipe.recipe_kind[2], 1) < itemrecipe.recipe_num[2] * itemNum)
        {
            _fail_materialitem3 = true;
        }
        if (_fail_materialitem1 || _fail_materialitem2 || _fail_materialitem3)
        {
            return false;
        }
        return true;
    }
	
    // 암시장에서 아이템을 만들 수 있는가를 확인한다
    public bool CanMakeItem_SecretMarket(int itemkind, int itemlevel, int itemNum, out bool _fail_materialitem1, out bool _fail_materialitem2, out bool _fail_materialitem3 )
    {
        // Same check as CanMakeItem, but against the secret market sheet.
        ItemRecipe itemrecipe = get_secret_market_odersheet(itemkind, itemlevel);

        _fail_materialitem1 = false;
        _fail_materialitem2 = false;
        _fail_materialitem3 = false;

        if (Inventory.Instance.GetItemNum(itemrecipe.recipe_kind[0], 1) < itemrecipe.recipe_num[0] * itemNum)
        {
            _fail_materialitem1 = true;
        }
        if (Inventory.Instance.GetItemNum(itemrecipe.recipe_kind[1], 1) < itemrecipe.recipe_num[1] * itemNum)
        {
            _fail_materialitem2 = true;
        }
        if (Inventory.Instance.GetItemNum(itemrecipe.recipe_kind[2], 1) < itemrecipe.recipe_num[2] * itemNum)
        {
            _fail_materialitem3 = true;
        }
        if (_fail_materialitem1 || _fail_materialitem2 || _fail_materialitem3)
        {
            return false;
        }
        return true;
    }
	
}
