/*
 * Runs the Google social sign-in that LoginProcess.AuthTypeProgress queues after an auth-server
 * login whose try type is Ap_Google. SendMessageFun_None marks the state as waiting and starts
 * SocialServiceManager.Auth. The reply then arrives through the success or failure handler:
 * success moves on to ServerInfo, and failure goes back to InputWaiting with Ap_None.
 */
using UnityEngine;
using ValtaNix;

// 구글 계정 Auth 로그인
public class AuthLogin_Google : LoginActiveState
{
    public AuthLogin_Google()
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
        NrTSingleton<SocialServiceManager>.Instance.Auth();

        // Returns true only after starting Auth. The handlers below return false once they have
        // queued the next state.
        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        Debug.Log("AuthLogin_Google Success");

        OwnerEnqueue(new ServerInfo());
        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        OwnerEnqueue( new InputWaiting( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_None ) );
        return false;
    }
}
