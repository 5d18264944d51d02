/*
 * Singleton that holds the login stage's session state and drives its setup and teardown. Start
 * readies the UI camera, picks the server-info sub-path from the IPA mode, loads the area table,
 * fetches the auth server list over HTTP and restores the last auth server ID. It then opens the
 * login dialog and seeds the first login active state when none is set. Login steps record their
 * progress in a string-keyed message-state map, which other components, such as the
 * streaming-asset patcher, also write into. LogoutProgress and ServerChangeLogout tear the session
 * down, clearing singletons, saved prefs and loaded assets before reserving the next stage.
 */
using UnityEngine;
using System.Net;
using System.IO;
using ValtaNix;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;
using ProtocolID = PROTOCOL.GAME;
using NPA;

public class LoginStageWorker : NrTSingleton<LoginStageWorker>
{
	const string NATION_FLAG = "NATION_FLAG";
	const string AUTHSERVERID_FLAG = "AUTHSERVERID_FLAG";

	/// <summary>
	/// Progress of each named login step, keyed by a caller-chosen string. A key that is absent
	/// reads as SMS_NONE, and StartLoginActiveInit and ClearSendMessageState empty the whole map.
	/// </summary>
	System.Collections.Generic.Dictionary<string, eSendMessageState> m_SendMessageState = new System.Collections.Generic.Dictionary<string, eSendMessageState>();
	
	/// <summary>
	/// ClearSendMessageState resets this to LSET_NONE whenever the message map is emptied.
	/// </summary>
	public enum eLoginStageEventType
	{
		LSET_NONE					= 0,
		LSET_INIT_MEMBER			= 1,
		
		LSET_MAX
	};

	eAuthPlatformType m_eLoginTryType;
	/// <summary>
	/// Auth servers parsed from authlistinfo.txt in file order. Each LoadAuthListInfo call clears
	/// and refills the list, and rows that share an ID are all kept.
	/// </summary>
	System.Collections.Generic.List<AUTH_INFO> m_AuthInfoList = new System.Collections.Generic.List<AUTH_INFO>();
	
	ePlayerPlatformType	m_ePlayerPlatformType;

	eLoginStageEventType m_eLoginStageEventType;

	string m_strUserSN;
	string m_strDeviceID;
	string m_strUserLoginID;
	string m_strUserLoginPW;
	string m_strAuthKey;

	string m_strServerInfoFileSubURL;

	string m_strNation;
	bool m_bAutoLogin;
	bool m_bRelogin;
	bool m_bIsFirstLoading;
	bool m_bAuthEnd;
	bool m_bAuthLogin;
	bool m_bNeedClientPatch;
	bool m_Retryloadworldlist;
	bool m_bLoadAuthListComplete;

	NPA.NPLoginType m_eSelectLoginType = NPA.NPLoginType.NPLoginTypeNotLogined;

	int m_iWrongPWCnt;
	int m_iRecentConnectWorldID;
	int m_iLoginResultCode;
	/// <summary>
	/// Persisted under AUTHSERVERID_FLAG; 0 means no server has been chosen yet, and
	/// IsAuthServerList treats that as a reason to show the list.
	/// </summary>
	int m_iRecentAuthServerID;
	/// <summary>
	/// Reset to 0 whenever a recent auth server ID is saved with bSave true.
	/// </summary>
	int m_iSelectAuthServerID;
	MainFramework       framework;
	/// <summary>
	/// Entry state of the login sequence. Null means no login has started, and Start relies on that
	/// to decide whether to seed AuthListCheck.
	/// </summary>
	LoginActiveState	m_StartLoginActiveState;

	const string TERMS_AGREEMENT_KEY = "TermsAgreement";
	LoginStageWorker()	{ Debug.Log("LoginStageWorker Create"); }
	
	public bool Initialize()
	{
		return true;
	}

	public void Start()
	{
		NrTSingleton<MessageBox>.Instance.CloseAllMessageBox();

		// Makes sure the NGUI camera under the 2D UI root has an enabled UICameraAdjustment,
		// adding one when none exists; nothing happens if either the root or the camera child is
		// missing.
		GameObject kObject = GameObject.Find("UI Root (2D)");

		if( kObject != null )
		{
			Transform kTransform = kObject.transform.FindChild("Cam05_NGUI");
			if( kTransform != null )
			{
				UICameraAdjustment kAdjustment = kTransform.GetComponentInChildren<UICameraAdjustment>();
				if( kAdjustment != null )
				{
					if( !kAdjustment.enabled )
					{
						kAdjustment.enabled = true;
					}
				}
				else
				{
					kAdjustment = kTransform.transform.gameObject.AddComponent<UICameraAdjustment>();
					if( kAdjustment != null )
					{
						kAdjustment.enabled = true;
					}
				}
			}
		}


		// Outside dev and live-backup builds, the IPA mode for this bundle version picks the
		// sub-path inserted into the auth list URL; any other mode leaves the previous sub-path in
		// place. This must run before LoadAuthListInfo, which reads the sub-path when it builds
		// its URL.
		if (!GlobalFunc.IsDev() && !GlobalFunc.IsLiveBackUp())
		{
			NPatch.Util.IPAMode ipaMode = NPatch.Util.CheckIPAMode(DEFINE.PatchDefine.GetRemoteRoot_Origin(), NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion);

			if (ipaMode == NPatch.Util.IPAMode.Standard)
				NrTSingleton<LoginStageWorker>.Instance.SetServerInfoFileSubURL(string.Empty);
			else if (ipaMode == NPatch.Util.IPAMode.RealIPA)
				NrTSingleton<LoginStageWorker>.Instance.SetServerInfoFileSubURL("/ipa/live");
			else if (ipaMode == NPatch.Util.IPAMode.ReviewIPA)
				NrTSingleton<LoginStageWorker>.Instance.SetServerInfoFileSubURL("/ipa/review");
		}

		NrTSingleton<TableAuthInfo>.Instance.Clear();
		NrTSingleton<TableAuthInfo>.Instance.LoadTXT( string.Format( "{0}ndt/connectareainfo", NrTSingleton<Language>.Instance.GetAPKLanguageFolder() ) );

		// Blocking fetch. On failure the list stays empty or partial and GetLoadAuthListComplete
		// stays false, but Start carries on and opens the dialog anyway.
		LoadAuthListInfo();

		LoadRecentAuthServerID();

		LoginDlg kLoginDlg = UIFormManager.Instance.OpenUIForm<LoginDlg>(LoginDlg.FORM_NAME, TsLoadRequest.LoadType.Resources, "UI Root (2D)");
		// The dialog opens with its login controls hidden.
		kLoginDlg.active_login_controls(false);

		// Expects the @MainFrameWork object to exist. Update and the server methods use the
		// framework cached here, so Start has to run before any of them.
		GameObject main_framework = GameObject.Find("@MainFrameWork");
		framework            = main_framework.GetComponent<MainFramework>();

		framework.GetDeviceID();
		m_ePlayerPlatformType = ePlayerPlatformType.CYLETIX;

		// 현재 Active 상태가 없을 경우 처음 로그인이라는 판단하에 시작 Active를 설정해준다.
		LoginActiveState kActive = GetStartLoginActive();
		if (kActive == null)
			SetStartLoginActive(new AuthListCheck());
	}

	public void EnterGame()
	{
		NDebug.Log("LoginActiveState Log = EnterGame");

		BillingManager.Instance.getBillingBase().BillingInit();
		// The idle notice is watched from the game's start on.
		NrTSingleton<IdleTimeChecker>.Instance.Activity(true);

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
	}

	public void PreLoad_Start()
	{
		MonoBehaviourSingleTon<QualityManager>.Instance.Load(null);
	}

	/// <summary>
	/// Tells the game server that patching has finished. GetNation returns a single space rather
	/// than an empty string, so the emptiness check passes even when no nation is set, and a space
	/// is copied into szNation.
	/// </summary>
	public void send_assetbundle_completed()
	{
		PROTOCOL.GAME.GS_PATCH_END_REQ kReq = new PROTOCOL.GAME.GS_PATCH_END_REQ();
		kReq.i16SSNID = 0;
		string strNation = NrTSingleton<LoginStageWorker>.Instance.GetNation();
		if (!string.IsNullOrEmpty(strNation))
		{
			TKString.StringChar(NrTSingleton<LoginStageWorker>.Instance.GetNation(), ref kReq.szNation);
		}
		PROTOCOL.SendPacket.GetInstance().SendObject( (PROTOCOL.GAME.ID.ePACKET_ID)ProtocolID.PACKET_ID.GS_PATCH_END_REQ, kReq );
	}

	public void SetFirstLoadingDlg()
	{
		m_bIsFirstLoading = true;
		MonoBehaviourSingleTon<LoginProgress>.Instance.SetFirstLoading( true );
	}

	/// <summary>
	/// Does nothing until the framework reports UNBLOCK. While no movie plays, a pending banner is
	/// shown once, because IsBanner is cleared first, and the title BGM play call is issued on
	/// every such update.
	/// </summary>
	public void Update()
	{
		if( framework.ServerStatus != MainFramework.eServerStatus.UNBLOCK)
		{
			return;
		}

		if( !NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
		{
			if( framework.IsBanner )
			{
				framework.IsBanner = false;
				WebNotice kWeb = new WebNotice();
				kWeb.OnOpenTopView();
			}

			AudioManager.Instance.PlayBGM("sound/bgm/ggt-title", false, false, TsLoadRequest.LoadType.Resources);
		}

	}

	public void SetConnectServer( int channel, string ip, int port )
	{
		framework.m_channel = channel;
		framework.ServerIP = ip;
		framework.ServerPort = port;
	}

	/// <summary>
	/// Uses the address stored by SetConnectServer. On success it marks the framework as
	/// connecting; on failure it logs and returns false and leaves that flag unchanged.
	/// </summary>
	public bool ConnectServer()
	{
		if( PROTOCOL.BaseNet_Game.GetInstance().ConnectGameServer( framework.ServerIP, framework.ServerPort ) == false )
		{
			NDebug.LogError("Failed to connect to the gameserver. ip:{0}, port:{1}",
				framework.ServerIP, framework.ServerPort);
			return false;
		}
		NDebug.Log( "ConnectServer() successed. ip:{0}, port:{1}", framework.ServerIP, framework.ServerPort );
		framework.IsGameSrvConnecting = true;
		return true;
	}

	public void EnableInputIP()
	{
		LoginDlg kLoginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>(LoginDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.Resources);
		kLoginDlg.enable_ip( framework.ServerIP );
	}

	/// <summary>
	/// userdata is not read; this overload calls the parameterless one and drops its result.
	/// </summary>
	public void ConnectServer( string userdata )
	{
		ConnectServer();
	}

	public void OnClientUpdated()
	{
		UIFormManager.Instance.OpenUIForm<UpdateNoticeDlg>("UpdateNotify_New", TsLoadRequest.LoadType.Resources, "UI Root (2D)");
	}

	/// <summary>
	/// Builds the game-server login request from the stored login ID, serial number, auth key and
	/// device ID. GetUserSN yields "0" when unset, so Convert.ToInt64 parses 0 in that case; a
	/// stored SN that is not numeric throws before anything is sent.
	/// </summary>
	public void send_login()
	{
		PROTOCOL.GAME.GS_LOGIN_REQ kReq = new PROTOCOL.GAME.GS_LOGIN_REQ();

		NDebug.Log("Auth Login REQ  ID : {0} SN : {1}", GetUserLoginID(),GetUserSN());

		TKString.StringChar( GetUserLoginID(), ref kReq.ID );
		kReq.UserSN = System.Convert.ToInt64(GetUserSN());
		kReq.PlatformType = 1;
		TKString.StringChar( GetAuthKey(), ref kReq.Authkey );
		string strDeviceID = string.Empty;
		strDeviceID = GetDeviceID();
		TKString.StringChar( strDeviceID, ref kReq.DeviceToken );
		PROTOCOL.SendPacket.GetInstance().SendObject( (PROTOCOL.GAME.ID.ePACKET_ID)ProtocolID.PACKET_ID.GS_LOGIN_REQ, kReq );

		// Ahthkey는 한번 사용 후 지운다.
		PlayerPrefs.SetString( "AuthKey", string.Empty );

		framework.IOS_SoapToken();

		TsLoaderManager.Instance.AddMaxLoadCnt("GS_LOGIN_REQ", 500);
	}

	public void Test_RandomPacketSend()
	{
		// Random.Range with ints excludes the upper bound, so IDs fall in 2..1671. Because
		// _packetID starts empty, the loop always runs and this first pick is replaced. Values
		// with no enum name stringify as digits and are skipped.
		PROTOCOL.GAME.ID.ePACKET_ID _packetType = (PROTOCOL.GAME.ID.ePACKET_ID)UnityEngine.Random.Range(2, 1672);
		string _packetID = string.Empty;
		while (!_packetID.Contains("REQ")) 
		{
			_packetType = (PROTOCOL.GAME.ID.ePACKET_ID)UnityEngine.Random.Range(2, 1672);
			_packetID = _packetType.ToString();
		}
		NDebug.LogError("Random ProtocolID = " + _packetID);
		System.Type classType = _packetType.GetType();
		object _packet = System.Activator.CreateInstance(classType);
		PROTOCOL.SendPacket.GetInstance().SendObject(_packetType, _packet);
	}

	//! 홍보용 컷신 유무 체크
	public bool IntroMovieCheck()
	{
		// Editor builds never play the intro. Elsewhere a pref keyed by the login ID's hash
		// records that the intro was seen, so the first call for an ID returns true and every
		// later call returns false.
		if( TsPlatform.IsEditor )
		{
			return false;
		}

		string szFile = string.Format("{0}{1}", "INTRO_MOVIE_", GetUserLoginID().GetHashCode());
		bool playIntro = PlayerPrefs.GetInt(szFile, 0) == 0 ? true : false;
		if( playIntro )
		{
			PlayerPrefs.SetInt(szFile, 1);
		}
		return playIntro;
	}

	public bool checkTermsAgreement()
	{
		// Any positive stored value counts as agreed; an absent key reads as 0.
		return PlayerPrefs.GetInt(TERMS_AGREEMENT_KEY, 0) > 0;
	}

	private void setTermsAgreement()
	{
		PlayerPrefs.SetInt(TERMS_AGREEMENT_KEY, 1);
	}

	public void OnTermsAgreement()
	{
		// Saves the agreement, hides the terms controls, then marks TermsAgreementCheck as
		// SMS_RECEIVE_SUCCESS so anything polling that key sees success.
		setTermsAgreement();

		LoginDlg kLoginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>(LoginDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.Resources);
		kLoginDlg.active_terms_agreement_controls(false);

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("TermsAgreementCheck", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
	}

	public void OnExit()
	{
	}

	public void InternetStateMessageBox()
	{
		MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("server_down", false);

	}

	public void SetStartLoginActive(LoginActiveState State)
	{
		m_StartLoginActiveState = State;
	}

	public void StartLoginActiveInit()
	{
		// Dropping the start state makes the next Start seed AuthListCheck again; clearing the
		// message map also resets the event type to LSET_NONE.
		m_StartLoginActiveState = null;
		ClearSendMessageState();
	}

	public LoginActiveState GetStartLoginActive()
	{
		return m_StartLoginActiveState;
	}

	public void DualLoginProgress()
	{
		// Disables auto-relogin first, then shows a two-button message whose first and third
		// callbacks both point at OnClickDualLoginYes.
		NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);

		NrTSingleton<MessageBox>.Instance.SetMessage(
			MessageBox.Type.MESSAGEBOX_TYPE2,
			OnClickDualLoginYes,
			null,
			OnClickDualLoginYes,

			ValtaNix.NTextManager.Instance.GetText("systemlogin", 22),
			ValtaNix.NTextManager.Instance.GetText("systemlogin", 74),
			null,
			TsLoadRequest.LoadType.Resources);
	}

	void OnClickDualLoginYes(string strData)
	{
		// Yes and close share one handler. Both force a full logout back to LoginStage, which clears
		// the saved key, and the login restarts at the auth list as after any other logout.
		NrTSingleton<LoginStageWorker>.Instance.LogoutProgress( new LoginStage() );
	}

	/// <summary>
	/// Resets the outer HTTP path to the first remote root, optionally wipes all session data, and
	/// reserves the target stage. It then loads the empty scene and forces a GC and an unload of
	/// unused assets. With bDeleteData false, saved prefs and singleton contents survive the move.
	/// </summary>
	public void LogoutProgress(Teldetec.Framework.Stage.AStage MoveStage, bool bDeleteData = true)
	{
		Debug.Log("LogoutProgress DeleteData : " + bDeleteData);
		DEFINE.PatchDefine.SetHttpPathOutter( DEFINE.PatchDefine.GetFirstRemoteRoot() );

		if (bDeleteData )
			DeleteAllData();
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(MoveStage);
		Application.LoadLevel("empty");
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Wipes the session: per-player managers, the game-server connection, the saved AuthKey,
	/// UserSN and newuserid prefs, the in-memory credentials through ClearData, loaded bundles, UI
	/// forms, pooled objects and the instance root.
	/// </summary>
	private void DeleteAllData()
	{
		//local.
		NrTSingleton<OwnedGenerals>.Instance.Clear();
		NrTSingleton<NpcGuide>.Instance.ResetCoolTime();

		GameObject main_framework = GameObject.Find("@MainFrameWork");
		MainFramework main_framework_component = main_framework.GetComponent<MainFramework>();
		main_framework_component.IsGameSrvConnecting = false;

		NrTSingleton<CUser>.Instance.LoginFailedResult    = -1;
		NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);

		PROTOCOL.BaseNet_Game.GetInstance().Quit();

		NrTSingleton<NewGuildManager>.Instance.Clear();
		NrTSingleton<MyInfoManager>.Instance.Clear();
		// Logged out: the review promotion is checked again after the next login.
		NrTSingleton<ReviewPromotionManager>.Instance.IsLoginComplete = false;

		NrTSingleton<Inventory>.Instance.RuneClear();
		NrTSingleton<Inventory>.Instance.ItemClear();

		NrTSingleton<QuestManager>.Instance.ClearPackageList();

		NrTSingleton<CTerritory>.Instance.NO_ClearList();
		// The buildings the session had selected are gone with it.
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();

		PlayerPrefs.SetString( "AuthKey", string.Empty );
		PlayerPrefs.SetString( "UserSN", string.Empty );
		PlayerPrefs.SetString( "newuserid", string.Empty );


		PlayerPrefs.SetInt( "ShowComicGuidePve", 0 );

		ClearData();

		ChatManager.Instance.SetGuildChatCheckTime( 0 );

		BridgemodeManager.Instance.SaveAllPlayerPrefs(0);

		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Release();

		TsLoaderManager.Instance.UnloadAll();

		MonoBehaviourSingleTon<LoginProgress>.Instance.Release();
		MonoBehaviourSingleTon<HeadUpManager>.Instance.Release();
		MonoBehaviourSingleTon<PreLoadingSettings>.Instance.Release();
		UIFormManager.Instance.DeleteAllForm();

		TObjectManager.Clear_Caching();
		MonoBehaviourSingleTon<TObjectPool>.Instance.Release();
		NrTSingleton<BulletViewManager>.Instance.RemoveAllBullet();

		GameObject goInstanceRoot = InstantObjectManager.GetRoot();
		if( goInstanceRoot != null )
		{
			// DestroyImmediate removes the root at once rather than at frame end, so it is already
			// gone when LogoutProgress loads the empty scene.
			Object.DestroyImmediate( goInstanceRoot );
		}
	}

	public void ServerChangeLogout()
	{
		// Saving auth server 0 also resets the selected ID, so IsAuthServerList returns true after
		// the restart. The world ID becomes 100 rather than 0 while a league server is joined.
		SetRecentAuthServerID(0, true);
		SetRecentConnectWorldID(0);
		LogoutProgress(new LoginStage());
		NrTSingleton<NPASDKManager>.Instance.LogOut();

		// The connectors are released only after LogoutProgress has reserved the new LoginStage.
		ValtaNix.AuthServer.Connector.Release();
		ValtaNix.BillingServer.Connector.Release();
		ValtaNix.ErrorCollector.Connector.Release();
		ValtaNix.CyletixAgent.Connector.Release();
		ValtaNix.ServerAgent.Connector.Release();
	}

	public string GetUserLoginID()
	{
		return m_strUserLoginID;
	}

	public void SetUserLoginID (string strUserID)
	{
		m_strUserLoginID = strUserID;

		NDebug.Log("Auth Set Login ID : {0}",NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID());
	}

	public void SetLoginResultCode( int iType )
	{
		m_iLoginResultCode = iType;
	}

	public int GetLoginResultCode()
	{
		return m_iLoginResultCode;
	}

	public string GetUserLoginPW()
	{
		return m_strUserLoginPW;
	}
	
	public void SetUserLoginPW( string strUserPW )
	{
		m_strUserLoginPW = strUserPW;
	}

	public string GetAuthKey()
	{
		return m_strAuthKey;
	}

	public void SetAuthKey( string strAuthKey )
	{
		m_strAuthKey = strAuthKey;
	}

	public void SaveAuthKey()
	{
		PlayerPrefs.SetString( "AuthKey", m_strAuthKey );
	}

	public void SetDeviceID( string strDeviceID )
	{
		m_strDeviceID = strDeviceID;
	}

	public string GetDeviceID()
	{
		return m_strDeviceID;
	}

	public void SetUserSN(string strUserSN)
	{
		m_strUserSN = strUserSN;
		
		NDebug.Log("Auth Set Login ID : {0}",NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID());
	}

	public void SaveUserSN()
	{
		PlayerPrefs.SetString( "UserSN", m_strUserSN );
	}

	/// <summary>
	/// Null or empty comes back as "0", so send_login parses 0 instead of failing on an empty
	/// string.
	/// </summary>
	public string GetUserSN()
	{
		if(string.IsNullOrEmpty(m_strUserSN))
		{
			return "0";
		}

		return m_strUserSN;
	}
	
	public void SetAutoLogin( bool bAutoLogin )
	{
		m_bAutoLogin = bAutoLogin;
	}

	public bool GetAutoLogin()
	{
		return m_bAutoLogin;
	}
	
	public void SetRelogin( bool bRelogin )
	{
		m_bRelogin = bRelogin;
	}

	public bool GetRelogin()
	{
		return m_bRelogin;
	}

	public void SetLoginTryType( eAuthPlatformType eType )
	{
		m_eLoginTryType = eType;
	}

	public eAuthPlatformType GetLoginTryType()
	{
		return m_eLoginTryType;
	}

	public void SetLoginStageEventType( eLoginStageEventType eType )
	{
		m_eLoginStageEventType = eType;
	}
	
	public eLoginStageEventType GetLoginStageEventType()
	{
		return m_eLoginStageEventType;
	}

	public void SetWrongPWCnt( int iCnt )
	{
		m_iWrongPWCnt = iCnt;
	}

	public int GetWrongPWCnt()
	{
		return m_iWrongPWCnt;
	}

	public void SetRecentConnectWorldID( int iRecentConnectWorldID )
	{
		// While a league server is joined, the argument is ignored and 100 is stored.
		if( GlobalFunc.IsLeagueServerJoin() )
			m_iRecentConnectWorldID = 100;
		else
			m_iRecentConnectWorldID = iRecentConnectWorldID;
	}

	public int GetRecentConnectWorldID()
	{
		return m_iRecentConnectWorldID;
	}

	public void SetAuthEndCheck( bool bCheck )
	{
		m_bAuthEnd = bCheck;
	}

	public bool GetAuthEndCheck()
	{
		// Returns true whenever the auth Connector instance is null, whatever m_bAuthEnd holds.
		if( Connector.Instance == null )
		{
			return true;
		}

		return m_bAuthEnd;
	}

	public void SetSendMessageSate( string strKey,  eSendMessageState eState )
	{
		// Inserts or overwrites, so a key keeps one entry that holds its latest state.
		if (m_SendMessageState.ContainsKey(strKey))
		{
			m_SendMessageState[strKey] = eState;
		}
		else
		{
			m_SendMessageState.Add(strKey, eState);
		}

		NDebug.Log("LoginActiveState Log = SetSendMessageSate_{0}_{1}", strKey, eState);
	}

	public void DeleteSendMessageState( string strKey)
	{
		if (m_SendMessageState.ContainsKey(strKey))
		{
			m_SendMessageState.Remove(strKey);
		}
	}

	/// <summary>
	/// Unknown and deleted keys both read as SMS_NONE, so callers cannot tell a step that never
	/// started from one that was removed.
	/// </summary>
	public eSendMessageState GetSendMessageState( string strKey )
	{
		if (m_SendMessageState.ContainsKey(strKey))
		{
			return m_SendMessageState[strKey];
		}

		return eSendMessageState.SMS_NONE;
	}

	public int GetSelectAuthServerID()
	{
		return m_iSelectAuthServerID;
	}

	public void SetSelectAuthServerID(int iID)
	{
		m_iSelectAuthServerID = iID;
	}

	public NPA.NPLoginType GetSelectLoginType()
	{
		return m_eSelectLoginType;
	}

	public void SetSelectLoginType(NPA.NPLoginType eSelectLoginType)
	{
		m_eSelectLoginType = eSelectLoginType;
	}

	public void ClearSendMessageState()
	{
		m_SendMessageState.Clear();

		NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType( LoginStageWorker.eLoginStageEventType.LSET_NONE );
	}

	/// <summary>
	/// Blanks the in-memory ID, password and auth key and resets the auth-login and first-loading
	/// flags; m_strUserSN and the saved prefs are left as they are.
	/// </summary>
	public void ClearData()
	{
		SetUserLoginID(string.Empty);
		SetUserLoginPW(string.Empty);
		SetAuthKey(string.Empty);
		SetAuthLogin(false);
		SetFirstLoading(false);
	}

	//! First Loading 여부
	public bool GetFirstLoading()
	{
		return m_bIsFirstLoading;
	}

	public void SetFirstLoading(bool bFirstLoading)
	{
		m_bIsFirstLoading = bFirstLoading;
	}

	public void SetRetryLoadWorldList(bool bRetryLoadWorldList)
	{
		m_Retryloadworldlist = bRetryLoadWorldList;
	}

	public bool GetRetryLoadWorldList()
	{
		return m_Retryloadworldlist;
	}

	public ePlayerPlatformType GetPlayerPlatformType()
	{
		return m_ePlayerPlatformType;
	}

	public void SetAuthLogin(bool bAuthLogin)
	{
		m_bAuthLogin = bAuthLogin;
	}

	public bool GetAuthLogin()
	{
		return m_bAuthLogin;
	}
	
	public string GetMessageKeyByTtyType()
	{
		string strMessageKey = string.Empty;

		// Auth login takes precedence over the try type. Any try type other than the two listed
		// returns an empty key.
		if( NrTSingleton<LoginStageWorker>.Instance.GetAuthLogin() == true)
		{
			strMessageKey = "AuthLogin_Google";
		}
		else
		{
			switch( NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() )
			{
				case eAuthPlatformType.Ap_Guest:		{		strMessageKey = "Login_Guest";	}	break;
				case eAuthPlatformType.Ap_Google:		{		strMessageKey = "Login_Google";	}	break;
			}
		}
		return strMessageKey;
	}

	public void SetNeedClientPatch( bool _bNeedClientPatch )
	{
		m_bNeedClientPatch = _bNeedClientPatch;
	}

	public bool GetNeedClientPatch()
	{
		return m_bNeedClientPatch;
	}

	public void SetServerInfoFileSubURL( string _strServerInfoFileSubURL )
	{
		Debug.Log ("ServerInfoFileSubURL : " + _strServerInfoFileSubURL); 
		m_strServerInfoFileSubURL = _strServerInfoFileSubURL;
	}

	public string GetServerInfoFileSubURL()
	{
		return m_strServerInfoFileSubURL;
	}

	/// <summary>
	/// The first nation ever passed is saved and wins from then on. For example, a first call with
	/// "A" saves "A", and a later call with "B" still sets m_strNation to "A". Only SetClientNation
	/// replaces the pref, and that takes effect at the next SetNation.
	/// </summary>
	public void SetNation(string strNation)
	{
		string DefaultNation = PlayerPrefs.GetString(NATION_FLAG);

		if (string.IsNullOrEmpty(DefaultNation))
		{
			PlayerPrefs.SetString(NATION_FLAG, strNation);
			DefaultNation = strNation;
		}

		m_strNation = DefaultNation;

		Debug.Log(string.Format("Set Nation : {0}", m_strNation));
	}

	public void SetClientNation(string strNation)
	{
		PlayerPrefs.SetString(NATION_FLAG, strNation);

		GlobalFunc.SetSystemMessage(string.Format("NATION : {0}", strNation));
	}

	public string GetNation()
	{
		// Returns a single space, never empty, when no nation is set.
		if (string.IsNullOrEmpty(m_strNation))
		{
			return " ";
		}

		return m_strNation;
	}

	public bool GetLoadAuthListComplete()
	{
		return m_bLoadAuthListComplete;
	}

	void SetLoadAuthListComplete(bool bLoadComplete)
	{
		m_bLoadAuthListComplete = bLoadComplete;
	}

	void LoadRecentAuthServerID()
	{
		SetRecentAuthServerID(PlayerPrefs.GetInt(AUTHSERVERID_FLAG, 0), false);
	}

	public int GetRecentAuthServerID()
	{
		return m_iRecentAuthServerID;
	}

	/// <summary>
	/// With bSave true the ID is persisted and the selection resets to 0. LoadRecentAuthServerID
	/// passes false, so restoring the ID neither rewrites the pref nor clears the selection.
	/// </summary>
	public void SetRecentAuthServerID(int iID, bool bSave)
	{
		m_iRecentAuthServerID = iID;

		if (bSave)
		{
			PlayerPrefs.SetInt(AUTHSERVERID_FLAG, m_iRecentAuthServerID);
			SetSelectAuthServerID(0);
		}

		NDebug.Log("SetRecentAuthServerID : {0} Save : {1}", iID, bSave);
	}

	public void AddAuthInfo(AUTH_INFO info)
	{
		m_AuthInfoList.Add(info);

		NDebug.Log("AddAuthInfo : {0}", info.URL);
	}

	public System.Collections.Generic.List<AUTH_INFO> GetAuthList()
	{
		return m_AuthInfoList;
	}

	public string GetRecentAuthServerName()
	{
		string strName = string.Empty;

		// The name comes from the area info table, not from the fetched list; it is empty when the
		// table has no row for the ID.
		NrAuthInfo pAuthInfo = NrTSingleton<TableAuthInfo>.Instance.Get(m_iRecentAuthServerID);

		if (pAuthInfo != null)
		{
			strName = ValtaNix.NTextManager.Instance.GetText( pAuthInfo.LANG_TYPE, pAuthInfo.LANG_IDX );
		}

		return strName;
	}

	public string GetRecentAuthServerURL()
	{
		string strURL = string.Empty;

		// GetAuthInfo returns a default struct for an unknown ID, so the URL is null in that case.
		strURL = GetAuthInfo(m_iRecentAuthServerID).URL;

		return strURL;
	}

	/// <summary>
	/// Scans the whole list and keeps the last match, so with duplicate IDs the later file row
	/// wins. With no match it returns a default struct with ID 0 and null strings. Because
	/// AUTH_INFO is a struct, the caller gets a copy.
	/// </summary>
	public AUTH_INFO GetAuthInfo( int iID )
	{
		AUTH_INFO temp;
		temp = new AUTH_INFO();

		for (int i = 0; i < m_AuthInfoList.Count; ++i)
		{
			if (m_AuthInfoList[i].ID == iID)
			{
				temp = m_AuthInfoList[i];
			}
		}

		return temp;
	}

	/// <summary>
	/// Returns the ID of the first entry whose URL is exactly equal, or 0 when none matches; 0 is
	/// also the "no recent server" value.
	/// </summary>
	public int GetAuthServerID(string strURL)
	{
		NDebug.Log("GetAuthServerID : {0}", strURL);

		for (int i = 0; i < m_AuthInfoList.Count; ++i)
		{
			if (m_AuthInfoList[i].URL == strURL)
			{
				return m_AuthInfoList[i].ID;
			}
		}

		return 0;
	}

	// new 표시가 있는지 확인후 true 반환
	public bool IsAuthServerList()
	{
		bool bIsNew = false;

		// Having no recent server also counts, so a first-time user gets true even when no row is
		// marked new.
		if(GetRecentAuthServerID() == 0)
		{
			bIsNew = true;
		}

		for (int i = 0; i < m_AuthInfoList.Count; ++i)
		{
			// Recommend is lowercased at load, so a row written as NEW in any case still matches
			// here.
			if (m_AuthInfoList[i].Recommend == "new")
			{
				bIsNew = true;
				break;
			}
		}

		return bIsNew;
	}

	void ClearAuthList()
	{
		SetLoadAuthListComplete(false);

		m_AuthInfoList.Clear();

		NDebug.Log("ClearAuthList");
	}

	public bool LoadAuthListInfo()
	{
		// Example: remote root R with sub-path /ipa/live gives R/ipa/live/authlistinfo.txt, and an
		// empty sub-path gives R/authlistinfo.txt.
		string urlInfoPath = string.Format("{0}{1}/{2}", DEFINE.PatchDefine.GetRemoteRoot(), NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL(), "authlistinfo.txt" );

		try
		{
			NDebug.Log("LoadAuthListInfo urlInfoPath : {0}", urlInfoPath);

			ClearAuthList();

			HttpWebRequest webRequest = (HttpWebRequest) HttpWebRequest.Create(urlInfoPath); //txt파일을 쓰는 웹서버 위치
			// Timeout is in milliseconds, so this synchronous request blocks the caller for up to
			// three seconds.
			webRequest.Timeout = 3000;
			HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
			Stream streamResponse = webResponse.GetResponseStream();
			ValtaNix.NDataReader NDataReader = new ValtaNix.NDataReader();

			if (NDataReader.LoadFrom(streamResponse, System.Text.Encoding.UTF8) == true)
			{
				ValtaNix.NDataSection header   = NDataReader["header"];
				foreach (ValtaNix.NDataReader.Row row in header)
				{
					AUTH_INFO temp;
					temp = new AUTH_INFO();

					// Each header row holds ID, URL and recommend mark in that order. A
					// non-integer ID throws into the catch, which leaves the earlier rows in the
					// list while the complete flag stays false.
					temp.ID = int.Parse(row.GetColumn(0));
					temp.URL = row.GetColumn(1);
					temp.Recommend = row.GetColumn(2).ToLower();

					AddAuthInfo(temp);
				}

				SetLoadAuthListComplete(true);

				return true;
			}

			return false;
		}
		catch
		{
			Debug.LogError(urlInfoPath);
			return false;
		}
	}

	public struct AUTH_INFO
	{
		public int ID;
		public string URL;
		public string Recommend;
	}
	
	/// <summary>
	/// SMS_NONE (0) is what GetSendMessageState returns for a key that is not in the map.
	/// </summary>
	public enum eSendMessageState
	{
		SMS_ERROR					= -1,
		SMS_NONE					= 0,
		SMS_WAITING					= 1,
		SMS_RECEIVE_SUCCESS 		= 2,
		SMS_RECEIVE_FAILED			= 3,	
		SMS_MAX
	};
}
