/*
 * Shows one board post and its comments in a scrolling grid: the owner's message row comes first,
 * and one cloned row per comment follows it. SetControl empties the grid's placeholder children,
 * then clones and binds the owner row. It wires the row's buttons to handlers found by name on
 * scene objects and clears the comment-row cache. UpdateStoryComment reads the post and its
 * comments from the CStoryChat singleton and sorts the comments newest first. It fills rows that
 * GetSmallOtherInfo creates on demand, hides any leftover rows and lays the grid out again.
 * SetControl must run before UpdateStoryComment, which uses the controls it binds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using PROTOCOL;
using PROTOCOL.GAME;



public class BoardFriendDlg : UIForm
{

	private const string	UI_NAME							= "Board_Friend_New";
	private const string	UI_CONTENT_ME_NAME				= "BoardMessage_small_Me_New";
	private const string	UI_CONTENT_OTHER_NAME			= "BoardMessage_small_Other_New";


	/// <summary>
	/// Controls bound inside the cloned owner row; one instance lives as long as the dialog, and
	/// SetControl fills it.
	/// </summary>
	public	class BoardMessageSmallMeInfo
	{
		public UILabel		_labelTextMain;		// 본  mesage

		public UILabel		_labelChar;			// 캐릭명
		public UILabel		_labelTime;			// 작성 시간
		public UISprite		_spriteFace;		// frame;

		public	UIButtonEx	_buttonComment;		// ecomment wreite;
		public	UILabel		_labelComment;		// 코멘트 갯수
		
		public	UIButtonEx	_buttonLike;		// like;
		public	UILabel		_labelLike;			// 좋아요 갯수
	}

	/// <summary>
	/// Controls of one cloned comment row; _go is kept so the whole row can be shown or hidden as
	/// the number of comments changes.
	/// </summary>
	public	class BoardMessageSmallOtherInfo
	{
		public	GameObject	_go;			// 객체

		public	UIButtonEx	_butonDelete;		// 삭제

		public	UILabel		_labelTextMain;		// 본  mesage
		
		public	UILabel		_labelChar;			// 캐릭명
		public	UILabel		_labelTime;			// 작성 시간
		public	UISprite	_spriteFace;		// frame;
	}
	

	private	UIScrollView			_scrollView;

	private	BoardMessageSmallMeInfo	_smallMeInfo				= new BoardMessageSmallMeInfo();
	private	UIGrid					_gridBoardMessageSmall;

	/// <summary>
	/// Comment rows keyed by their 1-based position in the sorted list; rows are reused across
	/// updates and created only when a position is first needed.
	/// </summary>
	private	Dictionary<int, BoardMessageSmallOtherInfo>	_smallOtherInfoList	= new Dictionary<int, BoardMessageSmallOtherInfo>();
	
	private UILabel					_labelTitle;

	private UIButtonEx				_buttonClose;
	

	public	override void			BindUIControls()
	{
	}

	public	override void			BindUIEvents()
	{
	}
	
	public	override void			Init()
	{
	}

	public	override void			SetControl()
	{
		BindControl(UIObject.transform, ref _scrollView, "TextPanel");

		BindControl(_scrollView.transform, ref _gridBoardMessageSmall, "Grid_BoardMessage_small");
		
		
		Transform	oTransEtc		= NkUtil.GetChildNoRecursive(UIObject.transform, "Title");
		BindControl(oTransEtc, ref _labelTitle, "Label_Title");


		oTransEtc					= NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(oTransEtc, ref _buttonClose, "CloseButton");


		// childCount is read once, and Unity destroys objects only at the end of the frame, so
		// GetChild(k) still sees every original child while the loop runs.
		int iCnt = _gridBoardMessageSmall.transform.childCount;
		for (int k = 0; k < iCnt; k++ )
		{
			Transform	oTransObj = _gridBoardMessageSmall.transform.GetChild(k);

			if( null == oTransObj )
				continue;

			GameObject go = oTransObj.gameObject;

			// Deactivating first hides the placeholder at once, because the destroy takes effect
			// only later.
			go.SetActive(false);
			UnityEngine.Object.DestroyObject(go);
		}
		
		// smallme;
		string	strPath					= string.Format("Interface/{0}", UI_CONTENT_ME_NAME);

		UnityEngine.Object objSource	= Load_Non_Instantiate(strPath, "UI Root (2D)");
				
		if( null != objSource )
		{
			GameObject	goClone			= UnityEngine.Object.Instantiate(objSource) as GameObject;

			if( null != goClone )
			{
				Vector3 v = Vector3.zero;
								
				goClone.transform.parent		= _gridBoardMessageSmall.transform;
				goClone.transform.localScale	= _gridBoardMessageSmall.transform.localScale;
				// The owner row takes the zero offset; comment rows start at index 1, each one
				// cell height further down.
				goClone.transform.localPosition	= v;
				
				goClone.name					= UI_CONTENT_ME_NAME;
				
				goClone.SetActive(true);

				BindControl(goClone.transform, ref _smallMeInfo._labelTextMain	, "Label_Text_Main");
				BindControl(goClone.transform, ref _smallMeInfo._labelChar		, "Label_Char");
				BindControl(goClone.transform, ref _smallMeInfo._labelTime		, "Label_Time");
				BindControl(goClone.transform, ref _smallMeInfo._spriteFace		, "Sprite_Face");
				
				BindControl(goClone.transform, ref _smallMeInfo._buttonComment	, "Button_Comment");
				BindControl(goClone.transform, ref _smallMeInfo._labelComment	, "Label_Comment");
				
				BindControl(goClone.transform, ref _smallMeInfo._buttonLike		, "Button_Like");
				BindControl(goClone.transform, ref _smallMeInfo._labelLike		, "Label_Like");


				// commit write
				GameObject		goEvent			= GameObject.Find ("UIEventFriend");
				// Handlers are bound by method name on the first MonoBehaviour of the
				// UIEventFriend object, so that object must exist in the scene, and a renamed
				// handler would no longer be reached.
				MonoBehaviour	monoscr			= goEvent.GetComponent<MonoBehaviour>();

				_smallMeInfo._buttonComment.onClick.Add(new EventDelegate(monoscr, "OnClickWriteFriend"));

				// like;
				_smallMeInfo._buttonLike.onClick.Add(new EventDelegate(monoscr, "OnClickLike"));

				// close;
				GameObject goCommon				= GameObject.Find("UIEventCommon");
				MonoBehaviour monoscrCommon		= goCommon.GetComponent<MonoBehaviour>();
				
				_buttonClose.onClick.Add(new EventDelegate(monoscrCommon, "OnClickClose"));
			}



		}

		// clear other
		_smallOtherInfoList.Clear();
	}

	public	override void			Update()
	{
	}
	
	public	override void			Open()
	{
		base.Open();
	}
	
	public	override void			Close()
	{
		base.Close();
	}
	
	public	override void			Hide()
	{
		base.Hide();
	}
	
	public	override void			Show()
	{
		base.Show();
	}


	// other 채팅 창;
	void AddSmallOtherInfo( int index )
	{
		string	strPath			= string.Format("Interface/{0}", UI_CONTENT_OTHER_NAME);
		
		UnityEngine.Object objSource	= Load_Non_Instantiate(strPath, "UI Root (2D)");

		if(null == objSource)
			return;

		GameObject goClone	= (UnityEngine.Object.Instantiate(objSource) as GameObject);

		if(null == goClone)
			return;

		Vector3 pos	= Vector3.zero;

		// Each row sits one cell below the previous one: with index 2 and a cellHeight of 100, the
		// row starts at y = -200.
		pos.y		= -index * _gridBoardMessageSmall.cellHeight;
		
		goClone.transform.parent		= _gridBoardMessageSmall.transform;
		goClone.transform.localScale	= _gridBoardMessageSmall.transform.localScale;
		goClone.transform.localPosition	= pos;

		// D2 pads the index to two digits, so index 3 gives a name ending in 03.
		goClone.name					= string.Format("{0}{1:D2}", UI_CONTENT_OTHER_NAME, index);

		goClone.SetActive(true);


		// add;
		BoardMessageSmallOtherInfo		info = new BoardMessageSmallOtherInfo();

		info._go					= goClone;
		
		BindControl(goClone.transform, ref info._butonDelete		, "Button_Delete");
		
		BindControl(goClone.transform, ref info._labelTextMain		, "Label_Text_Main");
		BindControl(goClone.transform, ref info._labelChar			, "Label_Char");
		BindControl(goClone.transform, ref info._labelTime			, "Label_Time");
		
		BindControl(goClone.transform, ref info._spriteFace			, "Sprite_Face");



		// comment delet;
		GameObject		goEvent		= GameObject.Find ("UIEventFriend");
		MonoBehaviour	monoscr		= goEvent.GetComponent<MonoBehaviour>();
		
		info._butonDelete.onClick.Add(new EventDelegate(monoscr, "OnClickFriendDelete"));


		// An existing entry under the same index is replaced, so the cache holds one row per
		// position.
		if( true == _smallOtherInfoList.ContainsKey( index ) )
			_smallOtherInfoList.Remove(index);

		_smallOtherInfoList.Add(index, info);
	}

	/// <summary>
	/// Returns the cached row for a position, creating it on first use.
	/// </summary>
	BoardMessageSmallOtherInfo GetSmallOtherInfo( int index )
	{
		if( false == _smallOtherInfoList.ContainsKey(index))
			AddSmallOtherInfo( index );

		return _smallOtherInfoList[index];
	}



	// update;
	public void UpdateStoryComment()
	{

		// owner info set;
		CStoryComment_OwnerInfo	info				= new CStoryComment_OwnerInfo();

		// The freshly constructed object is replaced by the singleton's result, which may be null;
		// in that case the title and owner row keep their previous text.
		info			= NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();

		if(info != null)
		{
			string		strText						= ValtaNix.NTextManager.Instance.GetText("Interface", "197", string.Empty);
			string		strComment					= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strComment, strText
															, "param1", info.NickName);
			
			_labelTitle.text						= strComment;
			
			_smallMeInfo._labelChar.text			= info.NickName;
			
			DateTime	to							= PublicMethod.GetDueDate(info.ChatTime);
			strText								= ValtaNix.NTextManager.Instance.GetText("System", "465", string.Empty);
			strComment							= string.Empty;

			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strComment, strText
															, "param1", to.Month
															, "param2", to.Day
															, "param3", to.Hour
															, "param4", to.Minute);
			_smallMeInfo._labelTime.text			= strComment;											
			
			// N0 adds group separators and no decimals (1234 becomes 1,234 under an English
			// culture); the trailing [-] closes an NGUI colour span.
			_smallMeInfo._labelLike.text			= string.Format("{0:N0}[-]"	, info.LikeCount);
			_smallMeInfo._labelComment.text			= string.Format("{0:N0}[-]"	, info.CommentCount);
			_smallMeInfo._labelTextMain.text		= info.ChatMsg;
		}

		
		// other set;
		Dictionary<Int64, CStoryComment>	storycommentlist	= NrTSingleton<CStoryChat>.Instance.GetStoryCommentList();
		
		// Comments are copied out of the dictionary so they can be sorted without touching the
		// shared store.
		List<CStoryComment>					list				= new List<CStoryComment>();
		
		foreach (CStoryComment iter in storycommentlist.Values)
		{
			list.Add (iter);
		}
		
		list.Sort(_sort_commenttime);
		
		// Row positions start at 1, matching the indexes AddSmallOtherInfo places below the owner
		// row.
		int	iCommit	= 1;

		foreach(CStoryComment iter in list)
		{
			BoardMessageSmallOtherInfo	infoother	= GetSmallOtherInfo(iCommit);

			if( null == infoother )
				continue;
			
			// An entry with CommentID 0 keeps its slot, but its row is hidden, so later comments
			// do not move up.
			if(0 != iter.CommentID)
			{
				// object open
				infoother._go.SetActive(true);
				
				// other data set;
				infoother._labelChar.text			= iter.NickName;
				infoother._labelTextMain.text		= iter.CommentMsg;
				
				DateTime	to						= PublicMethod.GetDueDate(iter.CommentTime);
				string	strText					= ValtaNix.NTextManager.Instance.GetText("System", "465", string.Empty);
				string	strComment				= string.Empty;
				
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strComment, strText
																, "param1", to.Month
																, "param2", to.Day
																, "param3", to.Hour
																, "param4", to.Minute);
				infoother._labelTime.text			= strComment;
				
				
				// The delete button appears only on comments whose nickname matches the current
				// character name.
				if (iter.NickName == NrTSingleton<CUser>.Instance.CharName)
				{
					infoother._butonDelete.gameObject.SetActive(true);
				}
				else
				{
					infoother._butonDelete.gameObject.SetActive(false);
				}
			}
			else
			{
				// object close;
				infoother._go.SetActive(false);
			}
			
			// The comment is attached to the delete button so the OnClickFriendDelete handler can
			// tell which one to remove.
			infoother._butonDelete.data			= iter;
			
			iCommit++;
		}
			
		// Hides rows left over from a longer earlier list. With 5 cached rows and 3 comments,
		// iCommit ends at 4, so rows 4 and 5 are hidden. This relies on the cached keys running
		// from 1 to Count without gaps.
		for( int k = iCommit; k <= _smallOtherInfoList.Count; k++ )
		{
			BoardMessageSmallOtherInfo	infoother	= GetSmallOtherInfo(k);

			if( null == infoother )
				continue;
			
			infoother._go.SetActive(false);
		}
		
		
		// The like button is shown only when CanLike is exactly 1.
		if (NrTSingleton<CStoryChat>.Instance.CanLike == 1)
		{
			_smallMeInfo._buttonLike.gameObject.SetActive(true);
		}
		else
		{
			_smallMeInfo._buttonLike.gameObject.SetActive(false);
		}

		// Lays the grid out again after rows were shown or hidden, then returns the scroll view to
		// its start.
		_gridBoardMessageSmall.Reposition();

		_scrollView.ResetPosition();

	}


	/// <summary>
	/// Orders comments newest first by CommentTime, breaking equal times by lower CommentID first;
	/// when both time and ID are equal it returns 1.
	/// </summary>
	int		_sort_commenttime( CStoryComment _comment1, CStoryComment _comment2 )
	{
		if( false == _comment1.CommentTime.Equals(_comment2.CommentTime))
		{
			if (_comment1.CommentTime > _comment2.CommentTime)
				return -1;

			// _comment1.CommentTime < _comment2.CommentTime
			return 1;
		}

		if( false == _comment1.CommentID.Equals(_comment2.CommentID))
		{
			if (_comment1.CommentID < _comment2.CommentID)
				return -1;

			// _comment1.CommentID > _comment2.CommentID
			return 1;
		}
		
		// _comment1.CommentID == _comment2.CommentID
		return 1;
	}
}
