/*
 * Keeps, for each market level, how many units of each item kind the market makes. Rows enter
 * through Add or through LoadTXT, and both paths end in AddMarketInfo. AddMarketInfo builds a
 * two-level dictionary from market level to item kind, and GetMakeNum reads one count back.
 */
using UnityEngine;
using System.Collections.Generic;

using ValtaNix;

public class NrMarketInfo : ISetRow
{
	public int MarketLevel;										// 시장의 레벨
	public int ItemKind;
	public string ItemName = string.Empty;
	public int MakeNum;											// 페어리가 물건 만들어내는 개수

	public NrMarketInfo()    {}
    public void SetData(NDataReader.Row row)
    {
		int i = 0;
        row.GetColumn( i++, ref MarketLevel );
        row.GetColumn( i++, ref ItemKind );
        row.GetColumn( i++, ref ItemName );
        row.GetColumn( i++, ref MakeNum );
    }

}


public class TableMarketInfo : NrTSingleton<TableMarketInfo> , ITable
{
    private Dictionary<int, Dictionary<int, NrMarketInfo> > MarketTable = new Dictionary<int, Dictionary<int, NrMarketInfo> >();

    TableMarketInfo()
	{ 
	
	}
	
	public void Clear()
	{
		MarketTable.Clear();
	}

    public void Add(ISetRow isr)
    {
        NrMarketInfo data = isr as NrMarketInfo;
        if (null != data)
        {
			AddMarketInfo(data);
        }
        else
            UnityEngine.Debug.LogError("NrPalaceInfo cast error!");
    }

    void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
            return;

        int count = 0;

        foreach (NDataReader.Row r in dr)
        {
            NrMarketInfo productInfo = new NrMarketInfo();
            productInfo.SetData(r);
			AddMarketInfo(productInfo);
            ++count;
        }

        NDebug.Log("MarKetInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }

	/// <summary>
	/// The first row for a market level creates its inner dictionary. A repeated item kind within a
	/// level logs an error and keeps the earlier row.
	/// </summary>
	public void AddMarketInfo(NrMarketInfo info)
	{
		int marketLevel = info.MarketLevel;
		int itemKind = info.ItemKind;
		
		if( MarketTable.ContainsKey(marketLevel) == false )
		{
			Dictionary<int, NrMarketInfo>  temp = new Dictionary<int, NrMarketInfo>();
			temp.Add( itemKind, info );
			MarketTable.Add( marketLevel, temp );
		}
		else
		{
			if( MarketTable[marketLevel].ContainsKey(itemKind) == false )
			{
				MarketTable[marketLevel].Add( itemKind, info );
			}
			else
			   UnityEngine.Debug.LogError("Error!! Wrong ItemKind " + itemKind );
		}
	}	

	/// <summary>
	/// Returns 0 with an error log when either the level or the item kind is absent, and a missing
	/// kind logs both values. Example: if level 2 holds only kind 500, GetMakeNum(2, 501) returns
	/// 0.
	/// </summary>
	public int GetMakeNum( int marketlevel, int itemkind )
	{
		if( MarketTable.ContainsKey(marketlevel) == false )
		{
			UnityEngine.Debug.LogError("Error!! Wrong MarketLevel " + marketlevel );
			return 0;
		}
		else if( MarketTable[marketlevel].ContainsKey(itemkind) == false )
		{
			UnityEngine.Debug.LogError("Error!! Wrong MarketLevel " + marketlevel );
			UnityEngine.Debug.LogError("Error!! Wrong Market ItemKind " + itemkind );
			return 0;
		}
		else
		{
			return MarketTable[marketlevel][itemkind].MakeNum;
		}
	}

}
