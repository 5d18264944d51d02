/*
 * Keeps one persistent billing singleton that builds the store backend and starts item purchases.
 * The first read of Instance creates a root object and adds this component, whose Awake attaches a
 * child holding the store backend. It keeps the object across scene loads and starts the promotion
 * manager. A purchase by item index is refused with a center notice when StorePackageManager's
 * Check_Unique returns true. Otherwise it asks the game server for purchase info and records the
 * billing type. The product-ID overload maps the ID to a cash kind first.
 */
using UnityEngine;
using PROTOCOL;
using ValtaNix;

public class BillingManager : MonoBehaviour
{
	#region Define
	static GameObject RootGameObject = null;
	static string RootGameObjectName = "@BillingManager";
	static BillingManager Inst = null;

	public string OTPKEY = string.Empty;
	public string PUBLICKEY = string.Empty;

	public enum eITEM_TYPE
	{
		IT_CASH = 1,
		IT_EXPLOITBOOST,
		IT_PACKAGE,
		IT_MAX,
	}

	public enum eBilingState
	{
		INIT = 1,
		OTP,
		VERIFIED,
		CONSUME
	}

	public enum eBillingType
	{
		BT_SELF = 1,
		BT_GIFT,
		BT_MAX,
	}
	#endregion

	#region Member Variable
	private eBillingType m_eBillingType;

	public enum StoreName
	{
		Billing_Google,
		Billing_IOS,
		Billing_TStore,
		Billing_NStore,
		Billing_Test,
	};
	/// <summary>
	/// Fixed to Google, so GetStoreName returns "android" and Init attaches a Billing_Google
	/// component.
	/// </summary>
	public static readonly StoreName mstoreName = StoreName.Billing_Google;
	
	private Billing_Base mBB;
	#endregion

	#region Member Variable
	public bool isBS = false;
	public bool InitPass = false;
	public int initCount = 0;
	public int restoreCount = 0;
	public int purchasesCount = 0;
	public readonly int MaxCount = 5;
	#endregion

	#region Member Function
	/// <summary>
	/// AddComponent runs Awake at once, so the backend already exists before the promotion start
	/// call and any getBillingBase use.
	/// </summary>
	public static BillingManager Instance
	{
		get
		{
			if (Inst == null)
			{
				NDebug.Log("빌링 - 매니저 인스턴스");
				RootGameObject = new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<BillingManager>();

				DontDestroyOnLoad(RootGameObject);

				// 프로모션 시작 !
				NrTSingleton<PromoManager>.Instance.getPromo().PromoStart();
			}

			return Inst;
		}
	}

	public string GetStoreName()
	{
		if (mstoreName == StoreName.Billing_Google)
			return "android";
		else if (mstoreName == StoreName.Billing_IOS)
			return "ios";
		else if (mstoreName == StoreName.Billing_NStore)
			return "tstore";
		else if (mstoreName == StoreName.Billing_TStore)
			return "nstore";
		else if (mstoreName == StoreName.Billing_Test)
			return "test";
		else
			return "failed Name";
	}

	void Awake()
	{
		Init(mstoreName);
	}

	/// <summary>
	/// Only Billing_Google gets a backend component; for any other store the child object is still
	/// made but mBB stays null.
	/// </summary>
	private void Init(StoreName strName)
	{
		GameObject newGO = new GameObject(strName.ToString());
		newGO.transform.parent = transform;

		if (strName.Equals(StoreName.Billing_Google))
			mBB = newGO.AddComponent<Billing_Google>();
	}

	/// <summary>
	/// Callers must allow for null, which comes back for every store except Google.
	/// </summary>
	public Billing_Base getBillingBase()
	{
		if (mstoreName == StoreName.Billing_Google)
			return mBB;
		return null;
	}

	public void SetBillingState()
	{
		
	}

    public void SetBillingType(eBillingType eType)
    {
        m_eBillingType = eType;
    }

    public eBillingType GetBillingType()
    {
        return m_eBillingType;
    }

	public void PromoCode(string args)
	{

		NDebug.Log("PromoCode Update start");

		// Asks Google for inventory of every product ID in the backend's item list.
		GoogleIAB.queryInventory(Instance.getBillingBase().getITEMLIST().ToArray());
	}
	
	public void PurchaseItem(int iItemKind, eBillingType eType)
	{
        if (NrTSingleton<StorePackageManager>.Instance.Check_Unique(iItemKind))
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("notify", 381), GameDef.eSYSTEM_MESSAGE_TYPE.SMT_CENTER_MESSAGE, 0);
            return;
        }

		PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_REQ Req = new PROTOCOL.GAME.GS_ITEM_PURCHASE_INFO_GET_REQ();
		Req.i32ItemIdx = iItemKind;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ, Req);

        // The type is kept on the singleton so later steps can read it through GetBillingType.
        BillingManager.Instance.SetBillingType(eType);
	}

	public void PurchaseItem(string strPID, eBillingType eType)
	{
		int kind = NrTSingleton<BillingInfoManager>.Instance.GetCashKind(strPID);
		// GetCashKind returns -1 for an unknown product ID, and such requests are dropped without
		// notice.
		if (kind != -1)
			PurchaseItem(kind, eType);
	}
	#endregion
}
