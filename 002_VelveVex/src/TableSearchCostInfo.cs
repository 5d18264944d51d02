/*
 * Loads search costs per palace level into the TableSearchCostInfo singleton. Rows arrive either
 * through Add(ISetRow) or through LoadTXT. LoadTXT converts the file with
 * MonoPatch.Helper_TxtToGameData and, only on success, runs CommonParse over its "[Table]"
 * section. Both paths end in AddSearchCostInfo, keyed by PALACELEVEL.
 */
using UnityEngine; 
using System.Collections.Generic;
using ValtaNix;

public class NrSearchCostInfo : ISetRow
{
	public int PALACELEVEL;
	public int REQUIRERICE;
	public int REQUIRETREE;

	public NrSearchCostInfo () { }

    /// <summary>
    /// Column 0 is the palace level, column 1 the rice cost and column 2 the tree cost.
    /// </summary>
    public void SetData(NDataReader.Row row)
    {
        int COL = 0;
        row.GetColumn(COL++, ref PALACELEVEL);
        row.GetColumn(COL++, ref REQUIRERICE);
        row.GetColumn(COL++, ref REQUIRETREE);
    }
}

public class TableSearchCostInfo : NrTSingleton<TableSearchCostInfo>, ITable
{
    public Dictionary<int, NrSearchCostInfo> SearchCostTable = new Dictionary<int, NrSearchCostInfo>();

    private TableSearchCostInfo() { }

    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        SearchCostTable.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrSearchCostInfo info = isr as NrSearchCostInfo;
        if (info != null)
            AddSearchCostInfo(info.PALACELEVEL , info);
        else
            Debug.LogError("NrSearchCostInfo cast error!");
    }

    private void CommonParse(NDataReader dr)
    {
        if (dr.BeginSection("[Table]") == false)
            return;

        int n = 0;

        // Each row becomes a new NrSearchCostInfo and goes through the same insert-or-replace step
        // as Add(ISetRow).
        foreach (NDataReader.Row row in dr)
        {
            ++n;

            NrSearchCostInfo info = new NrSearchCostInfo();
            info.SetData(row);

            AddSearchCostInfo(info.PALACELEVEL, info);
        }

        NDebug.Log("SearchCostInfo Info Count = {0}", n.ToString());
    }

    public void LoadTXT(string filepath)
    {
        NDataReader ndataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref ndataReader) == true)
            CommonParse(ndataReader);
    }

    /// <summary>
    /// A new level first gets an empty placeholder, which is replaced at once by the row. The net
    /// effect is insert-or-replace: when two rows share a level, the later one is kept and nothing
    /// throws.
    /// </summary>
    public void AddSearchCostInfo(int palacelevel, NrSearchCostInfo info)
    {
        if (SearchCostTable.ContainsKey(palacelevel) == false)
        {
            NrSearchCostInfo dp = new NrSearchCostInfo();
            SearchCostTable.Add(palacelevel, dp);
        }

        SearchCostTable[palacelevel] = info;
    }

    public NrSearchCostInfo Get(int palacelevel)
    {
        // Logs a warning and returns null for an unknown level.
        if (SearchCostTable.ContainsKey(palacelevel) == false)
        {
            NDebug.LogWarning("찾을수 없는 palacelevel 입니다 : {0}", palacelevel);
            return null;
        }

        return SearchCostTable[palacelevel];
    }
}
