/*
 * Reads a text data file into rows and adds each row of its [Table] section, as a
 * NrBattleBuffInfo, to the TableBattleBuff singleton.
 */
using UnityEngine;
using ValtaNix;

public static class BattleBuffInfoLoader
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
            BaseTable.NrBattleBuffInfo info = new BaseTable.NrBattleBuffInfo();
            info.SetData(row);

            NrTSingleton<BaseTable.TableBattleBuff>.Instance.Add(info);

            count++;
        }
        NDebug.Log("BattleBuff Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader NDataReader = new ValtaNix.NDataReader();
        // Parsing runs only when the file was turned into reader data; otherwise nothing is added
        // or logged.
        if (MonoPatch.Helper_TxtToGameData(filepath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }
    }
}
