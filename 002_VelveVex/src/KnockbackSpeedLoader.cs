using UnityEngine;

using ValtaNix;

/// <summary>
/// Reads a text data file into the knockback speed singleton table. Each "[Table]" row adds one
/// entry keyed by the integer in column 0.
/// </summary>
public static class KnockbackSpeedLoader
{
    static void CommonParse(NDataReader dr)
    {
		if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
			return;

		int count = 0;
		string strkey = string.Empty; // 사용안함.
		int key = 0;
		foreach (NDataReader.Row r in dr)
		{
			strkey = string.Empty;
			BaseTable.NrKnockbackSpeedInfo info = new BaseTable.NrKnockbackSpeedInfo();
			// Column 1 is read into strkey and then discarded. Distance and speed are written
			// directly into the new info from columns 2 and 3.
			r.GetColumn(0, ref key);
			r.GetColumn(1, ref strkey);
			r.GetColumn(2, ref info.distance);
			r.GetColumn(3, ref info.speed);
			NrTSingleton<BaseTable.TableKnockbackSpeed>.Instance.Add(key, info);
			++count;
		}

		NDebug.Log("KnockbackSpeed Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }
}
