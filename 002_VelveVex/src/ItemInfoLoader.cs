/*
 * Reads a text data file into the item singleton table. Each "[Table]" row becomes an NrItemInfo,
 * handed over with its item kind and item level. Nothing is parsed when the conversion helper
 * fails or the section is absent.
 */
using UnityEngine;

using ValtaNix;

public static class ItemInfoLoader
{
    static void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
            return;

        int count = 0;

        foreach (NDataReader.Row r in dr)
        {
            ++count;
            BaseTable.NrItemInfo info = new BaseTable.NrItemInfo();
            info.SetData(r);
			NrTSingleton<BaseTable.TableItem>.Instance.AddItemInfo(info.ITEM_KIND, info.ITEM_LV, info);
        }
        NDebug.Log("Item Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }
}
