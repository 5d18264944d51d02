/*
 * Shows the applicants for a guild siege battle and lets the local user join, withdraw or, if
 * ranked officer or above, remove other applicants. Open and then Update every five real-time
 * seconds call UpdateApplyList, which reads the SiegeGuildBattleManager apply list and reuses or
 * clones rows from a hidden template through CreateGameObject and RefreshApplyRow. The row at
 * index i of m_ApplyList is kept in step with entry i of the apply list, and the portrait
 * callbacks rely on that. When the manager reports that matching has ended, the dialog closes
 * itself and then either opens rival selection or posts a notice.
 */
using System.Collections;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;

public class Castle_GuildWarDlg : UIForm {

	/// <summary>
	/// Widgets of one cloned applicant row; Btn_Remove.data also holds the UID the row currently
	/// shows, which RefreshApplyRow compares to decide whether the portrait must be reloaded.
	/// </summary>
	public struct tApplyInfo {
		public UnityEngine.Transform Trans_Root;
		public UILabel Label_Name;
		public UISprite Sprite_Port;
		public UnityEngine.Transform Trans_BossIcon;
		public UIButtonEx Btn_Remove;
	}
	public static string FORM_NAME = "Castle_GuildWar";

	/// <summary>
	/// Seconds of real time between list and timer refreshes in Update.
	/// </summary>
	const float UPDATE_TICK = 5f;

	UIButton m_Btn_Close;
	UIScrollView m_ScrollVeiw_Apply;
	UIGrid m_Grid_Apply;
	UnityEngine.Transform m_Trans_Apply;
	UnityEngine.Transform m_Trans_BeforMatching;
	UILabel m_Label_Title;
	UILabel m_Label_Title_Info;
	UILabel m_Label_RemainingTimeNum;
	UILabel m_Label_BattleTime;
	UILabel m_Label_ConditionInfo;
	UILabel m_Label_Description;
	UIButtonEx m_Btn_Enter;
	UIButtonEx m_Btn_Cancel;
	UIButtonEx m_Btn_Help;

	/// <summary>
	/// Rows are only ever added, never destroyed; surplus rows are hidden so they can be reused
	/// when the list grows again.
	/// </summary>
	List<tApplyInfo> m_ApplyList = new List<tApplyInfo>();


	/// <summary>
	/// Real-time stamp of the last refresh; starting at 0 means the first refresh happens once
	/// realtimeSinceStartup reaches UPDATE_TICK.
	/// </summary>
	float m_fStartTick = 0.0f;

	public override void BindUIControls()
	{
		base.BindUIControls();

		// Binding depends on the prefab hierarchy names below; a renamed child leaves the matching
		// field unbound.
		UnityEngine.Transform tRootF = UIObject.transform.FindChild("Win");
		BindControl(tRootF, ref m_Btn_Close, "CloseButton");
		BindControl(tRootF, ref m_Btn_Help, "Btn_Help2");
		
		UnityEngine.Transform tRootP = UIObject.transform.FindChild("ParticipantList");
		BindControl(tRootP, ref m_ScrollVeiw_Apply, "DragPanel");
		BindControl(tRootP, ref m_Grid_Apply, "Grid_Participant");
		BindControl(tRootP, ref m_Trans_Apply, "GuildWarParticipant");
		// GuildWarParticipant is only a template: it stays hidden and CreateGameObject clones it
		// under the same parent, the grid.
		m_Trans_Apply.gameObject.SetActive(false);
		BindControl(tRootP, ref m_Label_Title, "Label_ParticipantTitle");
		BindControl(m_Label_Title.transform, ref m_Label_Title_Info, "Label_ParticipantInfo");
		
		BindControl(UIObject.transform, ref m_Trans_BeforMatching, "BeforMatching");
		m_Trans_BeforMatching.gameObject.SetActive(true);
	
		BindControl(m_Trans_BeforMatching, ref m_Label_RemainingTimeNum, "Label_RemainingTimeNum");
		BindControl(m_Label_RemainingTimeNum.transform, ref m_Label_BattleTime, "Label_BattleTime");
		BindControl(m_Trans_BeforMatching, ref m_Label_ConditionInfo, "Label_ConditionInfo");
		BindControl(m_Label_ConditionInfo.transform, ref m_Label_Description, "Label_Description");
		BindControl(m_Trans_BeforMatching, ref m_Btn_Enter, "Button_Enter");
		BindControl(m_Trans_BeforMatching, ref m_Btn_Cancel, "Button_Cancel");

	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent( m_Btn_Close, new EventDelegate.Callback(Close) );
		BindEvent( m_Btn_Enter, new EventDelegate.Callback(OnClickEnter) );
		BindEvent( m_Btn_Cancel, new EventDelegate.Callback(OnClickCancel) );
		BindEvent( m_Btn_Help, new EventDelegate.Callback(OnClickHelp) );
	}

	public override void Open()
	{
		base.Open();

		// Builds the rows before the portrait requests below, because UpdateMemberListPortrait
		// writes into m_ApplyList by the same index as the apply list.
		UpdateApplyList();

		string temp = NTextManager.Instance.GetText ("Interface", 1806);
		string data = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref data, temp, "param", 6);
		m_Label_BattleTime.text = data;


		temp = NTextManager.Instance.GetText ("Interface", 1805);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref data, temp, "time", 6);

		List<PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> members = 
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList ();

		for (int i = 0; i < members.Count; i++) {
			// Portrait downloads are skipped in the editor; rows then keep the plain sprite.
			if (!TsPlatform.IsEditor)
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait (members [i].i64UID, 
				                        new RPU.WWWDownloadCallback (DownloadMemberListPortrait),
				                        new PortraitManager.PortraitCallback (UpdateMemberListPortrait)
				);
		}
	}

	public override void Update()
	{
		base.Update ();

		if( !Visible ) return;

		// Throttle: with the last refresh at 8.0 and realtimeSinceStartup at 12.3, 4.3 is under 5
		// and nothing happens; at 13.0 the refresh runs and the stamp becomes 13.0.
		float fElapsedTime = UnityEngine.Time.realtimeSinceStartup - m_fStartTick;
		
		if ( fElapsedTime < UPDATE_TICK )
			return;

		m_fStartTick = UnityEngine.Time.realtimeSinceStartup;

		string temp = NTextManager.Instance.GetText ("Interface", 1805);
		string data = string.Empty;
		string strTime = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetRemainTime ();
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref data, temp, "time", strTime);
		m_Label_RemainingTimeNum.text = data;

		// The title info label is shown only to officers and above, matching who can see remove
		// buttons.
		m_Label_Title_Info.gameObject.SetActive (
			NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer (NrTSingleton<CUser>.Instance.UID));

		if (SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END ==
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState ()) {

			// The dialog closes first; the follow-up depends on two checks: matching done and user
			// applied opens rival selection, not applied posts notice 273, applied but not matched
			// posts notice 271.
			Close ();

			if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching () &&
			    MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser (NrTSingleton<CUser>.Instance.UID)) {
				UIFormManager.Instance.OpenUIForm<Castle_GuildWar_RivalSelectDlg> (Castle_GuildWar_RivalSelectDlg.FORM_NAME);
			} else {
				if (!MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser (NrTSingleton<CUser>.Instance.UID)) {
					GlobalFunc.SetSystemMessage (NTextManager.Instance.GetText ("Notify", 273), GameDef.eSYSTEM_MESSAGE_TYPE.EXECUTE_POSSIBILITIES_CHECK);
				} else if (!MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching ()) {
					GlobalFunc.SetSystemMessage (NTextManager.Instance.GetText ("Notify", 271), GameDef.eSYSTEM_MESSAGE_TYPE.EXECUTE_POSSIBILITIES_CHECK);
				}
			}
		}

		// Still runs after Close above, so the rows reflect the latest list even on the closing
		// tick.
		UpdateApplyList ();
	}

	public void UpdateApplyList()
	{
		CreateGameObject ();

		List<PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> members = 
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList ();

		// Title reads "<text> count / max", where max comes from GetGroupMaxCnt fed with the
		// guild's member count.
		m_Label_Title.text = string.Format ("{0} {1} / {2}", 
		                                    NTextManager.Instance.GetText ("Interface", 1145), 
		                                    members.Count, 
		                                    MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetGroupMaxCnt(NrTSingleton<NewGuildManager>.Instance.GetMemberCount()));

		// Relies on CreateGameObject having just made at least members.Count rows, so index i is
		// valid in m_ApplyList.
		for (int i = 0; i < members.Count; i++) {
			m_ApplyList[i].Trans_BossIcon.gameObject.SetActive (
				NrTSingleton<NewGuildManager>.Instance.IsMaster (members [i].i64UID));
		}

		// Enter and Cancel are mutually exclusive: exactly one is shown depending on whether the
		// local user is already an applicant.
		bool isJoin = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser (NrTSingleton<CUser>.Instance.UID);

		m_Btn_Enter.transform.gameObject.SetActive (!isJoin);
		m_Btn_Cancel.transform.gameObject.SetActive (isJoin);

		if (isJoin) {
			m_Label_ConditionInfo.text = NTextManager.Instance.GetText ("Interface", 1807);
		} else {
			m_Label_ConditionInfo.text = NTextManager.Instance.GetText ("Interface", 1792);
		}
	}

	/// <summary>
	/// Syncs row count to the apply list; for example old 3 and new 5 refreshes rows 0 to 2 and
	/// clones two rows for entries 3 and 4, while old 4 and new 2 refreshes rows 0 and 1 and hides
	/// rows 2 and 3.
	/// </summary>
	void CreateGameObject()
	{
		int newCount = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyListCnt ();
		int oldCount = m_ApplyList.Count;
		
		int addcount = newCount - oldCount;

		List<PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> members = 
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList ();

		if (addcount == 0) {
			for (int i = 0; i < newCount; i++) {
				RefreshApplyRow (i, members);
			}
		} else if (addcount > 0) {
			// i is declared outside the loop so it continues as the apply list index of each new
			// row in the loop below.
			int i = 0;
			for (i = 0; i < oldCount; i++) {
				RefreshApplyRow (i, members);
			}
			for (int j = 0; j < addcount; j++) {
				
				tApplyInfo tObjInfo = new tApplyInfo ();
				tObjInfo.Trans_Root = Instantiate (m_Trans_Apply) as UnityEngine.Transform;
				tObjInfo.Trans_Root.name = string.Format ("{0}_{1}", 
				                                          m_Trans_Apply.name, (i + j) );
				tObjInfo.Trans_Root.parent = m_Trans_Apply.parent;
				tObjInfo.Trans_Root.localScale = UnityEngine.Vector3.one;
				tObjInfo.Trans_Root.localPosition = UnityEngine.Vector3.zero;
				
				BindControl( tObjInfo.Trans_Root, ref tObjInfo.Label_Name, "Label_Name" );
				tObjInfo.Label_Name.text = TKString.NEWString (members [i].szNickName);
				tObjInfo.Trans_Root.gameObject.SetActive( true );
				BindControl( tObjInfo.Trans_Root, ref tObjInfo.Btn_Remove, "Button_Remove" );
				// Storing the UID on the button lets one shared OnClickMemberRemove handler serve
				// every row, and doubles as the key RefreshApplyRow checks.
				tObjInfo.Btn_Remove.data = members[i].i64UID;
				BindEvent( tObjInfo.Btn_Remove, new EventDelegate.Callback(OnClickMemberRemove));

				UnityEngine.Transform tRootPort = tObjInfo.Trans_Root.FindChild("Sprite_Frame");
				BindControl (tRootPort, ref tObjInfo.Sprite_Port, "Sprite_Face");
				BindControl (tRootPort, ref tObjInfo.Trans_BossIcon, "Sprite_BossIcon");

				// A remove button appears only for officers and above, and never on the user's own
				// row.
				if (NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID) &&
					NrTSingleton<CUser>.Instance.UID != members[i].i64UID) {
					tObjInfo.Btn_Remove.transform.gameObject.SetActive (true);
				}
				else {
					tObjInfo.Btn_Remove.transform.gameObject.SetActive (false);
				}

				m_ApplyList.Add (tObjInfo);
				// Advances to the next apply list entry for the next cloned row.
				i++;
			}
		} else if (addcount < 0) {
			for (int i = 0; i < oldCount; i++) {
				if (newCount <= i) {
					m_ApplyList [i].Trans_Root.gameObject.SetActive (false);
				} else {
					RefreshApplyRow (i, members);
				}
			}
		}
		// Reset scroll and grid layout after rows were added, shown or hidden so the visible rows
		// are packed in order.
		m_ScrollVeiw_Apply.ResetPosition ();
		m_Grid_Apply.Reposition ();
	}

	/// <summary>
	/// Rebinds an existing row to entry i; the casted data is expected to be the boxed long set
	/// when the row was created.
	/// </summary>
	void RefreshApplyRow(int i, List<PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> members)
	{
		tApplyInfo info = m_ApplyList [i];
		long uid = members [i].i64UID;
		info.Label_Name.text = TKString.NEWString (members [i].szNickName);
		info.Trans_Root.gameObject.SetActive (true);
		// Only when a different applicant now sits in this row is the old texture cleared, the
		// placeholder sprite re-enabled and a new portrait requested, so unchanged rows are not
		// reloaded every tick.
		if ((long)info.Btn_Remove.data != uid) {
			info.Btn_Remove.data = uid;
			UITexture uiTexture = info.Sprite_Port.GetComponent<UITexture> ();
			if (uiTexture != null)
				uiTexture.mainTexture = null;
			info.Sprite_Port.enabled = true;
			if (!TsPlatform.IsEditor)
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait (uid,
				                        new RPU.WWWDownloadCallback (DownloadMemberListPortrait),
				                        new PortraitManager.PortraitCallback (UpdateMemberListPortrait)
				);
		}
		info.Btn_Remove.transform.gameObject.SetActive (
			NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID) &&
			NrTSingleton<CUser>.Instance.UID != uid);
	}

	/// <summary>
	/// Download callback shaped as a coroutine; it finishes at once. It applies the texture to
	/// matching rows and caches it in PortraitManager only when the download did not fail.
	/// </summary>
	IEnumerator DownloadMemberListPortrait(UnityEngine.WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL (www.url);
		UnityEngine.Texture texture = error ? null : www.texture;
		UpdateMemberListPortrait (userID, texture, error);
		if (!error)
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait (userID, texture);

		yield break;
	}
	
	/// <summary>
	/// Finds every apply list entry with this UID and puts the texture on the same-index row,
	/// adding a UITexture if the sprite object lacks one, then hides the sprite so the texture
	/// shows.
	/// </summary>
	void UpdateMemberListPortrait(long userID, UnityEngine.Texture texture, bool error)
	{
		if (error)
			return;

		List<PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> members = 
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList ();

		UITexture uiTexture = null;
		for (int i = 0; i < members.Count; i++) {
			if (members [i].i64UID == userID) {
				uiTexture = m_ApplyList [i].Sprite_Port.GetComponent<UITexture> ();
				if (uiTexture == null)
					uiTexture = m_ApplyList [i].Sprite_Port.gameObject.AddComponent<UITexture> ();
				
				uiTexture.mainTexture = texture;
				m_ApplyList [i].Sprite_Port.enabled = false;
			}
		}
	}

	void OnClickEnter()
	{
		// Joining is refused with notice 284 when the manager's apply check fails, and no request
		// is sent.
		if (!MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyCheck ()) {
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("notify", 284), GameDef.eSYSTEM_MESSAGE_TYPE.EXECUTE_POSSIBILITIES_CHECK);
			return;
		}

		// The same request joins with flag 1 and leaves with flag 0; the list itself changes only
		// when the manager's data changes and the next Update tick redraws.
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ (
			NrTSingleton<CUser>.Instance.UID, 1);
		AudioManager.Instance.PlaySFX(UIObject,"ETC/UI_SFX_ALLIANCE_ENTER");
	}

	void OnClickCancel()
	{
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ (
			NrTSingleton<CUser>.Instance.UID, 0);
	}

	void OnClickMemberRemove()
	{
		// UIButton.current is the button raising this click, so the UID comes from the row that
		// was pressed.
		long removeID = (long)((UIButtonEx)UIButton.current).data;

		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ (
			removeID, 0);
	}

	void OnClickHelp()
	{
		// Opens the help form by its string name rather than a FORM_NAME field.
		UIFormManager.Instance.OpenUIForm<Castle_GuildWarinfoDlg>("castle_guildwarinfo" );
	}
}
