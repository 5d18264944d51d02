/*
 * Runs a chat window with per-channel message grids, a send box and a target picker, all bound to
 * named children of the form's UI object. BindUIControls finds the controls, BindUIEvents wires
 * them, and Open checks which battle dialogs are visible to decide which tabs and targets appear
 * before showing the current ChatManager view. Messages arrive through DisplayChatList, whose
 * coroutines wait on ChatManager flags and then write into the grid chosen from
 * ChatManager.Instance.ChatViewType at that moment. Sending goes through OnClickChatEnter, which
 * checks for empty text, channel rights, length, word filtering and repeated messages before
 * handing the text to ChatManager. ChatViewType and the index of the visible target checkbox keep
 * the active tab, send target and grid in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ScrollGrid;
using ValtaNix;
public class ChatDlg : UIForm {
	public const string UI_NAME = "Chat6";
	private const string CONTENT_NAME = "ChatContent_New2";
	/// <summary>
	/// Together with LIMIT_CHAT_CONDITION_CNT, this sets the repeat window in LimitChatCheck, in
	/// seconds of Time.realtimeSinceStartup counted from the first repeat.
	/// </summary>
	private const float LIMIT_CHAT_CONDITION_TIME = 60f;
	/// <summary>
	/// The repeat count that triggers a block when it is reached inside the time window.
	/// </summary>
	private const int LIMIT_CHAT_CONDITION_CNT	= 5;
	/// <summary>
	/// Size of the tab, target checkbox and target button arrays. Their slots are indexed by a mix
	/// of ChatManager.eChatType values and eGridType values, and any slot with no bound control
	/// stays null.
	/// </summary>
	private const int CHAT_TYPE_MAX = 12;
	public enum eChatType {
		NORMAL = 0,
		REPLAY = 10,
	}
	/// <summary>
	/// Indexes the grid, content and notice arrays, which are all GT_MAX (5) long. ChangeGridType
	/// turns a chat type into one of these values.
	/// </summary>
	public enum eGridType {
		GT_NONE = 0,
		GT_ALL,
		GT_GUILD,
		GT_BATTLEROOM,
		GT_PARTY,
		GT_MAX,
	}

	/// <summary>
	/// One scroll view is shared by all grids, while the grid and content arrays are indexed by
	/// eGridType.
	/// </summary>
	struct tDragPanel {
		public Transform[]			Trans_ChatContent;
		public UIScrollViewEx		ScrollView;
		public ScrollGrid.CustomGrid[]		ChatGrid;
	}
	struct tInputContents {
		public Transform	Trans_InputContents;
		public CustomUIInput InputLabel;			//	채팅 입력 창
		public UILabel		NonChatLabel;			//	길드가 없으면 나타나며 입력이 되지 않음
		public UIButton[]	Checkbox_To;			//	좌측하단에 ~님을 선택하는 체크 박스들
		public UIButtonEx	Btn_ChatEnter;			//	채팅 입력 버튼

		public Transform	Trans_SelectTarget;		//	~님을 선택하면 나타남
		public UIButton[]	Btn_SelectTarget;		//	~님의 버튼들
	}
	struct tNotice {
		public Transform	Trans_Notice;			//	공청회 등 알림이 떴을때 상단에 나타남
		public UILabel		Label_Name;
		public UILabel		Label_Chat;
	}
	struct tTab {
		public Transform	Trans_Tab;
		public UIGrid		Grid_Tab;
		public UIButton[]	Btn_Tab;				//	길드라벨일때 길드채팅으로, 버튼이로 클릭이 가능한지를 위해
		public UIToggle[]	Toggle_Tab;				//	탭 토클로 실제 선택된 탭
	}
	struct tTitle {
		public Transform	Trans_Title;
		public UIButton		Bnt_Close;
	}

	private tDragPanel		m_tDragPanel;
	private tInputContents	m_tInputContents;
	/// <summary>
	/// Holds one notice banner per grid type. Only GT_ALL, GT_GUILD and GT_PARTY are bound, and
	/// GT_ALL has no name label, so code must check each member for null.
	/// </summary>
	private tNotice[]		m_tNotice = new tNotice[(int)eGridType.GT_MAX];
	private tTab			m_tTab;
	private tTitle			m_tTilte;

	private bool			m_bInterfaceInit;

	private	ChatManager.eChatType	m_eToChatType;
	private bool			m_bBattleLobby;							// 대기실
	private bool			m_bBattleRoom;							// 결과실				
	private	PVP_FreeRoomDlg			m_PVP_FreeRoomDlg;
	private PVP_BattleResultAllDlg	m_PVP_BattleResultAllDlg;

	/// <summary>
	/// Time.realtimeSinceStartup at the first repeat of m_strPreChatMsg. LimitChatCheck measures
	/// the window from here.
	/// </summary>
	private float			m_fStartInputTime;
	/// <summary>
	/// The last text that passed LimitChatCheck, which is compared with the next send.
	/// </summary>
	private string			m_strPreChatMsg;
	/// <summary>
	/// Counts how many times in a row the text matched m_strPreChatMsg. It resets on a different
	/// text or after a block.
	/// </summary>
	private int				m_iIdenticalCnt;

	/// <summary>
	/// Must run before BindUIEvents and Init, which read the arrays filled here. Only the GT_ALL,
	/// GT_GUILD and GT_BATTLEROOM grids are bound, so the GT_NONE and GT_PARTY slots stay null and
	/// every later loop over the grids skips them.
	/// </summary>
	public override void BindUIControls () {
		m_tDragPanel.ChatGrid = new ScrollGrid.CustomGrid[(int)eGridType.GT_MAX];
		m_tDragPanel.Trans_ChatContent = new Transform[(int)eGridType.GT_MAX];

		BindControl<UIScrollViewEx>( this.UIObject.transform, ref m_tDragPanel.ScrollView, "DragPanel" );
		BindControl<ScrollGrid.CustomGrid>( m_tDragPanel.ScrollView.transform.transform, ref m_tDragPanel.ChatGrid[(int)eGridType.GT_ALL], "ChatGrid" );
		BindControl<ScrollGrid.CustomGrid>( m_tDragPanel.ScrollView.transform, ref m_tDragPanel.ChatGrid[(int)eGridType.GT_GUILD], "GuildChatGrid" );
		BindControl<ScrollGrid.CustomGrid>( m_tDragPanel.ScrollView.transform, ref m_tDragPanel.ChatGrid[(int)eGridType.GT_BATTLEROOM], "BattleRoomChatGrid" );

		for( int i = 0; i < (int)eGridType.GT_MAX; ++i ) {
			if( m_tDragPanel.ChatGrid[i] == null ) {
				continue;
			}
			// Each bound grid needs a child named CONTENT_NAME. That child gets a CGF_ChatDlg
			// component and becomes the item template passed to the grid's Init in InitGridList.
			m_tDragPanel.Trans_ChatContent[i] = NkUtil.GetChildNoRecursive( m_tDragPanel.ChatGrid[i].gameObject.transform, CONTENT_NAME );
			m_tDragPanel.Trans_ChatContent[i].gameObject.AddComponent<CGF_ChatDlg>();
		}

		m_tInputContents.Trans_InputContents = NkUtil.GetChildNoRecursive( UIObject.transform, "InputContents" );
		m_tInputContents.Checkbox_To =  new UIButton[CHAT_TYPE_MAX];
		// The visible checkbox in this array marks the send target, as read by GetToChatActive.
		// Slots 3 and 4 come from eGridType values and the others from ChatManager.eChatType.
		BindControl<UIButton>( m_tInputContents.Trans_InputContents, ref m_tInputContents.Checkbox_To[(int)ChatManager.eChatType.CT_ALL], "Checkbox_ToChatAll" );
		BindControl<UIButton>( m_tInputContents.Trans_InputContents, ref m_tInputContents.Checkbox_To[(int)ChatManager.eChatType.CT_GUILD], "Checkbox_ToChatGuild" );
		BindControl<UIButton>( m_tInputContents.Trans_InputContents, ref m_tInputContents.Checkbox_To[(int)eGridType.GT_BATTLEROOM], "Checkbox_ToMakeRoom" );
		BindControl<UIButton>( m_tInputContents.Trans_InputContents, ref m_tInputContents.Checkbox_To[(int)eGridType.GT_PARTY], "Checkbox_ToBattleRoom" );
		BindControl<UIButtonEx>( m_tInputContents.Trans_InputContents, ref m_tInputContents.Btn_ChatEnter, "Button_ChatEnter" );

		m_tInputContents.Trans_SelectTarget = NkUtil.GetChildNoRecursive( m_tInputContents.Trans_InputContents, "SelectTarget" );
		m_tInputContents.Btn_SelectTarget = new UIButton[CHAT_TYPE_MAX];
		BindControl<UIButton>( m_tInputContents.Trans_SelectTarget, ref m_tInputContents.Btn_SelectTarget[(int)ChatManager.eChatType.CT_ALL], "Label_ToAll" );
		BindControl<UIButton>( m_tInputContents.Trans_SelectTarget, ref m_tInputContents.Btn_SelectTarget[(int)ChatManager.eChatType.CT_GUILD], "Label_ToGuild" );
		BindControl<UIButton>( m_tInputContents.Trans_SelectTarget, ref m_tInputContents.Btn_SelectTarget[(int)eGridType.GT_BATTLEROOM], "Label_ToMakeRoom" );
		BindControl<UIButton>( m_tInputContents.Trans_SelectTarget, ref m_tInputContents.Btn_SelectTarget[(int)eGridType.GT_PARTY], "Label_ToBattleRoom" );
		// The target picker starts hidden and is opened by OnclickToChatChange.
		m_tInputContents.Trans_SelectTarget.gameObject.SetActive( false );

		BindControl<CustomUIInput>( m_tInputContents.Trans_InputContents, ref m_tInputContents.InputLabel, "Input" );
		BindControl<UILabel>( m_tInputContents.Trans_InputContents, ref m_tInputContents.NonChatLabel, "NoGuildLabel" );
		// Keeps typed chat on a single line.
		UILabel cLabel = m_tInputContents.InputLabel.transform.Find( "Label" ).GetComponent<UILabel>();
		cLabel.maxLineCount = 1;

		m_tTab.Trans_Tab = NkUtil.GetChildNoRecursive( UIObject.transform, "Tab" );
		m_tTab.Grid_Tab = m_tTab.Trans_Tab.GetComponent<UIGrid>();
		m_tTab.Btn_Tab = new UIButton[CHAT_TYPE_MAX];
		BindControl<UIButton>( m_tTab.Trans_Tab, ref m_tTab.Btn_Tab[(int)ChatManager.eChatType.CT_ALL], "Checkbox_ChatAll" );
		BindControl<UIButton>( m_tTab.Trans_Tab, ref m_tTab.Btn_Tab[(int)ChatManager.eChatType.CT_GUILD], "Checkbox_ChatGuild" );
		BindControl<UIButton>( m_tTab.Trans_Tab, ref m_tTab.Btn_Tab[(int)eGridType.GT_BATTLEROOM], "Checkbox_MakeRoom" );
		BindControl<UIButton>( m_tTab.Trans_Tab, ref m_tTab.Btn_Tab[(int)eGridType.GT_PARTY], "Checkbox_BattleRoom" );
		m_tTab.Toggle_Tab = new UIToggle[CHAT_TYPE_MAX];
		// Toggles are bound at the same slots and from the same objects as Btn_Tab. GetTabActive
		// relies on this when it reads the toggle at each bound button slot.
		BindControl<UIToggle>( m_tTab.Trans_Tab, ref m_tTab.Toggle_Tab[(int)ChatManager.eChatType.CT_ALL], "Checkbox_ChatAll" );
		BindControl<UIToggle>( m_tTab.Trans_Tab, ref m_tTab.Toggle_Tab[(int)ChatManager.eChatType.CT_GUILD], "Checkbox_ChatGuild" );
		BindControl<UIToggle>( m_tTab.Trans_Tab, ref m_tTab.Toggle_Tab[(int)eGridType.GT_BATTLEROOM], "Checkbox_MakeRoom" );
		BindControl<UIToggle>( m_tTab.Trans_Tab, ref m_tTab.Toggle_Tab[(int)eGridType.GT_PARTY], "Checkbox_BattleRoom" );

		m_tTilte.Trans_Title = NkUtil.GetChildNoRecursive( UIObject.transform, "Title" );
		BindControl<UIButton>( m_tTilte.Trans_Title, ref m_tTilte.Bnt_Close, "CloseButton" );

		// The general notice binds only a chat label, while the guild and party notices also bind
		// a name label.
		m_tNotice[(int)eGridType.GT_ALL].Trans_Notice = NkUtil.GetChildNoRecursive( UIObject.transform, "Notice" );
		BindControl( m_tNotice[(int)eGridType.GT_ALL].Trans_Notice, ref m_tNotice[(int)eGridType.GT_ALL].Label_Chat, "Label_chat" );

		m_tNotice[(int)eGridType.GT_GUILD].Trans_Notice = NkUtil.GetChildNoRecursive( UIObject.transform, "GuildNotice" );
		BindControl( m_tNotice[(int)eGridType.GT_GUILD].Trans_Notice, ref m_tNotice[(int)eGridType.GT_GUILD].Label_Name, "Label_name" );
		BindControl( m_tNotice[(int)eGridType.GT_GUILD].Trans_Notice, ref m_tNotice[(int)eGridType.GT_GUILD].Label_Chat, "Label_chat" );

		m_tNotice[(int)eGridType.GT_PARTY].Trans_Notice = NkUtil.GetChildNoRecursive( UIObject.transform, "PartyNotice" );
		BindControl( m_tNotice[(int)eGridType.GT_PARTY].Trans_Notice, ref m_tNotice[(int)eGridType.GT_PARTY].Label_Name, "Label_name" );
		BindControl( m_tNotice[(int)eGridType.GT_PARTY].Trans_Notice, ref m_tNotice[(int)eGridType.GT_PARTY].Label_Chat, "Label_chat" );

		// The check is keyed on Label_Chat, so every bound notice starts empty and hidden until
		// SetNoticeActive picks one.
		for( int i = 0; i < (int)eGridType.GT_MAX; ++i ) {
			if( m_tNotice[i].Label_Chat == null ) {
				continue;
			}
			m_tNotice[i].Label_Chat.text = string.Empty;
			m_tNotice[i].Trans_Notice.gameObject.SetActive( false );
		}
	}

	public override void BindUIEvents () {
		// Pressing Return in the input and clicking the enter button both run OnClickChatEnter.
		EventDelegate.Add( m_tInputContents.InputLabel.onSubmit, OnClickChatEnter );
		m_tInputContents.InputLabel.onReturnKey = CustomUIInput.OnReturnKey.Submit;
		BindEvent( m_tInputContents.Btn_ChatEnter, OnClickChatEnter );

		BindEvent( m_tInputContents.Checkbox_To[(int)ChatManager.eChatType.CT_ALL], OnclickToChatChange );
		BindEvent( m_tInputContents.Checkbox_To[(int)ChatManager.eChatType.CT_GUILD], OnclickToChatChange );
		BindEvent( m_tInputContents.Checkbox_To[(int)eGridType.GT_BATTLEROOM], OnclickToChatChange );
		BindEvent( m_tInputContents.Checkbox_To[(int)eGridType.GT_PARTY], OnclickToChatChange );
		BindEvent( m_tInputContents.Btn_SelectTarget[(int)ChatManager.eChatType.CT_ALL], OnClickToChatAll );
		BindEvent( m_tInputContents.Btn_SelectTarget[(int)ChatManager.eChatType.CT_GUILD], OnClickToChatGuild );
		BindEvent( m_tInputContents.Btn_SelectTarget[(int)eGridType.GT_BATTLEROOM], OnClickToChatMakeRoom );
		BindEvent( m_tInputContents.Btn_SelectTarget[(int)eGridType.GT_PARTY], OnClickToChatBattleRoom );

		BindEvent( m_tTilte.Bnt_Close, Close );

		BindEvent( m_tTab.Btn_Tab[(int)ChatManager.eChatType.CT_ALL], OnClickTabAll );
		BindEvent( m_tTab.Btn_Tab[(int)ChatManager.eChatType.CT_GUILD], OnClickTabGuild );
		BindEvent( m_tTab.Btn_Tab[(int)eGridType.GT_BATTLEROOM], OnClickTabMakeRoom );
		BindEvent( m_tTab.Btn_Tab[(int)eGridType.GT_PARTY], OnClickTabBattleRoom );
	}


	public override void Init () {
		base.Init();

		// Hides the template content objects so that only the items the grids build from them are
		// seen.
		for( int i = 0; i < (int)eGridType.GT_MAX; ++i ) {
			if( m_tDragPanel.ChatGrid[i] == null ) {
				continue;
			}
			m_tDragPanel.Trans_ChatContent[i].gameObject.SetActive( false );
		}
	}


	public override void SetControl () {
			
	}

	public override void Update () {

	}
		
	public override void Open () {
		// Visible is compared with this constant, so a battle state counts only when its dialog is
		// both found and visible.
		const bool bMultipleCheck = true;
		base.Open();

		m_PVP_FreeRoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>( "PVP_FreeRoom2" );
		m_PVP_BattleResultAllDlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "pvp_battleresultall2" );

		// Lobby state comes from the free-room dialog and room state from the battle-result
		// dialog. Both can be true, and then the room branch runs second, so its CT_BATTLEROOM
		// view wins.
		m_bBattleLobby	= ( m_PVP_FreeRoomDlg != null && m_PVP_FreeRoomDlg.Visible == bMultipleCheck );
		m_bBattleRoom	= ( m_PVP_BattleResultAllDlg != null && m_PVP_BattleResultAllDlg.Visible == bMultipleCheck );
		if( m_bBattleLobby ) {
			ChatManager.Instance.PreChatViewType = ChatManager.Instance.PreChatViewType;
			ChatManager.Instance.ChatViewType = ChatManager.Instance.PreChatViewType;
		}
		if( m_bBattleRoom ) {
			ChatManager.Instance.PreChatViewType = ChatManager.Instance.PreChatViewType;
			ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_BATTLEROOM;
		}

		// The lobby and room target buttons and tabs appear only in their own state. The guild tab
		// also needs ChatManager.Instance.IsGuild.
		SetBtnTargetActive( (int)eGridType.GT_BATTLEROOM, m_bBattleLobby );
		SetBtnTargetActive( (int)eGridType.GT_PARTY, m_bBattleRoom );

		SetTabActive( (int)ChatManager.eChatType.CT_GUILD, ChatManager.Instance.IsGuild );
		SetTabActive( (int)eGridType.GT_BATTLEROOM, m_bBattleLobby );
		SetTabActive( (int)eGridType.GT_PARTY, m_bBattleRoom );

		// The same ChatViewType index drives the target checkbox, the tab toggle, the notice and
		// the grid, so opening shows one consistent channel.
		SetToChatActive( (int)ChatManager.Instance.ChatViewType, true );
		SetTabToggleActive( (int)ChatManager.Instance.ChatViewType );
		SetNoticeActive( (int)ChatManager.Instance.ChatViewType, true );
		SetGridActive( (int)ChatManager.Instance.ChatViewType );
		ChatManager.Instance.IsGuildChatCheck = false;

		// Runs after tab visibility changes so the grid lays out the tabs again.
		m_tTab.Grid_Tab.Reposition();
	}

    /// <summary>
    /// Fills the GT_ALL, GT_GUILD and GT_BATTLEROOM grids from ChatManager's stored lists.
    /// CT_BATTLEROOM reaches GT_BATTLEROOM through ChangeGridType.
    /// </summary>
    public override void OpenInitialize()
    {
        base.OpenInitialize();

        InitGridList(ChatManager.eChatType.CT_ALL);
        InitGridList(ChatManager.eChatType.CT_GUILD);
        InitGridList(ChatManager.eChatType.CT_BATTLEROOM);
     }


    /// <summary>
    /// Copies the chat records into a List&lt;object&gt; because the grid's Init takes objects, and
    /// passes the grid's content template for building items. eType must map to a grid that
    /// BindUIControls bound.
    /// </summary>
    private void InitGridList(ChatManager.eChatType eType)
    {
        List<ChatManager.tChatInfo> ChatInfo = new List<ChatManager.tChatInfo>();
        ChatInfo = ChatManager.Instance.GetChatViewList(eType);

        eGridType iGridType = ChangeGridType(eType);

        List<object> ObjectList = new List<object>();
        for (int i = 0; i < ChatInfo.Count; ++i)
            ObjectList.Add(ChatInfo[i]);

        m_tDragPanel.ChatGrid[(int)iGridType].Init(ObjectList, m_tDragPanel.Trans_ChatContent[(int)iGridType].gameObject);
    }

	public override void Close () {
		base.Close();
		ChatManager.Instance.RenderChatList( ChatManager.eChatMode.CM_NONE, true );
		ChatManager.Instance.IsGuildChatCheck = false;
	}
		
	public override void Hide () {
		base.Hide();
	}
		
	public override void Show () {
		base.Show();
	}
	/// <summary>
	/// Appends one message to the grid of the current view. The work runs in a coroutine, so the
	/// grid changes one or more frames later.
	/// </summary>
	public void DisplayChatList( ChatManager.tChatInfo ChatInfo, bool bReposition = true )
	{
		StartCoroutine( DisplayChatList_Coroutine(ChatInfo,bReposition));
	}
		
	/// <summary>
	/// Waits while ChatManager.Instance.IsStartGuildChatInfo is set, then one more frame. The grid
	/// is picked from ChatViewType after the wait, so a view change in the meantime sends the
	/// message to the new view's grid. Inserting at _TotalDataCount places it after the last item.
	/// </summary>
	private IEnumerator DisplayChatList_Coroutine(ChatManager.tChatInfo ChatInfo, bool bReposition)
	{
		while( ChatManager.Instance.IsStartGuildChatInfo )
			yield return true;

		yield return true;
		
		int iGridType = (int)ChangeGridType(ChatManager.Instance.ChatViewType);
		ScrollGrid.CustomGrid RenderGrid = m_tDragPanel.ChatGrid[iGridType];
		List<object>	ObjectList = new List<object>();
        ObjectList.Add(ChatInfo);
        RenderGrid.InsertRange(RenderGrid._dataManager._TotalDataCount, ObjectList);

		// A bottom pivot plus ResetPosition scrolls the view so the newest line at the bottom is
		// shown.
		if( bReposition ) {
			m_tDragPanel.ScrollView.contentPivot = UIWidget.Pivot.Bottom;
			m_tDragPanel.ScrollView.ResetPosition();
		}

		// Runs after each display, once the grid has been updated.
		ChatManager.Instance.SetChatCheckTime();
	}

	/// <summary>
	/// Replaces the current view's grid content with the whole list, again through a coroutine.
	/// </summary>
	public void DisplayChatList( List<ChatManager.tChatInfo> ChatInfoList, bool bReposition = true )
	{
		StartCoroutine( DisplayChatList_Coroutine(ChatInfoList,bReposition));
	}

	/// <summary>
	/// Clears the grid with RemoveRange over its full count, then inserts each record at its own
	/// index i, which keeps the list order. The single ObjectList is reused and cleared after each
	/// insert.
	/// </summary>
	private IEnumerator DisplayChatList_Coroutine(List<ChatManager.tChatInfo> ChatInfoList, bool bReposition)
	{
		while( ChatManager.Instance.IsStartGuildChatInfo )
						yield return true;		
	
		yield return true;
		
		int iGridType = (int)ChangeGridType(ChatManager.Instance.ChatViewType);
		ScrollGrid.CustomGrid RenderGrid = m_tDragPanel.ChatGrid[iGridType];
		
		RenderGrid.RemoveRange(0, RenderGrid._dataManager._TotalDataCount);

		List<object>	ObjectList = new List<object>();

		int iChatInfoListCount = ChatInfoList.Count;
		for (int i = 0; i < iChatInfoListCount; ++i) 
        {
			// A replay record waits while ChatManager.Instance.StartResultReplay is set. Records
			// after it, and the final reposition, are held back until the flag clears, while
			// earlier records are already in the grid.
			if( ChatInfoList[i].iType == (int)ChatRoomChatting.eChattingType.CT_REPLAY)
				while( ChatManager.Instance.StartResultReplay )
					yield return true;		
			
			ObjectList.Add(ChatInfoList[i]);
            RenderGrid.InsertRange(i, ObjectList);
            ObjectList.Clear();
        }

		if( bReposition ) {
			m_tDragPanel.ScrollView.contentPivot = UIWidget.Pivot.Bottom;
			m_tDragPanel.ScrollView.ResetPosition();
		}

		ChatManager.Instance.SetChatCheckTime();
	}

	/// <summary>
	/// Shows only the notice of the grid type that iNoticeType maps to and fills its text. A type
	/// whose grid has no bound notice, such as GT_BATTLEROOM, leaves every notice hidden.
	/// </summary>
	void SetNoticeActive(int iNoticeType, bool bActive) {
		eGridType eType = ChangeGridType((ChatManager.eChatType)iNoticeType);
		for( int i = 0; i < (int)eGridType.GT_MAX; ++i ) {
			if( m_tNotice[i].Trans_Notice == null ) {
				continue;
			}
			m_tNotice[i].Trans_Notice.gameObject.SetActive( i == (int)eType );
			if( i == (int)eType ) {
				NoticeTextSetting( eType );
			}
		}
	}

	/// <summary>
	/// Each case writes its label text fresh before wrapping it, so repeated calls do not stack
	/// tags. The wrap is an NGUI color tag: a guild message "Hi" becomes "[" + the color +
	/// "]Hi[-]".
	/// </summary>
	void NoticeTextSetting(eGridType eType) {
		string strColorString = string.Empty;
		switch( eType ) {
			case eGridType.GT_GUILD: {
					m_tNotice[(int)eType].Label_Name.text = NTextManager.Instance.GetText( "PvP", "630" );
					m_tNotice[(int)eType].Label_Chat.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMessage();
					strColorString = "2cfe02";
				}
				break;
			case eGridType.GT_ALL: {
					m_tNotice[(int)eType].Label_Chat.text = NTextManager.Instance.GetText( "PvP", "631" );
					strColorString = "ffd800";
				}
				break;
		}
		if( m_tNotice[(int)eType].Label_Name != null ) {
			m_tNotice[(int)eType].Label_Name.text = string.Format( "[{0}]{1}[-]", strColorString, m_tNotice[(int)eType].Label_Name.text );
		}
		if( m_tNotice[(int)eType].Label_Chat != null ) {
			m_tNotice[(int)eType].Label_Chat.text = string.Format( "[{0}]{1}[-]", strColorString, m_tNotice[(int)eType].Label_Chat.text );
		}
	}
	/// <summary>
	/// Sets both startsActive and value, so only the toggle at iChatType is on.
	/// </summary>
	void SetTabToggleActive(int iChatType) {
		for( int i = 0; i < CHAT_TYPE_MAX; ++i ) {
			if( m_tTab.Toggle_Tab[i] == null ) {
				continue;
			}
			m_tTab.Toggle_Tab[i].startsActive = ( i == iChatType );
			m_tTab.Toggle_Tab[i].value = ( i == iChatType );
		}
	}

	/// <summary>
	/// Starts a full reload of the grid from ChatManager.Instance.GetChatViewList(), then shows
	/// only the grid for iChatType's grid type. The reload is a coroutine, so it fills the grid a
	/// frame or more after this method's Reposition and ResetPosition calls.
	/// </summary>
	void SetGridActive(int iChatType) {
		eGridType eType = ChangeGridType((ChatManager.eChatType)iChatType);

		DisplayChatList( ChatManager.Instance.GetChatViewList(), true );

		for( int i = 0; i < (int)eGridType.GT_MAX; ++i ) {
			if( m_tDragPanel.ChatGrid[i] == null ) {
				continue;
			}
			m_tDragPanel.ChatGrid[i].transform.gameObject.SetActive( i == (int)eType );
			m_tDragPanel.ChatGrid[i].Reposition();
		}

		m_tDragPanel.ScrollView.ResetPosition();
	}

	/// <summary>
	/// There is no null check, so iChatType must be a slot that BindUIControls bound or this throws
	/// a NullReferenceException.
	/// </summary>
	void SetTabActive(int iChatType, bool bActive) {
		m_tTab.Btn_Tab[iChatType].transform.gameObject.SetActive( bActive );
	}

	/// <summary>
	/// As with SetTabActive, iChatType must be a bound slot of Btn_SelectTarget.
	/// </summary>
	void SetBtnTargetActive(int iChatType, bool bActive) {		
		m_tInputContents.Btn_SelectTarget[iChatType].gameObject.SetActive( bActive );
	}

	/// <summary>
	/// Sets isEnabled only on the bound button at iChatType. An unbound or out-of-range index
	/// changes nothing.
	/// </summary>
	void SetTabEnable(int iChatType, bool bActive) {
		for( int i = 0; i < CHAT_TYPE_MAX; ++i ) {
			if( m_tTab.Btn_Tab[i] == null ) {
				continue;
			}
			if( i == iChatType ) {
				m_tTab.Btn_Tab[i].isEnabled = bActive;
				return;
			}
		}
	}
	/// <summary>
	/// Returns the index of the first bound tab whose toggle is on, or -1 when none is.
	/// </summary>
	int GetTabActive() {
		for( int i = 0; i < CHAT_TYPE_MAX; ++i ) {
			if( m_tTab.Btn_Tab[i] == null ) {
				continue;
			}
			if( m_tTab.Toggle_Tab[i].value ) {
				return i;
			}
		}
		return -1;

	}

	/// <summary>
	/// Shows only the checkbox at iChatType and hides the rest. An index with no bound checkbox
	/// hides them all.
	/// </summary>
	void SetToChatActive(int iChatType, bool bActive) {
		for( int i = 0; i < CHAT_TYPE_MAX; ++i ) {
			if( m_tInputContents.Checkbox_To[i] == null ) {
				continue;
			}
			m_tInputContents.Checkbox_To[i].gameObject.SetActive( i == iChatType );
		}
	}
	/// <summary>
	/// Reads the send target back from whichever checkbox is active in the hierarchy. It returns -1
	/// when none is, including when the input area itself is inactive.
	/// </summary>
	int GetToChatActive() {
		for( int i = 0; i < CHAT_TYPE_MAX; ++i ) {
			if( m_tInputContents.Checkbox_To[i] == null ) {
				continue;
			}
			if( m_tInputContents.Checkbox_To[i].gameObject.activeInHierarchy ) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// When bActive is false, the no-guild label appears and the colliders of the enter button and
	/// the input are turned off, so neither can be clicked.
	/// </summary>
	void CheckInputGuildActive(bool bActive) {
		m_tInputContents.NonChatLabel.gameObject.SetActive( !bActive );
		BoxCollider cBoxCol;
		cBoxCol = m_tInputContents.Btn_ChatEnter.GetComponent<BoxCollider>();
		if( cBoxCol != null ) {
			cBoxCol.enabled = bActive;
		}
		cBoxCol = m_tInputContents.InputLabel.GetComponent<BoxCollider>();
		if( cBoxCol != null ) {
			cBoxCol.enabled = bActive;
		}
	}

	/// <summary>
	/// An empty box or a CS_LIMIT chat state shows a system message and stops. Otherwise the target
	/// comes from the visible checkbox, and users below MasterLevel 100 must also pass the
	/// channel-rights, word-filter and repeat checks. Users at MasterLevel 100 or above skip those
	/// three checks and can run the text commands below.
	/// </summary>
	public void OnClickChatEnter() {
		#region Debug
		// The commands do not return, so after one runs the same text still continues through the
		// normal send path.
		if( NrTSingleton<CUser>.Instance.MasterLevel >= 100 ) {

			string chatmsg = m_tInputContents.InputLabel.value;

			// Adds a local system chat line showing the seconds reported by LocalPush_GoldFull,
			// then redraws the current list.
			if( chatmsg == "#push_farm" ) {

				int outCurSec;
				NrTSingleton<CTerritory>.Instance.LocalPush_GoldFull( out outCurSec );
				string retString = string.Format( "push_farm : ramined seconds:{0}, {1}남음", outCurSec, PublicMethod.ConvertTimeShortString( outCurSec, true ) );
				ChatManager.tChatInfo chatinfo = new ChatManager.tChatInfo();
				chatinfo.UserID = 0;
				chatinfo.UserName = TKString.StringChar( "" );
				chatinfo.szMsg = TKString.StringChar( retString );
				chatinfo.iTime = ( int )PublicMethod.GetDueDay( 0 );
				chatinfo.iType = ( int )ChatRoomChatting.eChattingType.CT_SYSTEM;
				ChatManager.Instance.AddChatList( chatinfo );
				ChatManager.Instance.RenderCurrentChatList( true );
			}
			else if( chatmsg == "#cmove" ) {
				// Turns off auto relogin and flags a server move before asking CMovingServer to
				// change channel.
				NrTSingleton<CAutoRelogin>.Instance.SetActivity( false );

				GlobalFunc.isMovingServer = true;
				GameObject objID = GameObject.Find( "@MainFrameWork" );
				MainFramework mainframeID = objID.GetComponent<MainFramework>();
				// Picks the other channel: from 1 it moves to 2, and from any other value it moves
				// to 1.
				int nextChannel = ( mainframeID.m_channel == 1 ) ? 2 : 1;
				NrTSingleton<CMovingServer>.Instance.Activity( nextChannel );
				NDebug.LogError( "Moving channel test : {0}->{1}", mainframeID.m_channel, nextChannel );
			}
			else if( chatmsg.Contains( "/rv" ) ) {
				// The form is "/rv <field> <value>". With exactly three space-separated parts, it
				// sets the public static field of RunTimeVariable named by the second part, so
				// "/rv X 5" sets RunTimeVariable.X to 5 if that field exists. int.Parse throws on
				// a non-integer value, and Contains matches "/rv" anywhere in the text.
				string[] splitString = chatmsg.Split( ' ' );
				if( splitString.Length == 3 ) {
					string sFieldName = splitString[1];
					string sFieldValue = splitString[2];

					System.Reflection.FieldInfo fi =
						typeof( RunTimeVariable ).GetField( sFieldName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public );

					if( fi != null ) {
						fi.SetValue( null, int.Parse( sFieldValue ) );
						GlobalFunc.SetSystemMessage( string.Format( "RunTime Variable Set Success : {0} = {1}", sFieldName, sFieldValue ), GameDef.eSYSTEM_MESSAGE_TYPE.NOMAL_LEVEL, 0 );
					}
				}
			}
		}
		#endregion Debug

		// 채팅 리미트
		if( m_tInputContents.InputLabel.value.Length == 0 ) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "System", 253 ), GameDef.eSYSTEM_MESSAGE_TYPE.NOMAL_LEVEL, 0 );
			return;
		}
		else if( ChatManager.Instance.GetChatState() == ChatManager.eChatState.CS_LIMIT ) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PVP", "596" ), GameDef.eSYSTEM_MESSAGE_TYPE.NOMAL_LEVEL, 0 );
			return;
		}

		// A -1 from GetToChatActive is cast as well and then matches no case in the switch below.
		ChatManager.eChatType eChatType = (ChatManager.eChatType)GetToChatActive();

		if( NrTSingleton<CUser>.Instance.MasterLevel < 100 ) {
		// A target the user has no right to use is dropped without any message.
		switch( eChatType ) {
			case ChatManager.eChatType.CT_GUILD: {
					if( !ChatManager.Instance.IsGuild )
						return;
				}
				break;
			case ChatManager.eChatType.CT_BATTLELOBBY: {
					if( !m_bBattleLobby )
						return;
				}
				break;
			case ChatManager.eChatType.CT_BATTLEROOM: {
					if( !m_bBattleRoom )
						return;
				}
				break;
			}
		}
		// Truncation runs before filtering, so the filter and the repeat check see at most 30
		// characters.
		ChatLengthLimit();

		if( NrTSingleton<CUser>.Instance.MasterLevel < 100 ) {
		string strChatMessage = m_tInputContents.InputLabel.value;
			m_tInputContents.InputLabel.value = ChatManager.Instance.FilteringCheck( strChatMessage );
		// A line with a blocked word comes back empty and is not sent.
		if( m_tInputContents.InputLabel.value.Length == 0 )
			return;
		// Runs on the filtered text, so two lines that filter to the same text count as repeats.
		if( !LimitChatCheck() )
			return;
		}

		// 채팅 입력
		ChatManager.Instance.SendChatMassage( m_tInputContents.InputLabel.value, eChatType );
		// The box is cleared only after a send. Every early return leaves the text in the box,
		// possibly already cut or filtered.
		m_tInputContents.InputLabel.value = string.Empty;
	}

	/// <summary>
	/// Shows a notice at 30 or more characters and keeps the first 30. A 45-character line is cut
	/// to 30, and a line of exactly 30 shows the notice but stays unchanged.
	/// </summary>
	void ChatLengthLimit() {
		if( m_tInputContents.InputLabel.value.Length >= 30 ) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "Notify", 201 ), GameDef.eSYSTEM_MESSAGE_TYPE.NOMAL_LEVEL, 0 );
			m_tInputContents.InputLabel.value = m_tInputContents.InputLabel.value.Substring( 0, 30 );
		}
	}
	/// <summary>
	/// Counts consecutive identical sends. If "hi" is sent six times in a row, the second send sets
	/// the count to 1 and starts the clock. The sixth brings it to 5 and, if under 60 seconds have
	/// passed since the second, is blocked, starts ChatManager's chat limit and resets the count. A
	/// blocked text does not update m_strPreChatMsg.
	/// </summary>
	bool LimitChatCheck() {
		if( m_tInputContents.InputLabel.value == m_strPreChatMsg ) {
			++m_iIdenticalCnt;
			if( m_iIdenticalCnt == 1 ) m_fStartInputTime = Time.realtimeSinceStartup;
			else {
				float fTime = Time.realtimeSinceStartup - m_fStartInputTime;

				if( fTime < LIMIT_CHAT_CONDITION_TIME && m_iIdenticalCnt == LIMIT_CHAT_CONDITION_CNT ) {
					// 채팅 합시다 밴~~
					GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PVP", "596" ), GameDef.eSYSTEM_MESSAGE_TYPE.NOMAL_LEVEL, 0 );
					ChatManager.Instance.StartLimitChat();
					m_iIdenticalCnt = 0;
					return false;
				}
			}
		}
		else {
			m_iIdenticalCnt = 0;
		}
		m_strPreChatMsg = m_tInputContents.InputLabel.value;

		return true;
	}

	/// <summary>
	/// Opens the target picker if it is closed, or closes it if it is open.
	/// </summary>
	public void OnclickToChatChange() {
		m_tInputContents.Trans_SelectTarget.gameObject.SetActive( !m_tInputContents.Trans_SelectTarget.gameObject.activeInHierarchy );
	}
	public void OnClickToChatAll() {
		SetToChatActive( (int)ChatManager.eChatType.CT_ALL, true );
		m_tInputContents.Trans_SelectTarget.gameObject.SetActive( false );
		CheckInputGuildActive( true );
	}
	/// <summary>
	/// Choosing the guild target without a guild locks the input through CheckInputGuildActive,
	/// while the other targets unlock it.
	/// </summary>
	public void OnClickToChatGuild() {
		SetToChatActive( (int)ChatManager.eChatType.CT_GUILD, true );
		m_tInputContents.Trans_SelectTarget.gameObject.SetActive( false );
		CheckInputGuildActive( ChatManager.Instance.IsGuild );
	}

	public void OnClickToChatMakeRoom() {
		SetToChatActive( (int)eGridType.GT_BATTLEROOM, true );
		m_tInputContents.Trans_SelectTarget.gameObject.SetActive( false );
		CheckInputGuildActive( true );
	}
	public void OnClickToChatBattleRoom() {
		SetToChatActive( (int)eGridType.GT_PARTY, true );
		m_tInputContents.Trans_SelectTarget.gameObject.SetActive( false );
		CheckInputGuildActive( true );
	}

	/// <summary>
	/// Each tab handler returns if its view is already showing. Otherwise it sets the notice,
	/// stores the new ChatViewType in ChatManager, moves the send target to the same index and
	/// reloads the grid.
	/// </summary>
	public void OnClickTabAll() {
		if( ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_ALL ) {
			return;
		}

		SetNoticeActive( (int)eGridType.GT_ALL, true );
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_ALL;
		SetToChatActive( (int)ChatManager.Instance.ChatViewType, true );
		SetGridActive( (int)ChatManager.Instance.ChatViewType );
	}

	public void OnClickTabGuild() {
		if( (int)ChatManager.Instance.ChatViewType == (int)ChatManager.eChatType.CT_GUILD ) {
			return;
		}

		SetNoticeActive( (int)eGridType.GT_GUILD, true );
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_GUILD;
		SetToChatActive( (int)ChatManager.Instance.ChatViewType, true );
		SetGridActive( (int)ChatManager.Instance.ChatViewType );
	}

	public void OnClickTabMakeRoom() {
		if( ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_BATTLELOBBY ) {
			return;
		}		

		SetNoticeActive( (int)eGridType.GT_ALL, true );
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_BATTLELOBBY;
		SetToChatActive( (int)ChatManager.Instance.ChatViewType, true );
		SetGridActive( (int)ChatManager.Instance.ChatViewType );
	}

	public void OnClickTabBattleRoom() {
		if( ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_BATTLEROOM ) {
			return;
		}

		SetNoticeActive( (int)eGridType.GT_ALL, true );
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_BATTLEROOM;
		SetToChatActive( (int)ChatManager.Instance.ChatViewType, true );
		SetGridActive( (int)ChatManager.Instance.ChatViewType );
	}

	/// <summary>
	/// The guild-related types (CT_GUILD, CT_REPLAY, CT_MERCHANT and CT_GUILD_TEXT_KEY) share
	/// GT_GUILD, and lobby and room share GT_BATTLEROOM. Any other value, including one outside the
	/// enum, falls to GT_ALL, so only those three grid types can come back.
	/// </summary>
	eGridType ChangeGridType(ChatManager.eChatType eType)
	{
		eGridType eGridType = eGridType.GT_NONE;
		switch( eType )
		{
			case ChatManager.eChatType.CT_GUILD:
				case ChatManager.eChatType.CT_REPLAY:
				case ChatManager.eChatType.CT_MERCHANT:
				case ChatManager.eChatType.CT_GUILD_TEXT_KEY:
					eGridType = eGridType.GT_GUILD;
					break;
			case ChatManager.eChatType.CT_BATTLELOBBY:
				case ChatManager.eChatType.CT_BATTLEROOM:
					eGridType = eGridType.GT_BATTLEROOM;
					break;
			default:
					eGridType = eGridType.GT_ALL;
					break;
		}
		return eGridType;
	}

}
