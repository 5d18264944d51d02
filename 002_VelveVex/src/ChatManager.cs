/*
 * Keeps the chat log in memory, sends chat to the server and passes messages to whichever chat
 * dialog the current scene shows. Incoming entries go through AddChatList, which files each one in
 * a per-type list and in one combined list, each capped at 50, and may first insert a marker where
 * unread guild messages begin, judged by a check time kept in PlayerPrefs. GetChatViewList builds
 * sorted views from those lists, and the Render methods hand a view, or the latest entry, to the
 * mini, full or scene-specific dialogs. Update ends the chat limit state after 30 minutes and
 * restores the open-chat buttons 20 seconds after mini chat was shown. Initialize must run before
 * any list is used, because it creates the per-type lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using BaseTable;

public class ChatManager : MonoBehaviour
{
	/// <summary>
	/// Length of the char buffer that Parse_TextKey and Parse_Notify allocate for the sender name.
	/// </summary>
	public const int USER_NAME_BURF_LENGTH = 21;
	public const int GUILD_BOARD_MASSAGE_LENGTH = 51;
	private const string GUILD_CHAT_CHECK_TIME = "GuildChatCheckingDate";
	/// <summary>
	/// Cap for each per-type list and for the combined list; once a list holds 50 entries, adding
	/// one drops index 0 first.
	/// </summary>
	private const int LIMIT_CHAT_MASSAGE = 50; //채팅 최대 메세지
	/// <summary>
	/// Seconds measured with Time.realtimeSinceStartup from StartLimitChat until Update sets the
	/// state back to CS_NONE.
	/// </summary>
	private const float LIMIT_CHAT_TIME = 1800.0f;//30분제한
	/// <summary>
	/// Seconds after a mini chat render before Update shows the open-chat buttons again.
	/// </summary>
	private const float LIMIT_MINIMAP = 20.0f; //20초제한
	public enum eChatState
	{
		CS_NONE,
		CS_LIMIT,
		CS_MAX,
	};
	public enum eChatType
	{
		CT_GUILD = 0,
		CT_NOTICE,
		CT_REPLAY,
		CT_BATTLELOBBY,
		CT_BATTLEROOM,
		CT_ALL,
		CT_NONE,
		CT_CHECKING,
		CT_MERCHANT,
		CT_GUILD_TEXT_KEY,
		CT_BATTLELOBBY_NOTIFY,
		CT_BATTLEROOM_NOTIFY,
		/// <summary>
		/// CT_MAX sizes the per-type arrays, and the aliases below equal earlier values, so they
		/// add no slots.
		/// </summary>
		CT_MAX,
		// Other names of the types above: a guild member's line, a guild notice, and the system
		// line that marks where the unread messages start.
		CT_NORMAL = CT_GUILD,
		CT_GUILD_NOTICE = CT_NOTICE,
		CT_SYSTEM = CT_CHECKING,
	};
	public enum eChatMode
	{
		CM_NONE,
		CM_MINI, //Mini Chat : appear 20 seconds yMainUI_New, PVP_MainUI
		CM_FULL, //Full Chat : only Chat_New
		CM_MAX,
	};

	/// <summary>
	/// A value type, so assigning or returning it copies the fields, although the char arrays
	/// inside are still shared references.
	/// </summary>
	public struct tChatInfo
	{
		public long UserID;
		public char[] UserName;//팀명 or 플레이어명
		public char[] szMsg;//채팅 Message
		public long iTime;
		/// <summary>
		/// Holds an eChatType value as an int; Parse_Notify and Parse_TextKey may rewrite it before
		/// the entry is stored.
		/// </summary>
		public int iType;//채팅Type eChatType
	};

	private eChatState m_eChatState = eChatState.CS_NONE;
	private eChatType m_eChatViewType = eChatType.CT_ALL;
	private eChatType m_ePreChatViewType = eChatType.CT_ALL;
	private static GameObject ChatManagerRoot = null;//스크립트를 전역으로 관리하기 위한 부모 오브젝트
	private static ChatManager Inst = null;//현재 인스턴스화된 static 클래스 포인터
	private static string m_strChatManagerName = "@ChatManager";
	/// <summary>
	/// One list per eChatType slot, created by InitializeChatList; until then every slot is null.
	/// </summary>
	private List<tChatInfo>[] m_ChatInfoList = new List<tChatInfo>[(int) eChatType.CT_MAX];//전체,공지,길드,길드겸짐,PVP집헙소,PVP배틀 채팅 로그 리스트
	/// <summary>
	/// Combined log across all types in arrival order, with the CT_ALL view built from it.
	/// </summary>
	private List<tChatInfo> m_CurrentChatInfoList = new List<tChatInfo>();//전체,길드,PVP채팅 로그 리스트
	Dictionary< long, PLUNDER_RESULT_INFO2 > m_PlunderResultList = new Dictionary<long, PLUNDER_RESULT_INFO2>();
	/// <summary>
	/// Latest entry passed to AddChatList; RenderCurrentChat shows it in the full chat dialog.
	/// </summary>
	tChatInfo m_CurChatInfo = new tChatInfo();
	private int m_iGuildChatCheckTime = 0;
	private int m_iChatCheckCnt = 0;
	private float m_fMiniChatTime = 0f;
	private bool m_bGuildChatCheck = false;
	private bool m_bStartResultReplay = false;
	/// <summary>
	/// Types removed by the parameterless ClearChatList; Initialize sets every slot to CT_NONE
	/// except the first two.
	/// </summary>
	private eChatType[] m_ClearChatType = new eChatType[(int) eChatType.CT_MAX];
	private eChatMode m_eChatMode = eChatMode.CM_NONE;
	private bool m_bStartGuildChatInfo = false;
	private bool m_bGetGuildChatList = false;
	private float m_fStartLimitChat = 0f;

	public static ChatManager Instance
	{
		// Creates the manager lazily on a new persistent GameObject, so it survives scene loads;
		// it does not call Initialize.
		get
		{
			if (Inst == null)
			{	//인스턴스가 생성되어있지 않으면 인스턴스 생성
				ChatManagerRoot = new GameObject(m_strChatManagerName);
				Inst = ChatManagerRoot.AddComponent< ChatManager >();
				DontDestroyOnLoad(ChatManagerRoot);			
			}
			return Inst;
		}
	}

	public bool IsGuildChatCheck
	{
		get { return m_bGuildChatCheck; }
		set { m_bGuildChatCheck = value; }
	}
	
	public bool StartResultReplay
	{
		get { return m_bStartResultReplay; }
		set { m_bStartResultReplay = value; }
	}

	public eChatType ChatViewType
	{
		get { return m_eChatViewType; }
		set { m_eChatViewType = value; }
	}

	public eChatType PreChatViewType
	{
		get { return m_ePreChatViewType; }
		set { m_ePreChatViewType = value; }
	}

	public eChatMode ChatMode
	{
		get { return m_eChatMode; }
		set { m_eChatMode = value; }
	}

	public bool IsStartGuildChatInfo
	{
		get { return m_bStartGuildChatInfo; }
		set { m_bStartGuildChatInfo = value; }
	}

	public bool IsGetGuildChatList
	{
		get { return m_bGetGuildChatList; }
		set { m_bGetGuildChatList = value; }
	}

	public bool IsGuild
	{
		// True whenever the guild manager reports a nonzero guild ID.
		get { return !(NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0); }
	}

	/// <summary>
	/// Must run before AddChatList or any Get or Clear call, since those index into lists created
	/// here.
	/// </summary>
	public void Initialize()
    {
       	InitializeChatList();
		for ( int i = 0 ; i < (int) eChatType.CT_MAX ; ++i )
		{
			m_ClearChatType[i] = eChatType.CT_NONE;
		}
		int iCnt = 0;
		m_ClearChatType[iCnt++] = eChatType.CT_BATTLELOBBY;
		m_ClearChatType[iCnt++] = eChatType.CT_BATTLEROOM;
    }

    void Update()
    {
    	// While limited, compares elapsed real time with 1800 seconds; StartLimitChat sets the
    	// start, e.g. started at 100 s, the limit clears on the first frame at or after 1900 s.
    	if ( m_eChatState == eChatState.CS_LIMIT )
    	{
    		float fCurTime = Time.realtimeSinceStartup - m_fStartLimitChat;
    		if ( fCurTime >= LIMIT_CHAT_TIME )
    		{
    			m_fStartLimitChat = 0f;
    			SetChatState( eChatState.CS_NONE );
    		}
    	}

    	// A zero start time means no pending mini chat timeout, so the buttons are restored once
    	// per mini render.
    	if ( m_eChatMode == eChatMode.CM_MINI && m_fMiniChatTime != 0f )
    	{
    		float fLimitTime = Time.realtimeSinceStartup - m_fMiniChatTime;
			if ( fLimitTime >= LIMIT_MINIMAP )
			{
				m_fMiniChatTime = 0f;

				MainDlg mainDlg = UIFormManager.Instance.FindUIForm< MainDlg >( "yMainUI_New9" );
				if ( mainDlg != null )
				{
					mainDlg.ShowBtnOpenChat( true );
				}

				PVP_MainUIDlg pvp_mainDlg = UIFormManager.Instance.FindUIForm< PVP_MainUIDlg >( "PVP_MainUI6" );
				if ( pvp_mainDlg != null )
				{
					pvp_mainDlg.ShowBtnOpenChat( true );
				}
			}
    	}
    }

    /// <summary>
    /// Maps the entry type to the list it is filed under, but keeps the original iType inside the
    /// stored entry.
    /// </summary>
    public void AddChatList( tChatInfo ChatInfo )
    {
		eChatType eType = (eChatType) ChatInfo.iType;

		switch ( eType )
		{
		// Reply, merchant and text-key lines are filed in the guild list, so the guild view and
		// colour rules cover them.
		case eChatType.CT_REPLAY :
		case eChatType.CT_MERCHANT:
		case eChatType.CT_GUILD_TEXT_KEY:
			{
				// 채팅 추가시 공지 리스트에 추가하지 않고 길드 리스트에만 추가
				eType = eChatType.CT_GUILD;
			}
			break;
		case eChatType.CT_BATTLELOBBY:
			{
				eType = eChatType.CT_BATTLEROOM;
			}
			break;
		}

		// Add Enter Chat Message
		if ( GetChatCheckCnt() > 0 && IsGuildChatCheck == false
		     && GetGuildChatCheckTime() < ChatInfo.iTime )		// Only Guild , if Check Time < Massege Arrive Time
		{
			tChatInfo EnterGuildChat;
			EnterGuildChat = new tChatInfo();

			// The marker carries only its type and an empty message; UserID, name and time keep
			// their default values.
			EnterGuildChat.iType = (int) eChatType.CT_CHECKING;
			EnterGuildChat.szMsg = new char[0];

			AddChatList_Type( eType, EnterGuildChat);
			AddChatList_All( EnterGuildChat);
			IsGuildChatCheck = true;
		}

		AddChatList_Type( eType, ChatInfo );
		AddChatList_All( ChatInfo );

		m_CurChatInfo = ChatInfo;
    }

	private void AddChatList_Type( eChatType eType, tChatInfo ChatInfo )
	{
		// Remove on index 0's value deletes the first equal entry, which is index 0 itself, so the
		// oldest entry goes.
		if ( m_ChatInfoList[(int) eType].Count >= LIMIT_CHAT_MASSAGE )
		{
			m_ChatInfoList[(int) eType].Remove( m_ChatInfoList[(int) eType][0] );
		}
		
		m_ChatInfoList[(int) eType].Add( ChatInfo );
	}

	private void AddChatList_All( tChatInfo ChatInfo )
	{
		if ( m_CurrentChatInfoList.Count >= LIMIT_CHAT_MASSAGE )
		{
			m_CurrentChatInfoList.Remove( m_CurrentChatInfoList[0] );
		}
		
		m_CurrentChatInfoList.Add( ChatInfo );
	}

	/// <summary>
	/// Outside a guild this does nothing; otherwise it reloads the saved check time, asks the
	/// server for up to 50 board entries and flags that guild chat loading has started.
	/// </summary>
	public void GetGuildChatList()
	{
		if ( IsGuild == true )
		{
			m_iGuildChatCheckTime = PlayerPrefs.GetInt( GUILD_CHAT_CHECK_TIME , 0 );
			// Request Board 
			GS_NEWGUILD_BOARD_GET_REQ ChatReq = new GS_NEWGUILD_BOARD_GET_REQ();
			ChatReq.i32Cnt = LIMIT_CHAT_MASSAGE;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_BOARD_GET_REQ , ( object )ChatReq );
			IsStartGuildChatInfo = true;
		}
	}

	private void InitializeChatList()
	{
		for ( int i = 0 ; i < (int) eChatType.CT_MAX ; ++i )
		{
			m_ChatInfoList[i] = new List< tChatInfo >();
		}
	}
	
	public List< tChatInfo > GetChatList( eChatType eType )
	{
		return m_ChatInfoList[(int) eType];
	}

	public List< tChatInfo > GetChatViewList()
	{
		return GetChatViewList( ChatViewType );
	}

	/// <summary>
	/// Returns a new list, so callers may change it without touching the stored logs.
	/// </summary>
	public List< tChatInfo > GetChatViewList( eChatType eChatViewType )
	{
		List< tChatInfo > ChatInfo = new List< tChatInfo >();

		switch ( eChatViewType )
		{
		case eChatType.CT_ALL :
			ChatInfo.InsertRange( 0, m_CurrentChatInfoList );
			break;
		// Guild-filed types all read the guild list, matching the mapping in AddChatList.
		case eChatType.CT_GUILD:
		case eChatType.CT_REPLAY:
		case eChatType.CT_MERCHANT:
		case eChatType.CT_GUILD_TEXT_KEY:
			ChatInfo.InsertRange( 0, m_ChatInfoList[(int)eChatType.CT_GUILD] );
			break;
		// Lobby chat is filed under the battle room, so both views read that list.
		case eChatType.CT_BATTLELOBBY :
			ChatInfo.InsertRange( 0, m_ChatInfoList[(int)eChatType.CT_BATTLEROOM] );
			break;
		default :
			ChatInfo.InsertRange( 0, m_ChatInfoList[(int)eChatViewType] );
			break;
		}

		// Add Notice Chat List. if Chat View Type is not Notice, not All
		if ( ChatViewType != eChatType.CT_ALL && ChatViewType != eChatType.CT_NOTICE ) 
		{
			for ( int i = 0 ; i < m_ChatInfoList[(int)eChatType.CT_NOTICE].Count ; ++i )
			{
				ChatInfo.Add( m_ChatInfoList[(int)eChatType.CT_NOTICE][i] );
			}
		}

		// Sorts by iTime ascending, so merged notices fall between other lines by time.
		ChatInfo.Sort((info1, info2) => info1.iTime.CompareTo(info2.iTime));

		return ChatInfo;
	}

	public List< tChatInfo > GetCurrentChatList()
	{
		return m_CurrentChatInfoList;
	}
	
	public void RenderCurrentChatList( bool bReposition = true )
	{
		RenderChatList( m_eChatMode, bReposition );
	}

	/// <summary>
	/// Picks at most one visible dialog, in this order of priority: free room, battle result, free
	/// room list, ranking wait lobby, guild battle.
	/// </summary>
	public void RenderCustomChatInfo( tChatInfo Chat_info )
	{
		bool bBlind = true;

		PVP_FreeRoomDlg freeRoom_Dlg = UIFormManager.Instance.FindUIForm< PVP_FreeRoomDlg >( "PVP_FreeRoom2" );
		
		PVP_FreeRoomListDlg freeRoomList_Dlg = UIFormManager.Instance.FindUIForm< PVP_FreeRoomListDlg >( "PVP_FreeRoomList2" );

		PVP_BattleResultAllDlg battleResultAll_Dlg = UIFormManager.Instance.FindUIForm< PVP_BattleResultAllDlg >("pvp_battleresultall2");

		PVP_WaitingRankingBattleDlg rankingBattleWaiting_Dlg = UIFormManager.Instance.FindUIForm< PVP_WaitingRankingBattleDlg >("PVP_WaitingRankingBattle");

		PVP_GuildBattleDlg guildBattle_Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("PVP_GuildWar");
		
		bool bBattleRoom = ( freeRoom_Dlg != null && freeRoom_Dlg.Visible == bBlind );

		bool bFreeLobby = ( freeRoomList_Dlg != null && freeRoomList_Dlg.Visible == bBlind );

		bool bResultAll = ( battleResultAll_Dlg != null && battleResultAll_Dlg.Visible == bBlind );

		bool bRankingWaitLobby = ( rankingBattleWaiting_Dlg != null && rankingBattleWaiting_Dlg.Visible == bBlind );

		bool bGuildBattle = ( guildBattle_Dlg != null && guildBattle_Dlg.Visible == bBlind );

		// The notify type is tested on the raw value, so it only matches before Parse_Notify turns
		// it into CT_BATTLELOBBY; a notify line goes to the free room dialog even when that dialog
		// is hidden.
		if ( ( bBattleRoom && Chat_info.iType == (int)eChatType.CT_BATTLELOBBY )
		     || Chat_info.iType == (int)eChatType.CT_BATTLELOBBY_NOTIFY)
		{
			if ( freeRoom_Dlg != null ) freeRoom_Dlg.DisplayChatList( Chat_info );
		}
		else if ( bResultAll && Chat_info.iType == (int)eChatType.CT_BATTLEROOM )
		{
			battleResultAll_Dlg.DisplayChatList( Chat_info );
		}
		else if ( bFreeLobby && bBattleRoom == false )
		{
			freeRoomList_Dlg.DisplayChatList( Chat_info );
		}
		else if ( bRankingWaitLobby)
		{
			rankingBattleWaiting_Dlg.DisplayChatList( Chat_info );
		}
		else if ( bGuildBattle )
		{
			guildBattle_Dlg.DisplayChatList( Chat_info );
		}
	}

	/// <summary>
	/// Stores the mode first, so RenderCurrentChatList and the RenderCurrentChat overloads without
	/// a mode reuse it later.
	/// </summary>
	public void RenderChatList( eChatMode eMode, bool bReposition = true )
	{
		m_eChatMode = eMode;

		switch ( eMode )
		{
		case eChatMode.CM_NONE :
			{
				// No chat window: asks the scene's main dialog to recheck its chat state instead
				// of drawing messages.
				switch ( Teldetec.Framework.Stage.Scene.CurScene )
				{
				case Teldetec.Framework.Stage.Scene.Type.Main :
					{
						MainDlg mainDlg = UIFormManager.Instance.FindUIForm< MainDlg >( "yMainUI_New9" );
						if ( mainDlg != null )
						{
							mainDlg.ChatCheckAvailable();
						}
					}
					break;
				case Teldetec.Framework.Stage.Scene.Type.Lobby :
					{
						LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm< LobbyMainDlg >( "Lobby3" );
						if ( lobbyMainDlg != null )
						{
							lobbyMainDlg.CheckChat();
						}
					}
					break;
				}
			}
			break;
		case eChatMode.CM_FULL :
			// Loads the full chat dialog if needed and opens it, but shows no entry;
			// RenderCurrentChat is the path that displays the latest one.
			ChatDlg chatDlg = UIFormManager.Instance.GetUIForm< ChatDlg >( "Chat6", "UI Root (2D)" , TsLoadRequest.LoadType.None );
			if ( chatDlg != null && !chatDlg.Visible ) chatDlg.Open();
			break;
		case eChatMode.CM_MINI:
			// An empty view leaves the timer untouched, so Update does not restore the buttons for
			// this call.
			if ( GetChatViewList().Count == 0 ) return;
			// Starts the 20-second timer that Update uses to show the open-chat buttons again.
			m_fMiniChatTime = Time.realtimeSinceStartup;

			switch ( Teldetec.Framework.Stage.Scene.CurScene )
			{
			case Teldetec.Framework.Stage.Scene.Type.Main:
				{
					MainDlg mainDlg = UIFormManager.Instance.FindUIForm< MainDlg >( "yMainUI_New9" );
				
					if ( mainDlg != null )
					{
						mainDlg.DisplayChatList( GetChatViewList() );
					}
				}
				break;
			case Teldetec.Framework.Stage.Scene.Type.Lobby:
				{
					PVP_MainUIDlg pvp_mainDlg = UIFormManager.Instance.FindUIForm< PVP_MainUIDlg >( "PVP_MainUI6" );
				
					if ( pvp_mainDlg != null )
					{
						pvp_mainDlg.DisplayChatList( GetChatViewList() );
					}
				}
				break;
			}
			break;
		}
	}
	
	public void RenderCurrentChat()
	{
		RenderCurrentChat( true );
	}
	
	public void RenderCurrentChat( bool bReposition )
	{
		RenderCurrentChat( bReposition , true );	//채팅 다이알로그 자동열림
	}

	public void RenderCurrentChat( bool bReposition , bool bDlgOpen )
	{
		RenderCurrentChat( m_eChatMode, bReposition, bDlgOpen );
	}

	/// <summary>
	/// Same as RenderChatList except in full mode, where it only finds an already loaded dialog,
	/// opens it if bOpenDlg is set and appends the latest entry.
	/// </summary>
	public void RenderCurrentChat( eChatMode eMode, bool bReposition , bool bOpenDlg )
	{
		m_eChatMode = eMode;

		switch ( eMode )
		{
		case eChatMode.CM_NONE :
			{
				switch ( Teldetec.Framework.Stage.Scene.CurScene )
				{
				case Teldetec.Framework.Stage.Scene.Type.Main :
					{
						MainDlg mainDlg = UIFormManager.Instance.FindUIForm< MainDlg >( "yMainUI_New9" );
						if ( mainDlg != null )
						{
							mainDlg.ChatCheckAvailable();
						}
					}
					break;
				case Teldetec.Framework.Stage.Scene.Type.Lobby :
					{
						LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm< LobbyMainDlg >( "Lobby3" );
						if ( lobbyMainDlg != null )
						{
							lobbyMainDlg.CheckChat();
						}
					}
					break;
				}
			}
			break;
		case eChatMode.CM_FULL :
			ChatDlg chatDlg = UIFormManager.Instance.FindUIForm< ChatDlg >( "Chat6" );
			if ( chatDlg != null )
			{
				if ( bOpenDlg && !chatDlg.Visible ) chatDlg.Open();
				chatDlg.DisplayChatList( m_CurChatInfo , bReposition );
			}			
			break;
		case eChatMode.CM_MINI:
			if ( GetChatViewList().Count == 0 ) return;
			m_fMiniChatTime = Time.realtimeSinceStartup;

			switch ( Teldetec.Framework.Stage.Scene.CurScene )
			{
			case Teldetec.Framework.Stage.Scene.Type.Main:
				{
					MainDlg mainDlg = UIFormManager.Instance.FindUIForm< MainDlg >( "yMainUI_New9" );
				
					if ( mainDlg != null )
					{
						mainDlg.DisplayChatList( GetChatViewList() );
					}
				}
				break;
			case Teldetec.Framework.Stage.Scene.Type.Lobby:
				{
					PVP_MainUIDlg pvp_mainDlg = UIFormManager.Instance.FindUIForm< PVP_MainUIDlg >( "PVP_MainUI6" );
				
					if ( pvp_mainDlg != null )
					{
						pvp_mainDlg.DisplayChatList( GetChatViewList() );
					}
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Wraps the text in a colour tag, e.g. "hi" as CT_NOTICE becomes "[ffd800]hi[-]"; lobby and
	/// room share a colour, and every type not listed uses the default.
	/// </summary>
	public void SetMessageColor( eChatType eType, ref string strData )
	{
		string strColor = string.Empty;

		switch ( eType )
		{
		case eChatType.CT_BATTLELOBBY: //BattleChat - Orange
		case eChatType.CT_BATTLEROOM:
			strColor = "e98e4c";
			break;
		case eChatType.CT_GUILD://Guild or Guild_TextKey - Green
		case eChatType.CT_GUILD_TEXT_KEY:
			strColor = "5ee526";
			break;
		case eChatType.CT_NOTICE://NoticeChat - BrightYellow
			strColor = "ffd800";
			break;
		default://ChatColor - Pink
			strColor = "fdefd8";
			break;
		}

		// The text is replaced in place through the ref parameter, so calling this twice wraps the
		// text twice.
		strData = string.Format( "[{0}]{1}[-]" , strColor, strData );
	}

	/// <summary>
	/// Saves the time of the newest combined entry as the guild check time and resets the unread
	/// count; with an empty log the saved time stays as it was.
	/// </summary>
	public void SetChatCheckTime()
	{
		// Set GuildChat CheckTime
		if( m_CurrentChatInfoList.Count > 0 )
		{
			// iTime is a long, and the cast keeps only its low 32 bits, because PlayerPrefs stores
			// an int.
			SetGuildChatCheckTime( (int)m_CurrentChatInfoList[m_CurrentChatInfoList.Count - 1].iTime );
		}
		
		m_iChatCheckCnt = 0;
	}

	/// <summary>
	/// Removes by the stored iType, so entries filed under this list with another original type,
	/// such as CT_REPLAY in the guild list, stay in the combined list.
	/// </summary>
	public void ClearChatList( int iType )
	{
		m_ChatInfoList[iType].Clear();
		
		// Walks backwards so removals do not shift entries that are still to be checked.
		for ( int i = m_CurrentChatInfoList.Count - 1 ; i >= 0  ; i-- ) 
		{
			if ( m_CurrentChatInfoList[i].iType == iType )
			{
				m_CurrentChatInfoList.Remove( m_CurrentChatInfoList[i] );
			}
		}
	}

	/// <summary>
	/// Clears only the types set in Initialize and resets the mode and unread count; the other logs
	/// stay.
	/// </summary>
	public void ClearChatList()
	{
		for ( int i = 0 ; i < m_ClearChatType.Length ; ++i )
		{
			if ( m_ClearChatType[i] == eChatType.CT_NONE ) continue;

			m_ChatInfoList[(int)m_ClearChatType[i]].Clear();
		
			for ( int j = m_CurrentChatInfoList.Count - 1 ; j >= 0  ; j-- ) {

				if ( m_CurrentChatInfoList[j].iType == (int)m_ClearChatType[i] )
				{
					m_CurrentChatInfoList.Remove( m_CurrentChatInfoList[j] );
				}
			}
		}
		m_eChatMode = eChatMode.CM_NONE;
		m_iChatCheckCnt = 0;
	}

	public void ClearCurrentChatList()
	{
		m_CurrentChatInfoList.Clear();
	}
	
	/// <summary>
	/// Empties every log and resets mode and unread count, but leaves the saved check time and
	/// plunder results.
	/// </summary>
	public void ClearAllChatList()
	{
		for ( int i = 0 ; i < (int) eChatType.CT_MAX ; ++i )
		{
			m_ChatInfoList[i].Clear();
		}

		ClearCurrentChatList();
		m_eChatMode = eChatMode.CM_NONE;
		m_iChatCheckCnt = 0;
	}
	
	/// <summary>
	/// Uses the current view type as the server chat type; the overload below takes the type
	/// explicitly; both send room 0, colour 0 and the player's guild ID.
	/// </summary>
	public void SendChatMassage( string strMessage )
	{			
		GS_CHAT_REQ Chat_req = new GS_CHAT_REQ();
		Chat_req.ChatType = (byte)ChatViewType;
		Chat_req.RoomUnique = (long)0;
		Chat_req.Color = 0;
		Chat_req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// Copies the string into the packet's fixed char field.
		TKString.StringChar( strMessage , ref Chat_req.ChatStr );         
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_CHAT_REQ , (object)Chat_req);
	}

	public void SendChatMassage( string strMessage , eChatType eType )
	{			
		GS_CHAT_REQ Chat_req = new GS_CHAT_REQ();
		Chat_req.ChatType = (byte)eType;
		Chat_req.RoomUnique = (long)0;
		Chat_req.Color = 0;
		Chat_req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		TKString.StringChar( strMessage , ref Chat_req.ChatStr );        
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_CHAT_REQ , (object)Chat_req);
	}

	public void SetGuildChatCheckTime( int iTime )
	{
		m_iGuildChatCheckTime = iTime;
		PlayerPrefs.SetInt( GUILD_CHAT_CHECK_TIME , iTime );
	}

	/// <summary>
	/// Reads the saved value every time, so the cached field always matches PlayerPrefs after a
	/// call; if nothing is saved, it returns 0.
	/// </summary>
	public int GetGuildChatCheckTime()
	{
		m_iGuildChatCheckTime = PlayerPrefs.GetInt( GUILD_CHAT_CHECK_TIME , 0 );
		return m_iGuildChatCheckTime;
	}

	public int GetChatCheckCnt()
	{
		return m_iChatCheckCnt;
	}

	public void IncreaseChatCheckCnt()
	{
		++m_iChatCheckCnt;
	}

	/// <summary>
	/// Keeps the first result for each PlunderID; later results with the same ID are dropped.
	/// </summary>
	public void AddPlunderResultList( PLUNDER_RESULT_INFO2 ResultInfo )
	{
		// PlunderID 키값으로 데이터 보호
		if ( !m_PlunderResultList.ContainsKey( ResultInfo.PlunderID ) )
		{
			m_PlunderResultList.Add( ResultInfo.PlunderID , ResultInfo );
		}
	}

	/// <summary>
	/// An unknown ID returns a new default struct, not null, so callers cannot tell a miss from an
	/// empty result.
	/// </summary>
	public PLUNDER_RESULT_INFO2 GetPlunderResultList( int iPlunderID )
	{
		if ( m_PlunderResultList.ContainsKey( iPlunderID ) )
		{
			return m_PlunderResultList[iPlunderID];
		}

		PLUNDER_RESULT_INFO2 info = new PLUNDER_RESULT_INFO2();

		return info;
	}

	/// <summary>
	/// The state is set first and the start time right after; Update uses both to clear the limit
	/// after 30 minutes.
	/// </summary>
	public void StartLimitChat()
	{
		SetChatState( eChatState.CS_LIMIT );
		m_fStartLimitChat = Time.realtimeSinceStartup;
	}

	public void SetChatState( eChatState eState )
	{
		m_eChatState = eState;
	}

	public eChatState GetChatState()
	{
		return m_eChatState;
	}

	/// <summary>
	/// Returns true with no change for any type other than text key, and false if the message is
	/// missing or converts to an empty string.
	/// </summary>
	public bool Parse_TextKey( ref tChatInfo ChatInfo )
	{
		if ( ChatInfo.iType != (int) eChatType.CT_GUILD_TEXT_KEY ) return true;
		if ( ChatInfo.szMsg == null ) return false;

		// KeyValue에서 받아온 텍스트를 id와 Param으로 나누고 각각 적용시킴
		string strKeyBuf = ValtaNix.NTextManager.Instance.GetText( "Interface" , 1552 );	// 채팅시스템
		// The sender name is replaced with an interface text, so text-key lines show that label
		// instead of a player name.
		ChatInfo.UserName = new char[ USER_NAME_BURF_LENGTH];
		TKString.StringChar( strKeyBuf, ref ChatInfo.UserName );

		string string_KeyValue = TKString.NEWString( ChatInfo.szMsg );

		if ( string.IsNullOrEmpty( string_KeyValue ) ) return false;
		ValtaNix.NParamString kParamString = new ValtaNix.NParamString();
		
		// The message is treated as a key-and-parameter string, resolved to text, and then has its
		// parameters replaced into the output string.
		string strParseText = kParamString.ParseParamString(string_KeyValue, ValtaNix.NTextManager.Instance);
		string string_TextToKeyValue = string.Empty;

		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref string_TextToKeyValue , strParseText );

		// The result goes into a new 100-element buffer, in place of the received array.
		ChatInfo.szMsg = new char[100];

		TKString.StringChar( string_TextToKeyValue, ref ChatInfo.szMsg );

		return true;
	}

	/// <summary>
	/// Turns the two notify types into their plain lobby and room types and sets the system sender
	/// name; every other type returns unchanged.
	/// </summary>
	public void Parse_Notify( ref tChatInfo ChatInfo )
	{
		switch ( (eChatType)ChatInfo.iType )
		{
		case eChatType.CT_BATTLELOBBY_NOTIFY:
		{
			ChatInfo.iType = (int)eChatType.CT_BATTLELOBBY;
			break;
		}
		case eChatType.CT_BATTLEROOM_NOTIFY:
		{
			ChatInfo.iType = (int)eChatType.CT_BATTLEROOM;
			break;
		}
		default:
		{
			return;
		}
		}
		
		// The type is rewritten even when the message is null; only the name is skipped.
		if ( ChatInfo.szMsg == null ) return;

		// KeyValue에서 받아온 텍스트를 id와 Param으로 나누고 각각 적용시킴
		string strKeyBuf = ValtaNix.NTextManager.Instance.GetText( "Interface" , 1552 );
		ChatInfo.UserName = new char[ USER_NAME_BURF_LENGTH ];
		TKString.StringChar( strKeyBuf, ref ChatInfo.UserName );
	}

	/// <summary>
	/// Builds a local entry with no user ID and a zero time, files it like a received one, then
	/// redraws with the current mode, opening the dialog only if a_bIsOpenChat is set.
	/// </summary>
	public tChatInfo Add_ChatList_Client( int a_nChatType, string a_strUserName, string a_strMsg, bool a_bIsOpenChat )
	{
		tChatInfo tChatInfo_Info = new tChatInfo();
		
		tChatInfo_Info.iType = a_nChatType;
		tChatInfo_Info.UserName = a_strUserName.ToCharArray();
		tChatInfo_Info.szMsg = a_strMsg.ToCharArray();

		AddChatList( tChatInfo_Info );

		RenderCurrentChat( true, a_bIsOpenChat );
		
		return tChatInfo_Info;
	}

	/// <summary>
	/// Key 0 entries are replaced and key 1 entries block. A block returns an empty text at once,
	/// whatever replacements were made before it.
	/// </summary>
	public string FilteringCheck( string strInputData )
	{
		// Matching is done on a lowercased copy, while replacements are made in the original text
		// so its other letters keep their case.
		Dictionary< int, List< NrFilteringInfo > > FilteringList = NrTSingleton< TableFiltering >.Instance.GetList();
		
		string strData = strInputData.ToLower();


		string strChangeData = string.Empty;
		int iCheckListCnt = 0;

		foreach ( KeyValuePair< int, List< NrFilteringInfo > > value in FilteringList )
		{
			int i = 0;
			// The index moves on only when the entry no longer matches or after 21 matches in a
			// row, so each entry is reapplied until it is gone or the cap is hit.
			while( i < value.Value.Count )
			{
				if ( strData.Contains( value.Value[i].strFilteringData ) )
				{
					if( value.Key == 0 )//치환
					{
						//치환단어 초기화
						if ( strChangeData == string.Empty )
						{
							// Builds the mask once per entry, one change string per filtered
							// character, e.g. filter "abc" with change "*" gives "***".
							for ( int j = 0; j < value.Value[i].strFilteringData.Length; ++ j )
							{
								strChangeData += value.Value[i].strChangeData;
							}
						}
						//반환 단어 찾기
						int iStartPos = strData.IndexOf( value.Value[i].strFilteringData );

						string strTemp = string.Empty;
						for ( int j = 0; j < value.Value[i].strFilteringData.Length; ++ j )
						{
							strTemp += strInputData[iStartPos + j];
						}
						//단어 치환
						strInputData = strInputData.Replace( strTemp, strChangeData );
						strData = strInputData.ToLower();
					}
					else if ( value.Key == 1 )//차단
					{
						return string.Empty;
					}

					// Matches under keys other than 0 and 1 change nothing, so this counter is
					// what ends their loop after 21 passes.
					++iCheckListCnt;
					if ( iCheckListCnt > 20 )
					{
						++i;
						strChangeData = string.Empty;
						iCheckListCnt = 0;
					}
				}
				else//리스트에없을때 iCheckListCnt 초기화 및 치환단어 초기화
				{
					++i;
					strChangeData = string.Empty;
					iCheckListCnt = 0;
				}
			}
		}

		return strInputData;
	}
}
