/*
 * Runs the login steps as a chain of active states. Each class's progress is a send-message state
 * kept in LoginStageWorker under the class's name, and Execute dispatches to the matching handler.
 * A handler that finishes enqueues the next state on the owning container and returns false, which
 * deletes that entry. The chain runs through the auth list, auth server init, the country lookup
 * and agent init, then NPAChecking; when IsToyLogin is false, the last two before NPAChecking are
 * skipped. NPAChecking leads to WebViewCheckGet on success or InputWaiting on failure.
 */
using UnityEngine;
using InHouse.Framework.ActiveState;
using ValtaNix.AuthServer.PROTOCOL;
using PatchDefine = DEFINE.PatchDefine;

public class LoginActiveState : IActiveState
{
	// SendMessage 함수 종류
	protected delegate bool SendMessageTypeFun();

	// SendMessageFun 함수 배열
	protected SendMessageTypeFun[] SendMessageTypeFuns = new SendMessageTypeFun[4];

	// IActiveStateContainer
	protected IActiveStateContainer m_OwnerContainer;

	// 현재 class 이름
	protected string m_strClassName;

	
	public LoginActiveState()
	{
		SendMessageTypeFuns[0] = SendMessageFun_None;
		SendMessageTypeFuns[1] = SendMessageFun_Waiting;
		SendMessageTypeFuns[2] = SendMessageFun_Receive_Success;
		SendMessageTypeFuns[3] = SendMessageFun_Receive_Failed;

		// With no ToString override, this is the runtime type's name, so each subclass has its own
		// worker key, shared by all instances of that class.
		m_strClassName = ToString();
	}

	protected virtual void OwnerEnqueue(LoginActiveState ActiveState)
	{
		m_OwnerContainer.Enqueue(ActiveState);
		NDebug.Log("LoginActiveState Log = OwnerEnqueue : {0}", ActiveState);
	}

	public virtual bool Execute(IActiveStateContainer asc)
	{
		// The container is bound on the first call only; OwnerEnqueue uses it, so a handler can
		// enqueue only after Execute has run once.
		if (m_OwnerContainer == null)
			m_OwnerContainer = asc;

		bool result = false;

		switch (NrTSingleton<LoginStageWorker>.Instance.GetSendMessageState(m_strClassName))
		{
			case LoginStageWorker.eSendMessageState.SMS_NONE:
				result = SendMessageFun_None();
				break;

			case LoginStageWorker.eSendMessageState.SMS_WAITING:
				result = SendMessageFun_Waiting();
				break;

			case LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS:
				result = SendMessageFun_Receive_Success();
				break;

			case LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED:
				result = SendMessageFun_Receive_Failed();
				break;

			default:
				result = false;
				NDebug.LogError("Login GetSendMessageState : {0}", NrTSingleton<LoginStageWorker>.Instance.GetSendMessageState(m_strClassName));
				break;
		}

		// A false result ends this state: its worker entry is deleted and the stage event type is
		// reset to LSET_NONE. Subclasses return false right after enqueuing the next state.
		if (result == false)
		{
			NrTSingleton<LoginStageWorker>.Instance.DeleteSendMessageState(m_strClassName);
			NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType(LoginStageWorker.eLoginStageEventType.LSET_NONE);
		}

		return result;
	}

	/// <summary>
	/// The base handlers return true, so each override's check for a false base result passes and
	/// the subclass logic runs.
	/// </summary>
	public virtual bool SendMessageFun_None()
	{
		return true;
	}

	public virtual bool SendMessageFun_Waiting()
	{
		return true;
	}

	public virtual bool SendMessageFun_Receive_Success()
	{
		return true;
	}

	public virtual bool SendMessageFun_Receive_Failed()
	{
		return true;
	}
}


public class AuthListCheck : LoginActiveState
{
    public AuthListCheck()
	{
		NrTSingleton<NPASDKManager>.Instance.Init();
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		return base.Execute(asc);
	}

	public override bool SendMessageFun_None()
	{
		if (base.SendMessageFun_None() == false)
			return false;

        LoginDlg loginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
        if (loginDlg != null)
        {
            // The login controls are enabled according to whether a server list is in use.
            loginDlg.active_login_controls(NrTSingleton<LoginStageWorker>.Instance.IsAuthServerList());
        }

        // With no server list, the outer HTTP path comes from the most recent auth server's URL
        // and the state jumps straight to success, so the next Execute enqueues AuthServerInit.
        // With a list, the state moves to waiting only once the list has loaded, and otherwise
        // stays in SMS_NONE.
        if (NrTSingleton<LoginStageWorker>.Instance.IsAuthServerList() == false)
        {
            PatchDefine.SetHttpPathOutter(NrTSingleton<LoginStageWorker>.Instance.GetAuthInfo(NrTSingleton<LoginStageWorker>.Instance.GetRecentAuthServerID()).URL);
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
            Debug.Log(string.Format("IsAuthServerList is True - HttpPath : {0}", PatchDefine.HTTP_PATH_OUTTER));
        }
        else
        {
			if (NrTSingleton<LoginStageWorker>.Instance.GetLoadAuthListComplete())
			{
				MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("서버 선택 화면");
				NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
			}
        }

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if (base.SendMessageFun_Receive_Success() == false)
			return false;

        OwnerEnqueue(new AuthServerInit());

        return false;
	}
}

public class AuthServerInit : LoginActiveState
{
	private bool m_bResult = false;

	public AuthServerInit()
	{
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		return base.Execute(asc);
	}

	public override bool SendMessageFun_None()
	{
		if (base.SendMessageFun_None() == false)
			return false;

		// Init reads from the local root and from the remote root joined with the server-info
		// sub-URL.
		m_bResult = Auth_Manager.Instance.Init("AuthServer", "Auth", PatchDefine.GetLocalRoot(), PatchDefine.GetRemoteRoot() + NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL());

        if(m_bResult == true)
        {
            OwnerEnqueue(new CountryFromServer());
        }

		// The result is inverted: success enqueues CountryFromServer and returns false to end this
		// state, while failure returns true and leaves the entry in SMS_NONE.
		return !m_bResult;
	}
}

public class CountryFromServer : LoginActiveState
{
	private bool m_bResult = false;

	public CountryFromServer()
	{
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		return base.Execute(asc);
	}

	public override bool SendMessageFun_None()
	{
		if (base.SendMessageFun_None() == false)
			return false;

        // When IsToyLogin is false, both the country lookup and CyletixAgentInit are skipped.
        if (GlobalFunc.IsToyLogin() == false)
        {
            OwnerEnqueue(new NPAChecking());
            return false;
        }
        



		NrTSingleton<NPASDKManager>.Instance.GetCountryFromServer();

		// Success of the country request leads to CyletixAgentInit.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if (base.SendMessageFun_Receive_Success() == false)
			return false;

        OwnerEnqueue(new CyletixAgentInit());

		return false;
	}
}

public class CyletixAgentInit : LoginActiveState
{
	private bool m_bResult = false;

	public CyletixAgentInit()
	{
		
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		return base.Execute(asc);
	}

	public override bool SendMessageFun_None()
	{
		if (base.SendMessageFun_None() == false)
			return false;

        m_bResult = CyletixAgent_Manager.Instance.Init("CyletixAgent", "CyletixAgent", PatchDefine.GetLocalRoot(), PatchDefine.GetRemoteRoot() + NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL());
        if (m_bResult == true)
        {
            OwnerEnqueue(new NPAChecking());
        }

		// The result is inverted as in AuthServerInit: success enqueues NPAChecking and ends this
		// state.
		return !m_bResult;
	}
}

public class NPAChecking : LoginActiveState
{

	public NPAChecking()
	{
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		return base.Execute(asc);
	}

	public override bool SendMessageFun_None()
	{
		if (base.SendMessageFun_None() == false)
			return false;

		// dev, backup 이면 NPA 체크를 무시
		if (GlobalFunc.IsDev() == true || GlobalFunc.IsLiveBackUp() == true)
		{
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
			return true;
		}
		// Outside dev and live backup, a funnel step is logged, EnterToy is called and the state
		// waits for a result.
		MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.StageFunnelsLog("첫실행");
		NrTSingleton<NPASDKManager>.Instance.EnterToy();

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if (base.SendMessageFun_Receive_Success() == false)
			return false;
			
		OwnerEnqueue(new WebViewCheckGet());
		MAT_TeldeTec.MATEventCall("Login");
		NrTSingleton<NPASDKManager>.Instance.FBLogEvent("Login");



		// The recent auth server ID is looked up from the current outer HTTP path.
		NrTSingleton<LoginStageWorker>.Instance.SetRecentAuthServerID(NrTSingleton<LoginStageWorker>.Instance.GetAuthServerID(PatchDefine.HTTP_PATH_OUTTER), true);

		// The three web view URLs are written by ref from the server-info file, and
		// PortraitManager is initialized after they are loaded.
		NPatch.Util.LoadURLInfo(PatchDefine.GetRemoteRoot() + NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL(), ref NrTSingleton<NrWebViewManager>.Instance.PortraitURL, ref NrTSingleton<NrWebViewManager>.Instance.RePlayURL, ref NrTSingleton<NrWebViewManager>.Instance.WebURL);
		NrTSingleton<PortraitManager>.Instance.Init();

		NDebug.Log("LoadURLInfo - PortraitURL : {0} RePlayURL : {1} WebURL : {2}", NrTSingleton<NrWebViewManager>.Instance.PortraitURL, NrTSingleton<NrWebViewManager>.Instance.RePlayURL, NrTSingleton<NrWebViewManager>.Instance.WebURL);

		return false;
	}

	public override bool SendMessageFun_Receive_Failed()
	{
		if (base.SendMessageFun_Receive_Failed() == false)
			return false;

        // On failure, control passes to InputWaiting with no auth platform.
        OwnerEnqueue(new InputWaiting(eAuthPlatformType.Ap_None));
		return false;
	}
}
