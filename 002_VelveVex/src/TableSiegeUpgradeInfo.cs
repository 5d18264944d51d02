/*
 * Stores siege upgrade steps by kind and level. Each kind gets a 50-slot array indexed by level
 * minus one, and kindList records kinds in the order they are first seen. Rows come through
 * Add(ISetRow) or through LoadTXT, which parses the "[Table]" section with CommonParse. Both go
 * through AddUpgradeInfo, and Get reads back a single step.
 */
using System.Collections.Generic;
using BaseTable;
using ValtaNix;

public class NrSiegeUpgradeInfo : ISetRow
{
    public int kind;
    public string name = string.Empty;
    public int level;
    public int upgrade_cost;
    public int upgrade_time;
    public int require_building_kind;
    public int require_building_level;
    public string upgrade_img = string.Empty;
    public float param;
    public float param2;
    public float param3;

	public string TITLE_LANG_TYPE;
	public string TITLE_LANG_IDX;
	public string EXPLAIN_LANG_TYPE1;
	public string EXPLAIN_LANG_IDX1;
	public string EXPLAIN_LANG_TYPE2;
	public string EXPLAIN_LANG_IDX2;

    /// <summary>
    /// Reads seventeen columns in field order, from kind at column 0 to EXPLAIN_LANG_IDX2 at column
    /// 16.
    /// </summary>
    public void SetData(NDataReader.Row row)
    {
        int column = 0;
        row.GetColumn(column++, ref this.kind);
        row.GetColumn(column++, ref this.name);
        row.GetColumn(column++, ref this.level);
        row.GetColumn(column++, ref this.upgrade_cost);
        row.GetColumn(column++, ref this.upgrade_time);
        row.GetColumn(column++, ref this.require_building_kind);
        row.GetColumn(column++, ref this.require_building_level);
        row.GetColumn(column++, ref this.upgrade_img);
        row.GetColumn(column++, ref this.param);
        row.GetColumn(column++, ref this.param2);
        row.GetColumn(column++, ref this.param3);
        row.GetColumn(column++, ref TITLE_LANG_TYPE);
        row.GetColumn(column++, ref TITLE_LANG_IDX);
        row.GetColumn(column++, ref EXPLAIN_LANG_TYPE1);
        row.GetColumn(column++, ref EXPLAIN_LANG_IDX1);
        row.GetColumn(column++, ref EXPLAIN_LANG_TYPE2);
        row.GetColumn(column++, ref EXPLAIN_LANG_IDX2);
    }
}

public class TableSiegeUpgradeInfo : NrTSingleton<TableSiegeUpgradeInfo>, ITable
{
    public Dictionary<int, NrSiegeUpgradeInfo[]> SiegeTable = new Dictionary<int, NrSiegeUpgradeInfo[]>();
    private List<int> kindList = new List<int>();

    /// <summary>
    /// Returns the live list, so its contents change with later adds and with Clear.
    /// </summary>
    public List<int> KindList { get { return kindList; } }

    private TableSiegeUpgradeInfo() { }

    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        SiegeTable.Clear();
        kindList.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrSiegeUpgradeInfo info = isr as NrSiegeUpgradeInfo;
        if (info != null)
            AddUpgradeInfo(info.kind, info.level, info);
        else
            UnityEngine.Debug.LogError("NrUpgradeInfo cast error!");
    }

    private void CommonParse(NDataReader dr)
    {
        if (dr.BeginSection("[Table]") == false)
            return;

        int n = 0;

        foreach (NDataReader.Row row in dr)
        {
            NrSiegeUpgradeInfo info = new NrSiegeUpgradeInfo();
            info.SetData(row);

            AddUpgradeInfo(info.kind, info.level, info);
            ++n;
        }

        NDebug.Log("UpgradeInfo Count = {0}", n);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader ndataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref ndataReader) == true)
            CommonParse(ndataReader);
    }

    public void AddUpgradeInfo(int kind, int level, NrSiegeUpgradeInfo info)
    {
        // The kind is registered and given its array before the level is checked. A row with an
        // out-of-range level therefore still adds its kind to KindList.
        if (SiegeTable.ContainsKey(kind) == false)
        {
            NrSiegeUpgradeInfo[] infoList = new NrSiegeUpgradeInfo[50];
            SiegeTable.Add(kind, infoList);
            kindList.Add(kind);
        }

        // Levels outside 1-50 are dropped without any log.
        if (level < 1 || level > 50)
            return;

        // Level 1 goes to slot 0 and level 50 to slot 49. A repeated kind and level pair
        // overwrites the earlier row.
        SiegeTable[kind][level - 1] = info;
    }

    public NrSiegeUpgradeInfo Get(int kind, int level)
    {
        // Returns null for a level outside 1-50, for an unknown kind, or for a level the data
        // never filled.
        if (level < 1 || level > 50)
            return null;

        if (SiegeTable.ContainsKey(kind) == false)
            return null;

        return SiegeTable[kind][level - 1];
    }
}
