/*
 * Shows up to four board messages from CStoryChat on one page, with refresh, write, filter toggles
 * and paging. SetControl does all binding. It finds controls by child name, wires their clicks to
 * handler names on MonoBehaviours taken from the UIEventFriend and UIEventCommon scene objects,
 * reloads the grid prefab and caches each slot's controls under keys 1 to 4. UpdateStoryChat then
 * hides every slot, fills the slots that have a chat entry and switches between the list and the
 * empty-board panel. BindUIControls, BindUIEvents and Init are empty, so SetControl must run
 * before UpdateStoryChat.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using ValtaNix;
using System.Collections.Generic;

public class BoardDlg : UIForm
{
	private const string UI_NAME = "Board_New";
	/// <summary>
	/// Slot children are this name plus a two-digit number, BoardMessage_New01 to
	/// BoardMessage_New04.
	/// </summary>
	private const string UI_CONTENT_NAME = "BoardMessage_New";

	private UIButtonEx _buttonRefresh;
	private UIButtonEx _buttonWrite;

	private UIToggle	 _toggleNew;
    private GameObject _goNewAvailable;
    private UILabel  _labelNewComplete;

	private UIToggle	 _toggleMy;
    private GameObject _goMyAvailable;
    private UILabel  _labelMyComplete;

    private GameObject _goIfNoBoardMessage;
	private UIButtonEx _buttonIfNoBoardMessageWrite;

	private UIButtonEx _buttonNextPage;
	private UIButtonEx _buttonPrevPage;
	private UILabel	   _labelPage;

	private UIScrollView _scrollView;
	private UIGrid		 _gridBoardMessage;

	private UIButton _buttonClose;

	/// <summary>
	/// Controls for one message slot, bound once in SetControl and filled by UpdateStoryChat.
	/// </summary>
	public class BoardMessageInfo
	{
		public UIButtonEx _buttonDelete;
		public UILabel	  _labelLike;
		public UILabel	  _labelChar;
		public UILabel	  _labelTime;
		public UIButtonEx _buttonText;
		public UILabel	  _labelTextHello;
		public UILabel	  _labelComment;
		public UISprite	  _spriteFace;
		public UISprite   _spriteNew;
	}

	/// <summary>
	/// Slot controls keyed 1 to 4; a slot whose child is missing gets no entry.
	/// </summary>
	private Dictionary< int, BoardMessageInfo > _infoList = new Dictionary<int, BoardMessageInfo>();

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
		BindControl(UIObject.transform, ref _buttonRefresh, "Button_Refresh");
		BindControl(UIObject.transform, ref _buttonWrite, "Button_Write");

        // These lookups are not null-checked, so each named child must exist or a
        // NullReferenceException is thrown.
        Transform trsCheckbox = NkUtil.GetChildNoRecursive(UIObject.transform, "Checkbox");
		BindControl(trsCheckbox, ref _toggleNew, "Checkbox_New");
		Transform trsNewAvailable = NkUtil.GetChildNoRecursive(_toggleNew.transform, "Available");
        _goNewAvailable = trsNewAvailable.gameObject;
		BindControl(trsNewAvailable, ref _labelNewComplete, "Label_Complete");
        // The Available part of each toggle starts hidden; nothing in this class shows it.
        _goNewAvailable.SetActive(false);

		BindControl(trsCheckbox, ref _toggleMy, "Checkbox_My");
		Transform trsMyAvailable = NkUtil.GetChildNoRecursive(_toggleMy.transform, "Available");
        _goMyAvailable = trsMyAvailable.gameObject;
		BindControl(trsMyAvailable, ref _labelMyComplete, "Label_Complete");
        _goMyAvailable.SetActive(false);

		Transform trsIfNoBoardMessage = NkUtil.GetChildNoRecursive(UIObject.transform, "IfNoBoardMessage");
        _goIfNoBoardMessage = trsIfNoBoardMessage.gameObject;
		BindControl(trsIfNoBoardMessage, ref _buttonIfNoBoardMessageWrite, "Button_Write");

		Transform trsPage = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
		BindControl(trsPage, ref _buttonNextPage, "Button_NextPage");
		BindControl(trsPage, ref _buttonPrevPage, "Button_PreviousPage");

		BindControl(trsPage, ref _labelPage, "Label_Page");

		BindControl(UIObject.transform, ref _scrollView, "DragPanel");
		BindControl(_scrollView.transform, ref _gridBoardMessage, "Grid_BoardMessage");

		Transform trsWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trsWin, ref _buttonClose, "Button_Close");

		// GameObject.Find returns null when no active object has the name, and GetComponent takes
		// the first MonoBehaviour on it. Each EventDelegate calls a method by the given string
		// name on that component.
		GameObject objFriendList			= GameObject.Find( "UIEventFriend" );
		MonoBehaviour onEventFriendList		= objFriendList.GetComponent< MonoBehaviour >();

		_buttonRefresh.onClick.Add( new EventDelegate( onEventFriendList, "OnClickRefresh" ) );
		_buttonWrite.onClick.Add( new EventDelegate( onEventFriendList, "OnClickWrite" ) );
		_toggleNew.onChange.Add( new EventDelegate( onEventFriendList, "OnClickNew" ) );
		_toggleMy.onChange.Add( new EventDelegate( onEventFriendList, "OnClickMy" ) );
		_buttonIfNoBoardMessageWrite.onClick.Add( new EventDelegate( onEventFriendList, "OnClickWrite" ) );
		_buttonPrevPage.onClick.Add( new EventDelegate( onEventFriendList, "OnClickPrevious" ) );
		_buttonNextPage.onClick.Add( new EventDelegate( onEventFriendList, "OnClickNext" ) );

		GameObject objItemShop				= GameObject.Find( "UIEventCommon" );
		MonoBehaviour onEventClose			= objItemShop.GetComponent< MonoBehaviour >();

		_buttonClose.onClick.Add( new EventDelegate( onEventClose, "OnClickClose" ) );

		// The grid prefab is unloaded and loaded again before the slot children are looked up
		// below.
		NrTSingleton< PrefabControlSettings >.Instance.UnLoad( UI_NAME, "Grid_BoardMessage" );
		NrTSingleton< PrefabControlSettings >.Instance.Load( UI_NAME, "Grid_BoardMessage", string.Empty );

		_infoList.Clear();

		// Same four slot names that UpdateStoryChat looks up; a missing child is skipped.
		for( int i = 0; i < 4; i++ )
		{
			string obj_name = string.Format( "{0}{1:D2}", UI_CONTENT_NAME, i + 1 );

			Transform trsBoardMessage = NkUtil.GetChildNoRecursive( _gridBoardMessage.transform, obj_name );
			if ( trsBoardMessage == null )
			{
				continue;
			}

			BoardMessageInfo boardMessageInfo = new BoardMessageInfo();

			BindControl(trsBoardMessage, ref boardMessageInfo._buttonDelete, "Button_Delete");

			Transform trsLike = NkUtil.GetChildNoRecursive( trsBoardMessage, "Like" );
			BindControl(trsLike, ref boardMessageInfo._labelLike, "Label_Like");

			BindControl(trsBoardMessage, ref boardMessageInfo._labelChar, "Label_Char");
			BindControl(trsBoardMessage, ref boardMessageInfo._labelTime, "Label_Time");
			BindControl(trsBoardMessage, ref boardMessageInfo._buttonText, "Button_Text");
			BindControl(boardMessageInfo._buttonText.transform, ref boardMessageInfo._labelTextHello, "Label_Text_Hello");

			Transform trsComment = NkUtil.GetChildNoRecursive( trsBoardMessage, "Comment" );
			BindControl(trsComment, ref boardMessageInfo._labelComment, "Label_Comment");

			BindControl(trsBoardMessage, ref boardMessageInfo._spriteFace, "Sprite_Face");

			BindControl(trsBoardMessage, ref boardMessageInfo._spriteNew, "Sprite_New");

			// Every slot's delete and text buttons go to the same handlers; UpdateStoryChat stores
			// the slot's chat info in each button's data so the handler can tell them apart.
			boardMessageInfo._buttonDelete.onClick.Add( new EventDelegate( onEventFriendList, "OnClickDelete" ) );
			boardMessageInfo._buttonText.onClick.Add( new EventDelegate( onEventFriendList, "OnClickFriendWrite" ) );

			_infoList.Add( i + 1, boardMessageInfo );
		}
	}

    public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Redraws the four slots from CStoryChat's current entries and updates the page label.
	/// </summary>
	public void UpdateStoryChat()
	{
		// Every slot is hidden first, so a slot stays visible only if the second loop fills it.
		for( int i = 0; i < 4; i++ )
		{
			string strobj_name = string.Format( "{0}{1:D2}", UI_CONTENT_NAME, i + 1 );

			Transform trsBoardMessage = NkUtil.GetChildNoRecursive( _gridBoardMessage.transform, strobj_name );
			if( null == trsBoardMessage )
			{
				continue;
			}

			trsBoardMessage.gameObject.SetActive( false );
		}

		int iCountActiveBoardMessage = 0;

		for( int i = 0; i < 4; i++ )	// 4개까지 표시
		{
			string strobj_name = string.Format( "{0}{1:D2}", UI_CONTENT_NAME, i + 1 );

			Transform trsBoardMessage = NkUtil.GetChildNoRecursive( _gridBoardMessage.transform, strobj_name );
			if( null == trsBoardMessage )
			{
				continue;
			}

			if( false == _infoList.ContainsKey( i + 1 ) )
			{
				continue;
			}

			// Slot i+1 shows CStoryChat entry i; a null entry or ChatID 0 leaves the slot hidden.
			CStoryChatInfo stroyChatInfo = NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo( i );
			BoardMessageInfo boardMessageInfo = _infoList[ i + 1 ];

			if ( stroyChatInfo != null &&
				 0 != stroyChatInfo.ChatID )
			{
				trsBoardMessage.gameObject.SetActive( true );

				boardMessageInfo._labelChar.text = stroyChatInfo.NickName;
				boardMessageInfo._labelTextHello.text = stroyChatInfo.ChatMsg;

				// The post time is split into month, day, hour and minute and substituted into a
				// text template.
				System.DateTime dt = PublicMethod.GetDueDate( stroyChatInfo.ChatTime );

				string strNotice = ValtaNix.NTextManager.Instance.GetText( "System", "465" );
				string strNoticeCorrect = string.Empty;

				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strNoticeCorrect, strNotice,
															 "param1", dt.Month.ToString(),
															 "param2", dt.Day.ToString(),
															 "param3", dt.Hour.ToString(),
															 "param4", dt.Minute.ToString() );

				boardMessageInfo._labelTime.text = strNoticeCorrect;
				boardMessageInfo._labelComment.text = string.Format( "{0:N0}[-]", stroyChatInfo.CommentCount );
				boardMessageInfo._labelLike.text = string.Format( "{0:N0}[-]", stroyChatInfo.LikeCount );

				// 글 작성 24시간 내 게시물은 뉴마크 표시
				if( 86400 < ( PublicMethod.GetDueDay( 0 ) - stroyChatInfo.ChatTime ) )
				{
					// A post more than 86400 seconds old shows the new mark only if it has
					// comments and the latest came within 86400 seconds; e.g. a 100000-second-old
					// post commented 3600 seconds ago shows it.
					if( 0 >= stroyChatInfo.CommentCount )
					{
						boardMessageInfo._spriteNew.gameObject.SetActive( false );
					}
					else
					{
						if( 86400 < ( PublicMethod.GetDueDay( 0 ) - stroyChatInfo.LatelyCommentTime ) )
						{
							boardMessageInfo._spriteNew.gameObject.SetActive( false );
						}
						else
						{
							boardMessageInfo._spriteNew.gameObject.SetActive( true );
						}
					}
				}
				else
				{
					boardMessageInfo._spriteNew.gameObject.SetActive( true );
				}

				// Only the author sees the delete button, matched by exact equality between
				// CharName and NickName.
				if( NrTSingleton< CUser >.Instance.CharName.Equals( stroyChatInfo.NickName ) )
				{
					boardMessageInfo._buttonDelete.gameObject.SetActive( true );
				}
				else
				{
					boardMessageInfo._buttonDelete.gameObject.SetActive( false );
				}

				// The buttons keep a reference to the chat info object, so handlers see this
				// slot's entry.
				boardMessageInfo._buttonDelete.data = stroyChatInfo;
				boardMessageInfo._buttonText.data = stroyChatInfo;
				iCountActiveBoardMessage++;
			}
			else
			{
				trsBoardMessage.gameObject.SetActive( false );
			}
		}

		// With no filled slot, the scroll view is hidden and the empty-board panel with its write
		// button is shown instead.
		if( 0 < iCountActiveBoardMessage )	// 게시물이 있는 경우
		{
			_scrollView.gameObject.SetActive( true );
			_goIfNoBoardMessage.SetActive( false );
			_gridBoardMessage.Reposition();
		}
		else
		{
			_scrollView.gameObject.SetActive( false );
			_goIfNoBoardMessage.SetActive( true );
		}

		// Only CStoryChat's current page number is shown, with no total.
		_labelPage.text = string.Format( "{0:N0}[-]", NrTSingleton< CStoryChat>.Instance.Page );
	}
}
