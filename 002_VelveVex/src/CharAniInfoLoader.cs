/*
 * Reads a text data file and adds each row of its [Table] section, as a NrCharAniInfo, to the
 * TableCharAniInfo singleton.
 */
using UnityEngine;
using ValtaNix;

public static class CharAniInfoLoader
{
    static void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            BaseTable.NrCharAniInfo info = new BaseTable.NrCharAniInfo();
            info.SetData(row);

            // Each entry is stored under its unitkind; what a repeated unitkind does depends on
            // TableCharAniInfo.Add.
            NrTSingleton<BaseTable.TableCharAniInfo>.Instance.Add(info.unitkind, info);

            count++;
        }
        NDebug.Log("CharAniInfoLoader Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader NDataReader = new ValtaNix.NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }
    }
}
