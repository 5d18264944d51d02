/*
 * One input dialog serves three purposes chosen by SetType: setting the player's nickname,
 * inviting a player by name to the current PvP room, and entering a password-protected PvP room.
 * SetType rewrites the OK, input and title labels with localized text. OnClickOK validates the
 * input where the mode requires it and sends the matching request packet. Binding ends by
 * selecting the nickname mode, so a caller that wants another mode calls SetType after the
 * controls are bound.
 */
using UnityEngine;

public class CharacterNameInsertDlg : UIForm
{
	/** 입력창 타입별로 구분 */
	public enum eType
	{
		NickName,
		Invite,
		RoomPassword
	}

	/// <summary>
	/// Target room for the password mode; only SetRoomID writes it, and only while that mode is
	/// active.
	/// </summary>
	private int _roomid;
	private eType _type;
		
	private UIButtonEx _buttonOk;
	private UIButtonEx _buttonClose;
	
	private CustomUIInput input_name;
	
	private UILabel _LabelOK;
	private UILabel _LabelTitle;
    private UILabel _LabelInput;
	
    public CharacterNameInsertDlg()

    {
    }
    /**
    * @brief  : Bind ccontrol
    */
    public override void BindUIControls()
    {
        BindControl(UIObject.transform, ref _buttonOk, "Button_OK");
        BindControl(UIObject.transform, ref _buttonClose, "CloseButton");
        BindControl(UIObject.transform, ref input_name, "InputText");
		// The OK label is found under the OK button, so the button must be bound first.
		BindControl(_buttonOk.transform, ref _LabelOK, "Label");
		
		Transform TF_Frame = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(TF_Frame.transform, ref _LabelTitle, "Label_Title");

		Transform TF_Input = NkUtil.GetChildNoRecursive(UIObject.transform, "InputText");
		BindControl(TF_Input.transform, ref _LabelInput, "Label");

		_buttonOk.option = UIButton.ButtonOptions.None;

		// The link button is optional; when present it is shown and opens account certification.
		Transform Link = UIObject.transform.Find("Button_Link");
		if( Link != null )
		{
			Link.gameObject.SetActive(true);
			UIButtonEx Linkbutton = Link.GetComponent<UIButtonEx>();
			if( Linkbutton != null )
			{
				BindEvent(Linkbutton, OnClickCertification);
			}
		}

		// Runs last because SetType writes into the three labels bound above.
		SetType(eType.NickName);
	}
	/**
	* @brief  : Bind event
	*/
	public override void BindUIEvents()
	{
		BindEvent(_buttonOk, OnClickOK);		
		BindEvent(_buttonClose, OnClickClose);
	}

	public override void Open()
	{
		base.Open();
		// Each open logs a stage funnel event.
		FiveRocksEventManager.Instance.StageFunnelsLog("캐릭터 생성창 발생");
	}

	/**
	* @brief  : Set roomID
	*/
	public void SetRoomID( int RoomID )
	{
		// A room ID given before SetType(RoomPassword) is dropped, so callers set the type first.
		if( _type == eType.RoomPassword )
			_roomid = RoomID;
	}
	
	/**
	* @brief  : Set entering popup type 
	*/
	public void SetType( eType type )
	{
		_type = type;

		switch( type )
		{
		case eType.NickName :			
            _LabelOK.text = ValtaNix.NTextManager.Instance.GetText("Interface", 309);
			_LabelInput.text =  ValtaNix.NTextManager.Instance.GetText("Interface", 310);
			_LabelTitle.text = ValtaNix.NTextManager.Instance.GetText("Interface", 311);
			break;
		case eType.Invite :
			_LabelOK.text = ValtaNix.NTextManager.Instance.GetText("Interface", 425);
			_LabelInput.text = ValtaNix.NTextManager.Instance.GetText("Interface", 426);
			_LabelTitle.text = ValtaNix.NTextManager.Instance.GetText("Interface", 311);
			break;
		case eType.RoomPassword :
			_LabelOK.text = ValtaNix.NTextManager.Instance.GetText("PvP", 127);
			_LabelInput.text = ValtaNix.NTextManager.Instance.GetText("Interface", 445);
			_LabelTitle.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1581);
			break;

		default:
			break;
		}
	}

	private void OnClickCertification()
	{
		NPASDKManager.Instance.Certification();
		FiveRocksEventManager.Instance.StageFunnelsLog("기존 계정 연동");
	}
	
	private void OnClickClose()
	{
		// Clearing the value keeps the last entry from reappearing on the next open.
		input_name.value = string.Empty;
        UIFormManager.Instance.CloseUIForm<CharacterNameInsertDlg>();
    }

    private void OnClickOK()
    {
		// In nickname mode each failed check shows a MESSAGEBOX_TYPE3 notice and returns with the
		// dialog still open.
		if( _type == eType.NickName )
		{
			if (input_name.value.Length == 0)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, ValtaNix.NTextManager.Instance.GetText("System", 413)
						, ValtaNix.NTextManager.Instance.GetText("System", 414), null);
				return;
			}
			
			// The upper bound comes from GlobalDefine, and the length is counted in C# chars.
			if (input_name.value.Length > GlobalDefine.INPUT_NICKNAME_MAXIMUM)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, ValtaNix.NTextManager.Instance.GetText("System", 413)
						, ValtaNix.NTextManager.Instance.GetText("System", 415), null);
				return;
			}

			// 특수문자 제한 조건 체크
            if (GlobalFunc.IsFilterSpecialCharacters(input_name.value.ToString()))
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, ValtaNix.NTextManager.Instance.GetText("System", 413)
						, ValtaNix.NTextManager.Instance.GetText("System", 416), null);
				return;
			}

			PROTOCOL.GAME.GS_NICKNAME_SET_REQ GSNIKSETREQ = new PROTOCOL.GAME.GS_NICKNAME_SET_REQ();

			TKString.StringChar(input_name.value.ToString(), ref GSNIKSETREQ.NickName);
		
			// This branch does not close the dialog; in the lobby scene it also opens the main UI
			// after sending.
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NICKNAME_SET_REQ, GSNIKSETREQ);				
			
			if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOBBY)
			{
				MainDlg UI_Main = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9");
				if (null != UI_Main)
				{
					UI_Main.Open();
				}
			}
		}
		else if( _type == eType.Invite )
		{
			if (input_name.value.Length == 0)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, ValtaNix.NTextManager.Instance.GetText("System", 413)
						,ValtaNix.NTextManager.Instance.GetText("System", 414), null);
				return;
			}
			
			// Invites use a fixed limit instead: an 11-character name is rejected and a
			// 10-character one passes.
			if ( input_name.value.Length > 10 )
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, ValtaNix.NTextManager.Instance.GetText("System", 413)
						, ValtaNix.NTextManager.Instance.GetText("System", 415), null);
				return;
			}

			// 특수문자 제한 조건 체크
            if (GlobalFunc.IsFilterSpecialCharacters(input_name.value.ToString()))
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, ValtaNix.NTextManager.Instance.GetText("System", 413)
						, ValtaNix.NTextManager.Instance.GetText("System", 416), null);
				return;
			}

			PROTOCOL.GAME.GS_PVP_INVITE_REQ GSPVPINVITEREQ = new PROTOCOL.GAME.GS_PVP_INVITE_REQ();

			// The room ID and password come from CPvproom and the sender's UID and name from
			// CUser; only the receiver's nickname comes from the input.
			GSPVPINVITEREQ.i32RoomID    = NrTSingleton<CPvproom>.Instance.RoomID;
			GSPVPINVITEREQ.i64SendUID   = NrTSingleton<CUser>.Instance.UID ;
			
			TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref GSPVPINVITEREQ.SendNick);
			TKString.StringChar( input_name.value.ToString(), ref GSPVPINVITEREQ.RecvNick );
			TKString.StringChar( NrTSingleton<CPvproom>.Instance.PassWord, ref GSPVPINVITEREQ.Password );
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_INVITE_REQ, GSPVPINVITEREQ );

			// Closing through OnClickClose also clears the input.
			OnClickClose();
		}
		else if( _type == eType.RoomPassword )
		{
            // PVP 국적 정보 Get/Set
            int nSelectGeneralID = GlobalFunc.Get_PVP_SelectGeneralKind();
            // The password mode runs no checks on the input, so even an empty entry is sent. The
            // nation field is always ATTACK, narrowed to a byte.
            int nSelectGeneral_Nation = (int)CUser.eDefenseType.ATTACK;

            PROTOCOL.GAME.GS_PVP_ENTERROOM_REQ GSPVPENTERREQ = new PROTOCOL.GAME.GS_PVP_ENTERROOM_REQ();
			
			// Holds 0 unless SetRoomID ran while this mode was active.
			GSPVPENTERREQ.i32RoomID			= _roomid;
            GSPVPENTERREQ.i32SelectGeneral	= nSelectGeneralID;
            GSPVPENTERREQ.bySelectGeneral_Nation = (byte)nSelectGeneral_Nation;
			TKString.StringChar(input_name.value.ToString(), ref GSPVPENTERREQ.Password);
			
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ENTERROOM_REQ, GSPVPENTERREQ );

			OnClickClose();
		}
	}
}
