/*
 * Waits for the player's login input and then routes to the matching login state. The constructor
 * re-enables the login dialog and clears the auth key, password and user SN, saving the cleared
 * key and SN. It also records the requested login type and resets the stage event.
 * SendMessageFun_None reads the event and the login type on every call and queues Login_Teldetec,
 * Login_Google, Login_Guest or Login_NPA. For Ap_None it keeps waiting.
 */
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer.PROTOCOL;
// 플레이어 입력 대기 상태
public class InputWaiting : LoginActiveState
{
    public InputWaiting(eAuthPlatformType eType)
    {
        {
            LoginDlg loginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>(LoginDlg.FORM_NAME, "UI Root (2D)");
            // The dialog is touched only when it exists and the worker reports an auth server
            // list.
            if( loginDlg != null && NrTSingleton<LoginStageWorker>.Instance.IsAuthServerList() )
            {
                loginDlg.Set_Status_Text(null);
                loginDlg.active_login_controls(true);
                loginDlg.enable_login_controls(true);
            }
        }

        // Clearing these makes any later AuthKeyValidCheck fail, so auto-login is off until a new
        // login succeeds.
        NrTSingleton<LoginStageWorker>.Instance.SetAuthKey( string.Empty );
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW( string.Empty );
        NrTSingleton<LoginStageWorker>.Instance.SetUserSN( string.Empty );
        NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType( eType );
        // The save calls run after the clears, so the empty key and SN are what get saved.
        NrTSingleton<LoginStageWorker>.Instance.SaveAuthKey();
        NrTSingleton<LoginStageWorker>.Instance.SaveUserSN();
        // Reset to LSET_NONE so that only an event raised after this state was created can trigger
        // the LSET_INIT_MEMBER branch below.
        NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType(LoginStageWorker.eLoginStageEventType.LSET_NONE);            
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    public override bool SendMessageFun_None()
    {
        if( true == base.SendMessageFun_None() )
        {
            switch(NrTSingleton<LoginStageWorker>.Instance.GetLoginStageEventType())
            {
            case LoginStageWorker.eLoginStageEventType.LSET_NONE:
                break;
            // A member-init event takes priority over the login type and always goes to
            // Login_Teldetec.
            case LoginStageWorker.eLoginStageEventType.LSET_INIT_MEMBER:
                OwnerEnqueue(new Login_Teldetec());
                return false;
            }
            // Unless something changes it after construction, the type given to the constructor
            // decides the route. For example, Ap_NPA leads to Login_NPA and then to a manual
            // LoginProcess.
            switch( NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() )
            {
            // Returns true and queues nothing, so the state keeps waiting for the try type or
            // event to change.
            case eAuthPlatformType.Ap_None:     // 일반회원가입없음
                return true;

            case eAuthPlatformType.Ap_Teldetec:       // 계정 인증 사용
                OwnerEnqueue(new Login_Teldetec());
                return false;
            case eAuthPlatformType.Ap_Google:       // 구글 인증 사용
                // false creates Login_Google and Login_Guest in plain login mode rather than in
                // account-change mode.
                OwnerEnqueue(new Login_Google(false));
                return false;

            case eAuthPlatformType.Ap_Guest:        // 게스트 인증 사용
                OwnerEnqueue(new Login_Guest(false));
                return false;

            case eAuthPlatformType.Ap_NPA:
                OwnerEnqueue(new Login_NPA());
                return false;
                
            default:
                    return false;
            }
        }

        return false;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if( false == base.SendMessageFun_Receive_Success() )
        {
            return false;
        }

        // Shows the "Systemlogin" text 10 as a default system message, then resets the send state
        // to SMS_NONE and stays in this state.
        GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "Systemlogin", "10", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT );

        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_NONE);
        return true;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if( false == base.SendMessageFun_Receive_Failed() )
        {
            return false;
        }

        GlobalFunc.SetSystemMessage(NrTSingleton<LoginStageWorker>.Instance.GetAuthKey(), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);

        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_NONE);
        return true;
    }
}
