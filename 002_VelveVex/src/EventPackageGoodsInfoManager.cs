using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// The event packages the account has bought, by cash kind, with the time (server seconds) each
/// purchase runs out: the game server lists them at login and reports each new purchase.
/// </summary>
public class EventPackageGoodsInfoManager : NrTSingleton<EventPackageGoodsInfoManager>
{
    private Dictionary<int, EVENT_PACKAGE_GOODS_INFO> m_kInfo = new Dictionary<int, EVENT_PACKAGE_GOODS_INFO>();

    private EventPackageGoodsInfoManager()
    {
    }

    public void AddInfo(int cashKind, EVENT_PACKAGE_GOODS_INFO info)
    {
        m_kInfo[cashKind] = info;
    }

    public void RemoveAll()
    {
        m_kInfo.Clear();
    }

    /// <summary>
    /// null when the package was never bought.
    /// </summary>
    public EVENT_PACKAGE_GOODS_INFO GetInfo(int cashKind)
    {
        EVENT_PACKAGE_GOODS_INFO info;
        m_kInfo.TryGetValue(cashKind, out info);
        return info;
    }

    /// <summary>
    /// A purchase of the package: its record now runs out at expireDate.
    /// </summary>
    public void UpdateInfo(int cashKind, long expireDate)
    {
        EVENT_PACKAGE_GOODS_INFO info = GetInfo(cashKind);
        if (info == null)
        {
            info = new EVENT_PACKAGE_GOODS_INFO();
            info.CASHKIND = cashKind;
            m_kInfo.Add(cashKind, info);
        }
        info.EXPIRE_DATE = expireDate;
    }

    /// <summary>
    /// Whether the package may be bought now: never bought; or bought, not limited to one purchase
    /// per account (BILLING_INFO.ACCOUNT_BUY_LIMIT), and the last purchase has run out.
    /// </summary>
    public bool Check_BuyPackageGood(int cashKind)
    {
        EVENT_PACKAGE_GOODS_INFO info = GetInfo(cashKind);
        if (info == null)
        {
            return true;
        }

        BILLING_INFO billing = NrTSingleton<BillingInfoManager>.Instance.GetInfo(cashKind);
        if (billing != null && billing.ACCOUNT_BUY_LIMIT >= 1)
        {
            return false;
        }
        return info.EXPIRE_DATE <= PublicMethod.GetServerCurTime();
    }
}
