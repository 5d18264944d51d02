/*
 * Decides whether login can go ahead with stored credentials. The constructor checks that the
 * login ID, auth key and user SN are all non-empty and that auto-login is on. SendMessageFun_None
 * then queues either an automatic LoginProcess or an InputWaiting state.
 */
using UnityEngine;
using ValtaNix;

// 인증키가 있는지 확인
public class AuthKeyValidCheck : LoginActiveState
{
    bool m_bAuthKeyValid = false;

    public AuthKeyValidCheck()
    {
        // The check runs once, at construction. Credentials cleared later, for example by a failed
        // LoginProcess, only affect the next AuthKeyValidCheck that is created.
        m_bAuthKeyValid = (NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() != string.Empty)
            && (NrTSingleton<LoginStageWorker>.Instance.GetAuthKey() != string.Empty)
            && (NrTSingleton<LoginStageWorker>.Instance.GetUserSN() != string.Empty)
            && (NrTSingleton<LoginStageWorker>.Instance.GetAutoLogin() == true);
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    public override bool SendMessageFun_None()
    {
        if (false == base.SendMessageFun_None()) { return false; }

        if( false == m_bAuthKeyValid )
        {
			// Dev and live-backup builds wait for input with Ap_None. Other builds pass Ap_NPA,
			// which InputWaiting forwards straight to Login_NPA and on to a manual LoginProcess.
			if( GlobalFunc.IsDev() || GlobalFunc.IsLiveBackUp() )
			{
				OwnerEnqueue( new InputWaiting( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_None) );
			}
			else
			{
				OwnerEnqueue( new InputWaiting( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_NPA ) );
			}
        }
        else
        {
			// true selects the auto-login request, which sends the stored auth key and user SN
			// instead of an ID and password.
			OwnerEnqueue( new LoginProcess(true) );
        }
        return false;
    }
}
