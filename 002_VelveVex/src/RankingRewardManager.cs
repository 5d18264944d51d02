/*
 * Caches the ranking reward records received from the server, keyed by rank type, and drives the
 * query and claim requests for them. Each request shows a centered loading spinner, remembers one
 * completion callback and sends a packet. OnComplete_RankingReward hides the spinner and runs that
 * callback once. Records arrive through SetData, and every query method reads only this cache, so
 * answers reflect what was set since the last InitData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 랭킹 보상 매니져.
/// </summary>
public class RankingRewardManager : NrTSingleton<RankingRewardManager>
{
    public delegate void CB_RankingRewardSet();

    /**< member field */
    public CB_RankingRewardSet callBack_DataSetEvent = null;

    /// <summary>
    /// One record per rank type byte; SetData overwrites an existing record instead of adding a
    /// second one.
    /// </summary>
    Dictionary<byte, PROTOCOL.COMMON.RANKING_REWARD_INFO> m_dic_RankingRewardInfo = new Dictionary<byte, PROTOCOL.COMMON.RANKING_REWARD_INFO>();

    /**< constructor */
    private RankingRewardManager() { }

    /// <summary>
    /// 初期化を行います。
    /// </summary>
    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// 構築情報初期化
    /// </summary>
    /// <remarks>
    /// ゲームデータをロードする前に作成データをクリアー
    /// </remarks>
    public void InitData()
    {
        m_dic_RankingRewardInfo.Clear();
    }

    /// <summary>
    /// Inserts or replaces the record under data.byRankType, so the last record received for a rank
    /// type wins.
    /// </summary>
    public void SetData(PROTOCOL.COMMON.RANKING_REWARD_INFO data)
    {
        if (m_dic_RankingRewardInfo.ContainsKey(data.byRankType))
        {
            m_dic_RankingRewardInfo[data.byRankType] = data;
        }
        else
        {
            m_dic_RankingRewardInfo.Add(data.byRankType, data);
        }
    }

    /// <summary>
    /// Returns null for a rank type with no record, so callers must check before reading fields.
    /// </summary>
    public PROTOCOL.COMMON.RANKING_REWARD_INFO GetData(byte byRankType)
    {
        if (!m_dic_RankingRewardInfo.ContainsKey(byRankType))
            return null;

        return m_dic_RankingRewardInfo[byRankType];
    }

    #region RequestData
    /// <summary>
    /// 조회 요청
    /// </summary>
    public void Request_RankingReward(CB_RankingRewardSet a_callback)
    {
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        callBack_DataSetEvent = a_callback;

        PROTOCOL.GAME.GS_RANKING_REWARD_INFO_GET_REQ packet = new PROTOCOL.GAME.GS_RANKING_REWARD_INFO_GET_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_REWARD_INFO_GET_REQ, packet);
    }

    /// <summary>
    /// 보상 요청
    /// </summary>
    public void Request_RankingReward_Set(CB_RankingRewardSet a_callback)
    {
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        callBack_DataSetEvent = a_callback;

        PROTOCOL.GAME.GS_RANKING_REWARD_SET_REQ packet = new PROTOCOL.GAME.GS_RANKING_REWARD_SET_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_REWARD_SET_REQ, packet);
    }

    /// <summary>
    /// 완료
    /// </summary>
    public void OnComplete_RankingReward()
    {
        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
        if (callBack_DataSetEvent != null)
        {
            callBack_DataSetEvent();
            // Cleared after it runs, so a later completion with no new request invokes nothing.
            callBack_DataSetEvent = null;
        }
    }
    #endregion RequestData

    /// <summary>
    /// True when at least one cached record has byIsRewardGet equal to 1; an empty cache gives
    /// false.
    /// </summary>
    public bool IsCompleteGetRankingReward()
    {
        bool bRet = false;
        foreach (PROTOCOL.COMMON.RANKING_REWARD_INFO info in m_dic_RankingRewardInfo.Values)
        {
            if (info.byIsRewardGet == 1) 
                bRet = true;
        }

        return bRet;
    }

    public bool IsExistRankingReward()
    {
        return (m_dic_RankingRewardInfo.Count > 0) ? true : false;
    }

    /// <summary>
    /// Resolves the tier from the record's i32Grade through the table that matches the rank type:
    /// PVP grades go to the MMR table and guild fierce-attack grades to the ranking group table.
    /// Any other type, a missing record or a missing table row yields 0.
    /// </summary>
    public int Get_MyTier(byte byRankType)
    {
        if (!m_dic_RankingRewardInfo.ContainsKey(byRankType))
            return 0;

        if(byRankType == (byte)eRANKING_REWARD_TYPE.PVP) //랭크일때
        {
            BaseTable.NrPvPMMR pvPMMR = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(m_dic_RankingRewardInfo[byRankType].i32Grade);
            if (pvPMMR != null)
            {
                return pvPMMR.tier;
            }
        }
        else if (byRankType == (byte)eRANKING_REWARD_TYPE.GUILD_FIERCE_ATTACK) //길드일때
        {
            NrRankingGroupInfo data = NrTSingleton<TableRankingGroupInfo>.Instance.Get(m_dic_RankingRewardInfo[byRankType].i32Grade);
            if (data != null)
            {
                return data.tier;
            }
        }

        return 0;
    }
}
