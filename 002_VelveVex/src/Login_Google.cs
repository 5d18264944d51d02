/*
 * Starts Google social sign-in and then either logs in or switches the account to Google. When
 * m_bChange is set, success queues LoginInfo_Change with Ap_Google; otherwise it queues a manual
 * LoginProcess. Failure goes back to InputWaiting with Ap_None.
 */
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer.PROTOCOL;

// 계정 연동 진행
public class Login_Google : LoginActiveState
{
    /// <summary>
    /// Selects the account-change path; InputWaiting passes false.
    /// </summary>
    bool m_bChange;

    /// <summary>
    /// Leaves m_bChange at its default of false, which gives the plain-login path.
    /// </summary>
    public Login_Google()
    {

    }

    public Login_Google(bool bChange)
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

        // Marks the state as waiting, then starts Auth; the result arrives through the handlers
        // below.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
        NrTSingleton<SocialServiceManager>.Instance.Auth();
    
        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        if (m_bChange)
        {
            OwnerEnqueue(new LoginInfo_Change(eAuthPlatformType.Ap_Google));
        }
        else
        {
            OwnerEnqueue(new LoginProcess(false));
        }

        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        // Any sign-in failure resets the flow to manual input with Ap_None.
        OwnerEnqueue(new InputWaiting(eAuthPlatformType.Ap_None));
        return false;
    }
}
