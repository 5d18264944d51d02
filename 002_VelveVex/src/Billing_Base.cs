using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store handler BillingManager keeps under its object: BillingInit readies the store with the
/// goods the game server sells (BillingInfoManager), PurchaseItem asks the store to sell one of them
/// for the purchase the server opened (its key). Only a purchase the store reports as paid may be
/// handed back to the game server; a refused or failed one ends here.
/// </summary>
public abstract class Billing_Base : MonoBehaviour
{
	protected bool m_bInit = false;
	protected List<string> m_kItemList = new List<string>();

	/// <summary>
	/// The store product id of a cash kind: the kind's number (BillingInfoManager.GetCashKind reads
	/// the kind back from the number the id ends with).
	/// </summary>
	public static string GetProductID( int cashKind )
	{
		return cashKind.ToString();
	}

	public bool IsInit()
	{
		return m_bInit;
	}

	/// <summary>
	/// The product ids of the goods on sale.
	/// </summary>
	public List<string> getITEMLIST()
	{
		m_kItemList.Clear();
		foreach ( int kind in NrTSingleton<BillingInfoManager>.Instance.GetKeyList() )
		{
			m_kItemList.Add( GetProductID( kind ) );
		}
		return m_kItemList;
	}

	public abstract void BillingInit();

	public abstract void PurchaseItem( int billingType, string loginID, long userSN, string serverKey, int itemIdx );

	/// <summary>
	/// The store refused the purchase or could not take it: nothing was bought, so nothing is sent
	/// to the game server; the player is told and the wait ends.
	/// </summary>
	protected void OnPurchaseFailed( int itemIdx, string reason )
	{
		NDebug.LogWarning( "빌링 - 구매 실패 : item {0} : {1}", itemIdx, reason );
		BillingManager.Instance.purchasesCount = 0;
		GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER );
		GlobalFunc.SetSystemMessage( reason, GameDef.eSYSTEM_MESSAGE_TYPE.SMT_CENTER_MESSAGE, 0 );
	}
}
