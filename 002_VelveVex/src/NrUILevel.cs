/*
 * Holds one UI-level row read by position: column 0 is the palace level, 1 the division, 2 the
 * sort, 3 the type and 4 the condition flag.
 */
using System;
using UnityEngine; 
using ValtaNix;

public class NrUILevel : ValtaNix.ISetRow 
{
    public int PalaceLv;
    public string Division = string.Empty;
    public int Sort;
    public string Type = string.Empty;
    public int ConditionFlag;

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref PalaceLv);
        row.GetColumn(1, ref Division);
        row.GetColumn(2, ref Sort);
        row.GetColumn(3, ref Type);
        row.GetColumn(4, ref ConditionFlag); 
    }
}
