using UnityEngine;

using ValtaNix;

/// <summary>
/// Reads a text data file into the PVP farm singleton table. Each "[Table]" row fills a new
/// NrTablePVPFarm from six consecutive columns in the order listed. The row is added without a key,
/// so the order of rows in the file is the order in which the table receives them.
/// </summary>
public static class PVPFarmLoader
{
    static void CommonParse(NDataReader dr)
    {
		if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
			return;

		int count = 0;
		
		foreach (NDataReader.Row r in dr)
		{
			BaseTable.NrTablePVPFarm field = new BaseTable.NrTablePVPFarm();
			// idx restarts at 0 for each row. Inserting a column in the file shifts every field
			// after it.
			int idx = 0;
			r.GetColumn(idx++, ref field.Palace_Capacity);
			r.GetColumn(idx++, ref field.Farm_Capacity);
			r.GetColumn(idx++, ref field.MaxCapacity);
			r.GetColumn(idx++, ref field.Get_Gold);
			r.GetColumn(idx++, ref field.Get_Goldtime);
			r.GetColumn(idx++, ref field.Capacity_General);
			
			NrTSingleton<BaseTable.TablePVPFarm>.Instance.Add(field);
			++count;
		}

		NDebug.Log("TablePVPFarm Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }
}
