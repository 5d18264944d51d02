/*
 * Shows the world list and waits for the player to pick a server. The constructor clears the
 * status text on whichever dialog is active and calls UpdateWorldList. SendMessageFun_None marks
 * the state as waiting. Success queues ConnectingServer, and failure returns to InputWaiting with
 * Ap_None.
 */
using UnityEngine;
using ValtaNix;

// 서버 선택
public class SelectServer : LoginActiveState
{
    public SelectServer()
    {
        // The first-load flag decides which dialog is current: the Loadingnew_First3 loading
        // dialog or the login dialog.
        bool bFirstLoad = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading();
        GameObject obj = GameObject.Find("@MainFrameWork");
        MainFramework frame = obj.GetComponent<MainFramework>();
        if ( bFirstLoad )
        {
            LoadingNew_FirstDlg dlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>("Loadingnew_First3", "UI Root (2D)");
            dlg.Set_Status_Text( null );
        }
        else 
        {
            LoginDlg loginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>( LoginDlg.FORM_NAME, "UI Root (2D)" );
            loginDlg.Set_Status_Text( null );
        }

		// Refreshes the world list after the status text has been cleared.
		frame.UpdateWorldList();
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    public override bool SendMessageFun_None()
    {
        if (false == base.SendMessageFun_None())
        {
            return false;
        }

        // No request is sent; the state waits until the server choice is reported as success or
        // failure.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);

        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // ConnectingServer then picks a server in the recent world and connects.
        OwnerEnqueue(new ConnectingServer());
        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        OwnerEnqueue(new InputWaiting(ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_None));
        return false;
    }
}
