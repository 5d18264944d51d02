/*
 * Loads unit info rows from a text resource into the TableUnitInfo singleton. It picks the PVP
 * info type when the file name contains "pvp" and SORE otherwise. The type is set before any row
 * is added, and after all rows are in, the sorted kind list for that same type is rebuilt.
 */
using BaseTable;
using ValtaNix;
using UnityEngine;

// 객체 정보.
public static class UnitInfoLoader
{
    static void CommonParse(NDataReader dr)
    {
        // The type is set even if the file turns out to have no "[Table]" section.
        if (dr.FileName.Contains("pvp"))
        {
            NrTSingleton<BaseTable.TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.PVP;
        }
        else
        {
            NrTSingleton<BaseTable.TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SORE;
        }

        if (!dr.BeginSection("[Table]"))
            return;

        int count = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrUnitInfo info = new NrUnitInfo();
            info.SetData(row);

            NrTSingleton<BaseTable.TableUnitInfo>.Instance.AddUnitInfo(info.Kind, info.Level, info);

            ++count;
        }

        if (dr.FileName.Contains("pvp"))
        {
            NrTSingleton<BaseTable.TableUnitInfo>.Instance.MakeSortedKindList(NrUnitInfoType.PVP);
        }
        else
        {
            NrTSingleton<BaseTable.TableUnitInfo>.Instance.MakeSortedKindList(NrUnitInfoType.SORE);
        }

        NDebug.Log("UnitInfo Count = {0}", count);
    }

    //-------------------------------------------------------------------------------------
    public static void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        // Reads the resource text through NTextManager and parses it straight away.
        dr.LoadFrom(NTextManager.Instance.LoadTextResources(filepath));
        CommonParse(dr);
    }
}
