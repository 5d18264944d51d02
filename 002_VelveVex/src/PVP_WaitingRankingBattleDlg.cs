/*
 * Waiting screen for ranked-battle matching. Open shows either a ping-limit notice or an
 * elapsed-time counter, records the start time and fills the chat list. Update then refreshes the
 * counter every frame while ranked play is open. Every way of leaving, whether close, cancel or
 * back, sends a cancel request for the ranking battle first.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using System.Collections.Generic;
using UnityEngine;

public class PVP_WaitingRankingBattleDlg : UIForm
{
	private UIButtonEx m_Button_Close;

	private UIButtonEx m_Button_Pre;

	private UIButtonEx m_Button_Cancel;

	private UIButtonEx m_Button_ChatOpen;

	private UILabel m_Label_CountNum;

	private UITextList m_TextList_Chat;

	private Transform m_Trans_PingLimit;

	/// <summary>
	/// Time.realtimeSinceStartup taken at Open. It is unaffected by time scale and is the base for
	/// the elapsed counter.
	/// </summary>
	private float m_fTime;

	public override void BindUIControls()
	{
		base.BindUIControls();
		Transform transform = this.UIObject.transform.FindChild("Win");
		UIForm.BindControl<UIButtonEx>(transform, ref this.m_Button_Close, "Button_Close");
		UIForm.BindControl<UIButtonEx>(transform, ref this.m_Button_Pre, "Button_Pre");
		// The Btn_RoomMake button is wired to Close, so it acts as the cancel button.
		UIForm.BindControl<UIButtonEx>(this.UIObject.transform, ref this.m_Button_Cancel, "Btn_RoomMake");
		transform = this.UIObject.transform.FindChild("RoomListArea");
		UIForm.BindControl<UILabel>(transform, ref this.m_Label_CountNum, "Label_CountNum");
		transform = this.UIObject.transform.FindChild("Chat");
		UIForm.BindControl<UIButtonEx>(transform, ref this.m_Button_ChatOpen, "Button_OpenChat");
		UIForm.BindControl<UITextList>(transform, ref this.m_TextList_Chat, "DragPanel");
		this.m_Trans_PingLimit = NkUtil.GetChildNoRecursive(this.UIObject.transform, "PingLimit");
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		UIForm.BindEvent(this.m_Button_Close, new EventDelegate.Callback(this.Close));
		UIForm.BindEvent(this.m_Button_Pre, new EventDelegate.Callback(this.OnClick_Pre));
		UIForm.BindEvent(this.m_Button_Cancel, new EventDelegate.Callback(this.Close));
		UIForm.BindEvent(this.m_Button_ChatOpen, new EventDelegate.Callback(this.OnClickChatOpen));
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Open()
	{
		base.Open();
		this.Set_OpenFailedUI();
		this.m_fTime = Time.realtimeSinceStartup;
		List<ChatManager.tChatInfo> currentChatList = ChatManager.Instance.GetCurrentChatList();
		this.DisplayChatList(currentChatList);
	}

	/// <summary>
	/// Exactly one of the ping-limit notice and the counter is visible, depending on
	/// PVP_PingManager.RankOpen.
	/// </summary>
	private void Set_OpenFailedUI()
	{
		this.m_Trans_PingLimit.gameObject.SetActive(!NrTSingleton<PVP_PingManager>.Instance.RankOpen);
		this.m_Label_CountNum.gameObject.SetActive(NrTSingleton<PVP_PingManager>.Instance.RankOpen);
	}

	/// <summary>
	/// The cancel request goes out before the form closes, for both the close and cancel buttons.
	/// </summary>
	public override void Close()
	{
		this.Send_Cancel_GS_PVP_RANKINGBATTLE_REQ();
		base.Close();
	}

	/// <summary>
	/// Sends the cancel and opens the ranking start dialog. It then calls base.Close rather than
	/// this.Close, so the cancel is not sent a second time.
	/// </summary>
	public void OnClick_Pre()
	{
		this.Send_Cancel_GS_PVP_RANKINGBATTLE_REQ();
		PVP_RankingStartDlgNew uIForm = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlgNew>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.Open();
		}
		base.Close();
	}

	/// <summary>
	/// Sends the ranking-battle request with byCancel set to 1. It also releases button check 1,
	/// stops the debug macro and clears IsStartRankingBattle.
	/// </summary>
	private void Send_Cancel_GS_PVP_RANKINGBATTLE_REQ()
	{
		PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_REQ gS_PVP_RANKINGBATTLE_REQ = new PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_REQ();
		gS_PVP_RANKINGBATTLE_REQ.byCancel = 1;
		gS_PVP_RANKINGBATTLE_REQ.byBattleType = 0;
		gS_PVP_RANKINGBATTLE_REQ.SelectGeneral = 1021;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, gS_PVP_RANKINGBATTLE_REQ);
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(1);
		DebugMacro.Instance.Set_Macro_Start(false);
		DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_None);
		RankingBattleAdviceManager.Instance.IsStartRankingBattle = false;
	}

	/// <summary>
	/// While ranked play is open, shows the whole seconds since Open in the "num" placeholder of
	/// Interface text 1113. A start at 10.2 and a current time of 75.9 gives 65.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (!NrTSingleton<PVP_PingManager>.Instance.RankOpen)
		{
			return;
		}
		string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1113", string.Empty);
		string text2 = string.Empty;
		int num = (int)(Time.realtimeSinceStartup - this.m_fTime);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, text, "num", num);
		this.m_Label_CountNum.text = string.Format("{0:D0}", text2);
	}

	/// <summary>
	/// Clears the list and re-adds each entry in order.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_InfoList)
	{
		this.m_TextList_Chat.Clear();
		for (int i = 0; i < Chat_InfoList.Count; i++)
		{
			this.DisplayChatList(Chat_InfoList[i]);
		}
	}

	/// <summary>
	/// Binds the list's "ScrollBar" child the first time it is missing. It then formats the entry
	/// as "[ name ] message", with each part colored by chat type, appends it and moves the scroll
	/// bar to 1.
	/// </summary>
	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		if (null == this.m_TextList_Chat.scrollBar)
		{
			UIProgressBar scrollBar = null;
			UIForm.BindControl<UIProgressBar>(this.m_TextList_Chat.transform, ref scrollBar, "ScrollBar");
			this.m_TextList_Chat.scrollBar = scrollBar;
		}
		this.m_TextList_Chat.scrollBar.enabled = true;
		this.m_TextList_Chat.scrollBar.value = 0f;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		// Entries without a user name are dropped after the scroll bar was reset to 0.
		if (Chat_Info.UserName == null)
		{
			return;
		}
		empty = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
		empty2 = TKString.NEWString(Chat_Info.szMsg);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref empty);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref empty2);
		empty3 = string.Format("{0} {1}", empty, empty2);
		this.m_TextList_Chat.Add(empty3);
		this.m_TextList_Chat.scrollBar.value = 1f;
	}

	/// <summary>
	/// Opens the full-mode chat list.
	/// </summary>
	private void OnClickChatOpen()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	public void Do_Next_Step()
	{
	}
}
