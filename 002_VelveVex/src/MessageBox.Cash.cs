/// <summary>
/// The cash messages of MessageBox: a cost shown on the Yes button of a CashNoticeDlg.
/// </summary>
public partial class MessageBox
{
	/// <summary>
	/// Asks to pay lCost (jade, or rice when bGold); the buttons wait fButtonDelay seconds after a
	/// press (none when negative).
	/// </summary>
	public void SetCashMessage( ButtnEventDelegate kYes, ButtnEventDelegate kNo, string strTitle, string strContents, long lCost, string strUserData = null, bool bGold = false, float fButtonDelay = 0f )
	{
		Message kMessage = Enqueue( Type.MESSAGEBOX_CASH, kYes, kNo, kNo, strTitle, strContents, strUserData, TsLoadRequest.LoadType.None );
		kMessage.lCost = lCost;
		kMessage.bGold = bGold;
		kMessage.fButtonDelay = fButtonDelay;
		Update();
	}

	partial void ShowCashNotice( Message kMessage )
	{
		CashNoticeDlg kCashDlg = UIFormManager.Instance.OpenUIForm<CashNoticeDlg>( GetFormName( kMessage.eType ), kMessage.eLoadType );
		if ( kCashDlg != null )
		{
			kCashDlg.SetMessge( kMessage.strTitle, kMessage.strContents, kMessage.lCost, kMessage.bGold );
			kCashDlg.SetButtonDelayTime( kMessage.fButtonDelay );
		}
	}
}
