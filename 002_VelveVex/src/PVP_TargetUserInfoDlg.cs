/*
 * Shows a target player's PvP profile and lets the local player send that player a recommendation.
 * BindUIControls creates the two tab entries (recommend and user info) in dic_UiCategoryInfo and
 * binds each panel's widgets into the nested holder classes. BindUIEvents reads those holders, so
 * it has to run after BindUIControls. Open resets the chosen recommendation to teamwork and picks
 * the visible tab from the room's battle type. Set_Data stores the target record, which
 * Update_RecommandBtn and the send path read later, fills both panels and, outside the editor,
 * requests the portrait, which comes back through DownloadPortrait or UpdateUserPortrait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVP_TargetUserInfoDlg : UIForm
{
	/// <summary>
	/// Tab identifiers. Only E_RECOMMAND and E_USERINFO are added as keys to dic_UiCategoryInfo, so
	/// indexing the dictionary with E_NONE or E_MAX would throw.
	/// </summary>
	private enum E_TAP_TYPE
	{
		E_NONE,
		E_RECOMMAND,
		E_USERINFO,
		E_MAX
	}

	/// <summary>
	/// One tab: its button and toggle are bound to the same child object, and Trans_Root is the
	/// panel that Active_Category shows or hides.
	/// </summary>
	private class UICategoryInfo
	{
		public UIToggle Toggle_Category;

		public UIButtonEx Btn_Category;

		public Transform Trans_Root;
	}

	/// <summary>
	/// Holds the widgets of the recommend panel. Each choice has a button for clicks and a toggle
	/// bound to the same child object for its checked look.
	/// </summary>
	private class Target_RecommandInfo_UI
	{
		public UILabel Label_Recommand;

		public UIButton Btn_BestTeamWork;

		public UIButton Btn_BestTactics;

		public UIButton Btn_BestEnemy;

		public UIToggle Toggle_BestTeamWork;

		public UIToggle Toggle_BestTactics;

		public UIToggle Toggle_BestEnemy;

		public UIButtonEx Btn_Recommand;

		/// <summary>
		/// Places the converted nickname into the "param" placeholder of Interface text 2113 and
		/// shows the result as the panel's question line.
		/// </summary>
		public void Set_UserName(char[] CharName)
		{
			string text = TKString.NEWString(CharName);
			string text2 = ValtaNix.NTextManager.Instance.GetText("Interface", 2113);
			string newValue = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref newValue, text2, "param", text);
			Label_Recommand.text = newValue;
		}

		public void Active_RecommandBtn(bool a_bIsActive)
		{
			Btn_Recommand.isEnabled = a_bIsActive;
		}
	}

	/// <summary>
	/// Holds the widgets of the user info panel. Set_Data fills them through the setters below.
	/// </summary>
	private class Target_UserInfo_UI
	{
		public UILabel Label_UserName;

		public UILabel Label_GuildName;

		public UILabel Label_Introduction;

		public UISprite Sprite_UserPot;

		public UITexture Texture_UserPot;

		public UISprite Sprite_Grade;

		public UILabel Label_Grade;

		public UILabel Label_RankTotal;

		public UILabel Label_RankWin;

		public void Set_UserName(char[] CharUserName)
		{
			string text = TKString.NEWString(CharUserName);
			Label_UserName.text = text;
		}

		public void Set_GuildName(char[] CharGuildName)
		{
			string text = TKString.NEWString(CharGuildName);
			Label_GuildName.text = text;
		}

		public void Set_Introduction(char[] CharIntro)
		{
			string text = TKString.NEWString(CharIntro);
			Label_Introduction.text = text;
		}

		/// <summary>
		/// Looks the grade up in the PvP MMR table. An unknown grade only logs an error, so the
		/// label and sprite keep whatever they showed before.
		/// </summary>
		public void Set_Grade(int Grade)
		{
			BaseTable.NrPvPMMR nrPvPMMR = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(Grade);
			if (nrPvPMMR == null)
			{
				NDebug.LogError("잘못된 값입니다");
				return;
			}
			string text = ValtaNix.NTextManager.Instance.GetText(nrPvPMMR.text_type, nrPvPMMR.text_key);
			Label_Grade.text = text;
			Sprite_Grade.spriteName = nrPvPMMR.spritename;
		}

		/// <summary>
		/// Both counts are shown as plain integers, e.g. 120 and 64 become "120" and "64".
		/// </summary>
		public void Set_Rank(int RankTotal, int RankWin)
		{
			Label_RankTotal.text = string.Format("{0}", RankTotal);
			Label_RankWin.text = string.Format("{0}", RankWin);
		}
	}

	/// <summary>
	/// These numeric values are what the request packet carries: E_BESTTEAMWORK is 1, E_BESTTACTICS
	/// is 2 and E_BESTENEMY is 3.
	/// </summary>
	private enum E_RECOMMAND_TYPE
	{
		E_NONE,
		E_BESTTEAMWORK,
		E_BESTTACTICS,
		E_BESTENEMY
	}

	/// <summary>
	/// The recommendation picked in the panel. Open resets it to teamwork, and the three choice
	/// buttons overwrite it.
	/// </summary>
	private PVP_TargetUserInfoDlg.E_RECOMMAND_TYPE e_RecommandType;

	private Dictionary<PVP_TargetUserInfoDlg.E_TAP_TYPE, PVP_TargetUserInfoDlg.UICategoryInfo> dic_UiCategoryInfo = new Dictionary<PVP_TargetUserInfoDlg.E_TAP_TYPE, PVP_TargetUserInfoDlg.UICategoryInfo>();

	private PVP_TargetUserInfoDlg.Target_RecommandInfo_UI m_recommand_UI;

	private PVP_TargetUserInfoDlg.Target_UserInfo_UI m_UserInfo_UI;

	/// <summary>
	/// The last record given to Set_Data. Update_RecommandBtn, OnClick_Recommand and the packet
	/// builder read its UID, so Set_Data must run before any of them.
	/// </summary>
	private PROTOCOL.COMMON.PVP_TARGET_USER_INFO m_Target_UserData;

	private UIButtonEx Btn_Guide;

	private UIButton Btn_Close;

	private bool IsSameTeam;

	/// <summary>
	/// Checks the teamwork toggle and selects teamwork, so a fresh open never reaches the E_NONE
	/// branch of OnClick_Recommand.
	/// </summary>
	public override void Open()
	{
		base.Open();
		this.m_recommand_UI.Toggle_BestTeamWork.value = true;
		this.m_recommand_UI.Toggle_BestTactics.value = false;
		this.m_recommand_UI.Toggle_BestEnemy.value = false;
		this.e_RecommandType = PVP_TargetUserInfoDlg.E_RECOMMAND_TYPE.E_BESTTEAMWORK;
		// Battle type 1 opens on the recommend tab. Any other type hides the recommend tab button,
		// shows the guide button and opens on user info.
		if (NrTSingleton<CPvproom>.Instance.BattleType == 1)
		{
			this.Active_Category(PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND);
		}
		else
		{
			this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND].Btn_Category.gameObject.SetActive(false);
			this.Btn_Guide.gameObject.SetActive(true);
			this.Active_Category(PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO);
		}
	}

	public override void BindUIControls()
	{
		// Both entries are created first because the BindControl calls below write through ref
		// straight into their fields.
		this.dic_UiCategoryInfo.Add(PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND, new PVP_TargetUserInfoDlg.UICategoryInfo());
		this.dic_UiCategoryInfo.Add(PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO, new PVP_TargetUserInfoDlg.UICategoryInfo());
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		UIForm.BindControl<UIButton>(childNoRecursive, ref this.Btn_Close, "Button_Close");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "CheckBox");
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive2, "TabGrid");
		UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND].Btn_Category, "Checkbox_Praise");
		UIForm.BindControl<UIToggle>(childNoRecursive3, ref this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND].Toggle_Category, "Checkbox_Praise");
		UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO].Btn_Category, "Checkbox_Info");
		UIForm.BindControl<UIToggle>(childNoRecursive3, ref this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO].Toggle_Category, "Checkbox_Info");
		UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref this.Btn_Guide, "Checkbox_PraiseGuide");
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Praise");
		this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND].Trans_Root = childNoRecursive4;
		this.SetControl_Recommand(childNoRecursive4);
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "UserInfo");
		this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO].Trans_Root = childNoRecursive5;
		this.SetControl_UserInfo(childNoRecursive5);
	}

	/// <summary>
	/// Binds the recommend panel's widgets into a new holder and stores it in m_recommand_UI.
	/// </summary>
	private void SetControl_Recommand(Transform TransRoot)
	{
		PVP_TargetUserInfoDlg.Target_RecommandInfo_UI target_RecommandInfo_UI = new PVP_TargetUserInfoDlg.Target_RecommandInfo_UI();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(TransRoot, "Text");
		UIForm.BindControl<UILabel>(childNoRecursive, ref target_RecommandInfo_UI.Label_Recommand, "Label_Question");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(TransRoot, "PraiseGrid");
		UIForm.BindControl<UIButton>(childNoRecursive2, ref target_RecommandInfo_UI.Btn_BestTeamWork, "Checkbox_TeamWork");
		UIForm.BindControl<UIButton>(childNoRecursive2, ref target_RecommandInfo_UI.Btn_BestTactics, "Checkbox_Strategist");
		UIForm.BindControl<UIButton>(childNoRecursive2, ref target_RecommandInfo_UI.Btn_BestEnemy, "Checkbox_GoodRival");
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref target_RecommandInfo_UI.Toggle_BestTeamWork, "Checkbox_TeamWork");
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref target_RecommandInfo_UI.Toggle_BestTactics, "Checkbox_Strategist");
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref target_RecommandInfo_UI.Toggle_BestEnemy, "Checkbox_GoodRival");
		UIForm.BindControl<UIButtonEx>(TransRoot, ref target_RecommandInfo_UI.Btn_Recommand, "Btn_Praise");
		this.m_recommand_UI = target_RecommandInfo_UI;
	}

	private void SetControl_UserInfo(Transform TransRoot)
	{
		PVP_TargetUserInfoDlg.Target_UserInfo_UI target_UserInfo_UI = new PVP_TargetUserInfoDlg.Target_UserInfo_UI();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(TransRoot, "UserInfoContents");
		UIForm.BindControl<UILabel>(childNoRecursive, ref target_UserInfo_UI.Label_UserName, "Label_UserName");
		UIForm.BindControl<UILabel>(childNoRecursive, ref target_UserInfo_UI.Label_GuildName, "Label_GuildName");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, "Pic");
		UIForm.BindControl<UISprite>(childNoRecursive2, ref target_UserInfo_UI.Sprite_UserPot, "Sprite_Pic");
		// Builds the texture that overlays the sprite, so a downloaded portrait can take the
		// sprite's place.
		target_UserInfo_UI.Texture_UserPot = this.SetControl_UserPot_Texture(target_UserInfo_UI.Sprite_UserPot);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive, "Greeting");
		UIForm.BindControl<UILabel>(childNoRecursive3, ref target_UserInfo_UI.Label_Introduction, "Label_Greeting");
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(TransRoot, "Ranking_Record");
		UIForm.BindControl<UILabel>(childNoRecursive4, ref target_UserInfo_UI.Label_RankTotal, "Label_TotalBattleCountNum");
		UIForm.BindControl<UILabel>(childNoRecursive4, ref target_UserInfo_UI.Label_RankWin, "Label_RankingWinCountNum");
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(childNoRecursive4, "Grade");
		UIForm.BindControl<UILabel>(childNoRecursive5, ref target_UserInfo_UI.Label_Grade, "Label_RankingGrade");
		UIForm.BindControl<UISprite>(childNoRecursive5, ref target_UserInfo_UI.Sprite_Grade, "Sprite_Grade");
		this.m_UserInfo_UI = target_UserInfo_UI;
	}

	/// <summary>
	/// Reuses an existing UITexture on the sprite's object or adds one, then copies pivot, depth
	/// and size so the texture covers exactly the sprite's rectangle.
	/// </summary>
	private UITexture SetControl_UserPot_Texture(UISprite sprite)
	{
		UITexture component = sprite.gameObject.GetComponent<UITexture>();
		if (component == null)
		{
			component = sprite.gameObject.AddComponent<UITexture>();
		}
		component.pivot = sprite.pivot;
		component.depth = sprite.depth;
		component.SetDimensions(sprite.width, sprite.height);
		return component;
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.Btn_Close, new EventDelegate.Callback(this.Close));
		UIForm.BindEvent(this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND].Btn_Category, new EventDelegate.Callback(this.OnClick_RecommandCategory));
		UIForm.BindEvent(this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO].Btn_Category, new EventDelegate.Callback(this.OnClick_UserInfoCategory));
		UIForm.BindEvent(this.Btn_Guide, new EventDelegate.Callback(this.OnClick_Guide));
		UIForm.BindEvent(this.m_recommand_UI.Btn_BestTeamWork, new EventDelegate.Callback(this.OnClick_BestTeamWork));
		UIForm.BindEvent(this.m_recommand_UI.Btn_BestTactics, new EventDelegate.Callback(this.OnClick_BestTactics));
		UIForm.BindEvent(this.m_recommand_UI.Btn_BestEnemy, new EventDelegate.Callback(this.OnClick_BestEnemy));
		UIForm.BindEvent(this.m_recommand_UI.Btn_Recommand, new EventDelegate.Callback(this.OnClick_Recommand));
	}

	/// <summary>
	/// Switches the button's color state between Normal and Disabled.
	/// </summary>
	private void SetButtonColorDisable(UIButtonEx Button, bool bActive)
	{
		if (bActive)
		{
			Button.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			Button.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	/// <summary>
	/// Shows the panel and checks the toggle of the given tab, and hides and unchecks every other
	/// entry. For example, E_USERINFO hides the Praise root and shows the UserInfo root.
	/// </summary>
	private void Active_Category(PVP_TargetUserInfoDlg.E_TAP_TYPE type)
	{
		foreach (KeyValuePair<PVP_TargetUserInfoDlg.E_TAP_TYPE, PVP_TargetUserInfoDlg.UICategoryInfo> current in this.dic_UiCategoryInfo)
		{
			bool flag = (current.Key != type) ? false : true;
			current.Value.Trans_Root.gameObject.SetActive(flag);
			current.Value.Toggle_Category.value = flag;
		}
	}

	public void Set_Data(PROTOCOL.COMMON.PVP_TARGET_USER_INFO data)
	{
		this.m_Target_UserData = data;
		this.Update_RecommandBtn();
		this.m_recommand_UI.Set_UserName(data.szTargetNickName);
		this.m_UserInfo_UI.Set_UserName(data.szTargetNickName);
		this.m_UserInfo_UI.Set_GuildName(data.szTargetGuildName);
		this.m_UserInfo_UI.Set_Introduction(data.szTargetIntroduction);
		this.m_UserInfo_UI.Set_Grade(data.i32TargetGrade);
		this.m_UserInfo_UI.Set_Rank(data.i32TargetRankTotalCnt, data.i32TargetRankWinCnt);
		// Outside the editor, portraits are requested by the target's UID. The manager reports
		// back through one of the two callbacks.
		if (!TsPlatform.IsEditor)
		{
			NrTSingleton<PortraitManager>.Instance.SetUserPortrait(data.i64TargetUID, new RPU.WWWDownloadCallback(this.DownloadPortrait), new PortraitManager.PortraitCallback(this.UpdateUserPortrait));
		}
	}

	/// <summary>
	/// The recommend button is enabled only in battle type 1 and only while the room reports that
	/// the target's slot has not been recommended yet.
	/// </summary>
	public void Update_RecommandBtn()
	{
		int userSlotIndex = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(this.m_Target_UserData.i64TargetUID);
		bool completeRecommand = NrTSingleton<CPvproom>.Instance.GetCompleteRecommand(userSlotIndex);
		bool a_bIsActive = NrTSingleton<CPvproom>.Instance.BattleType == 1 && !completeRecommand;
		this.m_recommand_UI.Active_RecommandBtn(a_bIsActive);
	}

	/// <summary>
	/// Announces the recommendation with the target's nickname in the "username" placeholder of
	/// Notify text 336. The message lasts for 2000.
	/// </summary>
	public void OnComplete_Recommand()
	{
		string a_Str = TKString.NEWString(this.m_Target_UserData.szTargetNickName);
		string text = ValtaNix.NTextManager.Instance.GetText("Notify", 336);
		string text2 = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, text, "username", a_Str);
		GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL, 2000L);
	}

	public void OnClick_Guide()
	{
		string text = ValtaNix.NTextManager.Instance.GetText("Notify", 330);
		GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.PHASE_NOTICE, 0L);
	}

	/// <summary>
	/// Does nothing when this tab's toggle already reads on. Otherwise it switches the panels to
	/// this tab.
	/// </summary>
	public void OnClick_RecommandCategory()
	{
		if (this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND].Toggle_Category.value)
		{
			return;
		}
		this.Active_Category(PVP_TargetUserInfoDlg.E_TAP_TYPE.E_RECOMMAND);
	}

	public void OnClick_UserInfoCategory()
	{
		if (this.dic_UiCategoryInfo[PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO].Toggle_Category.value)
		{
			return;
		}
		this.Active_Category(PVP_TargetUserInfoDlg.E_TAP_TYPE.E_USERINFO);
	}

	public void OnClick_BestTeamWork()
	{
		this.e_RecommandType = PVP_TargetUserInfoDlg.E_RECOMMAND_TYPE.E_BESTTEAMWORK;
	}

	public void OnClick_BestTactics()
	{
		this.e_RecommandType = PVP_TargetUserInfoDlg.E_RECOMMAND_TYPE.E_BESTTACTICS;
	}

	public void OnClick_BestEnemy()
	{
		this.e_RecommandType = PVP_TargetUserInfoDlg.E_RECOMMAND_TYPE.E_BESTENEMY;
	}

	/// <summary>
	/// Refuses when no recommendation type is picked. It returns silently when the target has no
	/// slot in the room (index -1), and otherwise hands over to the packet sender.
	/// </summary>
	public void OnClick_Recommand()
	{
		if (this.e_RecommandType == PVP_TargetUserInfoDlg.E_RECOMMAND_TYPE.E_NONE)
		{
			GlobalFunc.SetSystemMessageTextKey("interface", 2185);
			return;
		}
		int userSlotIndex = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(this.m_Target_UserData.i64TargetUID);
		if (userSlotIndex == -1)
		{
			return;
		}
		if (NrTSingleton<CPvproom>.Instance.GetCompleteRecommand(userSlotIndex))
		{
			GlobalFunc.SetSystemMessageTextKey("notify", 338);
		}
		this.Send_GS_PVP_TARGET_RECOMMAND_SET_REQ();
	}

	/// <summary>
	/// Returns without sending when the button manager reports button 5 as already clicked.
	/// Otherwise it sends the target's UID and the chosen type cast to a byte.
	/// </summary>
	private void Send_GS_PVP_TARGET_RECOMMAND_SET_REQ()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(5))
		{
			return;
		}
		PROTOCOL.GAME.GS_PVP_TARGET_RECOMMAND_SET_REQ gS_PVP_TARGET_RECOMMAND_SET_REQ = new PROTOCOL.GAME.GS_PVP_TARGET_RECOMMAND_SET_REQ();
		gS_PVP_TARGET_RECOMMAND_SET_REQ.i64TargetUID = this.m_Target_UserData.i64TargetUID;
		gS_PVP_TARGET_RECOMMAND_SET_REQ.byRecommandType = (byte)this.e_RecommandType;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TARGET_RECOMMAND_SET_REQ, gS_PVP_TARGET_RECOMMAND_SET_REQ);
		NDebug.LogError("Send - UID : {0} Type : {1}", new object[]
		{
			this.m_Target_UserData.i64TargetUID,
			this.e_RecommandType
		});
	}

	/// <summary>
	/// Takes the user ID from the download URL, forwards the texture (or null on error) to
	/// UpdateUserPortrait, and caches it in the portrait manager only when the download succeeded.
	/// </summary>
	private IEnumerator DownloadPortrait(WWW www, bool error)
	{
		long UserID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = (!error) ? www.texture : null;
		this.UpdateUserPortrait(UserID, texture, error);
		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(UserID, texture);
		}
		yield break;
	}

	/// <summary>
	/// Unity objects compare equal to null once destroyed, so a callback that arrives after the
	/// dialog is gone, or while it is inactive, changes nothing.
	/// </summary>
	private void UpdateUserPortrait(long UserID, Texture texture, bool error)
	{
		bool flag = true;
		if (this == null)
		{
			return;
		}
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		NDebug.Log("---- UserID = {0}", new object[]
		{
			UserID
		});
		UITexture uITexture = null;
		UISprite uISprite = null;
		uITexture = this.m_UserInfo_UI.Texture_UserPot;
		uISprite = this.m_UserInfo_UI.Sprite_UserPot;
		// The texture is shown only on success and the sprite only on error. Either way the
		// visibility switch happens before the checks on ID and texture.
		uITexture.enabled = !error;
		uISprite.enabled = flag == error;
		if (error)
		{
			return;
		}
		// A non-positive user ID or a null texture leaves the texture enabled but without a new
		// image.
		if (0L >= UserID)
		{
			return;
		}
		if (null == texture)
		{
			return;
		}
		uITexture.mainTexture = texture;
		NDebug.Log("---- set image", new object[0]);
	}
}
