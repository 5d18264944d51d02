/*
 * Dialog that takes a coupon code and sends it to the game server in a GS_COUPON_USE_REQ packet.
 * The input is cleared each time the dialog opens.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class CouponInputDlg : UIForm {
	private UIButton m_btn_close;
	private UIButton m_btn_ok;
	private UIInput m_in_coupon;

	public override void BindUIControls()
	{
		Transform win_coupon = UIObject.transform;

		BindControl( win_coupon, ref m_btn_ok, "Button_Yes");
		BindControl( win_coupon, ref m_in_coupon, "InputText1");
		BindControl( win_coupon, ref m_btn_close, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_btn_close,	new EventDelegate.Callback( OnClickClose ));
		BindEvent(m_btn_ok,		new EventDelegate.Callback( OnClickOK ));
	}

	public override void Open()
	{
		base.Open ();

		m_in_coupon.value = "";
	}

	void OnClickClose()
	{
		Close ();
	}

	void OnClickOK()
	{
		// An empty code is ignored and the dialog stays open.
		if ( string.IsNullOrEmpty(m_in_coupon.value) ) 
		{
			return;
		}

		// 쿠폰 메시지 보내기
		GS_COUPON_USE_REQ req = new GS_COUPON_USE_REQ ();
		TKString.StringChar( m_in_coupon.value, ref req.strCouponCode );
		
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_COUPON_USE_REQ, req );

		// Closes right after sending, without waiting for the server's reply.
		Close ();
	}
}
