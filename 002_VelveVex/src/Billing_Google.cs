using UnityEngine;

/// <summary>
/// The Google Play store handler: the store is readied with the manager's public key, and each
/// purchase goes to the store with the server's key as its payload. The store's answer decides:
/// only a paid purchase would go on to the server's check; an unpaid one fails here.
/// </summary>
public class Billing_Google : Billing_Base
{
	public override void BillingInit()
	{
		NDebug.Log( "빌링 - 구글 초기화" );
		GoogleIAB.init( BillingManager.Instance.PUBLICKEY );
		m_bInit = true;
		BillingManager.Instance.InitPass = true;
		++BillingManager.Instance.initCount;
	}

	public override void PurchaseItem( int billingType, string loginID, long userSN, string serverKey, int itemIdx )
	{
		if ( !m_bInit )
		{
			OnPurchaseFailed( itemIdx, "billing not ready" );
			return;
		}

		++BillingManager.Instance.purchasesCount;
		string payload = string.Format( "{0}|{1}|{2}|{3}", billingType, userSN, loginID, serverKey );
		NDebug.Log( "빌링 - 구매 요청 : item {0}", itemIdx );

		if ( !GoogleIAB.purchaseProduct( GetProductID( itemIdx ), payload ) )
		{
			OnPurchaseFailed( itemIdx, "purchase not paid" );
		}
	}
}
