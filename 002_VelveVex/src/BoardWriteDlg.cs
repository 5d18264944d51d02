/*
 * Text-entry dialog used by several features, where WriteType, set by the caller, decides what the
 * entered text becomes. On confirm the text is checked for length. It is then sent as a board
 * post, a comment on the open board post, the guild notice, the guild recruit message or the
 * character introduction. The comment case also stores the comment locally and refreshes
 * BoardFriendDlg and BoardDlg so both show it at once.
 */
using UnityEngine;

using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;


public class BoardWriteDlg : UIForm
{
	private const string	UI_NAME							= "Board_Write_New";

	public enum eWriteType
	{
		BOARD,
		BOARD_FRIEND,
		GUILD_NOTICE,
		GUILD_RECRUIT,
		INTRODUCTION,
	}

	/// <summary>
	/// Stays BOARD, the first enum member, until a caller sets WriteType.
	/// </summary>
	private	eWriteType		writeType;
	public	eWriteType		WriteType
	{
		get { return writeType; }
		set { writeType = value; }
	}


	private UIButtonEx		_buttonConfirm;
	private	UIButtonEx		_buttonCancel;

	private	CustomUIInput	_inputContent;		

	private UIButtonEx		_buttonClose;

	public override void	BindUIControls()
	{
	}

	public override void	BindUIEvents()
	{
	}

	public override void 	Init()
	{
	}

	public override void	SetControl()
	{
		// button
		BindControl(UIObject.transform	, ref _buttonConfirm	, "Button_Confirm");
		BindControl(UIObject.transform	, ref _buttonCancel		, "Button_Cancel");
		
		BindControl(UIObject.transform	, ref _inputContent		, "Input_Content");
		
		// 기타
		Transform	oTransEtc = NkUtil.GetChildNoRecursive(UIObject.transform	, "Win");
		BindControl(oTransEtc, ref _buttonClose, "CloseButton");



		// Cancel and the window's close button both only close the dialog.
		BindEvent(_buttonConfirm, new EventDelegate.Callback(OnClickWriteOK));
		BindEvent(_buttonCancel, new EventDelegate.Callback(OnClickClose));
		BindEvent(_buttonClose, new EventDelegate.Callback(OnClickClose));
	}

	public override void	Open()
	{
		base.Open();

		// Each open starts with an empty input, and the same prompt text goes both on the label
		// and into the default shown while the input is empty.
		_inputContent.value				= string.Empty;
		_inputContent.label.text		= ValtaNix.NTextManager.Instance.GetText("Interface", "473", string.Empty);
		_inputContent.defaultText		= ValtaNix.NTextManager.Instance.GetText("Interface", "473", string.Empty);
	}

	/// <summary>
	/// Returns an empty string when the input was never bound, which the confirm handler treats the
	/// same as no text entered.
	/// </summary>
	public string	GetInputContent()
	{
		if( null == _inputContent )
			return string.Empty;

		return _inputContent.value;
	}

	private void			OnClickWriteOK()
	{
		string		strContent			= string.Empty;

		// The dialog is looked up through UIFormManager by its UI name, and its WriteType and text
		// are read from that instance rather than from this.
		BoardWriteDlg	dlg				= UIFormManager.Instance.GetUIForm<BoardWriteDlg>(UI_NAME, "UI Root (2D)");

		if( null == dlg)
			return;
			
		strContent						= dlg.GetInputContent();

		// Empty text and anything over 201 characters are rejected with a system chat message, and
		// the dialog stays open so the text can be edited; exactly 201 characters passes.
		if( strContent == string.Empty )
		{
			GlobalFunc.SetSystemMessage	(ValtaNix.NTextManager.Instance.GetText("Interface", "1540", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.ALL_SYSTEM_CHAT, 0);
			return;
		}
		else if(strContent.Length > 201)
		{
			GlobalFunc.SetSystemMessage	(ValtaNix.NTextManager.Instance.GetText("Interface", "1541", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.ALL_SYSTEM_CHAT, 0);
			return;
		}

		// The BOARD branch sends the post but does not close the dialog; the four other branches
		// close it.
		if(dlg.WriteType == eWriteType.BOARD)
		{
			// write board message
			GS_STORYCHAT_SET_REQ kPacket = new GS_STORYCHAT_SET_REQ();
			
			kPacket.UID					= NrTSingleton<CUser>.Instance.UID;
			kPacket.ChatID				= 0;
			kPacket.UserLevel			= (short)NrTSingleton<CUser>.Instance.Level;

			TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref kPacket.szNickName);
			TKString.StringChar(strContent, ref kPacket.szCharMsg);

			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_STORYCHAT_SET_REQ, kPacket);
			
		}
		else if(dlg.WriteType == eWriteType.BOARD_FRIEND)
		{
			// write friend board
			
			CStoryComment_OwnerInfo		info = new CStoryComment_OwnerInfo();
			info		= NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();
			
			if( null != info )
			{
				GS_STORYCOMMENT_SET_REQ kPacket = new GS_STORYCOMMENT_SET_REQ();
				
				kPacket.CommentID			= 0;
				kPacket.ChatID				= info.ChatID;
				kPacket.UserID				= NrTSingleton<CUser>.Instance.UID;
				kPacket.UserLevel			= (short)NrTSingleton<CUser>.Instance.Level;

				TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref kPacket.szNickName);
				TKString.StringChar(strContent, ref kPacket.szCommentMsg);

				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_STORYCOMMENT_SET_REQ, kPacket);
				
				//send;
				
				CStoryComment	StoryInfo		= new CStoryComment();
				// The local copy takes the next ID after the owner info's latest comment (41
				// becomes 42) and its time from GetDueDay(0).
				StoryInfo.CommentID				= info.LatelyCommentID + 1;
				NDebug.Log( "StoryInfo.CommentID = " + StoryInfo.CommentID );
				StoryInfo.NickName				= NrTSingleton<CUser>.Instance.CharName;
				StoryInfo.CommentMsg			= strContent;
				StoryInfo.UserLevel				= (short)NrTSingleton<CUser>.Instance.Level;
				StoryInfo.CommentTime			= PublicMethod.GetDueDay(0);
				
				// Storing the copy and updating the count before the refreshes lets
				// UpdateStoryComment and UpdateStoryChat read the new comment from CStoryChat.
				NrTSingleton<CStoryChat>.Instance.SetStoryCommentInfo( StoryInfo , StoryInfo.CommentID);
				NrTSingleton<CStoryChat>.Instance.SetCommentCount( info.ChatID );
				
				// 보드 refeash
				BoardFriendDlg	boarddlg	= UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New", "UI Root (2D)");
				
				if( null != boarddlg )
					boarddlg.UpdateStoryComment();
				
				// 친구 list refeash
				BoardDlg	boardmaindlg	= UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New", "UI Root (2D)");
				
				if( null != boardmaindlg)
					boardmaindlg.UpdateStoryChat();
			}


			// This runs even when no owner info was found, so in that case the dialog closes
			// without sending anything.
			UIFormManager.Instance.CloseUIForm<BoardWriteDlg>();
		}
		else if(dlg.WriteType == eWriteType.GUILD_NOTICE)
		{
			GS_NEWGUILD_UPDATE_REQ kPacket = new GS_NEWGUILD_UPDATE_REQ();
			// The update packet carries both the notice and the recruit message; only the notice
			// comes from the input, while the recruit flag and message are copied from
			// NewGuildManager's current values.
			TKString.StringChar(strContent, ref kPacket.strGuildMessage);
			kPacket.isRecruit = (NrTSingleton<NewGuildManager>.Instance.isRecruit() == true) ? (byte)1 : (byte)0;
			TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetRecruitMessage(), ref kPacket.szRecruitMessage);
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_UPDATE_REQ, kPacket);

			UIFormManager.Instance.CloseUIForm<BoardWriteDlg>();
		}
		else if(dlg.WriteType == eWriteType.GUILD_RECRUIT)
		{
			GS_NEWGUILD_UPDATE_REQ kPacket = new GS_NEWGUILD_UPDATE_REQ();
			// Mirror of the notice case: here the notice is copied from NewGuildManager, and only
			// the recruit message comes from the input.
			TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetGuildMessage(), ref kPacket.strGuildMessage);
			kPacket.isRecruit = (NrTSingleton<NewGuildManager>.Instance.isRecruit() == true) ? (byte)1 : (byte)0;
			TKString.StringChar(strContent, ref kPacket.szRecruitMessage);
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_UPDATE_REQ, kPacket);

			UIFormManager.Instance.CloseUIForm<BoardWriteDlg>();
		}
		else if(dlg.WriteType == eWriteType.INTRODUCTION)
		{
			GS_INTRODUCTION_SET_REQ kPacket = new GS_INTRODUCTION_SET_REQ();
			TKString.StringChar(strContent, ref kPacket.szIntroduction);
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_INTRODUCTION_SET_REQ, kPacket);

			UIFormManager.Instance.CloseUIForm<BoardWriteDlg>();
		}
	}

	private void OnClickClose()
	{
		Close();
	}
}
