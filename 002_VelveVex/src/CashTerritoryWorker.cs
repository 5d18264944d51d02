/*
 * Tracks one expiry time for a purchased territory worker. It answers whether the worker is
 * active, whether a job fits before the worker ends, and whether more worker time may be bought
 * under the WORKER_BUY_TIME and WORKER_BUY_MAX limits.
 */
using System;

class CashTerritoryWorker : NrTSingleton<CashTerritoryWorker>
{
	long m_expireDate;
	private CashTerritoryWorker()
	{
		
	}
	
	/// <summary>
	/// Same effect as setExpireDate.
	/// </summary>
	public void Set( long expireDate )
	{
		m_expireDate = expireDate;
	}

	public bool haveWorker()
	{
		return m_expireDate > PublicMethod.GetServerCurTime();
	}

	/// <summary>
	/// Returns false without asking for an extension when no worker is active. A job must end
	/// strictly before expiry: with now 100, workTime 50 and expiry 150, it returns false and sets
	/// needExtend.
	/// </summary>
	public bool canWork( long now, long workTime, ref bool needExtend )
	{
		needExtend=false;

		if ( haveWorker () == false )
			return false;

		if ( now + workTime < m_expireDate )
			return true;

		needExtend = true;
		return false;
	}

	public long expireDate()
	{
		return m_expireDate;
	}

	public void setExpireDate( long expireDate )
	{
		m_expireDate = expireDate;
	}

	public string GetRemainDate()
	{
		// The difference is cast to int and passed on as seconds; a value of 0 or less gives an
		// empty string.
		int remainSec = (int)( m_expireDate - PublicMethod.GetServerCurTime() );
		if ( remainSec > 0 )
			return PublicMethod.ConvertTimeShortString( remainSec, true );
		else
			return string.Empty;
	}
    public int isCashWorkerPurchase()
    {
        int rtValue = 0;    // 최대로 구매 가능.
        int buyAbleTime = 0;

        BaseTable.NrSiegeConstant consmod = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("WORKER_BUY_TIME");
        if (consmod != null)
        {
                buyAbleTime = (int)consmod.PARAM[0];
        }

        int buyMaxTime = 0;
        BaseTable.NrSiegeConstant maxTime = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("WORKER_BUY_MAX");
        if (maxTime != null)
        {
            buyMaxTime = (int)maxTime.PARAM[0];
        }
        // A purchase adds buyAbleTime after the later of now and the current expiry. If that end
        // lies more than buyMaxTime ahead, the method returns -3 and shows a warning. Example: now
        // 1000, expiry 1500 and buy time 300 give 800, which is above a max of 600. With both
        // constants missing, any unexpired worker gives -3.
        long tanggalSekarang = PublicMethod.GetServerCurTime();
        long expireWorker = expireDate();
        long lamterBuy = System.Math.Max(tanggalSekarang, expireWorker) + buyAbleTime;
        long purchaseSelisi = lamterBuy - tanggalSekarang;
        if (purchaseSelisi > buyMaxTime)
        {//구입 불가
            rtValue = -3;
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 352), GameDef.eSYSTEM_MESSAGE_TYPE.WARNING_MSG, 0);
        }
        return rtValue;
    }
}
