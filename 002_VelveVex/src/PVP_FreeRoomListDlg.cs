/*
 * Lists PvP free rooms one page at a time for the All, Normal and Usemap filters, and lets the
 * player enter a room, quick-start, make a room or open chat. Open and the filter toggles call
 * Set_Init_Page, which sends a room list request. Update_UI later records the filter and page
 * numbers and passes the rooms to Set_Room_Info, which fills the scroll grid. The grid is either
 * cleared or appended to according to m_bIsRemovelist, a flag stored when the request is sent and
 * read when its rows arrive. Room selection state lives in m_CurrRoomInfo and a small double-click
 * tracker.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;
using static GameDef;
using ScrollGrid;

public class PVP_FreeRoomListDlg : UIForm
{
    public static string FORM_NAME = "PVP_FreeRoomList2";
    public static string UI_NAME = "PVP_FreeRoomList2";

	UILabel Label_Title;
	UISprite Sprite_Map;
	UILabel Label_NoRoomGuide;
	UILabel Label_Info1;
	UILabel Label_Info2;
	UILabel Label_Info3;
	UIButtonEx Btn_NextPage;
	UIButtonEx Btn_PreviousPage;
	UILabel Label_Page;

	UIToggle Toggle_All;
	UIToggle Toggle_Usemap;
	UIToggle Toggle_Normal;
	UIButtonEx Btn_All;
	UIButtonEx Btn_Usemap;
	UIButtonEx Btn_Normal;
	UIButtonEx Btn_Enter;
	UIButtonEx Btn_FastEnter;
	UIButtonEx Btn_RoomMake;
	UIButtonEx Btn_Close;
	UIButtonEx Btn_Party;
	UIButtonEx Btn_Pre;
	UIButtonEx Btn_Help2;
	UIButtonEx Btn_ResultRefresh;

	UIToggle Toggle_FindEnterRoom;
	UIButton Btn_FindEnterRoom;				// 입장 가능한 방 찾기 버튼

	UITextList ChatTestList;	// 채팅
	UIProgressBar ChatProgressBar;	// 채팅 슬라이드바
	UILabel Label_ChatText;
	UIButtonEx Btn_OpenChat;

	// Private
	bool m_bIsBtnCheck;
	/// <summary>
	/// Filter of the last list applied by Update_UI, not of the last request; paging, refresh and
	/// room search all reuse it.
	/// </summary>
	GameDef.E_PVP_MAPTYPE m_CurrState;
	UIScrollViewEx ScrollViewEx_RoomList;
	ScrollGrid.CustomGrid Grid_RoomList;
	GameObject Grid_Root_RoomList;
	/// <summary>
	/// One page counter per filter, so each filter remembers its own current and total page; all
	/// three keys must exist before any lookup, which BindUIControls ensures.
	/// </summary>
	Dictionary<GameDef.E_PVP_MAPTYPE, PageInfo> dic_PageInfo = new Dictionary<E_PVP_MAPTYPE, PageInfo>();
	/// <summary>
	/// Room last passed to Set_CurrRoom_Info; Event_Enter_Room reads its battle type, password flag
	/// and ID.
	/// </summary>
	PVP_ROOM_INFO m_CurrRoomInfo;
	/// <summary>
	/// Room search flag used by the three-argument Send_GS_PVP_ROOMLIST_REQ; Open resets it to
	/// false.
	/// </summary>
	bool m_bFindEnterRoom;
	/// <summary>
	/// Cleared whenever page 1 of a list is requested, so a room picked before the reload never
	/// counts as the first click of a double click.
	/// </summary>
	DoubleClick_Check m_DoubleClick = new DoubleClick_Check();
	bool m_bIsFirst = false;
	/// <summary>
	/// Whether the next list applied by Set_Room_Info replaces the grid rows; each send overwrites
	/// it, so it always reflects the most recent request.
	/// </summary>
	bool m_bIsRemovelist;

	/// <summary>
	/// Returns false and sets the busy flag on the first call, then true on every call until
	/// Set_Click_Check(false) runs, which Update_UI does when a list arrives; refresh is thus
	/// blocked while its request is pending.
	/// </summary>
	public bool Get_IsAlreadyClick()
	{
		if (m_bIsBtnCheck)
		{
			NDebug.Log("Already Click");
			return true;
		}

		m_bIsBtnCheck = true;
		return false;
	}

	public void	Set_Click_Check(bool a_bValue)
	{
		m_bIsBtnCheck = a_bValue;
	}

	public override void BindUIControls()
	{
		// These entries are read with the indexer in paging and Update_UI, so a map type missing
		// here would throw KeyNotFoundException.
		dic_PageInfo.Add(GameDef.E_PVP_MAPTYPE.All, new PageInfo());
		dic_PageInfo.Add(GameDef.E_PVP_MAPTYPE.Normal, new PageInfo());
		dic_PageInfo.Add(GameDef.E_PVP_MAPTYPE.Usemap, new PageInfo());

		BindControl(UIObject.transform, ref Sprite_Map, "Sprite_Map");
		BindControl(UIObject.transform, ref Label_Info1, "Label_Info1");
		BindControl(UIObject.transform, ref Label_Info2, "Label_Info2");
		BindControl(UIObject.transform, ref Label_Info3, "Label_Info3");
		BindControl(UIObject.transform, ref Btn_Enter, "Btn_Enter");
		BindControl(UIObject.transform, ref Btn_FastEnter, "Btn_FastEnter");
		BindControl(UIObject.transform, ref Btn_RoomMake, "Btn_RoomMake");
		BindControl(UIObject.transform, ref Btn_NextPage, "Button_NextPage");
		BindControl(UIObject.transform, ref Btn_PreviousPage, "Button_PreviousPage");
		BindControl(UIObject.transform, ref Label_Page, "Label_Page");
		BindControl(UIObject.transform, ref Btn_ResultRefresh, "Btn_ResultRefresh");
		BindControl(UIObject.transform, ref Label_Title, "Label_Title");
		// Each filter checkbox is bound twice, as a button for the click event and as a toggle for
		// its checked state, on the same object.
		BindControl(UIObject.transform, ref Btn_All, "Checkbox_All");
		BindControl(UIObject.transform, ref Btn_Normal, "Checkbox_Friend");
		BindControl(UIObject.transform, ref Btn_Usemap, "Checkbox_Free");

		BindControl(UIObject.transform, ref Toggle_All, "Checkbox_All");
		BindControl(UIObject.transform, ref Toggle_Normal, "Checkbox_Friend");
		BindControl(UIObject.transform, ref Toggle_Usemap, "Checkbox_Free");

		Transform Win_Transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		BindControl(Win_Transform, ref Btn_Close, "Button_Close");
		BindControl(Win_Transform, ref Btn_Party, "Button_Party");
		// The party and help buttons get click handlers in BindUIEvents but start hidden.
		Btn_Party.gameObject.SetActive(false);

		BindControl(Win_Transform, ref Btn_Pre, "Button_Pre");

		Transform RoomAreaTrans = UIObject.transform.FindChild("RoomListArea");
		BindControl(RoomAreaTrans, ref Btn_Help2, "Btn_Help2");
		Btn_Help2.gameObject.SetActive(false);

		// 방찾기
		BindControl(RoomAreaTrans, ref Btn_FindEnterRoom, "Checkbox_SearchRoom");
		BindControl(RoomAreaTrans, ref Toggle_FindEnterRoom, "Checkbox_SearchRoom");
		// Lets the room search toggle be unchecked even if it shares a toggle group, since
		// OnClick_FindEnterRoom switches it both ways.
		Toggle_FindEnterRoom.optionCanBeNone = true;

		Transform Grid_Transform = NkUtil.GetChildNoRecursive(RoomAreaTrans, "DragPanel_Room");

		BindControl(RoomAreaTrans, ref Label_NoRoomGuide, "Label_NoRoomGuide");

		// 채팅
		BindControl(UIObject.transform, ref ChatTestList, "DragPanel");	// 채팅
		BindControl(UIObject.transform, ref ChatProgressBar, "ScrollBar");	// 채팅 슬라이드바
		BindControl(UIObject.transform, ref Label_ChatText, "Label_ChatText");
		BindControl(UIObject.transform, ref Btn_OpenChat, "Button_OpenChat");

		ScrollViewEx_RoomList = Grid_Transform.GetComponent<UIScrollViewEx>();

		Transform Grid_RoomListTrans = NkUtil.GetChildNoRecursive(Grid_Transform, "Grid_RoomList");

		Grid_RoomList = Grid_RoomListTrans.GetComponent<ScrollGrid.CustomGrid>();

		Transform TempGrid_Trans = NkUtil.GetChildNoRecursive(Grid_RoomListTrans, "PvpRoomList");

		Grid_Root_RoomList = TempGrid_Trans.gameObject;
		// The PvpRoomList child, hidden and given a CGF_PVP_FreeRoomListDlg component, is the
		// object handed to Grid_RoomList.Init in OpenInitialize.
		Grid_Root_RoomList.AddComponent<CGF_PVP_FreeRoomListDlg>();
		Grid_Root_RoomList.SetActive(false);

	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Enter, new EventDelegate.Callback(OnClickEnter));
		BindEvent(Btn_FastEnter, new EventDelegate.Callback(OnClickFastEnter));
		BindEvent(Btn_RoomMake, new EventDelegate.Callback(OnClickRoomMake));
		BindEvent(Btn_NextPage, new EventDelegate.Callback(OnClickNextPage));
		BindEvent(Btn_PreviousPage, new EventDelegate.Callback(OnClickPreviousPage));
		BindEvent(Btn_ResultRefresh, new EventDelegate.Callback(OnClickResultRefresh));
		BindEvent(Btn_Close, new EventDelegate.Callback(Close));
		BindEvent(Btn_Party, new EventDelegate.Callback(OnClickParty));
		BindEvent(Btn_Pre, new EventDelegate.Callback(OnClickPre));
		BindEvent(Btn_Help2, new EventDelegate.Callback(OnClickHelp));

		BindEvent(Btn_OpenChat, new EventDelegate.Callback(OnClickOpenChat));

		BindEvent(Btn_All, new EventDelegate.Callback(OnClick_AllRoomList));
		BindEvent(Btn_Normal, new EventDelegate.Callback(OnClick_NormalList));
		BindEvent(Btn_Usemap, new EventDelegate.Callback(OnClick_UsemapList));
		BindEvent(Btn_FindEnterRoom, new EventDelegate.Callback(OnClick_FindEnterRoom));
	}

	public override void Init()
	{
		Sprite_Map.gameObject.SetActive(false);
		
		Btn_Enter.gameObject.SetActive(false);

		Label_Info1.text = string.Empty;
		Label_Info2.text = string.Empty;
		Label_Info3.text = string.Empty;

		string temp_Title = NTextManager.Instance.GetText("PvP", 158);
		// The [cec820]…[-] markup colours the title text in NGUI; Update_UI sets the same title
		// again after Set_CurrRoom_Info has replaced it with the room name.
		Label_Title.text = string.Format("[cec820]{0}[-]", temp_Title);
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();

		List<object> DataList = new List<object>();
		// Starts the grid empty; rows only arrive through Set_Room_Info.
		Grid_RoomList.Init(DataList, Grid_Root_RoomList);
		// Reaching the scroll limit triggers OnClickNextPage, so scrolling past the last row loads
		// and appends the next page when one exists.
		Grid_RoomList.SetLimitOverCallback(null, OnClickNextPage);
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public override void Open()
	{
		base.Open();

		// Redraws the chat box from the chat manager's current list each time the dialog opens.
		List<ChatManager.tChatInfo> ChatInfoList = ChatManager.Instance.GetCurrentChatList();

		DisplayChatList(ChatInfoList);

		// Requests page 1 of All and clears the grid; the toggle is checked here directly, not by
		// the response.
		Set_Init_Page(GameDef.E_PVP_MAPTYPE.All);
		Toggle_All.value = true;			// 모두 활성화

		m_bFindEnterRoom = false;
		// Resetting the flag before the response arrives means Update_UI's later lists are not
		// filtered by room search.
		Toggle_FindEnterRoom.value = m_bFindEnterRoom; // 입장 가능한 방 체크 false

	}

	public override void Close()
	{
		base.Close();
		// OnClickPre closes the form and restores the NPC guide button and mail check; all other
		// UI forms are then shown again.
		OnClickPre();
		UIFormManager.Instance.ShowUIAllForm();		// UI 활성화
	}

	#region 체크박스 리스트
	private void OnClick_AllRoomList()
	{
		// A toggle already checked means this filter is showing, so nothing is requested.
		if (Toggle_All.value)
		{
			NDebug.LogError("튕김여");
			return;
		}

		Set_Init_Page(E_PVP_MAPTYPE.All);
		Toggle_All.value = true;
	}

	private void OnClick_NormalList()
	{
		if (Toggle_Normal.value)
			return;

		Set_Init_Page(E_PVP_MAPTYPE.Normal);
		Toggle_Normal.value = true;
	}

	private void OnClick_UsemapList()
	{
		if (Toggle_Usemap.value)
			return;

		Set_Init_Page(E_PVP_MAPTYPE.Usemap);
		Toggle_Usemap.value = true;
	}
	#endregion 

	void OnClickObserveEnter()
	{
		EventEnterObserverRoom();
	}

	void OnClickPre()
	{
		// Calls the base close directly, so the overriding Close and its ShowUIAllForm step are
		// not run from here.
		base.Close();

		NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();			// NPC 재시작
		NrTSingleton<MailDetector>.Instance.checkNewMail();							// 새우편 알림
	}

	void OnClickInvite()
	{
	}

	private void OnClick_FindEnterRoom()
	{
		// Flips the search flag and reloads page 1 of the current filter, passing the new value
		// explicitly and clearing the old rows.
		m_bFindEnterRoom = !m_bFindEnterRoom;
		Toggle_FindEnterRoom.value = m_bFindEnterRoom;

		Send_GS_PVP_ROOMLIST_REQ(m_CurrState, 1, Toggle_FindEnterRoom.value, true);
	}
	#region Btn_Events

	public void Event_Enter_Room()
	{
		int selectedgeneral_kind = GlobalFunc.Get_PVP_SelectGeneralKind();

		if (selectedgeneral_kind <= 0)
		{
			// Any kind of zero or below falls back to 1021 before the nation lookup.
			selectedgeneral_kind = 1021;
		}

		// Party rooms cannot be joined from this list; a system message is shown and no packet is
		// sent.
		if (m_CurrRoomInfo.BattleType == (int)BattleType.PARTY)
		{
			string str = NTextManager.Instance.GetText("PvP", 641);

			GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.IMPORTENT);
			return;
		}
		
		if (m_CurrRoomInfo.IsPassword == 1)
		{
			// Password rooms hand off to the name input dialog in room password mode with this
			// room's ID, and no enter request is sent from here.
			var ndlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>(TypeForm.CharacterNameInsert_New2);

			if (ndlg != null)
			{
				ndlg.SetType(CharacterNameInsertDlg.eType.RoomPassword);
				ndlg.SetRoomID(m_CurrRoomInfo.RoomID);
			}
		}
		else
		{
			// The general's nation comes from the make-unit table for the common battle type and
			// is sent with the room ID and general kind.
			BaseTable.NrPvPMakeUnitInfo temp_Pvp_Make_Unit = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(selectedgeneral_kind, (GameDef.eBattleType)BattleType.COMMON);
			GS_PVP_ENTERROOM_REQ ENTERROOM_REQ = new GS_PVP_ENTERROOM_REQ();
			ENTERROOM_REQ.i32RoomID = m_CurrRoomInfo.RoomID;
			ENTERROOM_REQ.i32SelectGeneral = selectedgeneral_kind;
			ENTERROOM_REQ.bySelectGeneral_Nation = (byte)temp_Pvp_Make_Unit.nation;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ENTERROOM_REQ, ENTERROOM_REQ);
		}
	}

	void OnClickEnter()
	{
		Event_Enter_Room();
	}

	void OnClickFastEnter()
	{
		int selectedgeneral_kind = GlobalFunc.Get_PVP_SelectGeneralKind();

		// Only a zero kind is replaced with 1021 here.
		if (selectedgeneral_kind == 0)
		{
			selectedgeneral_kind = 1021;
		}

		// Quick start always sends player count type 0 from this dialog.
		_Send_GS_PVP_QUICKSTART_REQ(0, selectedgeneral_kind);
	}

	void _Send_GS_PVP_QUICKSTART_REQ(byte PlayerCountType, int l_nSelectGeneralKind)
	{
		BaseTable.NrPvPMakeUnitInfo temp_Pvp_Make_Unit = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(l_nSelectGeneralKind,(GameDef.eBattleType)BattleType.COMMON);
		GS_PVP_QUICKSTART_REQ req = new GS_PVP_QUICKSTART_REQ();
		req.byPlayerCountType = PlayerCountType;
		req.i32SelectGeneral = l_nSelectGeneralKind;
		req.bySelectGeneral_Nation = (byte)temp_Pvp_Make_Unit.nation;

		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_QUICKSTART_REQ, req);
	}

	void OnClickRoomMake()
	{
		// Closes only the base form and opens the room creation dialog, if it exists, without
		// running this form's Close steps.
		base.Close();

		var ndlg = UIFormManager.Instance.GetUIForm<PVP_MakeRoomDlg>(TypeForm.PVP_MakeRoom2);
		if (ndlg != null)
		{
			ndlg.Open();
		}
		
	}

	public void Set_Init_Page(GameDef.E_PVP_MAPTYPE a_eMaptype)
	{
		// Marks the next applied list as the first for this filter so Set_Room_Info resets the
		// scroll position.
		m_DoubleClick.Clear();
		m_bIsFirst = true;
		Send_GS_PVP_ROOMLIST_REQ(a_eMaptype, 1, true);
	}

	void OnClickNextPage()
	{
		// Example: at page 2 of 3 this requests page 3 and appends it; at 3 of 3 nothing is sent.
		if (dic_PageInfo[m_CurrState].CurPage < dic_PageInfo[m_CurrState].TotalPage)
		{
			Send_GS_PVP_ROOMLIST_REQ(m_CurrState, dic_PageInfo[m_CurrState].CurPage + 1);
		}

	}

	void OnClickPreviousPage()
	{
		// Example: at page 3 this requests page 2 and clears the grid, so only page 2's rows
		// remain.
		if (dic_PageInfo[m_CurrState].CurPage > 1)
		{
			Send_GS_PVP_ROOMLIST_REQ(m_CurrState, dic_PageInfo[m_CurrState].CurPage - 1, true);
		}
	}

	void OnClickResultRefresh()
	{
		// Ignored while a previous refresh is still waiting for Update_UI.
		if (Get_IsAlreadyClick())
			return;

		m_DoubleClick.Clear();
		Send_GS_PVP_ROOMLIST_REQ(m_CurrState, 1, true);

	}

	/// <summary>
	/// Page requests default to appending, so next pages and the scroll limit callback add
	/// rows under the ones already shown.
	/// </summary>
	public void Send_GS_PVP_ROOMLIST_REQ(GameDef.E_PVP_MAPTYPE a_eMapType, int CurrPage)
	{
		Send_GS_PVP_ROOMLIST_REQ(a_eMapType, CurrPage, false);
	}

	public void Send_GS_PVP_ROOMLIST_REQ(GameDef.E_PVP_MAPTYPE a_eMapType, int CurrPage, bool a_bIsRemovelist)
	{
		// Uses the stored room search flag, so every page request keeps the search state chosen by
		// the toggle.
		Send_GS_PVP_ROOMLIST_REQ(a_eMapType, CurrPage, m_bFindEnterRoom, a_bIsRemovelist);
	}

	public void Send_GS_PVP_ROOMLIST_REQ(GameDef.E_PVP_MAPTYPE a_eMapType, int CurrPage, bool a_bFindEnterRoom, bool a_bIsRemovelist)
	{
		GS_PVP_ROOMLIST_REQ req = new GS_PVP_ROOMLIST_REQ();
		req.byMapType = (byte)a_eMapType;
		// The search flag and map type go to the server as bytes, 1 for search on and 0 for off.
		req.byFindEnterRoom = (byte)(a_bFindEnterRoom ? 1 : 0);
		req.i32CurPage = CurrPage;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ROOMLIST_REQ, req);

		// The replace-or-append choice is stored only after sending and is applied when
		// Set_Room_Info handles the reply.
		m_bIsRemovelist = a_bIsRemovelist;
	}

	void OnClickParty()
	{
		UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>(TypeForm.PVP_PartyInvite2);
	}

	void OnClickHelp()
	{
		Debug.Log("OnClickHelp");
		WebNotice notice = new WebNotice();
		notice.OnOpenBattleGuideView();
	}

	void OnClickOpenChat()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}
	#endregion Btn_Events

	public bool IsDoubleClick(int a_nCurrRoomID)
	{
		return m_DoubleClick.Is_DoubleClick(a_nCurrRoomID);
	}

	public void Active_DoubleClick(int a_nCurrRoomID)
	{
		m_DoubleClick.Active_DoubleClick(a_nCurrRoomID);
	}
	
	public void Update_UI(PROTOCOL.COMMON.PVP_ROOM_INFO[] infos, GameDef.E_PVP_MAPTYPE a_eMapType, int curpage, int totalpage)
	{
		// Releases the refresh guard, then records the filter and page counts before rows are
		// added, so paging buttons compute from this reply.
		Set_Click_Check(false);

		m_CurrState = a_eMapType;

		dic_PageInfo[a_eMapType].CurPage = curpage;
		dic_PageInfo[a_eMapType].TotalPage = totalpage;

		string temp_Title = NTextManager.Instance.GetText("PvP", 158);
		Label_Title.text = string.Format("[cec820]{0}[-]", temp_Title);
		// Example: page 2 of 5 shows as "2/5".
		Label_Page.text = string.Format("{0}/{1}", dic_PageInfo[a_eMapType].CurPage, dic_PageInfo[a_eMapType].TotalPage);

		Set_Room_Info(infos);
	}

	public void Set_Room_Info(PROTOCOL.COMMON.PVP_ROOM_INFO[] infos)
	{
		List<object> List = new List<object>();

		bool isActive = false;

		for (int i = 0; i < infos.Length; ++i)
		{
			// Entries whose ChiefUID is 0 are skipped; isActive becomes true as soon as one room
			// has a nonzero chief.
			if (infos[i].ChiefUID != 0) 
			{
				isActive = true;
				List.Add(infos[i]);
			} 
		}

			if (Grid_RoomList != null && Grid_RoomList._dataManager != null)
			{
				// A reload (filter change, refresh, room search toggle, previous page) clears all rows first;
				// otherwise the new page is appended after the existing rows.
				if (m_bIsRemovelist)
				{
					Grid_RoomList.RemoveRange(0, Grid_RoomList._dataManager._TotalDataCount);
				}
				// Inserting at the current row count appends; after the removal above that count
				// is 0. Example: 10 rows shown and a 10-room page appended puts the new rows at
				// indexes 10 to 19.
				Grid_RoomList.InsertRange(Grid_RoomList._dataManager._TotalDataCount, List);
			}

		// m_bIsFirst is set by Set_Init_Page and cleared here once the first page of a filter
		// has reset the scroll position.
		if (m_bIsFirst || m_bIsRemovelist)
		{
			ScrollViewEx_RoomList.ResetPosition();
			Grid_RoomList.Reposition();
			m_bIsFirst = false;
		}
		// The no-room guide shows whenever this batch has no room with a chief.
		Label_NoRoomGuide.gameObject.SetActive(!isActive);

	}

	public void Set_CurrRoom_Info(PROTOCOL.COMMON.PVP_ROOM_INFO a_data)
	{
		// Stores the room for Event_Enter_Room and fills the title with the nickname in the first
		// PVPUserInfos slot.
		m_CurrRoomInfo = a_data;

		string room_title = NTextManager.Instance.GetText("PvP", 605);

		string room_title_param = string.Empty;
		ValtaNix.NTextParamBuilder.ReplaceParam(ref room_title_param, room_title, "param", TKString.NEWString(a_data.PVPUserInfos[0].NickName));

		Label_Title.text = room_title_param;

		// When the map kind has no table entry, the info labels and map sprite keep their earlier
		// contents.
		BaseTable.NrPvpMapInfo temp_map = NrTSingleton<TablePvpMapInfo>.Instance.Get(a_data.GroundMapKind);
		if (temp_map != null)
		{
			string title = NTextManager.Instance.GetText(temp_map.title_type, temp_map.title_idx);
			string size = NTextManager.Instance.GetText(temp_map.size_type, temp_map.size_idx);
			string explain = NTextManager.Instance.GetText(temp_map.explain_type, temp_map.explain_idx);
			Label_Info1.text = string.Format("{0}", title);
			Label_Info2.text = string.Format("{0}", size);
			Label_Info3.text = string.Format("{0}", explain);
			Sprite_Map.spriteName = temp_map.image;
		}
	}


	/// <summary>
	/// Shows or hides the enter button and the selected room's map details together.
	/// </summary>
	public void Active_Roomin_Info(bool active)
	{
		Btn_Enter.gameObject.SetActive(active);
		Sprite_Map.gameObject.SetActive(active);
		Label_Info1.gameObject.SetActive(active);
		Label_Info2.gameObject.SetActive(active);
		Label_Info3.gameObject.SetActive(active);
	}

	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_InfoList)
	{
		// Clears the chat box and adds each entry in list order.
		ChatTestList.Clear();

		for (int i = 0; i < Chat_InfoList.Count; i++)
		{
			DisplayChatList(Chat_InfoList[i]);
		}
	}

	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		// Binds the chat scroll bar from the list's children on first use when none is assigned.
		if (null == ChatTestList.scrollBar)
		{
			UIProgressBar ProgressBar = null;
			BindControl(ChatTestList.transform, ref ProgressBar, "ScrollBar");

			ChatTestList.scrollBar = ProgressBar;
		}

		ChatTestList.scrollBar.enabled = true;
		// The bar is set to 0 before adding and to 1 after; an entry with no user name returns
		// between the two and leaves it at 0.
		ChatTestList.scrollBar.value = 0;

		string User = string.Empty;
		string Msg = string.Empty;
		string ChatFullMsg = string.Empty;

		if (Chat_Info.UserName == null)
		{
			return;
		}
		User = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
		Msg = TKString.NEWString(Chat_Info.szMsg);

		// Both the bracketed name and the message get the colour of the chat type.
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref User);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref Msg);

		ChatFullMsg = string.Format("{0} {1}", User, Msg);
		ChatTestList.Add(ChatFullMsg);

		ChatTestList.scrollBar.value = 1;
	}

	#region Observer
	public void EventEnterObserverRoom()
	{

	}
	#endregion	// Observer

	/// <summary>
	/// Tracks the last room activated and whether it was clicked. Is_DoubleClick is true only for
	/// that same room after Active_DoubleClick and before Clear. Example: after
	/// Active_DoubleClick(5), Is_DoubleClick(5) is true and Is_DoubleClick(7) is false.
	/// </summary>
	private class DoubleClick_Check
	{
		public int m_nCurrRoomID;
		public bool m_bIsNowClick;

		public DoubleClick_Check()
		{

			Clear();
		}

		public void	Clear()
		{
			m_nCurrRoomID = -1;
			m_bIsNowClick = false;
		}

		public bool Is_DoubleClick(int a_nRoomID)
		{
			// -1 means no room is tracked, so nothing counts as a double click.
			if (m_nCurrRoomID == -1)
			{
				return false;
			}

			else if (m_nCurrRoomID != a_nRoomID)
			{
				return false;
			}

			return m_bIsNowClick;
		}

		public void Active_DoubleClick(int a_nRoomID)
		{
			// Both branches leave the flag set; activating another room only moves the tracked ID.
			if (m_nCurrRoomID == a_nRoomID)
			{
				m_bIsNowClick = true;
			}

			else
			{
				m_nCurrRoomID = a_nRoomID;
				m_bIsNowClick = true;
			}
		}
	}

	/// <summary>
	/// Current and total page from the last reply for one filter; both start at 0 until Update_UI
	/// fills them.
	/// </summary>
	private class PageInfo
	{
		public int CurPage;
		public int TotalPage;
	}
}
