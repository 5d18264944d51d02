/*
 * Drives a five-row PvP room lobby: it builds one row per slot from a prefab, copies each slot's
 * server data into that row, and lets the chief start a game after a countdown. Server data enters
 * through AddMemberInfo, SetUserInfo, SetChiefUID and SetGroundMapKind, and UpdateUI then redraws
 * the map info, every row and the start button from that state. Clicks on row buttons send a
 * type-change packet carrying the slot index, and a click flag blocks further sends until
 * Set_Click_Check clears it. The start path runs the room checks, asks the server for a countdown,
 * and when Receive_GameStart_Count is called it ticks once per second through Invoke and sends the
 * start packet at zero. BindUIControls must run before Init, because Init adds the rows under
 * Grid_TeamList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BaseTable;
using RPU;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using ValtaNix;

public class PVP_FreeRoomDlg : UIForm
{
	/// <summary>
	/// Holds the same string as UI_NAME further down.
	/// </summary>
	public static string FORM_NAME = "PVP_FreeRoom2";
	/// <summary>
	/// Used twice: once for the load path under Interface/, and once as the name prefix of each
	/// created row, for example RoomMember2_03.
	/// </summary>
	private const string UI_PREFAB_NAME = "RoomMember2";
	
	//-- Controls -----------------------------------------//
	public class MemberInfo_UI
	{
		/// <summary>
		/// Set from the slot's UID when the slot is occupied and reset to 0 when it is empty.
		/// UpdateUserPortrait finds the row for a finished portrait download by this value.
		/// </summary>
		public long UserID;
		
		public Transform	Trans_Root;

		public UISprite		Sprite_UserPot;			// UserPot(UISprite)
		public UITexture	Texture_UserPot;		// UserPot(UITexture)
		public UILabel		Label_Ready;			// UserPot UI - Label_Ready
		
		public UILabel		Label_Name;				// Segment Name에 표시될 텍스트

		public UISprite		Sprite_BossIcon;		// 방장 아이콘
				
		public Transform	Trans_SelectGeneral;	
		public UILabel		Label_Nation;
		public UISprite		Sprite_General;			// UserPot Sprite
		public UIButtonEx	Btn_General;			// System Btn
        		
		public Transform	Trans_Team;				
		public UISprite		Team_Sprite_disable;
		public UISprite		Team_Sprite_able;
		
		public UILabel		Team_Label_Purple;
		public UILabel		Team_Label_Black;
		public UILabel		Team_Label_Red;
		public UILabel		Team_Label_Blue;
		
		public UILabel		Team_Label_PurpleNum;
		public UILabel		Team_Label_BlackNum;
		public UILabel		Team_Label_RedNum;
		public UILabel		Team_Label_BlueNum;

		public UIButtonEx	Btn_Team;
		
        
		public Transform	Trans_In;
		public UIButtonEx	Btn_In;					// System Btn
		
		public Transform	Trans_Out;				// API Object로 활성화 결정
		public UIButtonEx	Btn_Out;
				
		public Transform	Trans_OpenSlot;
		
		public UILabel		Label_Npc;
		public UILabel		Label_User;
		public UIButtonEx	Btn_Npc;
		public UIButtonEx	Btn_User;
		public UIToggle		Toggle_Npc;
		public UIToggle		Toggle_User;
		        
		public Transform		Trans_CloseSlot;
		public UILabel			Label_Name_ing;
		public UISlicedSprite	FilledSprite;		// Ready_Text Anim Node

		public Transform	Trans_Guide;			// 초기화 단계에서만 보임.

		public Transform Trans_Role;				// PVP_UsemapSlotInfo
		public UIButtonEx Btn_Role;
		public UILabel Label_Role;
		
		public Transform Trans_Ping;				// Ping_Info
		/// <summary>
		/// One sprite per ping bar. SetControl_AddPrefab binds them from Sprite_Ping1 through
		/// Sprite_Ping5.
		/// </summary>
		public UISprite[] Sprite_Ping = new UISprite[5];

		public MemberInfo_UI() {
			for ( int i = 0; i < 5; i++) {
				Sprite_Ping[i] = null;
			}
		}
		
		/// <summary>
		/// Clears both open-slot toggles on every refresh, so a toggle the player tapped does not
		/// stay checked until the server sends the slot's next state.
		/// </summary>
		private void Set_Toggle_Init() {
			Toggle_Npc.optionCanBeNone = true;
			Toggle_User.optionCanBeNone = true;
			Toggle_Npc.value = false;
			Toggle_User.value = false;
		}
		
		/// <summary>
		/// Hides all eight team labels first, then shows only the name and number pair for the
		/// given team. eGreen shows the Black labels, which are bound to the prefab's Label_Green
		/// nodes. A team value outside the four cases leaves every label hidden.
		/// </summary>
		private void Set_Team_UI(E_TeamType team) {
			Trans_Team.gameObject.SetActive(true);
			Btn_Team.gameObject.SetActive(true);
			
			Team_Label_Purple.gameObject.SetActive(false);
			Team_Label_Black.gameObject.SetActive(false);
			Team_Label_Red.gameObject.SetActive(false);
			Team_Label_Blue.gameObject.SetActive(false);
			Team_Label_PurpleNum.gameObject.SetActive(false);
			Team_Label_BlackNum.gameObject.SetActive(false);
			Team_Label_RedNum.gameObject.SetActive(false);
			Team_Label_BlueNum.gameObject.SetActive(false);
			
			switch (team) {
			case E_TeamType.eBlue:
				Team_Label_Blue.gameObject.SetActive(true);
				Team_Label_BlueNum.gameObject.SetActive(true);
				break;
			case E_TeamType.eGreen:
				Team_Label_Black.gameObject.SetActive(true);
				Team_Label_BlackNum.gameObject.SetActive(true);
				break;
			case E_TeamType.eRed:
				Team_Label_Red.gameObject.SetActive(true);
				Team_Label_RedNum.gameObject.SetActive(true);
				break;
			case E_TeamType.ePurple:
				Team_Label_Purple.gameObject.SetActive(true);
				Team_Label_PurpleNum.gameObject.SetActive(true);
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// The general portrait and nation text appear only when the slot is on the viewer's team
		/// (CUser.TeamID, set by _Set_MyTeam) and has a positive UID. Any other case, including
		/// every negative-UID NPC slot, gets the Btn_help sprite and a hidden nation label.
		/// </summary>
		private void Set_General_UI(int _kind, byte _team, long UID) {
			Trans_SelectGeneral.gameObject.SetActive(true);
			
			bool IsMyTeam = NrTSingleton<CUser>.Instance.TeamID == _team && UID > 0 ? true : false;
			if (IsMyTeam == true) {
				BaseTable.NrUnitInfo item = NrTSingleton<TableUnitInfo>.Instance.Get( _kind, BaseTable.NrUnitInfoType.EM_PICT );
				if (item != null) {
					// The sprite name is built from the unit's picture code, e.g. code 12 gives
					// Pot_12_attackMain.
					Sprite_General.spriteName = string.Format( "Pot_{0}_attackMain", item.Code );
				}
				
				Label_Nation.gameObject.SetActive(true);
				
				BaseTable.NrPvPMakeUnitInfo CharInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(_kind, GameDef.eBattleType.EM_FREE_AVATAR_BATTLE);
				if (CharInfo != null) {
					Label_Nation.text = NTextManager.Instance.GetText("PvP", CharInfo.text_nation);
				}
			} else {
				Sprite_General.spriteName = "Btn_help";
				Label_Nation.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// The guide appears only on the local user's own row, and only while no general has been
		/// picked, meaning Get_PVP_SelectGeneralKind returns 0.
		/// </summary>
		private void Show_Guide_UI(long a_lUID) {
			bool IsMyUID = (a_lUID == NrTSingleton<CUser>.Instance.UID && GlobalFunc.Get_PVP_SelectGeneralKind() == 0);
			Trans_Guide.gameObject.SetActive(IsMyUID);
		}
		
		private void Show_Guide_UI(bool a_bIsActive) {
			Trans_Guide.gameObject.SetActive(a_bIsActive);
		}
		
		/// <summary>
		/// UIDs of zero or more show the nickname. Negative UIDs show the literal text NPC instead.
		/// </summary>
		private void Set_UserName_UI(long a_lUID, string NickName) {
			Label_Name.gameObject.SetActive(true);
			
			if (a_lUID > 0 || a_lUID == 0) {
				Label_Name.text = NickName;
			} else if ( a_lUID < 0 ) {
				Label_Name.text = "NPC";
			}
		}
		
		private void Show_Ready_UI(bool a_bIsActive) {
			Label_Ready.gameObject.SetActive(a_bIsActive);
		}
		
		/// <summary>
		/// Resulting truth table: usemap with an occupied slot shows the role panel only;
		/// non-usemap with an occupied slot shows the general and team panels only; an empty slot
		/// hides all three panels.
		/// </summary>
		private void Show_Type_UI(bool a_bIsUsemap, bool a_bIsSlotInPlayer) {
			bool IsTrue = true;
			bool IsUsemap = (a_bIsUsemap == true && a_bIsSlotInPlayer == IsTrue) ? IsTrue : !IsTrue;
			Trans_Role.gameObject.SetActive(IsUsemap);
			
			bool IsNotUsemap = (a_bIsUsemap == false && a_bIsSlotInPlayer == IsTrue) ? IsTrue : !IsTrue;
			Trans_SelectGeneral.gameObject.SetActive(IsNotUsemap);
			Trans_Team.gameObject.SetActive(IsNotUsemap);
		}
		
		/// <summary>
		/// Switches the row between its open-slot and occupied layouts and passes the occupied flag
		/// back, so Update_UI can stop early for an empty slot. An empty slot also drops UserID to
		/// 0, so a late portrait download can no longer match this row.
		/// </summary>
		private bool Show_Slot_UI(bool a_bIsUsemap, bool a_bIsSlotInPlayer) {
			if (a_bIsSlotInPlayer == false) {
				UserID = 0;
			}
			
			Set_Toggle_Init();
			
			Trans_OpenSlot.gameObject.SetActive(!a_bIsSlotInPlayer);
			Trans_CloseSlot.gameObject.SetActive(a_bIsSlotInPlayer);
			
			Sprite_UserPot.gameObject.SetActive(a_bIsSlotInPlayer);
			Label_Name.gameObject.SetActive(a_bIsSlotInPlayer);
			Sprite_BossIcon.gameObject.SetActive(a_bIsSlotInPlayer);
			
			Show_Type_UI(a_bIsUsemap, a_bIsSlotInPlayer);
			
			return a_bIsSlotInPlayer;
		}
		
		/// <summary>
		/// Only the chief sees kick buttons, and only on occupied slots. Show_Chief_UI runs later
		/// and still hides the button on the chief's own row.
		/// </summary>
		public void Show_OutBtn_UI(bool a_bIsChief, bool a_bIsSlotInPlayer) {
			bool IsVisible = (a_bIsChief == true && a_bIsSlotInPlayer == true) ? true : false;
			Trans_Out.gameObject.SetActive(IsVisible);
		}
		
		/// <summary>
		/// When a_bIsOpenlimit is set, the slot is also required to hold a real user (positive
		/// UID). Otherwise any occupied slot qualifies, NPC slots included. UpdateUI passes true
		/// for slot indexes below the usemap playerNum.
		/// </summary>
		public void Show_OutBtn_UI_Usemap(bool a_bIsChief, bool a_bIsSlotInPlayer, bool a_bIsSlotInUser, bool a_bIsOpenlimit) {
			bool IsVisible = false;
			
			if (a_bIsOpenlimit == true) {
				IsVisible = (a_bIsChief == true && a_bIsSlotInPlayer == true && a_bIsSlotInUser == true) ? true : false;
			} else {
				IsVisible = (a_bIsChief == true && a_bIsSlotInPlayer == true) ? true : false;
			}
			Trans_Out.gameObject.SetActive(IsVisible);
		}
		
		private void Set_User_ID(long a_nUID) {
			UserID = a_nUID;
		}
		
		/// <summary>
		/// Turning off Trans_Out here overrides the earlier Show_OutBtn call in UpdateUI. That
		/// keeps the chief's own row without a kick button.
		/// </summary>
		private void Show_Chief_UI(long a_nUID, long a_nCheifUID) {
			if (a_nUID == a_nCheifUID) {
				Sprite_BossIcon.gameObject.SetActive(true);
				Trans_Out.gameObject.SetActive(false);
			} else {
				Sprite_BossIcon.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Only positive UIDs get ping bars. Empty (0) and NPC (negative) slots hide the ping
		/// panel.
		/// </summary>
		private void Show_Ping_UI(long a_nUID) {
			bool IsTrue = (a_nUID > 0) ? true : false;
			Trans_Ping.gameObject.SetActive( IsTrue );
		}
		
		/// <summary>
		/// Paints all five bars with color entry 1. Each byte channel is divided by 255, so 255
		/// becomes 1.0 and 128 becomes about 0.502. If entry 1 is missing, only the error is logged
		/// and the colors stay as they were.
		/// </summary>
		public void Init_PingColor() {
			BaseTable.PvpPingColorInfo ndtA = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(1);
			if (ndtA == null) {
				NDebug.LogError("PvpPingColorInfo is null");
				return;
			}
			
			Color a_kColor =  new Color(ndtA.R / 255.0f, ndtA.G / 255.0f ,ndtA.B / 255.0f, ndtA.A / 255.0f);
			
			for (int i=0; i<5; i++) {
				Sprite_Ping[i].color = a_kColor;
			}
		}
		
		/// <summary>
		/// The ping table row gives one color index per bar. Index 0 hides that bar, and any other
		/// index is looked up and applied. For example, colorvalue {2,2,0,0,0} shows two bars in
		/// color 2. If a color lookup fails, that bar keeps its previous visibility and color.
		/// </summary>
		public void Set_Ping(long a_nPing) {
			BaseTable.NrPvpPingInfo ndtA = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetFromPing(a_nPing);
			if (ndtA == null) {
				NDebug.LogError("NrPvpPingInfo is null");
				return;
			}
			
			for (int i=0; i<5; i++) {
				if (ndtA.colorvalue[i] == 0) {
					Sprite_Ping[i].gameObject.SetActive(false);
				} else {
					BaseTable.PvpPingColorInfo ndtB = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(ndtA.colorvalue[i]);
					if (ndtB == null) {
						NDebug.LogError("PvpPingColorInfo is null");
					} else {
						Sprite_Ping[i].gameObject.SetActive(true);
						
						Color a_kColor =  new Color(ndtB.R / 255.0f, ndtB.G / 255.0f ,ndtB.B / 255.0f, ndtB.A / 255.0f);
						Sprite_Ping[i].color = a_kColor;
					}
				}
			}
		}
		
		/// <summary>
		/// Order matters: the slot layout is set first, and an empty slot returns right after it.
		/// For an occupied slot, the UID is stored before the chief, name, ping and ready parts,
		/// then the mode-specific part runs. Usemap rooms always hide the guide and show the role
		/// name. Other rooms show the team, the general and the guide.
		/// </summary>
		public void Update_UI(byte a_eType, PROTOCOL.COMMON.PVP_USER_INFO data, int a_nIndex, long a_nCheifUID) {
			bool IsUsemap = (a_eType == (byte)GameDef.eBattleType.PVP_USEMAP);
			bool IsSlotInPlayer = Show_Slot_UI(IsUsemap, data.IsSlotInPlayer);
			if (IsSlotInPlayer == false) {
				return;
			}
			
			Set_User_ID(data.UID);
			Show_Chief_UI(data.UID, a_nCheifUID);
			Set_UserName_UI(data.UID, TKString.NEWString(data.NickName) );
			Show_Ping_UI(data.UID);
			Show_Ready_UI( (data.IsReady == 1) );
			
			if (IsUsemap == true) {
				Show_Guide_UI(false);
				Update_Usemap_UI(data.bySlotIndex);
			} else {
				Update_Normal_UI(data);
			}
		}
		
		public void Update_Normal_UI(PROTOCOL.COMMON.PVP_USER_INFO data) {
			// The byte Team value is cast directly to E_TeamType, so the server's team numbering
			// must match that enum.
			Set_Team_UI((E_TeamType)data.Team);
			Set_General_UI(data.Kind, data.Team, data.UID);
			Show_Guide_UI(data.UID);
		}
		
		/// <summary>
		/// The role label text comes from the usemap player-setting entry for this slot index. A
		/// missing entry logs an error and leaves the previous text.
		/// </summary>
		public void Update_Usemap_UI(int SlotIndex) {
			BaseTable.NrTableUsemapPlayerSetting ndtInfo = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Get(SlotIndex);
			if (ndtInfo == null) {
				NDebug.LogError("NrTableUsemapPlayerSetting is null");
				return;
			}
			
			Label_Role.text = ValtaNix.NTextManager.Instance.GetText("usemap", ndtInfo.cpuName);
		}
	}
	
	//-- Data -----------------------------------------//
	private PROTOCOL.COMMON.PVP_USER_INFO[] m_Member_Data = new PROTOCOL.COMMON.PVP_USER_INFO[5];
	/// <summary>
	/// Default ground kind used by UpdateUI until SetGroundMapKind replaces it. Init resets it to
	/// the same value.
	/// </summary>
	private int	m_nGroundMapKind			= 74;
	
	//-- Variable -------------------------------------//
	private long ChiefUID;
	/// <summary>
	/// Only loaded when the room is a usemap room. GameStartCheck_PlayerCount_Usemap and the usemap
	/// branch of UpdateUI read its playerNum and total_playerNum.
	/// </summary>
	private BaseTable.NrTableUsemapControl m_UsemapNdtInfo;
	/// <summary>
	/// Ticks left in the start countdown. Init_GameStart_CountDown sets it to 5 and
	/// GameStart_CountUI lowers it by one per second.
	/// </summary>
	private int m_nGameStart_CountNum;
	/// <summary>
	/// Public so other code can stop a running countdown. GameStart_CountUI checks it on each tick,
	/// and Init_GameStart_CountDown clears it.
	/// </summary>
	public bool m_bCountCancel;
	/// <summary>
	/// True while a countdown runs. It blocks OnClickStart, OnClickOut, OnClickNpc, general, role
	/// and team changes, and repeated Receive_GameStart_Count calls.
	/// </summary>
	public bool m_bCountStart;
	
	//-- Button ---------------------------------------//
	private UIButtonEx	Btn_Pre;				// 나가기
	private UIButtonEx	Btn_Close;				// 닫기버튼
	private UIButtonEx	Btn_Party;				// 초청 버튼
	
	//-- Label -----------------------------------------//
	private UISprite	Sprite_MiniMap;			// 맵 정보
	private UILabel		Label_MapArea;			// 맵 정보
	private UILabel		Label_MapName;			// 맵 정보
	private UILabel		Label_Info;				// 맵 정보
	
	private UIGrid		Grid_TeamList;			// 유저 정보
	/// <summary>
	/// Maps slot index 0 to 4 to its row. Init fills every key, and most loops here index it
	/// directly without a ContainsKey check.
	/// </summary>
	private Dictionary<int, MemberInfo_UI> dic_MemberInfo_UI = new Dictionary<int, MemberInfo_UI>();
	
	private UIButtonEx	Btn_Start;				// 시작 버튼
	private UIButtonEx	Btn_Invite;				// 초청 버튼
	private UILabel		Label_Start;			// 시작 버튼
	
	private UILabel		Label_Time;				// 제한 시간
	private UILabel		Label_Time_Title;		// 제한 시간 타이틀
	
	private UILabel		Label_Title;			// 마스터 명
	
	private UITextList	m_TextList_Chat;		// 채팅창 리스트
	private UIButtonEx	m_Button_ChatOpen;		// 채팅창 오픈 버튼
	
	private UIButtonEx 	Btn_Network_Open;		// 네트워크 설정 버튼
	private UILabel		Label_Network_Open;		// 네트워크 설정 정보
	
	//-- Transfrom ------------------------------------//
	private Transform	Trans_Count;			// 게임 시작 카운트 다운
	
	//-- Label ----------------------------------------//
	private UILabel		Label_CountNum;			// 카운트 다운
	
	//-- Object ---------------------------------------//
	private GameObject	EffectObj;				// 사망 연출
	

	//-- Life Cycle -----------------------------------//
	public static string	UI_NAME	= "PVP_FreeRoom2";
	
	/// <summary>
	/// Looks up fixed child paths of the form, so these node names must match the prefab. The party
	/// button is always hidden, and the countdown number label starts hidden.
	/// </summary>
	public override void BindUIControls()
	{
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        
		BindControl(trans, ref Btn_Pre, "Button_Pre");
		BindControl(trans, ref Btn_Close, "Button_Close");
		BindControl(trans, ref Btn_Party, "Button_Party");
		Btn_Party.gameObject.SetActive(false);
		
		BindControl(trans, ref Label_Title, "Label_Title");
		
		Transform trans_B = NkUtil.GetChildNoRecursive(UIObject.transform, "RoomInfo");
		BindControl(trans_B, ref Label_Info, "Label_Info");
		BindControl(trans_B, ref Label_MapName, "Label_Info1");
		BindControl(trans_B, ref Label_MapArea, "Label_Info2");
		BindControl(trans_B, ref Sprite_MiniMap, "Sprite_Map");		
		Sprite_MiniMap.gameObject.SetActive(true);
			
		Transform trans_C = NkUtil.GetChildNoRecursive(UIObject.transform, "Team");	
		BindControl(trans_C, ref Grid_TeamList, "Grid_TeamList");
		
		// Game Start
		BindControl(UIObject.transform, ref Btn_Start, "Btn_Start");
		BindControl(UIObject.transform, ref Btn_Invite, "Btn_Invite");
		
		Transform trans_D = NkUtil.GetChildNoRecursive(UIObject.transform, "Btn_Start");
		// The start button's caption is a child of the button itself. UpdateUI swaps its text
		// between the chief's start text and the member's ready or cancel text.
		BindControl(trans_D, ref Label_Start, "Label");
		
		// Time Limit
		Transform trans_F = NkUtil.GetChildNoRecursive(UIObject.transform, "Timer");
		BindControl(trans_F, ref Label_Time, "Label_Time");
		BindControl(trans_F, ref Label_Time_Title, "Label_Title");
		
		// GameStart Count
		Trans_Count = NkUtil.GetChildNoRecursive(UIObject.transform, "Count");
		BindControl(Trans_Count, ref Label_CountNum, "Label_CountNum");
		Label_CountNum.gameObject.SetActive(false);

		// Chat
		Transform trans_Chat = NkUtil.GetChildNoRecursive(UIObject.transform, "Chat");
		BindControl(trans_Chat, ref m_Button_ChatOpen, "Button_OpenChat");
		
		Transform trans_Net = NkUtil.GetChildNoRecursive(UIObject.transform, "Btn_Network");
		BindControl(trans_Net, ref Btn_Network_Open, "Btn_Network");
		BindControl(trans_Net, ref Label_Network_Open, "Label");
		trans_Net.gameObject.SetActive(true);
		
		Transform Trans_Frame = NkUtil.GetChildNoRecursive(trans_Chat, "DragPanel");
		// The chat list is a component on the DragPanel node, not a bound child. Its scroll bar is
		// attached lazily by DisplayChatList.
		m_TextList_Chat = Trans_Frame.GetComponent<UITextList>();
		
		// Clears any rows already under the grid so that Init can add exactly five fresh prefab
		// rows.
		SetControl_GridTeamList( Grid_TeamList.transform );
	}
	
	/// <summary>
	/// Each child is deactivated before it is destroyed. Unity defers the destroy to the end of the
	/// frame, so deactivating first keeps the old row from showing in the meantime.
	/// </summary>
	private void SetControl_GridTeamList(Transform Trans_TeamList) {
		Transform Trans_Grid = Trans_TeamList;
		for( int i = 0, count = Trans_Grid.childCount; i < count; ++i )
		{
			Transform Trans_Pot = Trans_Grid.GetChild(i);
			if (null == Trans_Pot)
				continue;
			
			Trans_Pot.gameObject.SetActive(false);
			DestroyObject(Trans_Pot.gameObject);
		}
	}
	
	public override void BindUIEvents()
	{
		BindEvent(Btn_Pre, new EventDelegate.Callback(this.OnClickPre));
		BindEvent(Btn_Close, new EventDelegate.Callback(this.OnClickClose));
		BindEvent(Btn_Party, new EventDelegate.Callback(this.OnClickParty));
		
		BindEvent(Btn_Start, new EventDelegate.Callback(this.OnClickStart));
		BindEvent(Btn_Invite, new EventDelegate.Callback(this.OnClickInvite));
		
		BindEvent(m_Button_ChatOpen, new EventDelegate.Callback(this.OnClickChatOpen));
		BindEvent(Btn_Network_Open, new EventDelegate.Callback(this.OnClickNetworkSetting));
	}
	
	/// <summary>
	/// Every entry of m_Member_Data gets an empty PVP_USER_INFO, so the five-slot loops never meet
	/// a null entry before the server sends data. A row is also built for each slot.
	/// </summary>
	public override void Init() {
		Label_Time.gameObject.SetActive(false);
		Label_Time_Title.gameObject.SetActive(false);
		
		m_nGroundMapKind = 74;
		
		//Grid_TeamList
		for (int i=0; i<5; i++) {
			m_Member_Data[i] = new PVP_USER_INFO();
			
			SetControl_AddPrefab(i);
		}
	}

	/// <summary>
	/// Creates one row, places it by hand at y = -index × cellHeight (cellHeight 100 puts index 2
	/// at y = -200), binds its controls and events, and stores it under its index. If the prefab
	/// load or the instantiate fails, the method returns with only a warning, leaving no dictionary
	/// entry for that index.
	/// </summary>
	private void SetControl_AddPrefab(int index) {
		string prefabPath = string.Format("Interface/{0}", UI_PREFAB_NAME);

		UnityEngine.Object prefab = Load_Non_Instantiate(prefabPath, "UI Root (2D)");
		if ( prefab == null )
		{
			Debug.LogWarning("AddMemberPrefab null == prefab");
			return;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		if ( go == null )
		{
			Debug.LogWarning("AddMemberPrefab null == go");
			return;
		}

		Vector3 vec = Vector3.zero;

		vec.y = -index * Grid_TeamList.cellHeight;

		go.transform.parent			= Grid_TeamList.transform;
		go.transform.localScale		= Grid_TeamList.transform.localScale;
		go.transform.localPosition	= vec;
		go.name = string.Format("{0}_{1:D2}", UI_PREFAB_NAME, index);
		
		go.SetActive(true);

		MemberInfo_UI kUnit = new MemberInfo_UI();
		
		kUnit.Trans_Root = go.transform;
		
		BindControl(kUnit.Trans_Root, ref kUnit.Sprite_UserPot, "Sprite_Face");
		if (kUnit.Sprite_UserPot != null) {
			// A UITexture is put on the same object as the face sprite and given the sprite's
			// pivot, depth and size. A downloaded portrait can then be shown in the exact spot of
			// the default face.
			kUnit.Texture_UserPot = kUnit.Sprite_UserPot.gameObject.GetComponent<UITexture>();
			if (kUnit.Texture_UserPot == null) {
				kUnit.Texture_UserPot = kUnit.Sprite_UserPot.gameObject.AddComponent<UITexture>();
			}
			kUnit.Texture_UserPot.pivot = kUnit.Sprite_UserPot.pivot;
			kUnit.Texture_UserPot.depth = kUnit.Sprite_UserPot.depth;
			kUnit.Texture_UserPot.SetDimensions(kUnit.Sprite_UserPot.width, kUnit.Sprite_UserPot.height);
		}
		
		BindControl(kUnit.Trans_Root, ref kUnit.Label_Name, "Label_Name");
		BindControl(kUnit.Trans_Root, ref kUnit.Sprite_BossIcon, "Sprite_BossIcon");
		
		Transform transA = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Sprite_Face");
		BindControl(transA, ref kUnit.Label_Ready, "Label_Ready");
		
		kUnit.Trans_SelectGeneral = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Sprite_Nation");
		BindControl(kUnit.Trans_SelectGeneral, ref kUnit.Label_Nation, "Label_Nation");
		BindControl(kUnit.Trans_SelectGeneral, ref kUnit.Sprite_General, "Sprite_Selected");
		BindControl(kUnit.Trans_SelectGeneral, ref kUnit.Btn_General, "Sprite_Btn");
		UIButtonEx Btn_Bg = null;
		// The background button is only bound to disable it. Clicks on the general panel go
		// through Btn_General.
		BindControl(kUnit.Trans_SelectGeneral, ref Btn_Bg, "Sprite_SelBtn");
		Btn_Bg.isEnabled = false;
		
		kUnit.Trans_Team = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Sprite_Team");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Sprite_disable, "Sprite_disable");
		BindControl(kUnit.Trans_Team, ref kUnit.Btn_Team, "Sprite_able");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_Purple, "Label_Purple");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_Black, "Label_Green");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_Red, "Label_Red");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_Blue, "Label_Blue");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_PurpleNum, "Label_PurpleNum");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_BlackNum, "Label_GreenNum");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_RedNum, "Label_RedNum");
		BindControl(kUnit.Trans_Team, ref kUnit.Team_Label_BlueNum, "Label_BlueNum");

		kUnit.Trans_Role = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Sprite_Role");
		BindControl(kUnit.Trans_Role, ref kUnit.Btn_Role, "Sprite_able");
		BindControl(kUnit.Trans_Role, ref kUnit.Label_Role, "Label_BlueRole");

		kUnit.Trans_In = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Sprite_In");
		BindControl(kUnit.Trans_In, ref kUnit.Btn_In, "Sprite");
		kUnit.Trans_In.gameObject.SetActive(false);

		kUnit.Trans_Out = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Sprite_Out");
		BindControl(kUnit.Trans_Out, ref kUnit.Btn_Out, "Sprite");
		
		kUnit.Trans_OpenSlot = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "OpenSlot");
		BindControl(kUnit.Trans_OpenSlot, ref kUnit.Label_Npc, "Label_Npc");
		BindControl(kUnit.Trans_OpenSlot, ref kUnit.Label_User, "Label_User");
		
		Transform Trans_Bg_0 = NkUtil.GetChildNoRecursive(kUnit.Trans_OpenSlot, "Label_Npc");
		Transform Trans_Bg_1 = NkUtil.GetChildNoRecursive(kUnit.Trans_OpenSlot, "Label_User");
		
		// The button and the toggle are the same Sprite_Bg node, so one tap both flips the toggle
		// and fires OnClickNpc or OnClickUser.
		BindControl(Trans_Bg_0, ref kUnit.Btn_Npc, "Sprite_Bg");
		BindControl(Trans_Bg_0, ref kUnit.Toggle_Npc, "Sprite_Bg");		
		BindControl(Trans_Bg_1, ref kUnit.Btn_User, "Sprite_Bg");
		BindControl(Trans_Bg_1, ref kUnit.Toggle_User, "Sprite_Bg");
		
		kUnit.Trans_CloseSlot = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "CloseSlot");
		BindControl(kUnit.Trans_CloseSlot, ref kUnit.FilledSprite, "FilledSprite");
		kUnit.FilledSprite.gameObject.SetActive(false);
		
		BindControl(kUnit.Trans_CloseSlot, ref kUnit.Label_Name_ing, "Label_Name_ing");
		kUnit.Label_Name_ing.gameObject.SetActive(false);
		
		kUnit.Trans_Guide = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Label_Guide");
		kUnit.Trans_Guide.gameObject.SetActive(false);

		kUnit.Trans_Ping = NkUtil.GetChildNoRecursive(kUnit.Trans_Root, "Ping_Info");
		for (int i=0;i<5;i++) {
			string SpriteName = string.Format("Sprite_Ping{0}", i+1);
			BindControl(kUnit.Trans_Ping, ref kUnit.Sprite_Ping[i], SpriteName );
		}
		
		BindEvent(kUnit.Btn_In, new EventDelegate.Callback(this.OnClickIn));
		BindEvent(kUnit.Btn_Out, new EventDelegate.Callback(this.OnClickOut));
		
		BindEvent(kUnit.Btn_Npc, new EventDelegate.Callback(this.OnClickNpc));
		BindEvent(kUnit.Btn_User, new EventDelegate.Callback(this.OnClickUser));
		
		BindEvent(kUnit.Btn_General, new EventDelegate.Callback(this.OnClickSelectStartGeneral));
		
		BindEvent(kUnit.Btn_Team, new EventDelegate.Callback(this.OnClickTeam));
		
		BindEvent(kUnit.Btn_Role, new EventDelegate.Callback(this.OnClickRole));
		
		// Each handler reads the slot index back from UIButton.current.data. Without this, a
		// handler could not tell which row was clicked.
		kUnit.Btn_In.data = index;
		kUnit.Btn_Out.data = index;
		
		kUnit.Btn_Npc.data = index;
		kUnit.Btn_User.data = index;
		
		kUnit.Btn_General.data = index;
		kUnit.Btn_Team.data = index;
		kUnit.Btn_Role.data = index;
		
		kUnit.Label_Name.text = string.Empty;
		// Rebinding an index replaces the old row entry instead of throwing on a duplicate key.
		if ( dic_MemberInfo_UI.ContainsKey(index) ) {
			dic_MemberInfo_UI.Remove(index);
		}
		dic_MemberInfo_UI.Add(index, kUnit);

	}
	
	/// <summary>
	/// If the general-change popup is open, it is closed so it does not outlive the room.
	/// </summary>
	public override void CloseProcess ()
	{
		PVP_GeneralChange ui = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>(string.Empty, "UI Root (2D)") as PVP_GeneralChange;
		if ( ui != null ) {
			if (ui.gameObject.activeSelf == true) {
				ui.Close();	
			}
		}
	}
	
	/// <summary>
	/// Leaves the room fully: it removes the countdown effect, sends the leave request, asks for
	/// room list page 1, clears the chat and shows the other forms again. When MasterLevel equals
	/// 97, observe mode is also switched off.
	/// </summary>
	public override void Close()
	{
		base.Close();
		
		Destroy_CountDownObj();
		
		// Send 방 나가기
		GS_PVP_LEAVEROOM_REQ kSendPacket = new GS_PVP_LEAVEROOM_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_LEAVEROOM_REQ, kSendPacket);
		
		// Send 방 리스트 페이지 요청
		GS_PVP_ROOMLIST_REQ packet = new GS_PVP_ROOMLIST_REQ();
		packet.i32CurPage = 1;
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ROOMLIST_REQ , packet);
		
		Clear_ChatList();

		if (NrTSingleton<CUser>.Instance.MasterLevel == 97)
		{
			NrTSingleton<CUser>.Instance.IsObserveMode = false;
		}

		UIFormManager.Instance.ShowUIAllForm();
	}
	
	/// <summary>
	/// Any countdown tick still queued by Invoke is cancelled, and the count is reset. A reopened
	/// form then starts idle. The invite button is shown here for the chief or for an observer,
	/// while UpdateUI later uses the chief test alone.
	/// </summary>
	public override void Open() {
		base.Open();
		
		Init_PingColor();
		Set_Label_Network();
		
		// GameStart Count
		m_bCountStart = false;
		CancelInvoke("GameStart_CountUI");
		Init_GameStart_CountDown();
		
		// 방장만 초대 버튼 활성화
		bool IsChief = ( NrTSingleton<CPvproom>.Instance.ChiefUid == NrTSingleton<CUser>.Instance.UID ) || NrTSingleton<CUser>.Instance.IsObserveMode ? true : false;
		Enable_InviteButton(IsChief);
		Active_InviteButton(IsChief);
	}
	
	public void Set_Invited(bool IsInvited) {
	}
	
	public void Set_Label_Network() {
		Label_Network_Open.text = NrTSingleton<PVP_PingManager>.Instance.Get_LatencyString();
	}
	
	/// <summary>
	/// Assumes all five rows exist in dic_MemberInfo_UI.
	/// </summary>
	public void Init_PingColor() {
		for (int i=0; i<5; i++) {
			dic_MemberInfo_UI[i].Init_PingColor();
		}
	}
	
	public void Enable_InviteButton(bool a_bIsActive) {
		Btn_Invite.isEnabled = a_bIsActive;
	}
	
	public void Active_InviteButton(bool a_bIsActive) {
		Btn_Invite.gameObject.SetActive(a_bIsActive);
	}
	
	//-- Events ---------------------------------------//
	private void OnClickClose()
	{
		Close();
	}
	
	/// <summary>
	/// A lighter leave than Close: it sends the leave request and shows the other forms, but does
	/// not ask for the room list, clear the chat or reset observe mode.
	/// </summary>
	private void OnClickPre()
	{			
		base.Close();
		
		Destroy_CountDownObj();
		
		// Send 방 나가기
		GS_PVP_LEAVEROOM_REQ kSendPacket = new GS_PVP_LEAVEROOM_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_LEAVEROOM_REQ, kSendPacket);

		UIFormManager.Instance.ShowUIAllForm();
	}
	
	private void OnClickParty() {
		UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
	}
	
	private void OnClickNetworkSetting() {
		UIFormManager.Instance.OpenUIForm<PVP_NetworkSettingDlg>("NetworkSetting");
	}
	
	/// <summary>
	/// Counts ready slots that hold a real user (positive UID). At least two selects the
	/// multiplayer start packet. For example, the chief plus one ready NPC counts as 1, which
	/// selects the CPU battle packet.
	/// </summary>
	private bool IsMultiPlay() {
		int TeamCount = 0;
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].IsReady == (int)E_ReadyType.Ready ) {
				if (m_Member_Data[i].UID > 0) {
					TeamCount++;
				}
			}
		}
		
		if (TeamCount > 1 ) {
			return true;
		} else {
			return false;
		}
	}
	
	//-- SendPacket -----------------------------------//
	
	private bool GameStartCheck() {
		// The checks short-circuit in order, so only the first failing check shows its message.
		// The ready check shows none. Usemap rooms replace the player and team checks with the
		// usemap player-count check.
		if (NrTSingleton<CPvproom>.Instance.BattleType == (int)GameDef.eBattleType.PVP_USEMAP) {
			if ( !GameStartCheck_ReadyCheck() || !GameStartCheck_PlayerCount_Usemap() || !GameStartCheck_EmptySlotCount()) {
				return false;
			}
		} else {
			if ( !GameStartCheck_ReadyCheck() || !GameStartCheck_PlayerCount() || !GameStartCheck_TeamCount() || !GameStartCheck_EmptySlotCount()) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// NPCs (negative UID) raise only PlayerCnt, while real users raise both counts. With playerNum
	/// 2 and total_playerNum 4, two users and one NPC give 2 and 3, so the check fails on the
	/// total.
	/// </summary>
	private bool GameStartCheck_PlayerCount_Usemap() {
		int PlayerCnt = 0;
		int UserCnt = 0;

		// Visible 된 Slot에 한해서만 갯수를 검사
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].IsReady != (int)E_ReadyType.Ready) {
				continue;
			}
			
			if (m_Member_Data[i].byUserType == (int)E_UsemapType.UsemapBoss) {
				continue;
			}
			
			if (m_Member_Data[i].UID == 0) {
				continue;
			}
			
			if (m_Member_Data[i].UID > 0) {
				UserCnt++;
			}

			PlayerCnt++;
		}
		
		if (UserCnt < m_UsemapNdtInfo.playerNum || PlayerCnt < m_UsemapNdtInfo.total_playerNum) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 283 ) );	// You need 2 more people to play.
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Any occupied slot (UID not 0), real or NPC, that is not ready blocks the start. Empty slots
	/// are ignored.
	/// </summary>
	private bool GameStartCheck_ReadyCheck() {
		// Ready 체크
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].UID != 0) {		// 혼자일 경우 PlayerCnt 1
				if (m_Member_Data[i].IsReady != (int)E_ReadyType.Ready) {
					return false;	
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// NPCs count here as well, so the chief and one ready NPC give 2 and pass.
	/// </summary>
	private bool GameStartCheck_PlayerCount() {
		int PlayerCnt = 0;
		
		// Visible 된 Slot에 한해서만 갯수를 검사
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].IsReady != (int)E_ReadyType.Ready) {
				continue;
			}
			
			if (m_Member_Data[i].byUserType == (int)E_UsemapType.UsemapBoss) {
				continue;
			}
			
			if (m_Member_Data[i].UID != 0 ) {
				PlayerCnt++;
			}
		}
		
		if (PlayerCnt < 2) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 283 ) );	// You need 2 more people to play.
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Fails when a ready, non-boss slot is marked occupied but holds no UID. That is an opened
	/// slot still waiting for a player.
	/// </summary>
	private bool GameStartCheck_EmptySlotCount() {
		// 빈 슬롯 체크
		int EmptyCnt = 0;
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].IsReady != (int)E_ReadyType.Ready) {
				continue;
			}

			if (m_Member_Data[i].byUserType == (int)E_UsemapType.UsemapBoss) {
				continue;
			}
			
			if (m_Member_Data[i].UID == 0 && m_Member_Data[i].IsSlotInPlayer == true) {
				EmptyCnt++;
			}
		}
		
		if (EmptyCnt > 0) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 285 ) );	// You need to enter the player for the empty slot.
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Counts how many of the four team buckets are non-empty. Three players all on team 1 give one
	/// team and fail, while one player on team 2 added to them passes.
	/// </summary>
	private bool GameStartCheck_TeamCount() {
		// 팀 구성 체크
		int TeamCount = 0;
		int[] TeamCnt = GameStartCheck_GetTeamCnt();
		for (int i=0; i<4; i++) {
			if (TeamCnt[i] > 0) {
				TeamCount++;	
			}
		}
		
		if (TeamCount < 2) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 284 ) );	// You need more teams to play with.
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Team values 1 to 4 go into buckets 0 to 3. Only ready, non-boss slots are counted.
	/// </summary>
	private int[] GameStartCheck_GetTeamCnt() {
		int[] TeamCnt = new int[4];
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].IsReady != (int)E_ReadyType.Ready) {
				continue;
			}

			if (m_Member_Data[i].byUserType == (int)E_UsemapType.UsemapBoss) {
				continue;
			}
			
			TeamCnt[ m_Member_Data[i].Team-1 ]++;
		}
		
		return TeamCnt;
	}
	
	/// <summary>
	/// The multiplayer path sends the boss game-start request with the room ID. Otherwise a CPU
	/// battle request with type 1 is sent.
	/// </summary>
	private void Send_GameStart(bool isMultyGame) {
		if (isMultyGame == true) {
			GS_PVP_BOSS_GAMESTART_REQ kPacket = new GS_PVP_BOSS_GAMESTART_REQ();
			kPacket.RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BOSS_GAMESTART_REQ , kPacket );
		} else {
			GS_PVP_CPUBATTLE_REQ kPacket = new GS_PVP_CPUBATTLE_REQ();
			kPacket.i32Type = 1;
			kPacket.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ , kPacket);
		}
	}
	
	/// <summary>
	/// Only asks the server for the countdown. The local countdown starts when
	/// Receive_GameStart_Count is called.
	/// </summary>
	private void Send_GameStart_Count_Request() {
		// Send Count 
		GS_PVP_GAMESTART_COUNTDOWN_REQ kPacket = new GS_PVP_GAMESTART_COUNTDOWN_REQ();
		kPacket.i64ChiefUID      = NrTSingleton<CUser>.Instance.UID;
		kPacket.i32RoomID        = NrTSingleton<CPvproom>.Instance.RoomID;
		
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ , kPacket);
	}
	
	/// <summary>
	/// Entry point for the countdown. While a countdown runs, further calls are ignored. It locks
	/// the start and leave buttons, shows the count panel, spawns the effect and runs the first
	/// tick right away.
	/// </summary>
	public void Receive_GameStart_Count() {
		if (m_bCountStart == true)
			return;

		m_bCountStart = true;
		
		Init_GameStart_CountDown();
		
		Active_StartButton(false);
		
		Trans_Count.gameObject.SetActive(true);
		
		Load_CountDownObj();

		GameStart_CountUI();
	}
	
	/// <summary>
	/// The leave button is locked along with start, so no one can leave in the middle of the
	/// countdown.
	/// </summary>
	private void Active_StartButton(bool a_bIsActive) {
		Btn_Start.isEnabled = a_bIsActive;
		Btn_Pre.isEnabled = a_bIsActive;
	}
	
	/// <summary>
	/// The effect object is placed at the world origin under the shared instant-object root, not
	/// under this form.
	/// </summary>
	private void Load_CountDownObj() {
		string		LoadName	= "Prefabs/Effects/eff_ui_countdown";
		Vector3		vPosition	= Vector3.zero;
		GameObject	rootObj		= InstantObjectManager.GetRoot();

		UnityEngine.Object prefab = TsLoaderManager.Instance.Load_Object(LoadName);
		EffectObj = Instantiate(prefab) as GameObject;
		EffectObj.transform.parent		= rootObj.transform;
		EffectObj.transform.position	= vPosition;
	}
	
	/// <summary>
	/// m_bCountStart is cleared only when an effect object exists. Calling this with no effect
	/// leaves the flag as it is.
	/// </summary>
	public void Destroy_CountDownObj() {
		if (EffectObj != null) {
			m_bCountStart = false;
			DestroyObject(EffectObj);
		}
	}
	
	/// <summary>
	/// Each tick with a count above zero plays the count sound, lowers the count and schedules the
	/// next tick one second later. Starting from 5, sounds play at about 0 to 4 seconds and the
	/// zero branch runs at about 5 seconds. A cancel on any tick restores the buttons and removes
	/// the effect.
	/// </summary>
	private void GameStart_CountUI() {
		if (m_bCountCancel == true) {
			Init_GameStart_CountDown();
			Active_StartButton(true);
			Destroy_CountDownObj();
			return;
		}
		
		// Non-chief clients reach zero and do nothing more here. Their buttons stay locked until
		// other code changes them.
		if (m_nGameStart_CountNum <= 0) {
			// 3, 2, 1 카운트 모두 끝.
			if (ChiefUID == NrTSingleton<CUser>.Instance.UID) {		// 캡틴만 게임 스타트
				// The room is checked again at zero because members may have changed during the
				// countdown; on failure the chief's buttons are enabled again, the effect
				// object is removed and m_bCountStart is cleared.
				if (GameStartCheck()) {
					bool IsMultiPlay = this.IsMultiPlay();
					Send_GameStart(IsMultiPlay);
				} else {
					Active_StartButton(true);
					Destroy_CountDownObj();
					m_bCountStart = false;
				}
			}
		} else {
			AudioManager.Instance.PlayUI(UIObject, "ETC/UI_SFX_LONGBATTLE_COUNT", AudioManager.ePlayType.OVERLAP );
			
			m_nGameStart_CountNum--;
			Invoke("GameStart_CountUI", 1.0f);
		}
	}
	
	/// <summary>
	/// Resets the cancel flag, hides the count panel and loads 5 ticks. It does not touch
	/// m_bCountStart.
	/// </summary>
	private void Init_GameStart_CountDown() {
		m_bCountCancel = false;
		Trans_Count.gameObject.SetActive(false);
		m_nGameStart_CountNum 	= 5;
	}
	
	/// <summary>
	/// Sends a READY type change for each slot whose UID matches the local user. Whether that
	/// readies or unreadies is left to the server.
	/// </summary>
	private void SetReady() {
		for (int i=0; i<5; i++) {
			if ( m_Member_Data[i].UID == NrTSingleton<CUser>.Instance.UID) {
				_Send_Packet_TypeChange((int)PROTOCOL.GAME.PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_READY, 0, i);	
			}
		}
	}
	
	private void OnClickChatOpen() {
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}
	
	/// <summary>
	/// Observers may invite just like the chief. A full room shows a message instead of opening the
	/// invite dialog.
	/// </summary>
	private void OnClickInvite() {
		// 방장이 아닐경우 초청 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID && !NrTSingleton<CUser>.Instance.IsObserveMode) {
			return;
		}
		
		if( !NrTSingleton<CPvproom>.Instance.GetEmptyUserSlot() ) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 759 ) );	// There are already 5 people in the game.
			return;
		}
			
		UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
	}
	
	/// <summary>
	/// The chief runs all start checks before asking for the countdown. Any other member toggles
	/// ready instead. The start sound plays in both cases, even when a check fails, but not while a
	/// countdown runs.
	/// </summary>
	private void OnClickStart() {
		if (m_bCountStart == true)
			return;

		if (ChiefUID == NrTSingleton<CUser>.Instance.UID) {		// 캡틴일 경우만 시작.
			if (GameStartCheck()) {	
				Send_GameStart_Count_Request();
			}
		} else {
			SetReady();
		}
		
		AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_LONGBATTLE_START" , AudioManager.ePlayType.OVERLAP);
	}
	
	/// <summary>
	/// Sends an IN type change for the clicked slot. This handler has no countdown guard.
	/// </summary>
	private void OnClickIn() {
		_Send_Packet_TypeChange((int)PROTOCOL.GAME.PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_IN, 0, (int)((UIButtonEx)UIButton.current).data );
	}
	
	/// <summary>
	/// The kick button sends a NOTREADY type change for the clicked slot.
	/// </summary>
	private void OnClickOut() {
		if (m_bCountStart == true)
			return;

		_Send_Packet_TypeChange((int)PROTOCOL.GAME.PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_NOTREADY, 0, (int)((UIButtonEx)UIButton.current).data );
	}
	
	/// <summary>
	/// A non-chief click only shows a message and clears both toggles, undoing the tap.
	/// </summary>
	private void OnClickNpc() {
		if (m_bCountStart == true)
			return;

		int slot_pos = (int)((UIButtonEx)UIButton.current).data;
		
		// 방장이 아닐경우 토글 조정 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 286 ) );	// You are not the administrator.
			dic_MemberInfo_UI[ slot_pos ].Toggle_Npc.optionCanBeNone	= true;
			dic_MemberInfo_UI[ slot_pos ].Toggle_User.optionCanBeNone	= true;
			dic_MemberInfo_UI[ slot_pos ].Toggle_Npc.value				= false;
			dic_MemberInfo_UI[ slot_pos ].Toggle_User.value				= false;
			return;
		}

		_Send_Packet_TypeChange((int)PROTOCOL.GAME.PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_NPC, 0, slot_pos );
	}
	
	/// <summary>
	/// Same as OnClickNpc but requests a user slot, and it is not blocked during the countdown.
	/// </summary>
	private void OnClickUser() {
		int slot_pos = (int)((UIButtonEx)UIButton.current).data;
		
		// 방장이 아닐경우 토글 조정 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 286 ) );	// You are not the administrator.
			dic_MemberInfo_UI[ slot_pos ].Toggle_Npc.optionCanBeNone	= true;
			dic_MemberInfo_UI[ slot_pos ].Toggle_User.optionCanBeNone	= true;
			dic_MemberInfo_UI[ slot_pos ].Toggle_Npc.value				= false;
			dic_MemberInfo_UI[ slot_pos ].Toggle_User.value				= false;
			return;
		}

		_Send_Packet_TypeChange((int)PROTOCOL.GAME.PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_USER, 0, slot_pos );
	}
	
	/// <summary>
	/// Only the row holding the local user can open the general picker. Once that user is ready,
	/// only the chief may still change. The picker is told the slot index and the free-battle mode
	/// before it opens.
	/// </summary>
	private void OnClickSelectStartGeneral() {
		if (m_bCountStart == true)
			return;

		int a_nSlot = (int)((UIButtonEx)UIButton.current).data;
		if (m_Member_Data[a_nSlot].UID != NrTSingleton<CUser>.Instance.UID) {
			return;
		}
		
		// 준비 상태일 경우 방장만 캐릭터 변경 가능
		if (m_Member_Data[a_nSlot].IsReady == (int)E_ReadyType.Ready && ChiefUID != NrTSingleton<CUser>.Instance.UID) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 602 ) );	// When ready, only the captain can change the character.
			return;
		}
		
		// Slot 몇번째인지 전달
		PVP_GeneralChange dlg = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>(string.Empty, "UI Root (2D)") as PVP_GeneralChange;
		if ( dlg != null ) {
			dlg.Set_DlgType(PVP_GeneralChange.E_DlgType.E_FREE_BATTLE);
			dlg.SetUserSlot(a_nSlot);
			dlg.Open();
		}
	}
	
	/// <summary>
	/// Non-chiefs are turned away with a message. The chief gets the role dialog, which is given
	/// the clicked slot and the room's maximum user count.
	/// </summary>
	private void OnClickRole() {
		if (m_bCountStart == true)
			return;

		// 방장이 아닐경우 팀선택 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 286 ) );	// You are not the administrator.
			return;
		}
		
		int a_nSlot = (int)((UIButtonEx)UIButton.current).data;
		
		// 방장이 아닐경우 팀선택 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID && m_Member_Data[a_nSlot].UID != NrTSingleton<CUser>.Instance.UID ) {
			if (m_Member_Data[a_nSlot].IsReady == (int)E_ReadyType.Ready && m_Member_Data[a_nSlot].UID > 0) {
				GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 287 ) );	// You can change your role only as Regular.
				return;
			}
		}
		
		PVP_FreeRoom_RoleSelectDlg dlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoom_RoleSelectDlg>("pvp_freeroom_roleselect") as PVP_FreeRoom_RoleSelectDlg;
		if ( dlg != null ) {
			dlg.Set_Info(a_nSlot, NrTSingleton<CPvproom>.Instance.MaxRoomUser);
			dlg.Open();
		}
	}
	
	/// <summary>
	/// Non-chiefs are turned away with a message. The chief gets the team dialog, opened for the
	/// clicked slot. Unlike the role path, the dialog is used without a null check.
	/// </summary>
	private void OnClickTeam() {
		if (m_bCountStart == true)
			return;

		// 방장이 아닐경우 팀선택 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID) {
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 286 ) );	// You are not the administrator.
			return;
		}
		
		int a_nSlot = (int)((UIButtonEx)UIButton.current).data;
		
		// 방장이 아닐경우 팀선택 불가능
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID && m_Member_Data[a_nSlot].UID != NrTSingleton<CUser>.Instance.UID) {
			if (m_Member_Data[a_nSlot].IsReady == (int)E_ReadyType.Ready && m_Member_Data[a_nSlot].UID > 0) {
				GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText( "PvP", 287 ) );	// You can change your team only as Regular.
				return;
			}
		}
		
		PVP_FreeRoom_TeamSelectDlg ui = UIFormManager.Instance.GetUIForm<PVP_FreeRoom_TeamSelectDlg>( "PVP_FreeRoom_TeamSelect" ) as PVP_FreeRoom_TeamSelectDlg;
		ui.EnableFromUserIndex(a_nSlot);

		ui.Open();
	}


	
	/// <summary>
	/// Indexes of 5 or more are ignored. Data stored here is shown only on the next UpdateUI.
	/// </summary>
	public void AddMemberInfo(PVP_USER_INFO info, int Index) {
		if (Index >= 5)
			return;
		
		m_Member_Data[Index] = info;
	}
	
	/// <summary>
	/// The byte parameter cannot be negative, so the single upper-bound test covers every invalid
	/// slot.
	/// </summary>
	public void SetUserInfo(PVP_USER_INFO info, byte slotpos) {
		if (slotpos >= 5)
			return;
		
		m_Member_Data[ slotpos ] = info;
	}
	
	/// <summary>
	/// Test-and-set: the first call returns false and sets the flag, and every later call returns
	/// true until Set_Click_Check(false) resets it. That blocks any further type-change packet from
	/// being sent.
	/// </summary>
	public bool Get_IsAlreadyClick() {
		if ( ClickCheck ) {
			return true;
		}

		ClickCheck = true;

		return false;
	}
	
	public void Set_Click_Check(bool a_bValue) {
		ClickCheck = a_bValue;
	}
	
	/// <summary>
	/// Shared by every type-change sender in this form.
	/// </summary>
	private bool ClickCheck = false;
	
	/// <summary>
	/// Each caller in this form passes 0 as the select index. The request is dropped silently while
	/// the click flag is set.
	/// </summary>
	private void _Send_Packet_TypeChange(int changetype, int selectindex, int slotpos ) {
		// 중복된 이벤트 체크
		if ( Get_IsAlreadyClick() ) {
			return;
		}

		GS_PVP_TYPE_CHANGE_REQ kSendPacket;
					
		kSendPacket = new GS_PVP_TYPE_CHANGE_REQ();
		kSendPacket.i32RoomChangeType	= changetype;
		kSendPacket.bySlotPos			= (byte)slotpos;
		kSendPacket.i32SelectIndex		= selectindex;
		
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, kSendPacket);	
	}
	
	//-- UpdateUI -------------------------------------//
	public void SetGroundMapKind(int groundmapkind) {
		// Usemap kinds keep the table key in their low six digits, e.g. 3000012 % 1000000 gives
		// 12. If that entry is missing, the method returns before storing the ground kind at all.
		if (NrTSingleton<CPvproom>.Instance.BattleType == (int)GameDef.eBattleType.PVP_USEMAP) {
			int kind = groundmapkind % 1000000;
			BaseTable.NrTableUsemapControl ndt_control = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(kind);
			if ( ndt_control == null )
			{
				NDebug.LogError("ndt is null");
				return;
			}
			m_UsemapNdtInfo = ndt_control;
		}

		m_nGroundMapKind = groundmapkind;
		NrTSingleton<CPvproom>.Instance.GroundKind = groundmapkind;
	}
	
	/// <summary>
	/// Must run before the rows are redrawn, because Set_General_UI compares each slot's team with
	/// CUser.TeamID.
	/// </summary>
	private void _Set_MyTeam() {
		for (int i=0; i<5; i++) {
			if(NrTSingleton<CUser>.Instance.UID == m_Member_Data[i].UID) {
				NrTSingleton<CUser>.Instance.TeamID = m_Member_Data[i].Team;
			}
		}
	}
	
	/// <summary>
	/// Each label text is looked up from its own text-table group and index taken from the map
	/// entry.
	/// </summary>
	private void _Set_MapInfo(BaseTable.NrPvpMapInfo map1_info) {
		Label_MapName.text = NTextManager.Instance.GetText(map1_info.title_type, map1_info.title_idx);
		
		Label_MapArea.text = NTextManager.Instance.GetText(map1_info.size_type, map1_info.size_idx);

		Label_Info.text = NTextManager.Instance.GetText(map1_info.explain_type, map1_info.explain_idx);
		
		Sprite_MiniMap.spriteName = string.Format("{0}", map1_info.image);
	}
	
	/// <summary>
	/// Looks up the lobby ping for the slot and colors that row's bars.
	/// </summary>
	public void UpdatePingUI( int a_nIndex ) {
		int Ping = NrTSingleton<CPvproom>.Instance.GetLobbyRoomPing(a_nIndex);
		dic_MemberInfo_UI[a_nIndex].Set_Ping(Ping);
	}
	
	/// <summary>
	/// If the current ground kind has no map entry, the redraw stops before any row is touched.
	/// Rows at or beyond the map's maxroomuser are hidden. The kick buttons are set before
	/// Update_UI so that the chief's own row can hide its button afterwards.
	/// </summary>
	public void UpdateUI() {
		_Set_MyTeam();
		
		BaseTable.NrPvpMapInfo ndtInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(m_nGroundMapKind);
		if (ndtInfo == null) {
			return;
		}

		_Set_MapInfo( ndtInfo );
		
		int MaxCnt = ndtInfo.maxroomuser;
		int ActiveSlotCount 	= _Get_ActiveSlotCount(MaxCnt);	// 활성화된 슬롯 수
		int ReadySlotCount		= _Get_ReadyCount(MaxCnt);			// 준비된 슬롯 수

		bool IsChief = (ChiefUID == NrTSingleton<CUser>.Instance.UID) ? true : false;
		
		// 방장만 초대 버튼 활성화
		Enable_InviteButton(IsChief);
		Active_InviteButton(IsChief);
		
		for (int i=0; i<5; i++) {
			dic_MemberInfo_UI[i].Trans_Root.gameObject.SetActive(true);
			
			if (i >= MaxCnt) {
				dic_MemberInfo_UI[i].Trans_Root.gameObject.SetActive(false);
				continue;
			}
			
			if (NrTSingleton<CPvproom>.Instance.BattleType == (int)GameDef.eBattleType.PVP_USEMAP) {
				bool IsUserOut = (m_Member_Data[i].UID > 0 ) ? true : false;
				bool IsSlotOut = (i < m_UsemapNdtInfo.playerNum) ? true : false;
	
				dic_MemberInfo_UI[i].Show_OutBtn_UI_Usemap(IsChief, m_Member_Data[i].IsSlotInPlayer, IsUserOut, IsSlotOut);
			} else {
				dic_MemberInfo_UI[i].Show_OutBtn_UI(IsChief, m_Member_Data[i].IsSlotInPlayer);
			}
			
			// 개인정보 Update
			dic_MemberInfo_UI[i].Update_UI(NrTSingleton<CPvproom>.Instance.BattleType, m_Member_Data[i], i, ChiefUID );

			// A non-chief's start button becomes a ready toggle: text 603 while not ready, 604
			// once ready.
			if (!IsChief && m_Member_Data[i].UID == NrTSingleton<CUser>.Instance.UID) {
				int id = (m_Member_Data[i].IsReady == (int)E_ReadyType.NotReady) ? 603 : 604;
				Label_Start.text		= string.Format(NTextManager.Instance.GetText("PvP", id));
				Btn_Start.isEnabled		= true;
			}

		}
		
		//-- Portrait --//
		_Set_User_Portrait(MaxCnt);
		
		//-- 게임 시작 UI 인터페이스 ------//
		if (IsChief) {
			Label_Start.text		= string.Format(NTextManager.Instance.GetText("PvP", 330));
			bool IsStartEnable;
			
			if (NrTSingleton<CPvproom>.Instance.BattleType != (int)GameDef.eBattleType.PVP_USEMAP) {
				// For example, with 3 occupied slots and 3 ready, the button is enabled. A single
				// occupied, ready slot keeps it disabled outside usemap rooms.
				IsStartEnable = (ActiveSlotCount == ReadySlotCount && ActiveSlotCount != 1) ? true : false;	// User 개인전의 경우 혼자서 시작하는 것은 불가.
			} else {
				IsStartEnable = (ActiveSlotCount == ReadySlotCount) ? true : false;
			}
			Btn_Start.isEnabled = IsStartEnable;
		}
	}
	
	/// <summary>
	/// Each visible row first falls back to the default face sprite. Real users then get an
	/// asynchronous portrait request, skipped in the editor. Other slots lose any texture, and
	/// their UID's cached portrait is removed.
	/// </summary>
	private void _Set_User_Portrait(int a_nMaxRoomCnt) {
		for (int i=0; i<5; i++) {
			// 클리어 해준다.
			if (i >= a_nMaxRoomCnt) {
				continue;
			}

			dic_MemberInfo_UI[i].Texture_UserPot.enabled = false;
			dic_MemberInfo_UI[i].Sprite_UserPot.enabled = true;
			
			if (m_Member_Data[i].UID > 0) {
				if (!TsPlatform.IsEditor) {		// PorTrait 값을 못가져오는 문제로 인해 에디터에서 처리하지 않음
					NrTSingleton<PortraitManager>.Instance.SetUserPortrait( m_Member_Data[i].UID, DownloadUserPortrait, UpdateUserPortrait );
				}
			} else {
				dic_MemberInfo_UI[i].Texture_UserPot.mainTexture = null;
				NrTSingleton<PortraitManager>.Instance.RemovePortrait( m_Member_Data[i].UID );
			}
		}
	}
	
	/// <summary>
	/// Counts ready slots among the occupied ones below the room limit, the same set
	/// _Get_ActiveSlotCount counts. The two results are therefore equal exactly when every occupied
	/// slot is ready.
	/// </summary>
	private int _Get_ReadyCount(int a_nMaxRoomCnt) {
		int  ReadyCount = 0;
		
		for (int i=0; i<5; i++) {
			if (i >= a_nMaxRoomCnt) {
				continue;
			}
			
			if (m_Member_Data[i].IsSlotInPlayer == false) {
				continue;
			}
			
			if (m_Member_Data[i].IsReady == (int)E_ReadyType.Ready) {
				ReadyCount++;
			}
		}
		
		return ReadyCount;
	}
	
	/// <summary>
	/// Counts occupied slots below the room limit, NPC slots included.
	/// </summary>
	private int _Get_ActiveSlotCount(int a_nMaxRoomCnt) {
		int  ActiveSlotCount = 0;
		
		for (int i=0; i<5; i++) {
			if (i >= a_nMaxRoomCnt) {
				continue;
			}
			
			if (m_Member_Data[i].IsSlotInPlayer == false) {
				continue;
			}
			
			ActiveSlotCount++;
		}
		
		return ActiveSlotCount;
	}
	
	public long GetChiefUID() {
		return ChiefUID;
	}
	
	/// <summary>
	/// The title uses text 605 with param replaced by the chief's nickname. If no stored slot has
	/// that UID, only ChiefUID changes and the title stays as it was. The member data should
	/// therefore be set before this call.
	/// </summary>
	public void SetChiefUID(long uid) {
		ChiefUID = uid;
		for (int i=0; i<5; i++) {
			if (m_Member_Data[i].UID == ChiefUID) {
				string rawText = NTextManager.Instance.GetText("PvP", 605);		// " param님의 방" UI에 문자 보간 시스템이 없어서
				string convertedText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref convertedText, rawText, "param", TKString.NEWString(m_Member_Data[i].NickName));
				Label_Title.text = convertedText;
				break;
			}
		}
	}
	

	
	/// <summary>
	/// Download callback for PortraitManager: the user ID is parsed back from the request URL. The
	/// row is updated either way, and only successful textures are added to the cache.
	/// </summary>
	public IEnumerator DownloadUserPortrait( WWW www, bool error ) {
		long userID = GlobalFunc.GetUserIDFromURL( www.url );

		Texture texture = (error == true) ? null : www.texture;
		UpdateUserPortrait( userID, texture, error );

		if ( error == false )
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait( userID, texture );
		}

		yield break;
	}
	
	/// <summary>
	/// The this-null test catches a form Unity has already destroyed when the callback arrives. On
	/// error the default sprite is shown and the texture hidden. On success the texture is shown,
	/// the sprite hidden and the texture assigned, but only for a positive ID and a non-null
	/// texture.
	/// </summary>
	public void UpdateUserPortrait( long userID, Texture texture, bool error )
	{
		bool isOpenDefaultFace	= true;

		if(null == this)
			return;
				
		MemberInfo_UI md = null;
		for (int i=0; i<5; i++) {
			MemberInfo_UI candidate = dic_MemberInfo_UI[i];
			if (candidate != null && userID == candidate.UserID) {
				md = candidate;
				break;
			}
		}

		if (md == null)
			return;
		
		UITexture sprite = null;
		UISprite spritefull = null;
		
		sprite		= md.Texture_UserPot;
		spritefull	= md.Sprite_UserPot;

		sprite.enabled = !error;
		spritefull.enabled = isOpenDefaultFace == error;
				
		if( error == true )
			return;

		if( 0 >= userID )
			return;

		if( null == texture )
			return;
		
		sprite.mainTexture = texture;
	}
	
	/// <summary>
	/// Clears the list and rebuilds it from the given messages. The scroll bar is bound on first
	/// use, and it is moved to the end after the last line is added.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		m_TextList_Chat.Clear();

		if (null == m_TextList_Chat.scrollBar)
		{
			UIProgressBar scrollBar = null;
			BindControl(m_TextList_Chat.transform, ref scrollBar, "ScrollBar");
			m_TextList_Chat.scrollBar = scrollBar;
		}
		m_TextList_Chat.scrollBar.enabled = true;
		m_TextList_Chat.scrollBar.value = 0.0f;

		foreach( ChatManager.tChatInfo chatInfo in Chat_Info_List ) {
			DisplayChatList(chatInfo);
		}
		
		m_TextList_Chat.scrollBar.value = 1.0f;
	}
	
	/// <summary>
	/// Entries without a user name are skipped. Each line becomes "[ name ] message", with both
	/// parts colored by the chat type, and the view scrolls to the newest line.
	/// </summary>
	public void DisplayChatList(ChatManager.tChatInfo Chat_Info) {
		if( null == Chat_Info.UserName )
				return;

		if (null == m_TextList_Chat.scrollBar)
		{
			UIProgressBar scrollBar = null;
			BindControl(m_TextList_Chat.transform, ref scrollBar, "ScrollBar");
			m_TextList_Chat.scrollBar = scrollBar;
		}
		m_TextList_Chat.scrollBar.enabled = true;
		m_TextList_Chat.scrollBar.value = 0.0f;

		string userName = string.Empty;
		string message = string.Empty;
		string fullMessage = string.Empty;
		
		userName = string.Format( "[ {0} ]", TKString.NEWString(Chat_Info.UserName) );
		message = TKString.NEWString( Chat_Info.szMsg );
		
		// Text Color
		ChatManager.Instance.SetMessageColor( (ChatManager.eChatType)Chat_Info.iType, ref userName );
		ChatManager.Instance.SetMessageColor( (ChatManager.eChatType)Chat_Info.iType, ref message );
		
		fullMessage = string.Format("{0} {1}",userName,message);
		m_TextList_Chat.Add(fullMessage);

		m_TextList_Chat.scrollBar.value = 1.0f;
	}

	/// <summary>
	/// Also clears the chat manager's mini-mode list, not only this form's text list.
	/// </summary>
	public void Clear_ChatList() {
		m_TextList_Chat.Clear();
		
		ChatManager.Instance.ClearChatList( (int)ChatManager.eChatMode.CM_MINI );
	}

	/// <summary>
	/// Opens the general list form with an empty form name.
	/// </summary>
	public void OnClickGeneralTableChange() {
		UIFormManager.Instance.OpenUIForm<GeneralListDlg>(string.Empty);
	}
}
