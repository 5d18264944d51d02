/*
 * Builds tower unit rows from a "[Table]" section and files them in the TableTowerUnitInfo
 * singleton, keyed by building level. CommonParse returns early when the section is absent.
 * Otherwise it creates an NrTowerUnitInfo for each row, fills it with SetData and hands it to Add,
 * which keeps only the first row seen for each level.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public static class NrTowerUnitInfoLoader
{
   static private void CommonParse(NDataReader dr)
    {
        if (dr.BeginSection("[Table]") == false)
            return;

        // Counts the parsed rows only for the log line after the loop.
        int n = 0;

        foreach (NDataReader.Row row in dr)
        {
            BaseTable.NrTowerUnitInfo info = new BaseTable.NrTowerUnitInfo();

            info.SetData(row);
            NrTSingleton<BaseTable.TableTowerUnitInfo>.Instance.Add(info);
            ++n;
        }

        NDebug.Log("BattleBuff Count = {0}", n);
    }
}

namespace BaseTable
{
    public class NrTowerUnitInfo : ISetRow
    {
        public int BuildingKind;
        public string BuildingCode = string.Empty;
        public string BuildingName = string.Empty;
        public int BuildingLevel;
        public int[] UnitKind = new int[4];
        public int[] UnitLevel = new int[4];
        
        /// <summary>
        /// Columns 0-3 are building kind, code, name and level. Columns 4-11 hold four unit
        /// kind/level pairs, with slot i at columns 4+2i and 5+2i, so slot 2 reads columns 8 and 9.
        /// </summary>
        public void SetData(NDataReader.Row row)
        {
            row.GetColumn(0, ref this.BuildingKind); 
            row.GetColumn(1, ref this.BuildingCode);
            row.GetColumn(2, ref this.BuildingName); 
            row.GetColumn(3, ref this.BuildingLevel); 
            
            row.GetColumn(4, ref this.UnitKind[0]); 
            row.GetColumn(5, ref this.UnitLevel[0]); 
            
            row.GetColumn(6, ref this.UnitKind[1]); 
            row.GetColumn(7, ref this.UnitLevel[1]); 
            
            row.GetColumn(8, ref this.UnitKind[2]);
            row.GetColumn(9, ref this.UnitLevel[2]); 
            
            row.GetColumn(10, ref this.UnitKind[3]);
            row.GetColumn(11, ref this.UnitLevel[3]);		
        }
    }
    public class TableTowerUnitInfo : NrTSingleton<TableTowerUnitInfo>, ITable
    {
        public Dictionary<int, NrTowerUnitInfo> TowerUnitInfoList = new Dictionary<int, NrTowerUnitInfo>();

        private TableTowerUnitInfo() { }

        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            TowerUnitInfoList.Clear();
        }

        public void Release()
        {
            TowerUnitInfoList.Clear();
        }

        public int GetCount()
        {
            return TowerUnitInfoList.Count;
        }

        public void Add(ISetRow isr)
        {
            NrTowerUnitInfo info = isr as NrTowerUnitInfo;
            // The key is BuildingLevel, not BuildingKind, so rows for different buildings at the
            // same level share one entry.
            if (info != null)
                Add(info.BuildingLevel, info);
            else
                Debug.LogError("NrQuestTutorialInfo cast error!");
        }

        public void Add(int level, NrTowerUnitInfo info)
        {
            // A repeated level is ignored without throwing or logging, so the earliest row for
            // that level wins.
            if (TowerUnitInfoList.ContainsKey(level) == false)
            {
                TowerUnitInfoList.Add(level, info);
            }
        }

        public NrTowerUnitInfo Get(int level)
        {
            // Returns null for a level that has no row.
            if (!TowerUnitInfoList.ContainsKey(level))
            {
                return null;
            }
            return TowerUnitInfoList[level];
        }
    }
}
