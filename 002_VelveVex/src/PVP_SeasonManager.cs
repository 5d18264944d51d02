/*
 * Caches PVP season records by season code, replacing any earlier record with the same code, and
 * reports the grade stored for the season named by the PVP_BEFORE_SEASONCODE battle constant.
 */
using System.Collections.Generic;

using GameMessage;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using BaseTable;

public class PVP_SeasonManager : NrTSingleton<PVP_SeasonManager>
{   
    Dictionary<int, PVP_SEASON_INFO> dic_SeasonInfo = new Dictionary<int,PVP_SEASON_INFO>();

    private PVP_SeasonManager()
    {

    }
    public bool Initialize()
    {
        return true;
    }

    public void Set_Season_Info(PVP_SEASON_INFO data)
    {
        if (dic_SeasonInfo.ContainsKey(data.i32SeasonCode))
        {
            dic_SeasonInfo[data.i32SeasonCode] = data;
        }
        else 
        {
            dic_SeasonInfo.Add(data.i32SeasonCode, data);
        }
    }

    public int Get_Grade_BeforeSeason()
    {
        // Returns 0 when the constant is missing or that season has no record; the constant value
        // is truncated to int.
        NrBattleConstant kTableData = NrTSingleton<TableBattleConstant>.Instance.Get("PVP_BEFORE_SEASONCODE");

        if (null == kTableData)
        {
            return 0;
        }

        int nSeesonCode = (int)kTableData.Value;
        
        if (!dic_SeasonInfo.ContainsKey(nSeesonCode))
            return 0;

        return dic_SeasonInfo[nSeesonCode].i32Grade;
    }
}
