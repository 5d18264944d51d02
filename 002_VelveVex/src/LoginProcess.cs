/*
 * Sends the login request to the auth server and handles the reply. The constructor shows either
 * the first-load loading dialog or the login dialog with its controls hidden. SendMessageFun_None
 * sends an automatic login (auth key plus user SN) or a manual one (ID, password, types, device
 * ID). Success saves the credentials, starts error collection and either triggers the client
 * update or continues through AuthTypeProgress. Failure shows a message or logs out and always
 * clears the auth key.
 */
using UnityEngine;
using ValtaNix;
using DEFINE;

// 서버에 ID, Pass 전송
public class LoginProcess : LoginActiveState
{
    /// <summary>
    /// Chosen by the caller: AuthKeyValidCheck passes true, and every other state that creates
    /// LoginProcess here passes false.
    /// </summary>
    bool isAutoLogin;

    public LoginProcess(bool _isAutoLogin)
    {
        isAutoLogin = _isAutoLogin;

        bool bFirstLoad = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading();
        if (bFirstLoad)
        {
            LoadingNew_FirstDlg dlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>("Loadingnew_First3", "UI Root (2D)");

            LoginDlg loginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
            if (loginDlg != null)
            {
                loginDlg.active_login_controls(false);
                if (dlg != null)
                {
                    // The loading dialog is opened, and the login dialog hidden, only when the
                    // loading dialog exists and is not already active. This avoids reopening it.
                    if (!dlg.gameObject.activeInHierarchy)
                    {
                        loginDlg.gameObject.SetActive(false);
                        dlg.Open();
                    }
                }
            }
        }
        else
        {
            LoginDlg loginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>(LoginDlg.FORM_NAME, "UI Root (2D)");
            loginDlg.active_login_controls(false);
        }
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

		Debug.Log( "Instance.LoginProcess : " + System.DateTime.Now.ToString() );
		string deviceId = string.Empty;
        // Marked as waiting before either request is sent; the reply then arrives through the
        // success or failure handler.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);

		if( isAutoLogin )
		{
			Debug.Log("Auto Login : " + System.DateTime.Now.ToString());
            // Set to false on the automatic path only.
            NrTSingleton<LoginStageWorker>.Instance.SetRetryLoadWorldList(false);
			// bundleVersion must be a plain integer string for int.Parse to succeed, on both the
			// automatic and the manual path.
			ValtaNix.AuthServer.Connector.Instance.Auto_Login(
				NrTSingleton<LoginStageWorker>.Instance.GetAuthKey(),
				System.Convert.ToInt64( NrTSingleton<LoginStageWorker>.Instance.GetUserSN() ),
                int.Parse(NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion),
				"header",
				"simulatordate",
				NrTSingleton<LoginStageWorker>.Instance.GetNation() );
		}
		else
		{
			Debug.Log("Manual Login : " + System.DateTime.Now.ToString());
			// Only the manual request carries the device ID.
			deviceId = NrTSingleton<LoginStageWorker>.Instance.GetDeviceID();
			ValtaNix.AuthServer.Connector.Instance.Manual_Login(
				NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID(),
				NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW(),
				(int)NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType(),
				(int)NrTSingleton<LoginStageWorker>.Instance.GetPlayerPlatformType(),
				deviceId,
				int.Parse(NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion),
				"header",
				"simulatordate",
				NrTSingleton<LoginStageWorker>.Instance.GetNation() );
		}
        // Returns true after sending, so the flow stays here until the reply.
        return true;
    }

    public override bool SendMessageFun_Receive_Success()
    {
        if (false == base.SendMessageFun_Receive_Success())
        {
            return false;
        }

        // The login ID is stored as Base64 of its UTF-8 bytes; for example, "abc" becomes "YWJj".
        string strName = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID()));
        PlayerPrefs.SetString("newuserid", strName); 

        // These saved values are read back as the auth key and user SN that AuthKeyValidCheck
        // requires for the next auto-login.
        PlayerPrefs.SetString("AuthKey", NrTSingleton<LoginStageWorker>.Instance.GetAuthKey());
        PlayerPrefs.SetString("UserSN", NrTSingleton<LoginStageWorker>.Instance.GetUserSN());

        NDebug.Log("GetLoginTryType : ", NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType());

        // Error collection starts after a successful login, keyed by the user SN. The remote path
        // is the patch root plus the server-info sub-URL.
        ErrorCollectorManager.Start(DEFINE.PatchDefine.GetLocalRoot(), DEFINE.PatchDefine.GetRemoteRoot() + NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL(), new ECHandler(), System.Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), (int)NrTSingleton<LoginStageWorker>.Instance.GetPlayerPlatformType(), (int)NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType(), NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion);

        // Outside dev builds, a required client patch stops the flow here: OnClientUpdated is
        // called and neither SetAuthLogin nor AuthTypeProgress runs.
        if (NrTSingleton<LoginStageWorker>.Instance.GetNeedClientPatch() && !GlobalFunc.IsDev())
        {
            NrTSingleton<LoginStageWorker>.Instance.OnClientUpdated();
            return false;
        }
        NrTSingleton<LoginStageWorker>.Instance.SetAuthLogin(true);
        AuthTypeProgress();
        return false;
    }

    public override bool SendMessageFun_Receive_Failed()
    {
        if (false == base.SendMessageFun_Receive_Failed())
        {
            return false;
        }

        bool bMsg = true;

        string strMessage = string.Empty;
        // The format text for the result code message; "param" in it is replaced with the code
        // below.
        string strFormat = ValtaNix.NTextManager.Instance.GetText("systemlogin", 73);
        ButtnEventDelegate evtSend = null;
        ValtaNix.AuthServer.PROTOCOL.e_AUTHRESULTTYPE eAuthResult = (ValtaNix.AuthServer.PROTOCOL.e_AUTHRESULTTYPE)NrTSingleton<LoginStageWorker>.Instance.GetLoginResultCode();
        switch(eAuthResult)
        {
        // A login already active elsewhere logs out to a fresh LoginStage with no message box.
        case ValtaNix.AuthServer.PROTOCOL.e_AUTHRESULTTYPE.AUTH_FAIL_ALREADY_LOGIN:         // 다른곳에서 로그인 중(-11)
            {
                NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
                bMsg = false;
            }
            break;
        // Any other result code shows a message box whose button runs Relogin_Yes.
        default :evtSend = new ButtnEventDelegate(this.Relogin_Yes); break;
        }

        if( bMsg )
        {
            // strMessage starts empty and receives the format text with the result code
            // substituted.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, new object[] { strFormat, "param", NrTSingleton<LoginStageWorker>.Instance.GetLoginResultCode() });
            NrTSingleton<MessageBox>.Instance.SetMessage(
                MessageBox.Type.MESSAGEBOX_TYPE2,
                evtSend,
                null,
                NTextManager.Instance.GetText("systemlogin", 22),
                strMessage,
                null
                );
        }

        // Runs for every failure, including the already-logged-in case. Clearing the key in both
        // PlayerPrefs and the worker means the next AuthKeyValidCheck cannot auto-login.
        PlayerPrefs.SetString("AuthKey", string.Empty);
        NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(string.Empty);
        NrTSingleton<LoginStageWorker>.Instance.SetLoginResultCode(0);
        return false;
    }

    /// <summary>
    /// Button handler for the failure message box; it performs the same logout as the
    /// already-logged-in case.
    /// </summary>
    void Relogin_Yes(string strData){
        NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
    }

    /// <summary>
    /// Chooses the state after a successful login from the current login type. Google logins add
    /// the social sign-in step first; the return value is not used by the caller.
    /// </summary>
    bool AuthTypeProgress()
    {
        switch( NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() )
        {
            // For Ap_Teldetec, only dev and live-backup builds move on; other builds queue nothing
            // here.
            case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_Teldetec:       // 일반 회원 인증 사용
                if (GlobalFunc.IsDev() || GlobalFunc.IsLiveBackUp())
                {
                    NDebug.Log("AuthkeyCheck Success");
                    OwnerEnqueue(new ServerInfo());
                }
                break;

            case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_Google:       // 구글 인증 사용
                OwnerEnqueue(new AuthLogin_Google());
                break;
            default:
                // Every other type, including Ap_NPA, Ap_Guest and Ap_None, goes straight to
                // ServerInfo.
                OwnerEnqueue(new ServerInfo());
                break;
        }
        return true;
    }
}
