/*
 * Runs the login screen. BindUIControls finds widgets under the Top, Bottom, Old_Login and Center
 * children. It also clones a template row once for each auth server from LoginStageWorker, leaving
 * out entries marked master for users below MasterLevel 100. Choices flow back to the
 * LoginStageWorker singleton: the selected auth server id, the login type, and the id and
 * password. Outside code drives the screen through public methods that show or enable the login
 * controls, switch to the terms agreement panel, set status text, and move the two progress bars
 * indexed by ProgressBarType. BindUIEvents wires buttons bound in BindUIControls, so it must run
 * after it.
 */
using UnityEngine;
using ValtaNix;
using System;
using System.Collections.Generic;

public class LoginDlg : UIForm
{
	public static string FORM_NAME = "LoginPanel_New3";

	/// <summary>
	/// Indexes the Condition and pr_status arrays; PT_MAX is the array length, two, and names no
	/// bar.
	/// </summary>
	public enum ProgressBarType
	{
		PT_MAIN,
		PT_SUB,

		PT_MAX,
	};

	/// <summary>
	/// Parent objects of the main and sub bars, toggled by SetConditionActive.
	/// </summary>
	GameObject[]				Condition = new GameObject[(int)ProgressBarType.PT_MAX];
	UIProgressBar[]				pr_status = new UIProgressBar[(int)ProgressBarType.PT_MAX];
	/// <summary>
	/// Prefix kept so Update_Status_Text can redraw it with or without a percent.
	/// </summary>
	string						status_text = string.Empty;

	//==================================================================//
	//																	//
	//Control Classes													//
	//																	//
	//==================================================================//
	Transform					trans_top;
	CustomUIInput				input_id;
	CustomUIInput				input_pw;
	UIInput						input_ip;
	UIButton					btn_login;
	UIButton					m_GuestButton;
	UIButton					m_CertificationButton;

	UILabel						lb_version;
	UILabel						lb_BuildSetting;

	Transform					trans_bottom;
	Transform					Trans_OldLogin;

	Dictionary<int,UISprite>	pot_generals = new Dictionary<int, UISprite>();

	Transform					trans_status;
	UILabel						lb_status;

	Transform					trans_center;
	UIToggle					toggle_personalInfo;
	UIToggle					toggle_terms;
	UIButton					btn_terms_agreement;
	UIButton					btn_show_personalInfo;
	UIButton					btn_show_terms;
		
	UIButton					btn_Close;

	UIButton					m_SelectServerButton;
	UILabel						m_RecentServerName;

	Transform					m_SelectServerTarget;

	/// <summary>
	/// A single rate shared by both bars; Set_Status_Value stores it and Update_Status_Text turns
	/// it into a percent.
	/// </summary>
	float						progress_rate;
	bool						m_bIsServerConnect = false;
	/// <summary>
	/// Flipped by OnClickSelectServerList to show or hide the server list.
	/// </summary>
	bool						m_bClickServerList = false;
	//==================================================================//
	//																	//
	//Control Interface													//
	//																	//
	//==================================================================//
	
	public void Set_IsServerConnect(bool a_bIsConnect)
	{
		// Only stores the flag; nothing in this form reads it except Get_IsServerConnect.
		m_bIsServerConnect = a_bIsConnect;
	}

	public bool Get_IsServerConnect()
	{
		return m_bIsServerConnect;
	}
	
	public override void BindUIControls()
	{
		// Top
		Transform trsTop = NkUtil.GetChildNoRecursive(UIObject.transform, "Top");
		BindControl<UIInput>(trsTop, ref input_ip, "InputIP");
		BindControl<UILabel>(trsTop, ref lb_version, "Label_Version");
		BindControl<UILabel>(trsTop, ref lb_BuildSetting, "Label_BuildSetting");

		bool bBuildSetting = false;


		// The build setting label is hidden, though its text is still filled with the player
		// settings product name.
		lb_BuildSetting.gameObject.SetActive(bBuildSetting);
		lb_BuildSetting.text = "Build Setting : " + NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().productName;

		
		// Bottom
		trans_bottom = NkUtil.GetChildNoRecursive(UIObject.transform, "Bottom");
		BindControl<UIButton>(trans_bottom, ref m_GuestButton, "guest_bt");
		BindControl<UIButton>(trans_bottom, ref m_CertificationButton, "linkage_bt");

		Trans_OldLogin = UIObject.transform.FindChild("Old_Login");
		BindControl<CustomUIInput>(Trans_OldLogin, ref input_id, "InputID");
		BindControl<CustomUIInput>(Trans_OldLogin, ref input_pw, "InputPW");
		BindControl<UIButton>(Trans_OldLogin, ref btn_login, "Button");

		Transform Trans_OldWin = Trans_OldLogin.FindChild("Win");
		BindControl<UIButton>(Trans_OldWin, ref btn_Close, "CloseButton");

		// Bottom/Label_Condition
		trans_status = NkUtil.GetChildNoRecursive(trans_bottom, "Label_Condition");
		BindControl<UILabel>(trans_status, ref lb_status, "Label");
		Condition[(int)ProgressBarType.PT_MAIN] = NkUtil.GetChildNoRecursive(trans_status, "Condition_1").gameObject;
		Condition[(int)ProgressBarType.PT_SUB] = NkUtil.GetChildNoRecursive(trans_status, "Condition_2").gameObject;

		BindControl<UILabel>(Condition[(int)ProgressBarType.PT_MAIN].transform, ref lb_status, "Label");
		BindControl<UIProgressBar>(Condition[(int)ProgressBarType.PT_MAIN].transform, ref pr_status[(int)ProgressBarType.PT_MAIN], "Sprite_1_bar");

		BindControl<UIProgressBar>(Condition[(int)ProgressBarType.PT_SUB].transform, ref pr_status[(int)ProgressBarType.PT_SUB], "Sprite_2_bar");

		// Center
		trans_center = NkUtil.GetChildNoRecursive(UIObject.transform, "Center");
		BindControl<UIToggle>(trans_center, ref toggle_personalInfo, "Checkbox_PersonalInfo");
		BindControl<UIButton>(toggle_personalInfo.transform, ref btn_show_personalInfo, "Button_PersonalInfo");
		BindControl<UIToggle>(trans_center, ref toggle_terms, "Checkbox_Terms");
		BindControl<UIButton>(toggle_terms.transform, ref btn_show_terms, "Button_Terms");
		BindControl<UIButton>(trans_center, ref btn_terms_agreement, "Button_Yes");

		// Path lookups walk Bottom, then SelectServer or SelectTarget.
		m_SelectServerButton = UIObject.transform.Find("Bottom/SelectServer").GetComponent<UIButton>();
		m_SelectServerTarget = UIObject.transform.Find("Bottom/SelectTarget");

		// Row template that every server entry below is cloned from.
		GameObject template = m_SelectServerTarget.Find("SelectTargetGrid/contents").gameObject;

		// 지금 선택된 서버 정보 가져오기
		int selectServerId = NrTSingleton<LoginStageWorker>.Instance.GetRecentAuthServerID();
		// If TableAuthInfo has no row for the recent id, recentServer stays null and the loop
		// falls back to the first list entry.
		NrAuthInfo recentServer = NrTSingleton<TableAuthInfo>.Instance.Get(selectServerId);
		
		if(recentServer != null)
		{
			m_RecentServerName = m_SelectServerButton.transform.Find("Label").gameObject.GetComponent<UILabel>();

			m_RecentServerName.text = ValtaNix.NTextManager.Instance.GetText(recentServer.LANG_TYPE, recentServer.LANG_IDX);
		}
	
		// AuthServerList를 넣어준다.
		List<LoginStageWorker.AUTH_INFO> serverList = NrTSingleton<LoginStageWorker>.Instance.GetAuthList();
		for (int i = 0; i < serverList.Count; ++i)
		{
			// LATEST 상태라면 최근 선택
			if(recentServer == null && i == 0)
			{
				recentServer = NrTSingleton<TableAuthInfo>.Instance.Get(serverList[i].ID);
				if(recentServer != null)
				{
					m_RecentServerName = m_SelectServerButton.transform.Find("Label").gameObject.GetComponent<UILabel>();
					m_RecentServerName.text = ValtaNix.NTextManager.Instance.GetText(recentServer.LANG_TYPE, recentServer.LANG_IDX);
					NrTSingleton<LoginStageWorker>.Instance.SetSelectAuthServerID(serverList[i].ID);
				}
			}	

			// Entries whose Recommend is master, in any letter case, get no row unless MasterLevel
			// is at least 100.
			if(serverList[i].Recommend.ToLower() == "master" && NrTSingleton<CUser>.Instance.MasterLevel < 100)
				continue;

			GameObject goContents = GameObject.Instantiate(template) as GameObject;
			// Clones are named after the template plus the loop index, for example contents_3.
			// They become siblings of the template with its local position and scale.
			goContents.name = string.Format("{0}_{1}", template.name, i);

			goContents.transform.parent = template.transform.parent;
			goContents.transform.localPosition = template.transform.localPosition;
			goContents.transform.localScale = template.transform.localScale;
			
			NrAuthInfo info = NrTSingleton<TableAuthInfo>.Instance.Get(serverList[i].ID);
			if(info == null)
				continue;

			UILabel label = goContents.GetComponent<UILabel>();
			label.text = ValtaNix.NTextManager.Instance.GetText(info.LANG_TYPE, info.LANG_IDX);

			UIButtonEx button = goContents.GetComponent<UIButtonEx>();
			// Packs the display name and server id as name_id, for example Alpha_12, for
			// OnClickSelectServer to split on the underscore.
			button.data = string.Format("{0}_{1}", label.text, serverList[i].ID);

			BindEvent(button, OnClickSelectServer);
		}

		//템플릿이니까 비활성화
		template.SetActive(false);
		m_SelectServerTarget.gameObject.SetActive(false);
	}

	public override void BindUIEvents()
	{
		BindEvent(btn_login, OnClickLogin);
		BindEvent(m_GuestButton, OnClickGuestLogin);
		BindEvent(m_CertificationButton, OnClickCertification);
		BindEvent(btn_terms_agreement, OnClickTermsAgreement);
		BindEvent(btn_show_personalInfo, OnClickShowPersonalInfo);
		BindEvent(btn_show_terms, OnClickShowTerms);
		BindEvent(btn_Close, OnClickOldLoginClose);
		BindEvent(m_SelectServerButton, OnClickSelectServerList);
	}

	public override void Open()
	{
		base.Open();

		// Shows each portrait whose key is among the owned general kinds and hides the rest.
		List<int> kinds = NrTSingleton<OwnedGenerals>.Instance.get_owned_general_kinds();
		foreach (var general in pot_generals) {
			if ( kinds.Contains(general.Key) ) {
				general.Value.gameObject.SetActive(true);
			}
			else {
				general.Value.gameObject.SetActive(false);
			}
		}
	}

	//==================================================================//
	//																	//
	//Common Methods													//
	//																	//
	//==================================================================//

	public override void SetControl()
	{
		// Fills the version label and the saved id, clears the password, hides the IP field and
		// zeroes both bars.
		string id = load_id();
		string version = load_version();
		lb_version.text = version;

		input_id.value = id;
		input_pw.value = string.Empty;

		// The IP field is hidden by default. enable_ip shows it, and get_serverip reports a value
		// only while it is active in the hierarchy.
		input_ip.gameObject.SetActive(false);

		pr_status[(int)ProgressBarType.PT_MAIN].value = 0.0f;
		pr_status[(int)ProgressBarType.PT_SUB].value = 0.0f;

	}

	string load_version()
	{
		GameObject mainObj = GameObject.Find("@MainFrameWork");
		if (null == mainObj) {
			NDebug.Log("mianObj is null.");
			return string.Empty;
		}

		MainFramework mFw = mainObj.GetComponent<MainFramework>();
		if (null == mFw) {
			NDebug.Log("main framework is null.");
			return string.Empty;
		}

		return string.Format("{0}", mFw.version);
	}

	string load_id()
	{
		// A null login id becomes an empty string; any other id has its surrounding whitespace
		// removed.
		string id = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();
		if (null == id) {
			return string.Empty;
		}

		return id.Trim();
	}

	/// <summary>
	/// Shows or hides the id and password fields and the login button, along with the server change
	/// buttons.
	/// </summary>
	public void active_login_controls(bool active)
	{
		input_id.gameObject.SetActive(active);
		input_pw.gameObject.SetActive(active);
		btn_login.gameObject.SetActive(active);
		SetActiveServerChangeControl(active);
	}

	public void SetActiveServerChangeControl(bool bActive) 
	{
		m_GuestButton.gameObject.SetActive(bActive);
		m_SelectServerButton.gameObject.SetActive(bActive);
		m_CertificationButton.gameObject.SetActive(bActive);
	}

	// DisableCollider를 쓰면 안에있는 버튼을 눌렀을때 둘다 동작하는 문제 때문에 이렇게
	public void enable_login_controls(bool enable)
	{
		// Only the component enabled flags change; the objects stay visible.
		input_id.enabled = enable;
		input_pw.enabled = enable;
		btn_login.enabled = enable;
		m_GuestButton.enabled = enable;
		m_SelectServerButton.enabled = enable;
		m_CertificationButton.enabled = enable;
	}

	//==================================================================//
	//																	//
	//약관 관련															//
	//==================================================================//

	public void active_terms_agreement_controls(bool active)
	{
		// Bottom and Center are shown one at a time: showing the terms panel hides the bottom
		// login area, and hiding it shows that area again.
		trans_bottom.gameObject.SetActive(!active);
		trans_center.gameObject.SetActive(active);
	}

	
	void Update_Status_Value(ProgressBarType eProgressBarType)
	{
		pr_status[(int)eProgressBarType].value = progress_rate;
	}

	void Update_Status_Text(bool bUsePercent)
	{
		// The cast truncates. Example: status_text Loading and rate 0.456 give 45, and the label
		// reads Loading 45%.
		int nPercent = (int)(progress_rate * 100);
		if(bUsePercent)
			lb_status.text = string.Format("{0} {1}%", status_text, nPercent);
		else
			lb_status.text = status_text;
	}
	
	public void SetConditionActive( bool bActive )
	{
		// True first shows the status parent, then both bars. False hides both bars but leaves the
		// parent as it was.
		if(bActive)
			trans_status.gameObject.SetActive(bActive);

		for(int i = 0 ; i < (int)ProgressBarType.PT_MAX ; ++i)
				Condition[i].SetActive(bActive);	
	}
	
	public void SetConditionActive(ProgressBarType eProgressBarType, bool bActive )
	{
		// Shows the parent when enabling, then toggles only the chosen bar.
		if(bActive)
			trans_status.gameObject.SetActive(bActive);
		Condition[(int)eProgressBarType].SetActive(bActive);
	}

	void OnClickOldLoginClose() {
		// Closes the id/password panel and shows the server change buttons again.
		Trans_OldLogin.gameObject.SetActive(false);
		SetActiveServerChangeControl(true);
	}

	void OnClickSelectServerList()
	{
		// Each press flips the list open or closed; the guest and certification buttons are hidden
		// while it is open.
		m_bClickServerList = !m_bClickServerList;
		m_SelectServerTarget.gameObject.SetActive(m_bClickServerList);
		m_GuestButton.gameObject.SetActive(!m_bClickServerList);
		m_CertificationButton.gameObject.SetActive(!m_bClickServerList);
	}

	void OnClickSelectServer()
	{
		// 선택된 서버 가져와서 컨트롤에게 메세지 보내기
		string data = (string)((UIButtonEx)UIButton.current).data;
		string[] nameId = data.Split('_');
		if(nameId.Length < 2)
			return;
		m_RecentServerName.text = nameId[0];
		int authServerId = int.Parse(nameId[1]);

		// 로그인 인증서버 ID
		NrTSingleton<LoginStageWorker>.Instance.SetSelectAuthServerID(authServerId);
		// Closes the list and shows the guest and certification buttons again.
		m_SelectServerTarget.gameObject.SetActive(false);

		m_GuestButton.gameObject.SetActive(true);
		m_CertificationButton.gameObject.SetActive(true);
	}

	public void ClearStatus()
	{
		// Zeroes both bars but keeps progress_rate, so a later Set_Status_Value with that same
		// rate returns without redrawing.
		for(int i = 0 ; i < (int)ProgressBarType.PT_MAX ; ++i)
			pr_status[i].value = 0.0f;
	}
	
	public void Set_Status_Text(string text, bool bUsePercent = true)
	{
		status_text = text;
		Update_Status_Text(bUsePercent);
	}
	
	public void Set_Status_Value(ProgressBarType eProgressBarType, float value)
	{
		// The early return compares against the shared rate whichever bar is named. Example:
		// setting PT_MAIN to 0.5 and then PT_SUB to 0.5 leaves the sub bar unchanged.
		if (progress_rate == value)
			return;
		
		progress_rate = value;
		Update_Status_Value(eProgressBarType);
	}
	public void get_id_pw(ref string id, ref string pw)
	{
		// Both values are trimmed on the way out.
		id = input_id.value.Trim();
		pw = input_pw.value.Trim();
	}

	public bool get_serverip(ref string ip)
	{
		// Fills ip and returns true only while the IP field is active in the hierarchy; otherwise
		// ip is empty and the result is false.
		if (input_ip.gameObject.activeInHierarchy) {
			ip = input_ip.value;
			return true;
		}
		else {
			ip = string.Empty;
			return false;
		}
	}

	public void enable_ip(string ip)
	{
		input_ip.enabled = true;
		input_ip.gameObject.SetActive(true);
		input_ip.value = ip;
	}

	void OnClickLogin()
	{
		// The untrimmed input values are stored first, and the checks below read them back from
		// LoginStageWorker.
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(input_id.value);
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(input_pw.value);

		// An empty id or password both lead to the same message, and the login try type is not
		// set; the panel stays open for the next try.
		if(NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() == string.Empty)
		{
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE3, null, null
														, NTextManager.Instance.GetText("Systemlogin", "23", string.Empty)
														, NTextManager.Instance.GetText("Systemlogin", "24", string.Empty));
			return;
		}

		if(NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW() == string.Empty)
		{
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE3, null, null
														, NTextManager.Instance.GetText("Systemlogin", "23", string.Empty)
														, NTextManager.Instance.GetText("Systemlogin", "24", string.Empty));
			return;
		}

		// On success the old login panel closes and the login try type becomes Ap_Teldetec.
		Trans_OldLogin.gameObject.SetActive(false);
		NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType(ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_Teldetec);
	}

	void OnClickGuestLogin()
	{
		// 인하우스는 들어가서 처리하는데 NP는 여기에 와서 처리할 수 있도록한다.
		if(GlobalFunc.IsDev() || GlobalFunc.IsLiveBackUp())
		{
			input_id.value = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();
			Trans_OldLogin.gameObject.SetActive(true);
		}

		// The selected auth server's URL becomes the outer HTTP path. The AuthListCheck send state
		// is then marked received, and the guest login type is chosen. OnClickCertification
		// repeats these steps with the default login type.
		string url = NrTSingleton<LoginStageWorker>.Instance.GetAuthInfo(NrTSingleton<LoginStageWorker>.Instance.GetSelectAuthServerID()).URL;

		DEFINE.PatchDefine.SetHttpPathOutter(url);

		// 이제 로그인으로 간다.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("AuthListCheck", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);

		NrTSingleton<LoginStageWorker>.Instance.SetSelectLoginType(NPA.NPLoginType.NPLoginTypeGuest);

		// Hides the guest, server select and certification buttons once a login type is chosen.
		SetActiveServerChangeControl(false);
		
	}
	
	void OnClickCertification()
	{
		if(GlobalFunc.IsDev() || GlobalFunc.IsLiveBackUp())
		{
			input_id.value = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();
			Trans_OldLogin.gameObject.SetActive(true);
		}

		string url = NrTSingleton<LoginStageWorker>.Instance.GetAuthInfo(NrTSingleton<LoginStageWorker>.Instance.GetSelectAuthServerID()).URL;

		DEFINE.PatchDefine.SetHttpPathOutter(url);

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("AuthListCheck", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);

		NrTSingleton<LoginStageWorker>.Instance.SetSelectLoginType(NPA.NPLoginType.NPLoginTypeDefault);

		SetActiveServerChangeControl(false);
	}

	string get_platform() {
		return "1";
	}
	string get_authplatform() {
		return "1";
	}

	public void OnClickTermsAgreement()
	{
		//약관 동의 확인
		if(toggle_terms.value == false)
		{
			// Terms are checked before personal info, so when both are unchecked only the terms
			// message appears.
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Systemlogin", "1", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.SMT_IMPORTANCE, 0);
			return;
		}
		if(toggle_personalInfo.value == false)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Systemlogin", "2", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.SMT_IMPORTANCE, 0);
			return;
		}		
		// 인하우스는 들어가서 처리하는데 NP는 여기에 와서 처리할 수 있도록한다.
		NrTSingleton<LoginStageWorker>.Instance.OnTermsAgreement();
	}

	public void OnClickShowPersonalInfo()
	{
        WebNotice webNotice = new WebNotice();
        // Personal info opens through OnOpenTerms2, and the terms through OnOpenTerms1 below.
        webNotice.OnOpenTerms2();
	}
		
	public void OnClickShowTerms()
	{
        WebNotice webNotice = new WebNotice();
        webNotice.OnOpenTerms1();
	}

	public void OnRegistered(string id)
	{
		// Puts the new id in the field and clears the password.
		input_id.value = id;
		input_pw.value = string.Empty;
	}

	//NGUI 모델을 사용하다보니 이렇게 해야함
	public void SetActiveProgressBar(bool bActive)
	{
		// Searches from the root of this form's hierarchy, inactive objects included. It toggles
		// each bar's parent, or the bar itself when it has none, so bars elsewhere under that root
		// change too.
		UIProgressBar[] allProgressBar = this.gameObject.transform.root.GetComponentsInChildren<UIProgressBar>(true);
		for(int i = 0 ; allProgressBar.Length > i ; ++i)
		{
			GameObject target = allProgressBar[i].transform.parent != null ? allProgressBar[i].transform.parent.gameObject : allProgressBar[i].gameObject;
			target.SetActive(bActive);
		}
	}

	bool IsLoginButton()
	{
		//인하우스에서만 나타나도록
		return (GlobalFunc.IsDev() || GlobalFunc.IsLiveBackUp() || NrTSingleton<LoginStageWorker>.Instance.GetRecentAuthServerID() == 0);
	}
	
};
