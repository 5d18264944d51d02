/*
 * Switches the account's login platform on the auth server, for example from guest to Google, and
 * then logs in again. The target platform is fixed at construction. SendMessageFun_None sends the
 * user SN, login ID, password and platform code. Success records the platform as the login type
 * and queues a manual LoginProcess; failure shows a message and returns to InputWaiting.
 */
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;

// 로그인 정보 변경(게스트 전환 후 로그인)
public class LoginInfo_Change : LoginActiveState
{
    /// <summary>
    /// The platform the account is switched to, sent as its int value and later stored as the login
    /// type.
    /// </summary>
    eAuthPlatformType   m_eAuthPlatformType;
    public LoginInfo_Change(eAuthPlatformType eType)
    {
        m_eAuthPlatformType = eType;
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
        // Int64.Parse throws if the stored user SN is empty or not numeric, so a valid SN must
        // already be set.
        Connector.Instance.Member_LoginInfo_Change(
            System.Int64.Parse(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()),
            NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID(),
            NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW(),
            (int)m_eAuthPlatformType );

        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // Set before LoginProcess so that its manual login request and AuthTypeProgress use the
        // new platform.
        NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType(m_eAuthPlatformType);
        OwnerEnqueue(new LoginProcess(false));

        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        GlobalFunc.SetSystemMessage("LoginInfo Change Failed !!!!!", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
        OwnerEnqueue( new InputWaiting( eAuthPlatformType.Ap_None ) );
        return false;
    }
}
