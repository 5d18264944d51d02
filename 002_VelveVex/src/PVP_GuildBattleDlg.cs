/*
 * Runs the guild battle dialog, which has four tabbed categories: league status, league table,
 * best matches and records. BindUIControls and SetControl_LeagueJoinInfo find the widgets, and
 * BindUIEvents attaches click handlers. Every tab switch then goes through Set_Category, which
 * records eState, shows only that tab's panel and asks PVP_GuildBattleManager for data, passing a
 * callback that fills a CustomGrid or the status panel. The status panel shows either a preparing
 * view or a join-battle view, picked from the battle state byte and the guild's join flag, and
 * Update refreshes its countdown labels on a throttled tick. Join, cancel and enter clicks send
 * request packets, guarded by the button manager's check id 3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using ScrollGrid;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class PVP_GuildBattleDlg : UIForm
{
	/// <summary>
	/// Page size for the league table; Set_LeagueTable divides the server's total row count by it
	/// to find the last page.
	/// </summary>
	public static int PVP_PAGE_LEAGUETABLE_NUM = 10;
	/// <summary>
	/// Tab identifiers used as keys of dic_UITypeInfo and as the eState value; E_NONE marks that no
	/// tab is shown yet, so the same-tab guards in the Update_ methods let the first switch
	/// through.
	/// </summary>
	public enum E_UI_TYPE
	{
		E_NONE,
		E_LEAGUE_INFO,
		E_LEAGUE_TABLE,
		E_BEST_MATCH,
		E_LEAGUE_RECORD,
		E_END
	}
	/// <summary>
	/// Widgets of one tab: the toggle and button bound to the same checkbox object, the toggle's
	/// label, and the panel root that Active_Category shows or hides.
	/// </summary>
	private class UICategoryInfo
	{
		public UIToggle Toggle_GuildBattle;
		public UIButton Btn_GuildBattle;
		public UILabel Label_Title;
		public Transform Trans_Root;
	}
	/// <summary>
	/// Status-tab widgets, split into the preparing view and the join-battle view, which share the
	/// "Progress" root.
	/// </summary>
	private class League_Info_UI
	{
		public Transform Trans_Root;
		public PVP_GuildBattleDlg.League_Info_Preparing_UI Preparing_UI;
		public PVP_GuildBattleDlg.League_Info_JoinBattle_UI JoinBattle_UI;
		/// <summary>
		/// Keeps exactly one of the two views visible: the join-battle view when the flag is true,
		/// the preparing view otherwise.
		/// </summary>
		public void Set_Active_UI(bool a_bIsBattleStart)
		{
			this.Preparing_UI.Trans_PreparingBattle.gameObject.SetActive(!a_bIsBattleStart);
			this.JoinBattle_UI.Trans_JoinBattle.gameObject.SetActive(a_bIsBattleStart);
		}
	}
	/// <summary>
	/// Preparing-view widgets: the join and cancel buttons with their labels, the title, the
	/// countdown label and the description under the buttons.
	/// </summary>
	private class League_Info_Preparing_UI
	{
		public Transform Trans_PreparingBattle;
		public UIButton Btn_Join;
		public UIButton Btn_Join_Cancel;
		public UILabel Label_Join;
		public UILabel Label_Join_Cancel;
		public UILabel Label_Title;
		public UILabel Label_RemainTime;
		public UILabel Label_BtnDescription;
	}
	/// <summary>
	/// Join-battle-view widgets: the enter and cancel controls, the participant list buttons, the
	/// selected general's portrait, skill and nation, the guild chat list and two countdowns.
	/// Trans_EndTimer is bound under Trans_InProgress.
	/// </summary>
	private class League_Info_JoinBattle_UI
	{
		public Transform Trans_JoinBattle;
		public UIButtonEx Btn_Enter;
		public Transform Trans_Enter_Cancel;
		public UIButtonEx Btn_Show_List;
		public UIButtonEx Btn_Select_General;
		public UISprite Sprite_General;
		public UISprite Sprite_General_Skill;
		public UILabel Label_General_Name;
		public UILabel Label_General_Skill_Name;
		public UILabel Label_Nation_Name;
		public Transform Trans_InProgress;
		public UIButtonEx Btn_Show_List_InProgress;
		public UIButtonEx Btn_Chat;
		public UITextList TextList_Chat;
		public Transform Trans_EndTimer;
		public UILabel Label_EndRemainTime;
		public UILabel Label_NoBattle;
		public Transform Trans_Timer;
		public UILabel Label_RemainTime;
		/// <summary>
		/// True shows the in-progress block and end timer and hides enter, cancel, general select
		/// and the waiting timer; false does the reverse.
		/// </summary>
		public void Set_Active_UI(bool a_bIsNowBattle)
		{
			this.Trans_InProgress.gameObject.SetActive(a_bIsNowBattle);
			this.Trans_EndTimer.gameObject.SetActive(a_bIsNowBattle);
			this.Btn_Enter.gameObject.SetActive(!a_bIsNowBattle);
			this.Trans_Enter_Cancel.gameObject.SetActive(!a_bIsNowBattle);
			this.Btn_Select_General.gameObject.SetActive(!a_bIsNowBattle);
			this.Trans_Timer.gameObject.SetActive(!a_bIsNowBattle);
		}
		/// <summary>
		/// Sets all six controls to one value. Active_Category calls it with false so that every
		/// tab switch starts with the join-battle controls hidden.
		/// </summary>
		public void Set_Active_All_UI(bool a_bIsActive)
		{
			this.Trans_InProgress.gameObject.SetActive(a_bIsActive);
			this.Trans_EndTimer.gameObject.SetActive(a_bIsActive);
			this.Btn_Enter.gameObject.SetActive(a_bIsActive);
			this.Trans_Enter_Cancel.gameObject.SetActive(a_bIsActive);
			this.Btn_Select_General.gameObject.SetActive(a_bIsActive);
			this.Trans_Timer.gameObject.SetActive(a_bIsActive);
		}
		/// <summary>
		/// Swaps the enter button for the cancel control once this user is already registered, and
		/// swaps back otherwise.
		/// </summary>
		public void Set_Active_JoinUser(bool a_bIsAlreadyExist)
		{
			this.Btn_Enter.gameObject.SetActive(!a_bIsAlreadyExist);
			this.Trans_Enter_Cancel.gameObject.SetActive(a_bIsAlreadyExist);
		}
	}
	/// <summary>
	/// Filled in BindUIControls with one entry per tab from E_LEAGUE_INFO to E_LEAGUE_RECORD.
	/// Active_Category walks these entries, so a tab missing here would never be shown or hidden.
	/// </summary>
	private Dictionary<PVP_GuildBattleDlg.E_UI_TYPE, PVP_GuildBattleDlg.UICategoryInfo> dic_UITypeInfo = new Dictionary<PVP_GuildBattleDlg.E_UI_TYPE, PVP_GuildBattleDlg.UICategoryInfo>();
	private UIButton Btn_Close;
	private CustomGrid Grid_LeagueTable;
	private GameObject Grid_Root_LeagueTable;
	private CustomGrid Grid_History;
	private GameObject Grid_Root_History;
	private CustomGrid Grid_BestMatch;
	private GameObject Grid_Root_BestMatch;
	/// <summary>
	/// Shared "no data" label. Each data callback decides whether it is visible.
	/// </summary>
	public Transform Trans_NoData;
	/// <summary>
	/// 1-based page of the league table most recently requested. Action_LEAGUE_TABLE resets it and
	/// OnNextPage_LeagueTable advances it.
	/// </summary>
	private int Cur_LeagueTable_Page = 1;
	/// <summary>
	/// Highest page number, recomputed from the total row count in every Set_LeagueTable reply.
	/// </summary>
	private int Last_LeagueTable_Page;
	/// <summary>
	/// Tab currently shown. It is set before the data request is sent, so the same-tab guards hold
	/// while a reply is still pending.
	/// </summary>
	private PVP_GuildBattleDlg.E_UI_TYPE eState;
	private PVP_GuildBattleDlg.League_Info_UI m_League_Info_UI;
	/// <summary>
	/// Set by State_RemainTime_Setting; when false, Update_LeagueInfo_Time leaves the countdown
	/// labels untouched.
	/// </summary>
	private bool m_bIsTimeActive;
	/// <summary>
	/// Text placed before the remaining time on the preparing view's countdown label, kept so the
	/// per-tick refresh can rebuild the label.
	/// </summary>
	private string m_strTimeMsg;
	/// <summary>
	/// General kind sent in the user-join packet, set by Set_SelectGeneral_Info.
	/// </summary>
	private int m_nSelectGeneral;
	/// <summary>
	/// Tick of the last countdown refresh, used by Update to throttle the refresh.
	/// </summary>
	private long m_tickCount;
	/// <summary>
	/// Creates the four tab entries first, because every BindControl below writes into them by ref.
	/// The toggle and the button of each tab are bound from the same child name, so both components
	/// sit on one object. The three list panels are switched on so their grid templates can be
	/// found, and each template row gets its CGF_ row component and is then hidden so only cloned
	/// rows show. The status-tab binding runs last, and BindUIEvents dereferences m_League_Info_UI,
	/// so it needs this method to have run first.
	/// </summary>
	public override void BindUIControls()
	{
		this.dic_UITypeInfo.Add(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO, new PVP_GuildBattleDlg.UICategoryInfo());
		this.dic_UITypeInfo.Add(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE, new PVP_GuildBattleDlg.UICategoryInfo());
		this.dic_UITypeInfo.Add(PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH, new PVP_GuildBattleDlg.UICategoryInfo());
		this.dic_UITypeInfo.Add(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD, new PVP_GuildBattleDlg.UICategoryInfo());
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		UIForm.BindControl<UIButton>(childNoRecursive, ref this.Btn_Close, "CloseButton", 0);
		this.Trans_NoData = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Label_NoData");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "CheckBox");
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle, "Checkbox_BattleState", 0);
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Toggle_GuildBattle, "Checkbox_BattleProgram", 0);
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Toggle_GuildBattle, "Checkbox_BestMatches", 0);
		UIForm.BindControl<UIToggle>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Toggle_GuildBattle, "Checkbox_BattleRecords", 0);
		UIForm.BindControl<UIButton>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Btn_GuildBattle, "Checkbox_BattleState", 0);
		UIForm.BindControl<UIButton>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Btn_GuildBattle, "Checkbox_BattleProgram", 0);
		UIForm.BindControl<UIButton>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Btn_GuildBattle, "Checkbox_BestMatches", 0);
		UIForm.BindControl<UIButton>(childNoRecursive2, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Btn_GuildBattle, "Checkbox_BattleRecords", 0);
		Transform transform = this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle.transform;
		UIForm.BindControl<UILabel>(transform, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Label_Title, "Label", 0);
		transform = this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Toggle_GuildBattle.transform;
		UIForm.BindControl<UILabel>(transform, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Label_Title, "Label", 0);
		transform = this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Toggle_GuildBattle.transform;
		UIForm.BindControl<UILabel>(transform, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Label_Title, "Label", 0);
		transform = this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Toggle_GuildBattle.transform;
		UIForm.BindControl<UILabel>(transform, ref this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Label_Title, "Label", 0);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Trans_Root = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Progress");
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root = NkUtil.GetChildNoRecursive(base.UIObject.transform, "BattleProgramDragPanel");
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Trans_Root = NkUtil.GetChildNoRecursive(base.UIObject.transform, "BestMatchesDragPanel");
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root = NkUtil.GetChildNoRecursive(base.UIObject.transform, "BattleRecordDragPanel");
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root.gameObject.SetActive(true);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Trans_Root.gameObject.SetActive(true);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root.gameObject.SetActive(true);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root, "Button_BattleProgram");
		this.Grid_LeagueTable = childNoRecursive3.GetComponent<CustomGrid>();
		this.Grid_Root_LeagueTable = NkUtil.GetChildNoRecursive(childNoRecursive3, "BtnBattleProgram").gameObject;
		this.Grid_Root_LeagueTable.AddComponent<CGF_PVP_GuildBattleDlg_LeagueTable>();
		this.Grid_Root_LeagueTable.SetActive(false);
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root, "Button_BattleProgram");
		this.Grid_History = childNoRecursive4.GetComponent<CustomGrid>();
		this.Grid_Root_History = NkUtil.GetChildNoRecursive(childNoRecursive4, "BtnBattleProgram").gameObject;
		this.Grid_Root_History.AddComponent<CGF_PVP_GuildBattleDlg_History>();
		this.Grid_Root_History.SetActive(false);
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Trans_Root, "Button_BestMatches");
		this.Grid_BestMatch = childNoRecursive5.GetComponent<CustomGrid>();
		this.Grid_Root_BestMatch = NkUtil.GetChildNoRecursive(childNoRecursive5, "BtnBestMatches").gameObject;
		this.Grid_Root_BestMatch.AddComponent<CGF_PVP_GuildBattleDlg_BestMatch>();
		this.Grid_Root_BestMatch.SetActive(false);
		this.SetControl_LeagueJoinInfo();
	}
	/// <summary>
	/// Builds the status-tab widget set from the "Progress" subtree. The general portrait, skill,
	/// nation and waiting timer all live under "GeneralSelected", and the end timer is found inside
	/// "in_progress" rather than directly under "JoinBattle".
	/// </summary>
	private void SetControl_LeagueJoinInfo()
	{
		PVP_GuildBattleDlg.League_Info_UI league_Info_UI = new PVP_GuildBattleDlg.League_Info_UI();
		league_Info_UI.Trans_Root = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Progress");
		PVP_GuildBattleDlg.League_Info_Preparing_UI league_Info_Preparing_UI = new PVP_GuildBattleDlg.League_Info_Preparing_UI();
		league_Info_Preparing_UI.Trans_PreparingBattle = NkUtil.GetChildNoRecursive(league_Info_UI.Trans_Root, "PreparingBattle");
		UIForm.BindControl<UIButton>(league_Info_Preparing_UI.Trans_PreparingBattle, ref league_Info_Preparing_UI.Btn_Join, "Button_Enter", 0);
		UIForm.BindControl<UILabel>(league_Info_Preparing_UI.Btn_Join.transform, ref league_Info_Preparing_UI.Label_Join, "Button_OK_Label", 0);
		league_Info_Preparing_UI.Btn_Join.gameObject.SetActive(true);
		UIForm.BindControl<UIButton>(league_Info_Preparing_UI.Trans_PreparingBattle, ref league_Info_Preparing_UI.Btn_Join_Cancel, "Button_Cancel", 0);
		UIForm.BindControl<UILabel>(league_Info_Preparing_UI.Btn_Join_Cancel.transform, ref league_Info_Preparing_UI.Label_Join_Cancel, "Button_OK_Label", 0);
		UIForm.BindControl<UILabel>(league_Info_Preparing_UI.Trans_PreparingBattle, ref league_Info_Preparing_UI.Label_Title, "Label_BattleTime", 0);
		UIForm.BindControl<UILabel>(league_Info_Preparing_UI.Trans_PreparingBattle, ref league_Info_Preparing_UI.Label_RemainTime, "Label_RemainingTime", 0);
		UIForm.BindControl<UILabel>(league_Info_Preparing_UI.Trans_PreparingBattle, ref league_Info_Preparing_UI.Label_BtnDescription, "Label_Description", 0);
		PVP_GuildBattleDlg.League_Info_JoinBattle_UI league_Info_JoinBattle_UI = new PVP_GuildBattleDlg.League_Info_JoinBattle_UI();
		league_Info_JoinBattle_UI.Trans_JoinBattle = NkUtil.GetChildNoRecursive(league_Info_UI.Trans_Root, "JoinBattle");
		league_Info_JoinBattle_UI.Trans_Enter_Cancel = NkUtil.GetChildNoRecursive(league_Info_JoinBattle_UI.Trans_JoinBattle, "Button_Join");
		UIForm.BindControl<UIButtonEx>(league_Info_JoinBattle_UI.Trans_JoinBattle, ref league_Info_JoinBattle_UI.Btn_Enter, "Button_Enter", 0);
		UIForm.BindControl<UIButtonEx>(league_Info_JoinBattle_UI.Trans_JoinBattle, ref league_Info_JoinBattle_UI.Btn_Show_List, "Button_List", 0);
		Transform _trans = NkUtil.GetChildNoRecursive(league_Info_JoinBattle_UI.Trans_JoinBattle, "GeneralSelected");
		UIForm.BindControl<UIButtonEx>(_trans, ref league_Info_JoinBattle_UI.Btn_Select_General, "GeneralSelected", 0);
		UIForm.BindControl<UISprite>(_trans, ref league_Info_JoinBattle_UI.Sprite_General, "Sprite_Port", 0);
		UIForm.BindControl<UILabel>(_trans, ref league_Info_JoinBattle_UI.Label_Nation_Name, "Label_NationName", 0);
		league_Info_JoinBattle_UI.Trans_Timer = NkUtil.GetChildNoRecursive(_trans, "Timer");
		UIForm.BindControl<UILabel>(league_Info_JoinBattle_UI.Trans_Timer, ref league_Info_JoinBattle_UI.Label_RemainTime, "Label_WaitingTime", 0);
		UIForm.BindControl<UISprite>(_trans, ref league_Info_JoinBattle_UI.Sprite_General_Skill, "Sprite_Skill", 0);
		UIForm.BindControl<UILabel>(_trans, ref league_Info_JoinBattle_UI.Label_General_Name, "Label_UnitName", 0);
		UIForm.BindControl<UILabel>(_trans, ref league_Info_JoinBattle_UI.Label_General_Skill_Name, "Label_Text", 0);
		Transform _trans2 = NkUtil.GetChildNoRecursive(league_Info_JoinBattle_UI.Trans_JoinBattle, "Chat");
		UIForm.BindControl<UIButtonEx>(_trans2, ref league_Info_JoinBattle_UI.Btn_Chat, "Button_OpenChat", 0);
		UIForm.BindControl<UITextList>(_trans2, ref league_Info_JoinBattle_UI.TextList_Chat, "DragPanel", 0);
		league_Info_JoinBattle_UI.Trans_InProgress = NkUtil.GetChildNoRecursive(league_Info_JoinBattle_UI.Trans_JoinBattle, "in_progress");
		UIForm.BindControl<UILabel>(league_Info_JoinBattle_UI.Trans_InProgress, ref league_Info_JoinBattle_UI.Label_NoBattle, "Label_NoData", 0);
		league_Info_JoinBattle_UI.Trans_EndTimer = NkUtil.GetChildNoRecursive(league_Info_JoinBattle_UI.Trans_InProgress, "EndTimer");
		UIForm.BindControl<UILabel>(league_Info_JoinBattle_UI.Trans_EndTimer, ref league_Info_JoinBattle_UI.Label_EndRemainTime, "Label_EndingTime", 0);
		league_Info_UI.Preparing_UI = league_Info_Preparing_UI;
		league_Info_UI.JoinBattle_UI = league_Info_JoinBattle_UI;
		this.m_League_Info_UI = league_Info_UI;
	}
	/// <summary>
	/// Attaches handlers to the close button, the four tab buttons and the status-tab action
	/// buttons; every one of these controls was bound in BindUIControls.
	/// </summary>
	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.Btn_Close, new EventDelegate.Callback(this.OnClick_Close));
		UIForm.BindEvent(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Btn_GuildBattle, new EventDelegate.Callback(this.OnClick_LeagueInfo));
		UIForm.BindEvent(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Btn_GuildBattle, new EventDelegate.Callback(this.OnClick_LeagueTable));
		UIForm.BindEvent(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Btn_GuildBattle, new EventDelegate.Callback(this.OnClick_BestMatch));
		UIForm.BindEvent(this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Btn_GuildBattle, new EventDelegate.Callback(this.OnClick_BattleRecord));
		UIForm.BindEvent(this.m_League_Info_UI.Preparing_UI.Btn_Join, new EventDelegate.Callback(this.OnClick_GuildBattleJoin));
		UIForm.BindEvent(this.m_League_Info_UI.Preparing_UI.Btn_Join_Cancel, new EventDelegate.Callback(this.OnClick_GuildBattleJoin_Cancel));
		UIForm.BindEvent(this.m_League_Info_UI.JoinBattle_UI.Btn_Enter, new EventDelegate.Callback(this.OnClick_UserJoin));
		UIForm.BindEvent(this.m_League_Info_UI.JoinBattle_UI.Btn_Show_List, new EventDelegate.Callback(this.OnClick_Show_UserList));
		UIForm.BindEvent(this.m_League_Info_UI.JoinBattle_UI.Btn_Select_General, new EventDelegate.Callback(this.OnClick_SelctGeneral));
		UIForm.BindEvent(this.m_League_Info_UI.JoinBattle_UI.Btn_Chat, new EventDelegate.Callback(this.OnClickChatOpen));
	}
	/// <summary>
	/// Initialises the three grids with an empty list and their hidden template rows. Only the
	/// league table gets a rear-over callback, so only it loads more rows when scrolled past its
	/// end.
	/// </summary>
	public override void OpenInitialize()
	{
		base.OpenInitialize();
		List<object> list = new List<object>();
		this.Grid_LeagueTable.Init(list, this.Grid_Root_LeagueTable);
		this.Grid_LeagueTable.SetLimitOverCallback(null, new ScrollViewLimitOverChecker.RearOverCallback(this.OnNextPage_LeagueTable));
		this.Grid_History.Init(list, this.Grid_Root_History);
		this.Grid_BestMatch.Init(list, this.Grid_Root_BestMatch);
	}
	/// <summary>
	/// Resets eState to E_NONE before Update_LeagueInfo; otherwise a reopened dialog still set to
	/// E_LEAGUE_INFO would be skipped by that method's same-tab guard and keep stale data.
	/// </summary>
	public override void Open()
	{
		base.Open();
		NrTSingleton<PVP_GuildBattleManager>.Instance.IsShowLoadingSpin = true;
		this.eState = PVP_GuildBattleDlg.E_UI_TYPE.E_NONE;
		this.Update_LeagueInfo();
	}
	/// <summary>
	/// Hides the PVP contents menu while this dialog is visible; CloseProcess shows it again.
	/// </summary>
	public override void Show()
	{
		base.Show();
		PVPContentsMenuDlg pVPContentsMenuDlg = UIFormManager.Instance.FindUIForm<PVPContentsMenuDlg>(PVPContentsMenuDlg.FORM_NAME);
		if (pVPContentsMenuDlg != null && pVPContentsMenuDlg.Visible)
		{
			pVPContentsMenuDlg.Hide();
		}
	}
	public override void Close()
	{
		base.Close();
		NrTSingleton<PVP_GuildBattleManager>.Instance.IsShowLoadingSpin = false;
	}
	/// <summary>
	/// Turns the manager's loading spin off and brings back the PVP contents menu hidden in Show.
	/// </summary>
	public override void CloseProcess()
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.IsShowLoadingSpin = false;
		UIFormManager.Instance.ShowUIForm<PVPContentsMenuDlg>();
	}
	/// <summary>
	/// Called when the league table is scrolled past its end. It requests the next page only while
	/// pages remain: with Last_LeagueTable_Page 3 it asks for page 2 when the current page is 1,
	/// then page 3, and at 3 it returns. The page counter is advanced before the request, so a
	/// repeated scroll asks for the following page.
	/// </summary>
	private void OnNextPage_LeagueTable()
	{
		NDebug.LogError("다음 페이지? cur : {0} last {1}", new object[]
		{
			this.Cur_LeagueTable_Page,
			this.Last_LeagueTable_Page
		});
		if (this.Cur_LeagueTable_Page >= this.Last_LeagueTable_Page)
		{
			return;
		}
		this.RequestPage(++this.Cur_LeagueTable_Page);
	}
	/// <summary>
	/// Reply rows are appended to the grid by Set_LeagueTable, so pages build up in order.
	/// </summary>
	private void RequestPage(int page)
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.get_LeagueTable_data(page, new on_received_pvp_leaguetable_delegate(this.Set_LeagueTable));
	}
	/// <summary>
	/// Sends the user-join packet for this user's guild with the selected general, and byCancel is
	/// 0 to join or 1 to leave. It returns false without sending when button check 3 reports an
	/// earlier click.
	/// </summary>
	private bool _Send_GuildBattle_GeneralSelect(bool IsJoinUser)
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(3))
		{
			return false;
		}
		GS_PVP_GUILDBATTLE_USERJOIN_REQ gS_PVP_GUILDBATTLE_USERJOIN_REQ = new GS_PVP_GUILDBATTLE_USERJOIN_REQ();
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.byCancel = (byte)(IsJoinUser ? 0 : 1);
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.i64UID = NrTSingleton<CUser>.Instance.UID;
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.i32SelectGeneral = this.m_nSelectGeneral;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_REQ, gS_PVP_GUILDBATTLE_USERJOIN_REQ);
		return true;
	}
	/// <summary>
	/// Only users at or above officer rank may sign the guild up or cancel. Others see a message,
	/// and button check 3 is released so the button can be clicked again. On success nothing is
	/// released here.
	/// </summary>
	private void _Send_GuildBattleJoin(bool a_bIsJoin)
	{
		if (!NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID))
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", 126), GameDef.eSYSTEM_MESSAGE_TYPE.NEED_UPDATE, 0L);
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(3);
			return;
		}
		GS_PVP_GUILDBATTLE_JOIN_REQ gS_PVP_GUILDBATTLE_JOIN_REQ = new GS_PVP_GUILDBATTLE_JOIN_REQ();
		gS_PVP_GUILDBATTLE_JOIN_REQ.i64UID = NrTSingleton<CUser>.Instance.UID;
		gS_PVP_GUILDBATTLE_JOIN_REQ.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		gS_PVP_GUILDBATTLE_JOIN_REQ.byCancel = (byte)(a_bIsJoin ? 0 : 1);
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_JOIN_REQ, gS_PVP_GUILDBATTLE_JOIN_REQ);
	}
	/// <summary>
	/// Sends the guild result request and registers Open_PVPGuildBattle_ResultDlg with the manager.
	/// That callback releases button check 3.
	/// </summary>
	private void _Send_GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ()
	{
		GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ gS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ = new GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ();
		gS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ, gS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ);
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_Today_Result_Data(new on_received_pvp_guildbattle_today_result(this.Open_PVPGuildBattle_ResultDlg));
	}
	/// <summary>
	/// While the battle is in START and this user has joined, closing first asks for confirmation;
	/// OnClick_SelectClose then closes and sends the leave request. In every other case the dialog
	/// closes at once.
	/// </summary>
	private void OnClick_Close()
	{
		if (NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() == GameDef.E_PVP_GUILDBATTLE_STATE.START
			&& NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin)
		{
			string text = NTextManager.Instance.GetText("PvP", 2);
			string text2 = NTextManager.Instance.GetText("PvP", 170);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnClick_SelectClose), null, text, text2, null);
		}
		else
		{
			this.Close();
		}
	}
	/// <summary>
	/// Closes first, then sends the user-join packet with byCancel 1 to withdraw this user.
	/// </summary>
	private void OnClick_SelectClose(string UserData)
	{
		this.Close();
		this._Send_GuildBattle_GeneralSelect(false);
	}
	/// <summary>
	/// Does nothing when the tab's toggle already reads true; otherwise the switch goes through
	/// Update_LeagueTable and its guards.
	/// </summary>
	private void OnClick_LeagueTable()
	{
		if (this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Toggle_GuildBattle.value)
		{
			return;
		}
		this.Update_LeagueTable();
	}
	/// <summary>
	/// Same toggle check as OnClick_LeagueTable, for the status tab.
	/// </summary>
	private void OnClick_LeagueInfo()
	{
		if (this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle.value)
		{
			return;
		}
		this.Update_LeagueInfo();
	}
	/// <summary>
	/// Guarded by eState rather than by the toggle. The toggle is set to true again after
	/// Set_Category so it matches the tab shown.
	/// </summary>
	private void OnClick_BestMatch()
	{
		if (this.eState == PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH)
		{
			return;
		}
		this.Set_Category(PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH].Toggle_GuildBattle.value = true;
	}
	/// <summary>
	/// Switches to the records tab only after the manager reports its history data ready, and not
	/// when that tab is already shown.
	/// </summary>
	private void OnClick_BattleRecord()
	{
		if (!NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_History())
		{
			return;
		}
		if (this.eState == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD)
		{
			return;
		}
		this.Set_Category(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD].Toggle_GuildBattle.value = true;
	}
	/// <summary>
	/// The join button does different things by battle state: in PREPAR_JOIN it signs the guild up,
	/// in END it asks for the result data, and in any other state it does nothing.
	/// </summary>
	private void OnClick_GuildBattleJoin()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(3))
		{
			return;
		}
		GameDef.E_PVP_GUILDBATTLE_STATE e_PVP_GUILDBATTLE_STATE = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State();
		switch (e_PVP_GUILDBATTLE_STATE)
		{
		case GameDef.E_PVP_GUILDBATTLE_STATE.PREPAR_JOIN:
			this._Send_GuildBattleJoin(true);
			break;
		case GameDef.E_PVP_GUILDBATTLE_STATE.END:
			this._Send_GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ();
			break;
		}
	}
	/// <summary>
	/// Acts only in the START state. A user with no generals in their table is shown system message
	/// 69, filled with the count read from the battle constant table, and nothing is sent.
	/// </summary>
	private void OnClick_UserJoin()
	{
		if (NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() != GameDef.E_PVP_GUILDBATTLE_STATE.START)
		{
			return;
		}
		if (NrTSingleton<CUser>.Instance.GetUserGeneralTableCount() <= 0)
		{
			int generalCount = (int)NrTSingleton<BaseTable.TableBattleConstant>.Instance.GetValue("PVP_ASK_GUILDBATTLE_GENERAL_COUNT");
			GlobalFunc.SetSystemMessage(69, generalCount.ToString(), string.Empty);
			return;
		}
		this._Send_GuildBattle_GeneralSelect(true);
	}
	private void OnClick_UserJoin_Cancel()
	{
	}
	/// <summary>
	/// Opens the participant list form when the UI manager can supply it.
	/// </summary>
	private void OnClick_Show_UserList()
	{
		PVP_GuildBattle_ParticipateDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_GuildBattle_ParticipateDlg>("pvp_guildwar_participantlist", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
		}
	}
	/// <summary>
	/// Sends the guild sign-up cancel, unless button check 3 reports an earlier click; the rank
	/// check happens in _Send_GuildBattleJoin.
	/// </summary>
	private void OnClick_GuildBattleJoin_Cancel()
	{
		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(3))
		{
			return;
		}
		this._Send_GuildBattleJoin(false);
	}
	/// <summary>
	/// Opens the general change form in guild battle mode; the choice made there reaches this
	/// dialog through Set_SelectGeneral_Info.
	/// </summary>
	public void OnClick_SelctGeneral()
	{
		PVP_GeneralChange uIForm = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Set_DlgType(PVP_GeneralChange.E_DlgType.E_GUILD_BATTLE);
			uIForm.Open();
		}
	}
	/// <summary>
	/// Switches the chat manager to guild chat and renders the full chat view.
	/// </summary>
	private void OnClickChatOpen()
	{
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_GUILD;
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}
	/// <summary>
	/// Unlike Update_LeagueInfo, this has no same-tab guard, so it reloads the status tab even
	/// while it is already shown, once the manager's league info is ready.
	/// </summary>
	public void Update_UI()
	{
		if (!NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_LeagueInfo())
		{
			return;
		}
		this.Set_Category(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle.value = true;
	}
	/// <summary>
	/// Exposes the tab shown, so outside code can tell whether status updates apply.
	/// </summary>
	public PVP_GuildBattleDlg.E_UI_TYPE Get_State()
	{
		return this.eState;
	}
	/// <summary>
	/// Waits until the manager's league table data is ready, then switches tabs unless that tab is
	/// already shown. The toggle is set afterwards to match.
	/// </summary>
	public void Update_LeagueTable()
	{
		if (!NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_LeagueTable())
		{
			return;
		}
		if (this.eState == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE)
		{
			return;
		}
		this.Set_Category(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE].Toggle_GuildBattle.value = true;
	}
	/// <summary>
	/// Same pattern as Update_LeagueTable, for the status tab; Open relies on eState being E_NONE
	/// so this goes through.
	/// </summary>
	public void Update_LeagueInfo()
	{
		if (!NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_LeagueInfo())
		{
			return;
		}
		if (this.eState == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO)
		{
			return;
		}
		this.Set_Category(PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO);
		this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle.value = true;
	}
	/// <summary>
	/// Single path for every tab switch: record the tab, show only its panel, then start that tab's
	/// data request. E_NONE and E_END match no case, so they only hide the panels.
	/// </summary>
	private void Set_Category(PVP_GuildBattleDlg.E_UI_TYPE type)
	{
		this.eState = type;
		this.Active_Category(type);
		switch (type)
		{
		case PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO:
			this.Action_LEAGUE_INFO();
			break;
		case PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_TABLE:
			this.Action_LEAGUE_TABLE();
			break;
		case PVP_GuildBattleDlg.E_UI_TYPE.E_BEST_MATCH:
			this.Action_BEST_MATCH();
			break;
		case PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_RECORD:
			this.Action_LEAGUE_RECORD();
			break;
		}
	}
	/// <summary>
	/// Refreshes the countdown at most once per 1000 ticks. With m_tickCount 5000, a tick of 5600
	/// is skipped because 6000 &gt; 5600, while a tick of 6000 passes and stores 6000.
	/// </summary>
	public override void Update()
	{
		if (this.m_tickCount + 1000L > PublicMethod.GetTick())
		{
			return;
		}
		this.m_tickCount = PublicMethod.GetTick();
		this.Update_LeagueInfo_Time();
	}
	/// <summary>
	/// Runs only while the timer is enabled and the status tab is shown. A battle time of 0 puts
	/// interface text 2183 on the preparing countdown and also stores it in m_strTimeMsg. Otherwise
	/// the join-view labels get the time from Get_RemainTime(true), and the preparing label gets
	/// the saved prefix and Get_RemainTime(false), the same format as Set_RemainTime_Label_UI.
	/// </summary>
	private void Update_LeagueInfo_Time()
	{
		if (!this.m_bIsTimeActive)
		{
			return;
		}
		if (this.eState != PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO)
		{
			return;
		}
		if (NrTSingleton<PVP_GuildBattleManager>.Instance.Get_GuildBattleTime() == 0L)
		{
			string text = NTextManager.Instance.GetText("interface", 2183);
			this.m_strTimeMsg = text;
			this.m_League_Info_UI.Preparing_UI.Label_RemainTime.text = this.m_strTimeMsg;
			return;
		}
		string text2 = string.Empty;
		string text3 = string.Empty;
		text2 = string.Format("{0}", NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime(true));
		text3 = string.Format("{0} {1}", this.m_strTimeMsg, NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime(false));
		this.m_League_Info_UI.JoinBattle_UI.Label_RemainTime.text = text2;
		this.m_League_Info_UI.JoinBattle_UI.Label_EndRemainTime.text = text2;
		this.m_League_Info_UI.Preparing_UI.Label_RemainTime.text = text3;
	}
	/// <summary>
	/// The manager calls Set_LeagueInfo with the battle state byte when the data arrives.
	/// </summary>
	private void Action_LEAGUE_INFO()
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data(new on_received_pvp_guildbattle_leagueinfo_deleagate(this.Set_LeagueInfo));
	}
	/// <summary>
	/// Empties the grid and restarts at page 1, and clears the manager's data, before asking for
	/// the first page. Set_LeagueTable only appends, so without this the rows would stack on top of
	/// earlier ones.
	/// </summary>
	private void Action_LEAGUE_TABLE()
	{
		this.Grid_LeagueTable.RemoveRange(0, this.Grid_LeagueTable._dataManager._TotalDataCount);
		this.Cur_LeagueTable_Page = 1;
		NrTSingleton<PVP_GuildBattleManager>.Instance.clear();
		NrTSingleton<PVP_GuildBattleManager>.Instance.get_LeagueTable_data(this.Cur_LeagueTable_Page, new on_received_pvp_leaguetable_delegate(this.Set_LeagueTable));
	}
	private void Action_BEST_MATCH()
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_BestMatch_Data(new on_received_pvp_guildbattle_bestmatch(this.Set_BestMatch));
	}
	private void Action_LEAGUE_RECORD()
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_History_Data(new on_received_pvp_guildbattle_history(this.SetHistory));
	}
	/// <summary>
	/// Walks every tab entry and makes its panel and toggle true only for the chosen tab. It then
	/// hides all join-battle controls, so the state-specific setters have to re-enable the ones
	/// they need.
	/// </summary>
	private void Active_Category(PVP_GuildBattleDlg.E_UI_TYPE type)
	{
		foreach (KeyValuePair<PVP_GuildBattleDlg.E_UI_TYPE, PVP_GuildBattleDlg.UICategoryInfo> current in this.dic_UITypeInfo)
		{
			bool flag = current.Key == type;
			current.Value.Trans_Root.gameObject.SetActive(flag);
			current.Value.Toggle_GuildBattle.value = flag;
		}
		this.m_League_Info_UI.JoinBattle_UI.Set_Active_All_UI(false);
	}
	/// <summary>
	/// Replaces the record grid's rows with the reply. An empty reply shows the no-data label and
	/// empties the grid.
	/// </summary>
	public void SetHistory(List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> a_List_HistoryInfo)
	{
		this.Trans_NoData.gameObject.SetActive(false);
		if (a_List_HistoryInfo.Count <= 0)
		{
			this.Trans_NoData.gameObject.SetActive(true);
			this.Grid_History.RemoveRange(0, this.Grid_History._dataManager._TotalDataCount);
			return;
		}
		List<object> list = new List<object>();
		for (int i = 0; i < a_List_HistoryInfo.Count; i++)
		{
			list.Add(a_List_HistoryInfo[i]);
		}
		this.Grid_History.RemoveRange(0, this.Grid_History._dataManager._TotalDataCount);
		this.Grid_History.InsertRange(this.Grid_History._dataManager._TotalDataCount, list);
	}
	/// <summary>
	/// Copies the reply into an object list for the grid, then removes the old rows and inserts the
	/// new ones at the end. An empty reply shows the no-data label and returns.
	/// </summary>
	public void Set_BestMatch(List<PROTOCOL.COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO> a_List_BestMatchInfo)
	{
		this.Trans_NoData.gameObject.SetActive(false);
		if (a_List_BestMatchInfo.Count <= 0)
		{
			this.Trans_NoData.gameObject.SetActive(true);
			return;
		}
		List<object> list = new List<object>();
		for (int i = 0; i < a_List_BestMatchInfo.Count; i++)
		{
			list.Add(a_List_BestMatchInfo[i]);
		}
		this.Grid_BestMatch.RemoveRange(0, this.Grid_BestMatch._dataManager._TotalDataCount);
		this.Grid_BestMatch.InsertRange(this.Grid_BestMatch._dataManager._TotalDataCount, list);
	}
	/// <summary>
	/// Recomputes the last page as total / page size + 1: a total of 25 with page size 10 gives 25
	/// / 10 + 1 = 3. The no-data label shows only when this page has no rows, and the rows are
	/// appended after those already in the grid.
	/// </summary>
	public void Set_LeagueTable(int total_leaguetable_num, int page, List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> leaguetable_info)
	{
		this.Last_LeagueTable_Page = total_leaguetable_num / PVP_GuildBattleDlg.PVP_PAGE_LEAGUETABLE_NUM + 1;
		bool active = leaguetable_info.Count <= 0;
		this.Trans_NoData.gameObject.SetActive(active);
		List<object> list = new List<object>();
		for (int i = 0; i < leaguetable_info.Count; i++)
		{
			list.Add(leaguetable_info[i]);
		}
		this.Grid_LeagueTable.InsertRange(this.Grid_LeagueTable._dataManager._TotalDataCount, list);
	}
	/// <summary>
	/// Ignored while the dialog is hidden. It restarts the tick throttle so the next countdown
	/// refresh comes a full interval later. States 1, 2 and 5 always get the preparing view; states
	/// 3 and 4 get the join-battle view only when the manager reports this guild joined, and the
	/// preparing view otherwise. Other values change no view.
	/// </summary>
	private void Set_LeagueInfo(byte e_GuildBattleState)
	{
		if (!base.Visible)
		{
			return;
		}
		this.Trans_NoData.gameObject.SetActive(false);
		this.m_tickCount = PublicMethod.GetTick();
		string text = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_GuildBattle_Time_ToString();
		switch (e_GuildBattleState)
		{
		case 1:
		case 2:
		case 5:
			this.Set_LeagueInfo_Preparing(e_GuildBattleState, text);
			break;
		case 3:
			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin)
			{
				this.Set_LeagueInfo_JoinBattle(e_GuildBattleState);
			}
			else
			{
				this.Set_LeagueInfo_Preparing(e_GuildBattleState, text);
			}
			break;
		case 4:
			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin)
			{
				this.Set_LeagueInfo_JoinBattle(e_GuildBattleState);
			}
			else
			{
				this.Set_LeagueInfo_Preparing(e_GuildBattleState, text);
			}
			break;
		}
	}
	/// <summary>
	/// Shows the preparing view, then sets the countdown prefix, timer flag, button visibility and
	/// title for each state. Only states 1 and 5 show a button row: state 1 shows just the
	/// description, and state 5 shows the join button labelled with interface text 2184. Unknown
	/// states get interface title 1140 and no timer.
	/// </summary>
	private void Set_LeagueInfo_Preparing(byte e_GuildBattleState, string a_strTime)
	{
		this.m_League_Info_UI.Set_Active_UI(false);
		switch (e_GuildBattleState)
		{
		case 1:
			this.State_RemainTime_Setting("PvP", 124, true);
			this.State_Active_Setting(false, false, true, false);
			this.Set_Label_UI_Default("PvP", 687, a_strTime);
			break;
		case 2:
			this.State_RemainTime_Setting(string.Empty, 0, false);
			this.State_Active_Setting(false, false, false, false);
			break;
		case 3:
			this.State_RemainTime_Setting("PvP", 124, true);
			this.State_Active_Setting(false, false, false, false);
			break;
		case 4:
			this.State_RemainTime_Setting("PvP", 202, true);
			this.State_Active_Setting(false, false, false, false);
			this.Set_Label_UI_Default("PvP", 795, null);
			break;
		case 5:
		{
			string text = NTextManager.Instance.GetText("interface", 2184);
			this.m_League_Info_UI.Preparing_UI.Label_Join.text = text;
			this.State_RemainTime_Setting("PvP", 176, true);
			this.State_Active_Setting(true, false, false, false);
			this.Set_Label_UI_Default("PvP", 698, a_strTime);
			break;
		}
		default:
			this.m_League_Info_UI.Preparing_UI.Label_Title.text = NTextManager.Instance.GetText("interface", 1140);
			this.State_RemainTime_Setting(string.Empty, 0, false);
			this.State_Active_Setting(false, false, false, false);
			break;
		}
	}
	/// <summary>
	/// Shows the join-battle view. In state 3 it loads the saved general and asks the server
	/// whether this user already joined. In state 4 it shows the no-battle label when the manager
	/// reports IsExit, with text 203 when IsFreeWin and 204 otherwise. It switches to the
	/// in-progress layout when the user exited or joined, or when the guild is matched but the user
	/// has not joined. Guild chat is reloaded in every case.
	/// </summary>
	private void Set_LeagueInfo_JoinBattle(byte e_GuildBattleState)
	{
		this.m_League_Info_UI.Set_Active_UI(true);
		switch (e_GuildBattleState)
		{
		case 3:
			this.State_RemainTime_Setting("PvP", 124, true);
			this.Set_SelectGeneral_Info();
			NrTSingleton<PVP_GuildBattleManager>.Instance.Send_GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ();
			break;
		case 4:
			this.State_RemainTime_Setting("PvP", 124, true);
			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit)
			{
				this.m_League_Info_UI.JoinBattle_UI.Label_NoBattle.gameObject.SetActive(true);
				if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsFreeWin)
				{
					this.m_League_Info_UI.JoinBattle_UI.Label_NoBattle.text = NTextManager.Instance.GetText("PvP", 203);
				}
				else
				{
					this.m_League_Info_UI.JoinBattle_UI.Label_NoBattle.text = NTextManager.Instance.GetText("PvP", 204);
				}
			}
			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit || NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin)
			{
				this.m_League_Info_UI.JoinBattle_UI.Set_Active_UI(true);
			}
			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched && !NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin)
			{
				this.m_League_Info_UI.JoinBattle_UI.Set_Active_UI(true);
			}
			break;
		}
		List<ChatManager.tChatInfo> chatList = ChatManager.Instance.GetChatList(ChatManager.eChatType.CT_GUILD);
		this.DisplayChatList(chatList);
	}
	/// <summary>
	/// Handler for the user-join check: swaps the enter button for the cancel control when this
	/// user is already registered.
	/// </summary>
	public void Set_Active_Check_UserJoin(bool a_bIsExist)
	{
		this.m_League_Info_UI.JoinBattle_UI.Set_Active_JoinUser(a_bIsExist);
	}
	/// <summary>
	/// Passes the flag straight to the join-battle view's Set_Active_UI, where true selects the
	/// in-progress layout.
	/// </summary>
	public void Set_Active_Check_UI(bool a_bIsFailed)
	{
		this.m_League_Info_UI.JoinBattle_UI.Set_Active_UI(a_bIsFailed);
	}
	/// <summary>
	/// The first two flags set the preparing view's join and cancel buttons, and the third sets the
	/// description label.
	/// </summary>
	private void State_Active_Setting(bool a_bIsJoinActive, bool a_bIsCancelActive, bool a_bIsDescriptionActive, bool a_bIsSelectGeneralActive)
	{
		this.Active_Join_GuildBattle_Btn(a_bIsJoinActive, a_bIsCancelActive);
		this.m_League_Info_UI.Preparing_UI.Label_BtnDescription.gameObject.SetActive(a_bIsDescriptionActive);
	}
	/// <summary>
	/// A null or empty text type gives an empty prefix. The timer flag is stored so the per-tick
	/// refresh knows whether to run, and the labels are written once right away.
	/// </summary>
	private void State_RemainTime_Setting(string a_strSubTextType, int a_nSubTextKey, bool a_bIsTimeActive)
	{
		this.m_bIsTimeActive = a_bIsTimeActive;
		string a_strRemainTime = string.Empty;
		if (!string.IsNullOrEmpty(a_strSubTextType))
		{
			a_strRemainTime = NTextManager.Instance.GetText(a_strSubTextType, a_nSubTextKey);
		}
		this.Set_RemainTime_Label_UI(a_strRemainTime, this.m_bIsTimeActive);
	}
	/// <summary>
	/// Stores the prefix for later ticks. Both join-view countdowns get Get_RemainTime(true), and
	/// the preparing countdown gets the prefix, a space and Get_RemainTime(false).
	/// </summary>
	private void Set_RemainTime_Label_UI(string a_strRemainTime, bool IsTimeActive)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		this.m_strTimeMsg = a_strRemainTime;
		text = string.Format("{0}", NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime(true));
		text2 = string.Format("{0} {1}", a_strRemainTime, NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime(false));
		this.m_League_Info_UI.JoinBattle_UI.Label_RemainTime.text = text;
		this.m_League_Info_UI.JoinBattle_UI.Label_EndRemainTime.text = text;
		this.m_League_Info_UI.Preparing_UI.Label_RemainTime.text = text2;
	}
	/// <summary>
	/// Releases button check 3 on every reply, including empty ones. An empty user list shows the
	/// no-data label and no form is opened. Otherwise the result form is opened first and then
	/// given the data.
	/// </summary>
	private void Open_PVPGuildBattle_ResultDlg(PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo, List<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> a_listData)
	{
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(3);
		this.Trans_NoData.gameObject.SetActive(false);
		if (a_listData.Count <= 0)
		{
			this.Trans_NoData.gameObject.SetActive(true);
			return;
		}
		PVP_GuildBattle_ResultDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_GuildBattle_ResultDlg>("PVP_GuildWar_BattleResult2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
			uIForm.Set_Data(a_ResultInfo, a_listData);
		}
	}
	/// <summary>
	/// Sets the preparing view's join and cancel buttons independently.
	/// </summary>
	public void Active_Join_GuildBattle_Btn(bool isActive, bool isCancelActive)
	{
		this.m_League_Info_UI.Preparing_UI.Btn_Join.gameObject.SetActive(isActive);
		this.m_League_Info_UI.Preparing_UI.Btn_Join_Cancel.gameObject.SetActive(isCancelActive);
	}
	/// <summary>
	/// Loads the title text, replaces its "param" placeholder with a_strParam through the text
	/// parser, and puts the result in the title. The description is always PvP text 126.
	/// </summary>
	public void Set_Label_UI_Default(string a_strTextType, int a_strTextKey, string a_strParam)
	{
		string input = NTextManager.Instance.GetText(a_strTextType, a_strTextKey);
		string empty = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
		{
			input,
			"param",
			a_strParam
		});
		this.m_League_Info_UI.Preparing_UI.Label_Title.text = empty;
		this.m_League_Info_UI.Preparing_UI.Label_BtnDescription.text = NTextManager.Instance.GetText("PvP", 126);
	}
	/// <summary>
	/// Picks the join button text by sign-up status and rank: not joined uses 1142 or 1144, joined
	/// uses 1143 or 1675, with the first of each pair when the user outranks. The title uses PvP
	/// text 687 or 688 with the battle time in its "param" placeholder. The description is 126 or
	/// 699, and the join and cancel labels both get the same text.
	/// </summary>
	public void Set_Label_UI(bool isJoin, bool isOverRanker)
	{
		string text = string.Empty;
		string text2 = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_GuildBattle_Time_ToString();
		if (!isJoin)
		{
			if (isOverRanker)
			{
				text = NTextManager.Instance.GetText("Interface", 1142);
			}
			else
			{
				text = NTextManager.Instance.GetText("Interface", 1144);
			}
			string input = NTextManager.Instance.GetText("PvP", 687);
			string empty = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
			{
				input,
				"param",
				text2
			});
			this.m_League_Info_UI.Preparing_UI.Label_Title.text = empty;
			this.m_League_Info_UI.Preparing_UI.Label_BtnDescription.text = NTextManager.Instance.GetText("PvP", 126);
		}
		else
		{
			if (isOverRanker)
			{
				text = NTextManager.Instance.GetText("Interface", 1143);
			}
			else
			{
				text = NTextManager.Instance.GetText("Interface", 1675);
			}
			string input2 = NTextManager.Instance.GetText("PvP", 688);
			string empty2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
			{
				input2,
				"param",
				text2
			});
			this.m_League_Info_UI.Preparing_UI.Label_Title.text = empty2;
			this.m_League_Info_UI.Preparing_UI.Label_BtnDescription.text = NTextManager.Instance.GetText("PvP", 699);
		}
		this.m_League_Info_UI.Preparing_UI.Label_Join.text = text;
		this.m_League_Info_UI.Preparing_UI.Label_Join_Cancel.text = text;
	}
	/// <summary>
	/// A saved kind of 0 means no general has been picked, so kind 1021 is used instead.
	/// </summary>
	public void Set_SelectGeneral_Info()
	{
		int num = GlobalFunc.Get_PVP_SelectGeneralKind();
		if (num == 0)
		{
			num = 1021;
		}
		this.Set_SelectGeneral_Info(num);
	}
	/// <summary>
	/// Stores the kind for the user-join packet and re-checks the status toggle if that tab is
	/// shown. It fills the name, the first general skill's name and icon, and the nation from the
	/// unit, magic and PvP make-unit tables. The portrait atlas is loaded from QuestPortrait by
	/// pot_image, and the sprite changes only when that object and its UIAtlas both exist.
	/// </summary>
	public void Set_SelectGeneral_Info(int a_nSelectGeneral)
	{
		this.m_nSelectGeneral = a_nSelectGeneral;
		if (this.eState == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO)
		{
			this.dic_UITypeInfo[PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle.value = true;
		}
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(a_nSelectGeneral, BaseTable.NrUnitInfoType.GENERAL);
		BaseTable.NrMagicInfo nrMagicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(nrUnitInfo.GeneralSkill1, GameDef.eBattleType.PVP);
		BaseTable.NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(a_nSelectGeneral, GameDef.eBattleType.PVP);
		this.m_League_Info_UI.JoinBattle_UI.Label_General_Name.text = nrUnitInfo.Name;
		this.m_League_Info_UI.JoinBattle_UI.Label_General_Skill_Name.text = NTextManager.Instance.GetText(nrMagicInfo.NAME_LANG_TYPE, nrMagicInfo.NAME_LANG_IDX, string.Empty);
		this.m_League_Info_UI.JoinBattle_UI.Sprite_General_Skill.spriteName = nrMagicInfo.MAGIC_IMAGE;
		this.m_League_Info_UI.JoinBattle_UI.Label_Nation_Name.text = NTextManager.Instance.GetText("PvP", nrPvPMakeUnitInfo.text_nation, string.Empty);
		string str = string.Format("ArtResources/UI/QuestPortrait/{0}", nrPvPMakeUnitInfo.pot_image);
		GameObject gameObject = TsLoaderManager.Instance.Load_Object(str, TsLoadRequest.LoadType.None);
		if (null != gameObject)
		{
			UIAtlas component = gameObject.GetComponent<UIAtlas>();
			if (null != component)
			{
				this.m_League_Info_UI.JoinBattle_UI.Sprite_General.atlas = component;
				this.m_League_Info_UI.JoinBattle_UI.Sprite_General.spriteName = nrPvPMakeUnitInfo.pot_image;
			}
		}
	}
	/// <summary>
	/// Clears the chat list and adds each entry through the single-entry overload, in list order.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_InfoList)
	{
		this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.Clear();
		for (int i = 0; i < Chat_InfoList.Count; i++)
		{
			this.DisplayChatList(Chat_InfoList[i]);
		}
	}
	/// <summary>
	/// On first use it binds the "ScrollBar" child to the text list, then enables it and moves it
	/// to 0. Entries with no user name are skipped after that reset. Otherwise it shows "[ name ]
	/// message", with both parts coloured by the entry's chat type, and moves the bar to 1 after
	/// adding the line.
	/// </summary>
	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		if (null == this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar)
		{
			UIProgressBar value = null;
			UIForm.BindControl<UIProgressBar>(this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.transform, ref value, "ScrollBar", 0);
			this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar = value;
		}
		this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar.enabled = true;
		this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar.value = 0f;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		if (Chat_Info.UserName == null)
		{
			return;
		}
		empty = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
		empty2 = TKString.NEWString(Chat_Info.szMsg);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref empty);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref empty2);
		empty3 = string.Format("{0} {1}", empty, empty2);
		this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.Add(empty3);
		this.m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar.value = 1f;
	}
}
