/*
 * A confirmation dialog for buying one cash product, identified by the kind number passed to
 * SetData. SetData stores that kind, fills the label and portrait from the billing and buy-cash
 * tables, and must run before Yes is clicked, because OnClickYes reads only the stored _cashKind,
 * which defaults to 0. OnClickYes fetches the billing info again, applies the event-package
 * checks, and either shows a popup or starts the purchase. Every Yes path closes the dialog.
 */
using UnityEngine;

public class SpecialPanelCashDlg : UIForm
{
	private UISprite _spritePort;
	private UILabel _labelContenst;
	private UIButtonEx _buttonYes;
	private UIButtonEx _buttonNo;

	/// <summary>
	/// Product kind stored by SetData. OnClickYes uses it to look up billing and event info and to
	/// make the purchase.
	/// </summary>
	private int _cashKind = 0;

	public SpecialPanelCashDlg()
	{

	}

	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref _spritePort, "Sprite_Port");

		Transform transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type1");
		if (null != transform)
		{
			BindControl(transform, ref _labelContenst, "Label_Contents");
		}

		transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
		if (null != transform)
		{
			BindControl(transform, ref _buttonYes, "Button_Yes");
			BindControl(transform, ref _buttonNo, "Button_No");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonYes, OnClickYes);
		BindEvent(_buttonNo, OnClickNo);
	}

	public override void Open()
	{
		base.Open();
	}

	public void SetData(int cashKind)
	{
		_cashKind = cashKind;
		PROTOCOL.COMMON.BILLING_INFO billingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(cashKind);
		if (null == billingInfo)
			return;

		// A period of zero or less picks text 358, and a positive period picks 449. For example,
		// PRODUCTPERIOD_DAY = 30 shows text 449.
		if (0 >= billingInfo.PRODUCTPERIOD_DAY)
		{
			_labelContenst.text = ValtaNix.NTextManager.Instance.GetText("System", "358");
		}
		else
		{
			_labelContenst.text = ValtaNix.NTextManager.Instance.GetText("System", "449");
		}

		NrBuyCashInfo info = NrTSingleton<TableBuyCash>.Instance.Get(cashKind);
		if (null != info)
		{
			_spritePort.spriteName = info.Img;
		}
	}


	private void OnClickYes()
	{
		// If the billing info is missing, the dialog closes without buying.
		PROTOCOL.COMMON.BILLING_INFO billingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo( _cashKind );
		if ( null == billingInfo )
		{
			Close();
			return;
		}

		// 상품 구매 남은 기한 산출
		long dueDay = PublicMethod.GetDueDay( 0 );
		// 구매 상품 사용 기간
		long productPeriod = ( long ) billingInfo.PRODUCTPERIOD_DAY * 24 * 60 * 60;
		// Both day counts are cast to long before multiplying, so the product cannot overflow int.
		// For example, 30 days gives 30*24*60*60 = 2,592,000 seconds.
		long maxTimeLimit = ( long ) billingInfo.MAX_PRODUCTPERIOD_DAY * 24 * 60 * 60;

		PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO eventInfo = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo( _cashKind );
		if ( null != eventInfo )
		{
			// For an event package with an account buy limit of 1 or more, the dialog closes
			// without buying.
			if ( 1 <= billingInfo.ACCOUNT_BUY_LIMIT )
			{
				Close();
				return;
			}
			// The popup shows when dueDay is before EXPIRE_DATE and EXPIRE_DATE plus the product
			// period passes dueDay plus the maximum period. For example, 1000 < 5000 and
			// 5000+86400 = 91400 > 1000+86400 = 87400.
			if ( ( dueDay < eventInfo.EXPIRE_DATE ) && ( ( eventInfo.EXPIRE_DATE + productPeriod ) > ( dueDay + maxTimeLimit ) ) )
			{
				string text = ValtaNix.NTextManager.Instance.GetText( "System", "453" );
				string CostMessage = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref CostMessage, text, "param", billingInfo.MAX_PRODUCTPERIOD_DAY );

				GlobalFunc.SetSystemMessage( CostMessage, GameDef.eSYSTEM_MESSAGE_TYPE.POPUP, 0 );
				Close();
				return;
			}
		}


		// This is the only path that starts a purchase, and it is reached only when no earlier
		// check returned.
		BillingManager.Instance.PurchaseItem(_cashKind, BillingManager.eBillingType.BT_SELF);
		Close();
	}

	private void OnClickNo()
	{
		Close();
	}
}
