/*
 * Guest login that goes straight to a manual LoginProcess, or, in change mode, runs social sign-in
 * first. When m_bChange is false, SendMessageFun_None queues LoginProcess at once and sends no
 * request. When it is true, it marks the state as waiting and calls SocialServiceManager.Auth, and
 * a success queues LoginInfo_Change with Ap_Google.
 */
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer.PROTOCOL;

// 계정 연동 진행
public class Login_Guest : LoginActiveState
{
    bool m_bChange;

    /// <summary>
    /// Leaves m_bChange false, the direct-login path.
    /// </summary>
    public Login_Guest()
    {

    }

    public Login_Guest(bool bChange)
    {
        m_bChange = bChange;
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
        // Only change mode sends a request and waits for a reply.
        if (m_bChange)
        {

            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
            NrTSingleton<SocialServiceManager>.Instance.Auth();
            return true;
        }
        else
        {
            // No request is sent here, so the success handler has nothing to do on this path.
            OwnerEnqueue(new LoginProcess(false));

        }
        return false;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // Acts only in change mode; when m_bChange is false, a success queues nothing.
        if (m_bChange)
        {
            OwnerEnqueue(new LoginInfo_Change(eAuthPlatformType.Ap_Google));
        }
        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        // Failure returns to manual input with Ap_None.
        OwnerEnqueue(new InputWaiting(eAuthPlatformType.Ap_None));
        return false;
    }
}
