/*
 * Shows which of three shield states applies to the territory and refreshes that display at most
 * once a second. BindUIControls collects the controls of the OnlineShield, OtherShield and
 * NoShield panels into three holder objects. Update uses them to highlight exactly one panel:
 * OtherShield while guard time remains, otherwise OnlineShield while the 24-hour play window still
 * has time left, otherwise NoShield. Open runs Update straight away, and the close, OK and
 * shield-more buttons either close the form or hand over to the build selection form.
 */
using UnityEngine;

public class ShieldTimeInfoDlg : UIForm
{
	/// <summary>
	/// Holds the OnlineShield panel's controls; lb_time and trans_timeNum are bound from the same
	/// named child, one as a label and the other as a transform that Update switches on and off.
	/// </summary>
	public class GuardTimeType1Data {
		public Transform	trans;
		public UILabel		lb_time;
		public UISprite		spr_frame;
		public Transform	trans_cover;
		public Transform	trans_glow;
		public Transform	trans_timeNum;
		public Transform	tarns_timeText2;
	}
	public class GuardTimeType2Data {
		public Transform	trans;
		public UILabel		lb_time;
		public UISprite		spr_frame;
		public Transform	trans_cover;
		public Transform	trans_glow;
		public Transform	trans_timeNum;
		public Transform	tarns_timeText2;
	}
	/// <summary>
	/// NoShield has no time text, so only frame, cover and glow fields exist.
	/// </summary>
	public class NoGuardTimeData {
		public Transform	trans;
		public UISprite		spr_frame;
		public Transform	trans_cover;
		public Transform	trans_glow;
	}
	
	private UIButton m_btn_close;
	private UIButton m_btn_ok;
	private UIButton m_btn_shieldmore;
	
	/// <summary>
	/// Time.time of the last refresh; it starts at zero, so Update does nothing until Time.time
	/// passes 1.0.
	/// </summary>
	private float m_latest_update;
	private GuardTimeType1Data	m_GuardtimeType1;
	private GuardTimeType2Data	m_GuardtimeType2;
	private NoGuardTimeData		m_noGuardtime;
	
	//========================================================
	public override void BindUIControls()
	{
		// The close button sits under the Win child, while OK and shield-more are looked up
		// directly under the form root.
		Transform t = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(t, ref m_btn_close, "CloseButton");
		
		BindControl(UIObject.transform, ref m_btn_ok, "Button_OK");
		BindControl(UIObject.transform, ref m_btn_shieldmore, "Button_SheildMore");
		
		m_GuardtimeType1	= new GuardTimeType1Data();
		m_GuardtimeType1.trans = NkUtil.GetChildNoRecursive(UIObject.transform, "OnlineShield");
		BindControl(m_GuardtimeType1.trans, ref m_GuardtimeType1.lb_time, "Label_OnlineShiedTimeNum");
		BindControl(m_GuardtimeType1.trans, ref m_GuardtimeType1.spr_frame, "Sprite_Frame");
		m_GuardtimeType1.trans_cover		= NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Sprite_MiddleBgLCover");
		Transform t2 = NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Sprite_Defense");
		m_GuardtimeType1.trans_glow			= NkUtil.GetChildNoRecursive(t2, "Sprite_Glow");
		m_GuardtimeType1.trans_timeNum		= NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Label_OnlineShiedTimeNum");
		m_GuardtimeType1.tarns_timeText2	= NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Label_OnlineShiedTimeText2");

		m_GuardtimeType2	= new GuardTimeType2Data();
		m_GuardtimeType2.trans = NkUtil.GetChildNoRecursive(UIObject.transform, "OtherShield");
		BindControl(m_GuardtimeType2.trans, ref m_GuardtimeType2.lb_time, "Label_OtherShieldTimeNum");
		BindControl(m_GuardtimeType2.trans, ref m_GuardtimeType2.spr_frame, "Sprite_Frame");
		m_GuardtimeType2.trans_cover	= NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Sprite_MiddleBgLCover");
		Transform t3 = NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Sprite_Defense");
		m_GuardtimeType2.trans_glow			= NkUtil.GetChildNoRecursive(t3, "Sprite_Glow");
		m_GuardtimeType2.trans_timeNum		= NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Label_OtherShieldTimeNum");
		m_GuardtimeType2.tarns_timeText2	= NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Label_OtherShieldTimeText2");
		
		m_noGuardtime		= new NoGuardTimeData();
		m_noGuardtime.trans = NkUtil.GetChildNoRecursive(UIObject.transform, "NoShield");
		BindControl(m_noGuardtime.trans, ref m_noGuardtime.spr_frame, "Sprite_Frame");
		m_noGuardtime.trans_cover		= NkUtil.GetChildNoRecursive(m_noGuardtime.trans, "Sprite_MiddleBgLCover");
	}
	
	public override void BindUIEvents()
	{
		BindEvent(m_btn_close, OnClickClose);
		BindEvent(m_btn_ok, OnClickClose);
		BindEvent(m_btn_shieldmore, OnClickShieldMore);
	}
	/// <summary>
	/// Closes this form and, while the tutorial arrow is enabled, reports the CloseButton step to
	/// the tutorial.
	/// </summary>
	void OnClickClose () {
		Close();
		
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial("CloseButton");
		}
		
		// 보안인증 닫기
		UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
	}
	void OnClickShieldMore () {
		// Opens the build selection form with its Protect checkbox set, then closes the main form
		// and this one.
		BuildSelectDlg dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None) as BuildSelectDlg;
		if (null != dlg) {
			dlg.SetChecbox("Protect");
		}
		
		UIFormManager.Instance.CloseUIForm<MainDlg>();
		Close();
	}
	public override void Open()
	{
		base.Open();
		Update();
	}
	public override void Update()
	{
		// With m_latest_update at 10.0, calls at Time.time 10.5 or 11.0 return early, and the
		// first refresh happens after 11.0.
		if (m_latest_update+1.0f >= Time.time) {
			return;
		}
		
		m_latest_update = Time.time;
		
		// Login seconds (tick difference divided by 1000) plus today's earlier play minutes give
		// playtimesec; protectime is what remains of 86400 seconds, floored at 0. For example,
		// 1380 minutes and 1800 login seconds give 84600, which leaves 1800.
		int logintime = (int)((PublicMethod.GetTick() - NrTSingleton<CUser>.Instance.LoginStartTick)/1000L);
		long playtimesec = ((NrTSingleton<CUser>.Instance.DayPlayTimeMinute*60) + logintime);
		long protectime = System.Math.Max((60L * 60L * 24L) - playtimesec, 0L);
		
		// Guard time left against server time, floored at 0 so an expired guard reads as 0.
		long leftGuardTime = System.Math.Max(NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.GetServerCurTime(), 0);
		
		// Guard time takes precedence over play-time protection: OtherShield gets its frame, glow
		// and both time labels, and the other two panels are covered.
		if (leftGuardTime > 0L) {
			m_GuardtimeType1.spr_frame.gameObject.SetActive(false);
			m_GuardtimeType2.spr_frame.gameObject.SetActive(true);
			m_noGuardtime.spr_frame.gameObject.SetActive(false);
			
			m_GuardtimeType1.trans_cover.gameObject.SetActive(true);
			m_GuardtimeType2.trans_cover.gameObject.SetActive(false);
			m_noGuardtime.trans_cover.gameObject.SetActive(true);
			
			m_GuardtimeType1.trans_glow.gameObject.SetActive(false);
			m_GuardtimeType2.trans_glow.gameObject.SetActive(true);
			
			m_GuardtimeType1.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType1.tarns_timeText2.gameObject.SetActive(false);
			
			m_GuardtimeType2.trans_timeNum.gameObject.SetActive(true);
			m_GuardtimeType2.tarns_timeText2.gameObject.SetActive(true);
		} else if (protectime > 0L) {
			m_GuardtimeType1.spr_frame.gameObject.SetActive(true);
			m_GuardtimeType2.spr_frame.gameObject.SetActive(false);
			m_noGuardtime.spr_frame.gameObject.SetActive(false);
			
			m_GuardtimeType1.trans_cover.gameObject.SetActive(false);
			m_GuardtimeType2.trans_cover.gameObject.SetActive(true);
			m_noGuardtime.trans_cover.gameObject.SetActive(true);
			
			m_GuardtimeType1.trans_glow.gameObject.SetActive(true);
			m_GuardtimeType2.trans_glow.gameObject.SetActive(false);
			
			m_GuardtimeType1.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType1.tarns_timeText2.gameObject.SetActive(true);
			
			m_GuardtimeType2.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType2.tarns_timeText2.gameObject.SetActive(false);
		} else {
			m_GuardtimeType1.spr_frame.gameObject.SetActive(false);
			m_GuardtimeType2.spr_frame.gameObject.SetActive(false);
			m_noGuardtime.spr_frame.gameObject.SetActive(true);
		
			m_GuardtimeType1.trans_cover.gameObject.SetActive(true);
			m_GuardtimeType2.trans_cover.gameObject.SetActive(true);
			m_noGuardtime.trans_cover.gameObject.SetActive(false);
			
			m_GuardtimeType1.trans_glow.gameObject.SetActive(false);
			m_GuardtimeType2.trans_glow.gameObject.SetActive(false);
			
			m_GuardtimeType1.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType1.tarns_timeText2.gameObject.SetActive(false);
			
			m_GuardtimeType2.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType2.tarns_timeText2.gameObject.SetActive(false);
		}
		
		// This is written in every state, so the OtherShield label holds 0 formatted as time when
		// no guard remains.
		m_GuardtimeType2.lb_time.text = PublicMethod.ConvertTimeShortString((int)leftGuardTime);
	}
}
