/*
 * Reads palace upgrade rows and declares holders for upgrade rewards. NrPalaceUpgradeInfo reads
 * columns 0 and 2 to 7, skipping column 1, and keeps the building kind as text and the effect flag
 * as an int. NrPalaceUpgradeInnerData stores the building kind as an int and the effect as a bool.
 * NrPalaceUpgradeData groups such entries in a dictionary keyed by an int, next to the cash and
 * worker rewards.
 */
using UnityEngine;
using System.Collections.Generic;

using ValtaNix;

public class NrPalaceUpgradeInfo : ISetRow
{
    public int PalaceLv;    
    public int Sort;
    public string BuildingUnitKind = string.Empty;
    public string SystemKind = string.Empty;
    public int NewEffect;
    public int RewardCash;                                  // 지급되는 캐쉬
    public int i32Reward_Worker;
    public NrPalaceUpgradeInfo()    { }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref PalaceLv);        
        row.GetColumn(2, ref Sort);
        row.GetColumn(3, ref BuildingUnitKind);
        row.GetColumn(4, ref SystemKind);
        row.GetColumn(5, ref NewEffect);
        row.GetColumn(6, ref RewardCash);
        row.GetColumn(7, ref i32Reward_Worker);
    }
}
public class NrPalaceUpgradeInnerData
{    
    public int BuildingUnitKind;
    public string SystemKind = string.Empty;
    public bool NewEffect;
    public NrPalaceUpgradeInnerData () { }
}
public class NrPalaceUpgradeData
{       
    public int rewardCash;          // 지급되는 캐쉬
    public int i32Reward_Worker;
    public Dictionary<int, NrPalaceUpgradeInnerData> innerData = new Dictionary<int, NrPalaceUpgradeInnerData>();    
	public NrPalaceUpgradeData() { }
}
