/*
 * Requests the web-view check from the auth server before the credential check.
 * SendMessageFun_None marks the state as waiting, resets the auth-end check flag and sends the
 * request. Success queues AuthKeyValidCheck, and failure returns to InputWaiting with Ap_None.
 */
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;

public class WebViewCheckGet : LoginActiveState
{
    public WebViewCheckGet()
    {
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

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
		NDebug.Log("Instance.WebViewCheckGet : " + System.DateTime.Now.ToString());
        // The flag is reset to false before the request goes out.
        NrTSingleton<LoginStageWorker>.Instance.SetAuthEndCheck(false);
        // Returns true after sending, so the state waits for the reply.
        Connector.Instance.WebViewCheckGet();
        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // On success the flow continues exactly as after the terms agreement.
        OwnerEnqueue(new AuthKeyValidCheck());
        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        // Failure resets the flow to manual input with Ap_None.
        OwnerEnqueue(new InputWaiting(eAuthPlatformType.Ap_None));
        return false;
    }
}
