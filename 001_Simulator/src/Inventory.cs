/*
 * Keeps the player's items and runes in memory as a singleton. Items live in a list matched by
 * kind and level, and runes live in a dictionary keyed by their index. The item setters check
 * input against the item table before storing anything. The rune adders reject a duplicate index
 * with an error log and keep the existing entry. ItemMake reads item counts and levels from here
 * to cost recipes and look up craft times.
 */
using System.Collections.Generic;
using Simulator;
using UnityEngine;
using BaseTable;

public class Inventory : NrTSingleton<Inventory>
{
	public int RuneSlotMaxCount;

    List<Item> m_items = new List<Item>();
    Dictionary<long, RUNE_INFO> m_runes = new Dictionary<long, RUNE_INFO>();

    public Dictionary<long, long> NewRunes = new Dictionary<long, long>();

    Inventory()
    {

    }

    /// <summary>
    /// Returns the internal dictionary itself, so a caller that changes it changes the inventory.
    /// </summary>
    public Dictionary<long, RUNE_INFO> Runes
    {
        get { return m_runes; }
    }

    public bool Initialize()
    {
        return true;
    }

    public void RuneClear()
    {
        m_runes.Clear();
    }

    /// <summary>
    /// Builds a new rune only if the kind and level exist in the rune detail table, with state and
    /// unit assignment starting at zero; a duplicate or unknown rune is logged and dropped.
    /// </summary>
    public void AddRune(long _idx, int _kind, int _level = 1)
    {
        if (m_runes.ContainsKey(_idx))
        {
            Debug.LogError("Error! Exist _idx! " + _idx);
            return;
        }

        NrRuneDetailInfo info_rune = NrTSingleton<TableRuneDetailInfo>.Instance.Get(_kind, _level);
        if (info_rune == null)
        {
            Debug.LogError("Error! RuneInfo is Null. kind : " + _kind + " level : " + _level);
            return;
        }

        RUNE_INFO rune = new RUNE_INFO();
        rune.idx = _idx;
        rune.kind = _kind;
        rune.level = _level;
        rune.state = 0;
        rune.unit_kind = 0;
        rune.unit_slot_num = 0;

        m_runes.Add(_idx, rune);
    }

    public void AddRune(RUNE_INFO rune)
    {
        if (m_runes.ContainsKey(rune.idx))
        {
            Debug.LogError("Error! Exist _idx! " + rune.idx);
            return;
        }
        m_runes.Add(rune.idx, rune);
    }


	
	public void RemoveRune(long _idx)
	{
		if(m_runes.ContainsKey(_idx)==false)
		{
			return;
		}
		
		m_runes.Remove(_idx);
	}
	
	public RUNE_INFO GetRune(long _idx)
	{
		if(m_runes.ContainsKey(_idx)==false)
		{
			return null;
		}
		
		return m_runes[_idx];
	}
	
	public int GetRuneCount()
	{
		return m_runes.Count;
	}
	
	/// <summary>
	/// True when adding addcount runes would go over the slot limit: with a limit of 100 and 98
	/// runes, adding 2 gives false and adding 3 gives true.
	/// </summary>
	public bool isFullRuneInventory(int addcount)
	{
		return GetRuneCount() + addcount > RuneSlotMaxCount;
	}

    public void ItemClear()
    {
        m_items.Clear();
    }

    /// <summary>
    /// Ignores levels of zero or below, kinds missing from the item table, and JADE or HORSE types.
    /// Otherwise it overwrites the count of a matching kind and level, or appends a new entry.
    /// </summary>
    public void SetItem(int kind, int level, int num)
    {
        if(level <= 0)
            return;
        
		if(NrTSingleton<BaseTable.TableItem>.Instance.Get(kind) == null)
			return;
		
		if(    NrTSingleton<BaseTable.TableItem>.Instance.Get(kind).ITEM_TYPE == "JADE" 
		    || NrTSingleton<BaseTable.TableItem>.Instance.Get(kind).ITEM_TYPE == "HORSE" )	// horse는 서버에 따로 관리한다.
		{
			return;
		}
		
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (m_items[i].kind == kind && m_items[i].level == level)
            {
                m_items[i].num = num;
                return;
            }
        }
        m_items.Add(new Item(kind, level, num));   
    }

    /// <summary>
    /// Unlike SetItem, this validates the exact kind and level pair and applies no item-type
    /// filter.
    /// </summary>
    public void SetItemNum(int kind, int level, int num)
    {
        if (level <= 0)
            return;

        if (NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level) == null)
            return;
        
        Item item = GetItem(kind, level);
        if (null == item)
        {
            item = new Item(kind, level, num);
            m_items.Add(item);
        }
        else
            item.num = num;
    }

    public int GetItemNum(int kind, int level)
    {
        Item item = GetItem(kind, level);
        if (null == item)
            return 0;

        return item.num;
    }
    
    /// <summary>
    /// Sums the counts across every level of one kind.
    /// </summary>
    public int GetItemKindNum(int kind)
    {
        int KindNum = 0;
        for (int i = 0; i < m_items.Count; i++ )
        {
            if (m_items[i].kind == kind )
            {
                KindNum = KindNum + m_items[i].num;
            }
        }
        return KindNum;
    }
    
    /// <summary>
    /// Looks only for a level 1 entry, and falls back to 1 when there is none.
    /// </summary>
    public int GetItemLevel(int kind)
    {
        Item item = GetItem(kind,1);
        if(null == item)
            return 1;

        return item.level;
    }
    
    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<Item> GetItems()
    {
        return m_items;
    }

    public Item GetItem(int kind, int level)
    {
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (m_items[i].kind == kind && m_items[i].level == level)
            {
                return m_items[i];
            }
        }
        return null;
    }
}
