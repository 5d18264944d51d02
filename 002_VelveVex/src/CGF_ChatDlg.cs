/*
 * Renders one chat entry in a grid, picking one of three layouts by chat type: the normal line
 * (with a master/notice label variant), a replay line for a battle record, or a merchant line.
 * BindControls caches the normal and master label sets, which both live under the NormalChat
 * container. SetGridData reads the entry from obj[1], toggles the read-here marker, fills the
 * chosen layout and then activates only that layout's container. Replay and merchant rows store
 * data on their Detail buttons, and the click handlers read it back through UIButton.current.
 */
using UnityEngine;

public class CGF_ChatDlg : CustomGridFunction
{
	/// <summary>
	/// Boxed onto the replay Detail button so OnClickDetailInfo can recover both the plunder ID and
	/// the poster's user ID.
	/// </summary>
	struct tButtonData
	{
		public long iPlunderID;
		public long iUserID;
	}
	
	/// <summary>
	/// Indexes Trans_Line and Label_Info, with LT_MAX as their length. LT_MASTER has no container
	/// of its own, so Trans_Line[LT_MASTER] stays null.
	/// </summary>
	enum eLineType
	{
		LT_NORMAL,
		LT_MASTER,
		LT_REPLAY,
		LT_MERCHATN,
		LT_MAX
	}
	
	struct tChatContentInfo
	{
		public Transform[] 				Trans_Line;	
		/// <summary>
		/// Only the LT_NORMAL and LT_MASTER entries get labels bound; the replay and merchant
		/// entries keep null labels, and SetChatLineNormal's loop skips them.
		/// </summary>
		public tLineInfo[] 				Label_Info;
		public Transform 				Trans_MasterIcon;
		public Transform 				Trans_ReadHerechat;		// 여기서 부터 보세요
	}

	
	struct tLineInfo
	{
		public Transform				Trans_MasterIcon;
		public UILabel					Label_Chat;
		public UILabel					Label_Name;
		public UILabel					Label_Date;		
	};

	tChatContentInfo 				m_tChatContentInfo;	
	/// <summary>
	/// The entry currently shown, kept so the per-layout helpers can read it without parameters.
	/// </summary>
	ChatManager.tChatInfo			m_tChatInfo;
	
	protected override void BindControls()
	{
		base.BindControls();		

		m_tChatContentInfo = new tChatContentInfo();

		m_tChatContentInfo.Trans_Line = new Transform[(int)eLineType.LT_MAX];
		m_tChatContentInfo.Label_Info = new tLineInfo[(int)eLineType.LT_MAX];
		
		m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL] = NkUtil.GetChildNoRecursive(transform, "NormalChat");
		m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY] = NkUtil.GetChildNoRecursive(transform, "ReplayChat");
		m_tChatContentInfo.Trans_Line[(int)eLineType.LT_MERCHATN] = NkUtil.GetChildNoRecursive(transform, "MerchantChat");
		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], ref m_tChatContentInfo.Label_Info[(int)eLineType.LT_NORMAL].Label_Chat, "Label_chat");		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], ref m_tChatContentInfo.Label_Info[(int)eLineType.LT_NORMAL].Label_Name, "Label_name");		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], ref m_tChatContentInfo.Label_Info[(int)eLineType.LT_NORMAL].Label_Date, "Label_Date");		

		// The master label set is bound under the NormalChat container, not a separate one, so
		// both sets share that parent.
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], ref m_tChatContentInfo.Label_Info[(int)eLineType.LT_MASTER].Label_Chat, "Label_Masterchat");		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], ref m_tChatContentInfo.Label_Info[(int)eLineType.LT_MASTER].Label_Name, "Label_Mastername");		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], ref m_tChatContentInfo.Label_Info[(int)eLineType.LT_MASTER].Label_Date, "Label_MasterDate");		

		m_tChatContentInfo.Trans_ReadHerechat = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], "Label_ReadHerechat");
		m_tChatContentInfo.Trans_MasterIcon = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], "Sprite_MasterIcon");
	}
		
	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		
		// obj[1] must be a ChatManager.tChatInfo; iType is then treated as an eChatType.
		m_tChatInfo = (ChatManager.tChatInfo)obj[1];
		
		ChatManager.eChatType ChatType = (ChatManager.eChatType)m_tChatInfo.iType;
		
		// Runs before the layout switch. For checking-type rows it shows the read-here marker and
		// hides the normal labels.
		SetChatChecking(ChatType == ChatManager.eChatType.CT_CHECKING);

		// Every type other than replay and merchant, including notice, system and checking, is
		// drawn with the normal line.
		switch(ChatType)
		{
			case ChatManager.eChatType.CT_REPLAY:
			{
				SetChatLineReplay();
			}
			break;
			case ChatManager.eChatType.CT_MERCHANT:
			{
				SetChatLineMerchant();
			}
			break;
			default:
			{
				SetChatLineNormal();	
			}
			break;
		}
		
		// Exactly one of the three containers ends up active, matching the switch above.
		bool bActive = ChatType != ChatManager.eChatType.CT_REPLAY && ChatType != ChatManager.eChatType.CT_MERCHANT;
		m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL].gameObject.SetActive(bActive);
		bActive = ChatType == ChatManager.eChatType.CT_REPLAY;
		m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY].gameObject.SetActive(bActive);
		bActive = ChatType == ChatManager.eChatType.CT_MERCHANT;
		m_tChatContentInfo.Trans_Line[(int)eLineType.LT_MERCHATN].gameObject.SetActive(bActive);
	}
	
	void SetChatLineNormal()
	{
		// The master layout is used for a guild master's CT_NORMAL message or for any notice.
		// Example: a notice from a non-master gets the master labels, but bMaster stays false, so
		// the master icon stays hidden.
		bool bMaster = (NrTSingleton<NewGuildManager>.Instance.IsMaster(m_tChatInfo.UserID) == true && m_tChatInfo.iType == (int)ChatManager.eChatType.CT_NORMAL);
		bool bNotice = m_tChatInfo.iType == (int)ChatManager.eChatType.CT_NOTICE;
		eLineType eType = (bMaster == true || bNotice == true) ? eLineType.LT_MASTER : eLineType.LT_NORMAL;
		
		bool bActive = false;
		// Only the label set for eType is shown, and for system messages both sets are hidden
		// because bActive is false on every pass.
		for(int i=0; i<(int)eLineType.LT_MAX; ++i)
		{
			if(m_tChatContentInfo.Label_Info[i].Label_Chat == null ||
			   m_tChatContentInfo.Label_Info[i].Label_Name == null ||
			   m_tChatContentInfo.Label_Info[i].Label_Date == null)
			{
				continue;
			}
			
			bActive = (i == (int)eType && m_tChatInfo.iType != (int)ChatManager.eChatType.CT_SYSTEM);
			m_tChatContentInfo.Label_Info[i].Label_Chat.gameObject.SetActive(bActive == true ? true : false);
			m_tChatContentInfo.Label_Info[i].Label_Name.gameObject.SetActive(bActive == true ? true : false);
			m_tChatContentInfo.Label_Info[i].Label_Date.gameObject.SetActive(bActive == true ? true : false);
		}
		
		System.DateTime date = PublicMethod.GetDueDate(m_tChatInfo.iTime);
		
		// With no user name, the method returns after visibility is set and leaves the label texts
		// unchanged.
		if(m_tChatInfo.UserName == null)
			return;
		
		string strName = string.Format("[ {0} ]", TKString.NEWString(m_tChatInfo.UserName));
		string strChat = TKString.NEWString(m_tChatInfo.szMsg);
		
		// Interface text 1119 is a template filled with param1 = month, param2 = day and param3 =
		// "HH:mm". Example: 9:05 gives "09:05".
		string strMonth = ValtaNix.NTextManager.Instance.GetText( "Interface" , "1119", string.Empty );
		string strDate = string.Empty;
		string strTime = string.Format("{0:D2}:{1:D2}", date.Hour, date.Minute);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strDate, strMonth, "param1", date.Month, "param2", date.Day, "param3", strTime);
		string strOutput = strDate;		

		// The colour is chosen by chat type and applied separately to the name and the message.
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)m_tChatInfo.iType, ref strName);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)m_tChatInfo.iType, ref strChat);
		
		m_tChatContentInfo.Label_Info[(int)eType].Label_Name.text = strName;
		m_tChatContentInfo.Label_Info[(int)eType].Label_Chat.text = strChat;
		m_tChatContentInfo.Label_Info[(int)eType].Label_Date.text = strOutput;
		
		m_tChatContentInfo.Trans_MasterIcon.gameObject.SetActive(bMaster);
	}
	
	void SetChatLineReplay()
	{
		// szMsg carries the plunder key as decimal text; int.Parse throws if it is not a number.
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 PlunderInfo = ChatManager.Instance.GetPlunderResultList(int.Parse(TKString.NEWString(m_tChatInfo.szMsg)));
		
		UIButtonEx Button_Detail = null;
		// Replay controls are not cached in BindControls, so the button and labels are looked up
		// on every call.
		BindControl<UIButtonEx>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], ref Button_Detail, "Btn_Detail");
		
		tButtonData Data;
		
		Data = new tButtonData();
		Data.iPlunderID = PlunderInfo.PlunderID;
		Data.iUserID = m_tChatInfo.UserID;

		Button_Detail.data = Data;
		
		BindEvent(Button_Detail, this.OnClickDetailInfo);
		
		// attack, defence 찾기
		Transform Trans_Attack = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], "TextBox_Attack");
		Transform Trans_Defence = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], "TextBox_Defence");
		
		// Active is true when the poster was the attacker. The target label then shows the
		// defender, and the score is winScore_Attack.
		bool Active = m_tChatInfo.UserID == PlunderInfo.UserID_Attack;
		Trans_Attack.gameObject.SetActive(Active);
		Trans_Defence.gameObject.SetActive(!Active);
		
		// 파괴율 등 텍스트 적용
		UILabel Label = null;
		// One Label variable is reused for each lookup; every BindControl call replaces the
		// reference before its text is set.
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], ref Label, "Label_Target");
		
		if(Active)
		{
			Label.text = TKString.NEWString(PlunderInfo.szID_Defense);	
		}
		else
		{
			Label.text = TKString.NEWString(PlunderInfo.szID_Attack);	
		}
		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], ref Label, "Label_DestroyRate");
		Label.text = PlunderInfo.DestroyPercent.ToString();
		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], ref Label, "Label_Score");
		Label.text = Active ? PlunderInfo.winScore_Attack.ToString() : PlunderInfo.winScore_Defense.ToString();
		
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_REPLAY], ref Label, "Label_name");
		string text = string.Format("[ {0} ]", TKString.NEWString(m_tChatInfo.UserName));
		Label.text = text; 
	}
	
	void SetChatLineMerchant()
	{
		UIButtonEx Button_Detail = null;
		BindControl<UIButtonEx>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_MERCHATN], ref Button_Detail, "Btn_Detail");
		
		// For the local user's own posts the visit button is disabled and no handler or data is
		// attached; otherwise the poster's ID is boxed as a long.
		bool bActive = !(NrTSingleton<CUser>.Instance.UID == m_tChatInfo.UserID);	// 내글 이면 방문 비정성 기능 비활성화
		Button_Detail.isEnabled = bActive;
		if(bActive == true)
		{
			Button_Detail.data = m_tChatInfo.UserID;
			BindEvent(Button_Detail, this.OnClickVisit);
		}
		
		UILabel Label = null;
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_MERCHATN], ref Label, "Label_name" );
		Label.text = TKString.NEWString(m_tChatInfo.UserName);

		System.DateTime date = PublicMethod.GetDueDate(m_tChatInfo.iTime);
		string strMonth = ValtaNix.NTextManager.Instance.GetText( "Interface" , "1119", string.Empty );
		string strDate = string.Empty;
		string strTime = string.Format("{0:D2}:{1:D2}", date.Hour, date.Minute);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strDate, strMonth, "param1", date.Month, "param2", date.Day, "param3", strTime);
		string strOutput = strDate;		
		
		// The merchant line writes its date into a label named Label_MasterDate under
		// MerchantChat.
		BindControl<UILabel>(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_MERCHATN], ref Label, "Label_MasterDate");
		Label.text = strOutput;
	}
	
	void SetChatChecking(bool bActive)
	{
		m_tChatContentInfo.Trans_ReadHerechat.gameObject.SetActive(bActive);
		// SetGridData calls this before SetChatLineNormal, which sets the active state of these
		// same labels again for checking-type rows.
		Transform trans = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], "Label_chat");
		trans.gameObject.SetActive(!bActive);		
		trans = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], "Label_name");
		trans.gameObject.SetActive(!bActive);		
		trans = NkUtil.GetChildNoRecursive(m_tChatContentInfo.Trans_Line[(int)eLineType.LT_NORMAL], "Label_Date");
		trans.gameObject.SetActive(!bActive);				
	}
	
	
	public void OnClickDetailInfo()
	{
		BattleRecordDetailDlg 			dlg = (BattleRecordDetailDlg)UIFormManager.Instance.OpenUIForm<BattleRecordDetailDlg>( "BattleRecord_Detail2",TsLoadRequest.LoadType.None, "UI Root (2D)" );
		// The unboxing cast requires the button data to be a tButtonData, as set in
		// SetChatLineReplay.
		tButtonData Data = (tButtonData)((UIButtonEx)UIButton.current).data;
		// Unlike the battle record row, this passes the poster's user ID, not the local UID.
		dlg.set_plunderid(Data.iUserID, Data.iPlunderID );		
	}
	
	public void OnClickVisit()
	{
		long userID = (long)((UIButtonEx)UIButton.current).data;
		
		// A visit is only requested when the local user belongs to a guild; a guild ID of 0 exits
		// silently.
		if ( 0 == NrTSingleton<NewGuildManager>.Instance.GetGuildID() )
			return;

		MonoBehaviourSingleTon<TMerchantManager>.Instance.Send_GS_MERCHANT_CHECKVISIT_REQ(userID);
	}
}
