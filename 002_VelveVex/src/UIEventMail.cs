/*
 * Forwards mail-box clicks to the MailBoxDlg form "Mail_New" and to the mail contents dialog. Each
 * action first gets the form and acts only when it exists. Button data carries a long mail index
 * or a tBtnMailBoxData.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using SendPacket = PROTOCOL.SendPacket;

public class UIEventMail : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void OnClickOpen()
	{
		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New");
		UITool.ClosePanel("Menu");
	}

	public void OnCheckReceiveMail()
	{
		// A toggle callback fires both when the toggle is checked and when it is unchecked. Only
		// the newly checked tab rebuilds the list.
		if (!UIToggle.current.value)
		{
			return;
		}

		MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");
		if (null != dlg)
		{
			dlg.SetReceiveMailUI();
		}
	}

	public void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<MailBoxDlg>();
	}

	public void OnClickCloseContents()
	{
		UIFormManager.Instance.CloseUIForm<MailBoxContentsDlg>();
	}

	public void OnCheckMailHistory()
	{
		if (!UIToggle.current.value)
		{
			return;
		}

		MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");
		if (null != dlg)
		{
			dlg.SetHistoryMailUI();
		}
	}

	public void OnClickSelectMail()
	{
		// The data must be a boxed long. A boxed int would fail this cast.
		long idx = (long)(UIButton.current as UIButtonEx).data;
		MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");
		if (null != dlg)
		{
			dlg.SelectMail(idx);
		}
	}

	public void OnClickSelectHistoryMail()
	{
		long idx = (long)(UIButton.current as UIButtonEx).data;
		MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");
		if (null != dlg)
		{
			dlg.SelectHistoryMail(idx);
		}
	}

	public void OnClickUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New");
        // The "Menu" panel is closed only when the clicked button sits directly under an object
        // named "Menu".
        if (null != UIButton.current.transform.parent && "Menu" == UIButton.current.transform.parent.name)
        {
            UITool.ClosePanel("Menu");
        }
	}

	public void OnClickPrevPage()
	{
		MailBoxDlg dlg = UIFormManager.Inst.GetUIForm<MailBoxDlg>("Mail_New");
		if (null != dlg)
		{
			dlg.SetPrevPage();
		}
	}

	public void OnClickNextPage()
	{
		MailBoxDlg dlg = UIFormManager.Inst.GetUIForm<MailBoxDlg>("Mail_New");
		if (null != dlg)
		{
			dlg.SetNextPage();
		}
	}

	public void OnClickConfirmMail()
	{
		CGF_MailBoxDlg.tBtnMailBoxData btndata = (CGF_MailBoxDlg.tBtnMailBoxData)(UIButton.current as UIButtonEx).data;
        MailBoxContentsDlg dlg = UIFormManager.Inst.GetUIForm<MailBoxContentsDlg>("MailContents_New");
		if (null != dlg)
		{
			// The contents dialog switches into receive mode only when it is not already showing.
			// An open dialog keeps its current mode.
			if (!dlg.IsShow())
			{
				dlg.IsReceiveMail = true;
			}

			dlg.ConfirmMail(btndata);
		}
	}
}
