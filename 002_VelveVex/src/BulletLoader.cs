/*
 * Reads a text data file into the hit info singleton table. LoadTXT parses only when the
 * conversion helper reports success. CommonParse then turns each "[Table]" row into an NrHitInfo
 * keyed by its hitCode.
 */
using UnityEngine;

using ValtaNix;

public static class BulletLoader
{
    static void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
            return;

        int count = 0;

        foreach (NDataReader.Row r in dr)
        {
            BaseTable.NrHitInfo info = new BaseTable.NrHitInfo();
            info.SetData(r);

			NrTSingleton<BaseTable.TableHitInfo>.Instance.Add(info.hitCode, info);
            ++count;
        }

        // The logged count is the number of rows passed to the table.
        NDebug.Log("TableHit Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }
}
