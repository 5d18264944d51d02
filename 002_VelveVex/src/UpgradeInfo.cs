/*
 * Stores unit upgrade requirements. Each NrUpgradeInfo row carries a unit kind, a level, the
 * building and resources that level needs, and its upgrade time in seconds. TableUpgradeInfo files
 * rows by kind into fixed 50-slot arrays indexed by level minus one. Rows come in through Add or
 * by parsing the "[Table]" section of a text file, and Get looks a row up by kind and level.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;
using ValtaNix;

public class NrUpgradeInfo : ISetRow
{
    public string UNITCODE		            = string.Empty; // namespace 유닛 종류                                   
    public int UNITKIND		                = 0;	        // 유닛 종류값(int형)
    public int UNIT_LV			            = 0;	        // 유닛 레벨      
    public string REQUIRE_BUILDING          = string.Empty; // 레벨업 요구 유닛 종류
    public int REQUIRE_BUILDING_LV          = 0;	        // 레벨업 요구 유닛 레벨
    public long REQUIRE_RESOURCE_RICE       = 0;            // 레벨업 요구 식량
    public long REQUIRE_RESOURCE_TREE       = 0;            // 레벨업 요구 나무
    public long REQUIRE_RESOURCE_STONE      = 0;            // 레벨업 요구 돌
    public long REQUIRE_RESOURCE_IRON       = 0;            // 레벨업 요구 쇠
    public int UPGRADE_TIME                 = 0;            // 레벨업 시간 (초 단위)

    //-------------------------------------------------------------------------------------
    public NrUpgradeInfo()
    {        
    }

    //-------------------------------------------------------------------------------------
    public void SetData(NDataReader.Row row)
    {
        // Columns are read strictly in file order, with kind before code; adding a column to the
        // data shifts every read after it.
        int column = 0;
        row.GetColumn(column++, ref UNITKIND);          //  2
        row.GetColumn(column++, ref UNITCODE);          //  3        
        column++;                                       //  4 종류값에 의한 코드 (사용안함)
        row.GetColumn(column++, ref UNIT_LV);           //  5

        row.GetColumn(column++, ref REQUIRE_BUILDING);  //  6
        row.GetColumn(column++, ref REQUIRE_BUILDING_LV);//  7 
        row.GetColumn(column++, ref REQUIRE_RESOURCE_RICE);  //  8
        row.GetColumn(column++, ref REQUIRE_RESOURCE_TREE);  //  9
        row.GetColumn(column++, ref REQUIRE_RESOURCE_STONE); //  10
        row.GetColumn(column++, ref REQUIRE_RESOURCE_IRON);  //  11
        row.GetColumn(column++, ref UPGRADE_TIME);           //  12        
    } 
}

public class TableUpgradeInfo : NrTSingleton<TableUpgradeInfo>, ITable
{
    public List<TableUpgradeInfo> m_Samplelist = new List<TableUpgradeInfo>();

    //유닛종류-레벨별테이블
    public Dictionary<int, NrUpgradeInfo[]> UnitTable = new Dictionary<int, NrUpgradeInfo[]>();
    
    /// <summary>
    /// Kinds in the order first seen, one per UnitTable key; KindList exposes this same list, not a
    /// copy.
    /// </summary>
    private List<int> kindList                          = new List<int>();
    public List<int> KindList { get { return kindList; } }

    /////////////////////////////////////////////////////
    TableUpgradeInfo() { }

    //-------------------------------------------------------------------------------------
    public bool Initialize()
    {
        return true;
    }

    //-------------------------------------------------------------------------------------
    public void Clear()
    {
        m_Samplelist.Clear();       
        UnitTable.Clear();
        kindList.Clear();
    }

    //-------------------------------------------------------------------------------------
    public void Add(ISetRow isr)
    {
        // Rows of another type are logged and dropped; valid ones pass the same level checks as
        // parsed rows.
        NrUpgradeInfo upgradeInfo = isr as NrUpgradeInfo;
        if (null == upgradeInfo)
            Debug.LogError("NrUpgradeInfo cast error!");
        else
            AddUpgradeInfo(upgradeInfo.UNITKIND, upgradeInfo.UNIT_LV, upgradeInfo);
    }
   
    //-------------------------------------------------------------------------------------
    void CommonParse(NDataReader dr)
    {
        // Without a "[Table]" section nothing is loaded.
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrUpgradeInfo info = new NrUpgradeInfo();
            info.SetData(row);

            // Rows are stored through AddUpgradeInfo, so a repeated kind and level replaces the
            // earlier row.
            AddUpgradeInfo(info.UNITKIND, info.UNIT_LV, info);

            ++count;
        }

        NDebug.Log("UpgradeInfo Count = {0}", count);
    }

    //-------------------------------------------------------------------------------------
    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        if(MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    //-------------------------------------------------------------------------------------
    public void AddUpgradeInfo(int kind, int level, NrUpgradeInfo info)
    {
        // A kind is registered, with an empty array and a KindList entry, on its first row even
        // when that row's level is then rejected.
        if (UnitTable.ContainsKey(kind) == false)
        {
            NrUpgradeInfo[] list = new NrUpgradeInfo[50];
            UnitTable.Add(kind, list);
            kindList.Add(kind);
        }

        // Only levels 1 to 50 are stored; level 3 goes to slot 2, while level 0 or 51 is dropped.
        if (level < 1 || level > 50)
            return;

        //유닛레벨 1~50 한정
        UnitTable[kind][level - 1] = info;
    }

    //-------------------------------------------------------------------------------------
    public NrUpgradeInfo Get(int kind, int level)
    {
        // Returns null for a level outside 1 to 50, for an unknown kind, and for a level slot
        // never filled.
        if (level < 1 || level > 50)
            return null;

        if (UnitTable.ContainsKey(kind) == false)
            return null;

        return UnitTable[kind][level - 1];
    }

    //-------------------------------------------------------------------------------------
    public NrUpgradeInfo Get(int kind)
    {
        // Shorthand for the level 1 row of a kind.
        return Get(kind, 1);        
    }
}
