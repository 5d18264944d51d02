using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// The shop's paid goods as the game server lists them (GS list of BILLING_INFO), by cash kind.
/// </summary>
public class BillingInfoManager : NrTSingleton<BillingInfoManager>
{
    private Dictionary<int, BILLING_INFO> m_kInfo = new Dictionary<int, BILLING_INFO>();

    private BillingInfoManager()
    {
    }

    public void AddInfo(int cashKind, BILLING_INFO info)
    {
        m_kInfo[cashKind] = info;
    }

    public void RemoveAll()
    {
        m_kInfo.Clear();
    }

    /// <summary>
    /// null when the kind is not on sale.
    /// </summary>
    public BILLING_INFO GetInfo(int cashKind)
    {
        BILLING_INFO info;
        m_kInfo.TryGetValue(cashKind, out info);
        return info;
    }

    public Dictionary<int, BILLING_INFO>.ValueCollection GetList()
    {
        return m_kInfo.Values;
    }

    public Dictionary<int, BILLING_INFO>.KeyCollection GetKeyList()
    {
        return m_kInfo.Keys;
    }

    /// <summary>
    /// The cash kind a store product id stands for: the number the id ends with ("cash_105" and
    /// "105" are kind 105); -1 when the id ends with no number or the kind is not on sale.
    /// </summary>
    public int GetCashKind(string strPID)
    {
        if (string.IsNullOrEmpty(strPID))
        {
            return -1;
        }

        int start = strPID.Length;
        while (start > 0 && char.IsDigit(strPID[start - 1]))
        {
            --start;
        }

        int kind;
        if (start == strPID.Length || !int.TryParse(strPID.Substring(start), out kind) || !m_kInfo.ContainsKey(kind))
        {
            return -1;
        }
        return kind;
    }
}
