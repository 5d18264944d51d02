/*
 * Holds UI level rows in a three-level lookup keyed by palace level, then a division string, then
 * a sort number kept in order. Rows arrive one at a time through Add, or in bulk through LoadTXT,
 * which parses the "[Table]" section of a text file. Both paths create missing inner maps on
 * demand and keep only the first row seen for a given key triple. GetList hands back the ordered
 * map for one palace level and division.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;
using ValtaNix;

// UI 레벨별 인덱스 처리
public class TableUILevel : NrTSingleton<TableUILevel>, ITable
{
    //{ 궁전 레벨,  {건물 종류, { 키(인덱스 즉, 레벨로 구분),  UILevel} } }
    public Dictionary<int, Dictionary<string, SortedDictionary<int, NrUILevel>>> _infoList = new Dictionary<int, Dictionary<string, SortedDictionary<int, NrUILevel>>>();
    private TableUILevel() { }

    //-------------------------------------------------------------------------------------
    public bool Initialize()
    {
        return true;
    }

    //-------------------------------------------------------------------------------------
    public void Clear()
    {
        _infoList.Clear();
    }

    //-------------------------------------------------------------------------------------
    public void Add(ISetRow isr)
    {
        // Rows of any other type are logged as an error and dropped.
        NrUILevel uilv = isr as NrUILevel;
        if (null != uilv)
            AddUILevel(uilv);
        else
            Debug.LogError("NrUILevel cast error!");
    }

    //-------------------------------------------------------------------------------------
    void AddUILevel(NrUILevel info)
    {
        // Inner maps are created lazily, so any palace level or division first seen in a row gets
        // its own bucket.
        if(false == _infoList.ContainsKey(info.PalaceLv))
        {
            Dictionary<string, SortedDictionary<int, NrUILevel>> list = new Dictionary<string, SortedDictionary<int, NrUILevel>>();
            _infoList.Add(info.PalaceLv, list);
        }

        if(false == _infoList[info.PalaceLv].ContainsKey(info.Division))
        {
            SortedDictionary<int, NrUILevel> list = new SortedDictionary<int, NrUILevel>();
            _infoList[info.PalaceLv].Add(info.Division, list);
        }

        // A later row with the same palace level, division and sort is ignored, so the first one
        // loaded wins.
        if(false == _infoList[info.PalaceLv][info.Division].ContainsKey(info.Sort))
        {
            _infoList[info.PalaceLv][info.Division].Add(info.Sort, info);
        }
    }

    //-------------------------------------------------------------------------------------
    void CommonParse(NDataReader dr)
    {
        // Without a "[Table]" section nothing is parsed and existing entries stay as they are.
        if (false == dr.BeginSection("[Table]"))
            return;
            
        int count = 0;
        // Applies the same insertion rules as AddUILevel inline for each row; the logged count
        // includes rows skipped as duplicates.
        foreach (NDataReader.Row row in dr)
        {
            NrUILevel info = new NrUILevel();
            info.SetData(row);

            if(false == _infoList.ContainsKey(info.PalaceLv))
            {
                Dictionary<string, SortedDictionary<int, NrUILevel>> list = new Dictionary<string, SortedDictionary<int, NrUILevel>>();
                _infoList.Add(info.PalaceLv, list);
            }

            if(false == _infoList[info.PalaceLv].ContainsKey(info.Division))
            {
                SortedDictionary<int, NrUILevel> list = new SortedDictionary<int, NrUILevel>();
                _infoList[info.PalaceLv].Add(info.Division, list);                
            }

            if(false == _infoList[info.PalaceLv][info.Division].ContainsKey(info.Sort))
            {
                _infoList[info.PalaceLv][info.Division].Add(info.Sort, info);
            }

            ++count;
        }

        NDebug.Log("ui level count = {0}", count);
    }    

    //-------------------------------------------------------------------------------------
    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        // Parsing runs only when the helper reports that the file was read into dr.
        if(MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    //-------------------------------------------------------------------------------------
    public SortedDictionary<int, NrUILevel> GetList(int palaceLv, string division)
    {
        // Returns null if either key is missing; otherwise it returns the stored map itself, so
        // changes made by a caller show up in the table.
        if (_infoList.ContainsKey(palaceLv) && true == _infoList[palaceLv].ContainsKey(division) )        
            return _infoList[palaceLv][division];
        
        return null;
    }    
}
