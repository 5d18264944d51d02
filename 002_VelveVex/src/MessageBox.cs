using System.Collections.Generic;

/// <summary>
/// Message boxes. SetMessage queues a message and shows it at once when none is shown; Update
/// (run by the login, lobby and territory stages each frame) shows the next queued one once none
/// is shown, a box closed or deleted with the other forms (a stage change) counting as none. The
/// box's Yes, No and Close buttons come back here (OnYes, OnNo, OnClose), which calls the
/// message's delegate with its user data and lets the next message show. TYPE1 asks yes or no,
/// TYPE2 and TYPE3 confirm, TYPE4 informs; CASH asks to pay a cost (CashNoticeDlg, MessageBox.Cash.cs).
/// </summary>
public partial class MessageBox : NrTSingleton<MessageBox>
{
	public enum Type
	{
		MESSAGEBOX_TYPE1,
		MESSAGEBOX_TYPE2,
		MESSAGEBOX_TYPE3,
		MESSAGEBOX_TYPE4,
		MESSAGEBOX_CASH,
	}

	class Message
	{
		public Type eType;
		public ButtnEventDelegate kYes;
		public ButtnEventDelegate kNo;
		public ButtnEventDelegate kClose;
		public string strTitle = string.Empty;
		public string strContents = string.Empty;
		public string strUserData = string.Empty;
		public TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None;
		public long lCost;
		public bool bGold;
		public float fButtonDelay;
		public bool? bCloseButton;
		public bool? bYesButton;
		public bool? bAllButton;
	}

	static readonly string[] FORM_NAMES = new string[]
	{
		"MessageBox_Type1",
		"MessageBox_Type2",
		"MessageBox_Type3",
		"MessageBox_Type4",
		"CashNotice",
	};

	private LinkedList<Message> m_kQueue = new LinkedList<Message>();
	private Message m_kCurrent = null;

	private MessageBox()
	{
	}

	static string GetFormName( Type eType )
	{
		return FORM_NAMES[(int)eType];
	}

	public void SetMessage( Type eType, ButtnEventDelegate kYes, ButtnEventDelegate kNo, string strTitle, string strContents, string strUserData = null, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None )
	{
		SetMessage( eType, kYes, kNo, kNo, strTitle, strContents, strUserData, eLoadType );
	}

	/// <summary>
	/// As SetMessage, with a delegate of its own for the close button.
	/// </summary>
	public void SetMessage( Type eType, ButtnEventDelegate kYes, ButtnEventDelegate kNo, ButtnEventDelegate kClose, string strTitle, string strContents, string strUserData, TsLoadRequest.LoadType eLoadType )
	{
		Enqueue( eType, kYes, kNo, kClose, strTitle, strContents, strUserData, eLoadType );
		Update();
	}

	Message Enqueue( Type eType, ButtnEventDelegate kYes, ButtnEventDelegate kNo, ButtnEventDelegate kClose, string strTitle, string strContents, string strUserData, TsLoadRequest.LoadType eLoadType )
	{
		Message kMessage = new Message();
		kMessage.eType = eType;
		kMessage.kYes = kYes;
		kMessage.kNo = kNo;
		kMessage.kClose = kClose;
		kMessage.strTitle = strTitle ?? string.Empty;
		kMessage.strContents = strContents ?? string.Empty;
		kMessage.strUserData = strUserData ?? string.Empty;
		kMessage.eLoadType = eLoadType;
		m_kQueue.AddLast( kMessage );
		return kMessage;
	}

	Message FindLatest( Type eType )
	{
		for ( LinkedListNode<Message> kNode = m_kQueue.Last; kNode != null; kNode = kNode.Previous )
		{
			if ( kNode.Value.eType == eType )
				return kNode.Value;
		}
		if ( m_kCurrent != null && m_kCurrent.eType == eType )
			return m_kCurrent;

		return null;
	}

	/// <summary>
	/// Shows or hides the close button of the latest message of this type.
	/// </summary>
	public void ActiveCloseButton( Type eType, bool bActive )
	{
		Message kMessage = FindLatest( eType );
		if ( kMessage == null )
			return;

		kMessage.bCloseButton = bActive;
		if ( kMessage == m_kCurrent )
			ApplyButtons( kMessage );
	}

	public void ActiveYesButton( Type eType, bool bActive )
	{
		Message kMessage = FindLatest( eType );
		if ( kMessage == null )
			return;

		kMessage.bYesButton = bActive;
		if ( kMessage == m_kCurrent )
			ApplyButtons( kMessage );
	}

	public void ActiveAllButton( Type eType, bool bActive )
	{
		Message kMessage = FindLatest( eType );
		if ( kMessage == null )
			return;

		kMessage.bAllButton = bActive;
		if ( kMessage == m_kCurrent )
			ApplyButtons( kMessage );
	}

	MessageBoxDlg FindDlg( Type eType )
	{
		return UIFormManager.Instance.FindUIForm<MessageBoxDlg>( GetFormName( eType ) );
	}

	void ApplyButtons( Message kMessage )
	{
		MessageBoxDlg kDlg = FindDlg( kMessage.eType );
		if ( kDlg == null )
			return;

		if ( kMessage.bAllButton.HasValue )
			kDlg.ActiveAllButton( kMessage.bAllButton.Value );
		if ( kMessage.bYesButton.HasValue )
			kDlg.ActiveYesButton( kMessage.bYesButton.Value );
		if ( kMessage.bCloseButton.HasValue )
			kDlg.ActiveCloseButton( kMessage.bCloseButton.Value );
	}

	/// <summary>
	/// Shows the next queued message when none is shown.
	/// </summary>
	public void Update()
	{
		UIForm kForm = m_kCurrent == null ? null : UIFormManager.Instance.FindUIForm( GetFormName( m_kCurrent.eType ) );
		if ( kForm == null || !kForm.UIObject.activeSelf )
			m_kCurrent = null;
		if ( m_kCurrent != null || m_kQueue.Count == 0 )
			return;

		m_kCurrent = m_kQueue.First.Value;
		m_kQueue.RemoveFirst();
		Show( m_kCurrent );
	}

	void Show( Message kMessage )
	{
		if ( kMessage.eType == Type.MESSAGEBOX_CASH )
		{
			ShowCashNotice( kMessage );
		}
		else
		{
			MessageBoxDlg kDlg = UIFormManager.Instance.OpenUIForm<MessageBoxDlg>( GetFormName( kMessage.eType ), kMessage.eLoadType );
			if ( kDlg != null )
				kDlg.SetMessge( kMessage.strTitle, kMessage.strContents );
		}

		ApplyButtons( kMessage );
		NDebug.Log( "MessageBox {0} : {1} / {2}", kMessage.eType, kMessage.strTitle, kMessage.strContents );
	}

	/// <summary>
	/// Opens the cost box of a cash message (MessageBox.Cash.cs).
	/// </summary>
	partial void ShowCashNotice( Message kMessage );

	Message TakeCurrent()
	{
		Message kMessage = m_kCurrent;
		m_kCurrent = null;
		return kMessage;
	}

	public void OnYes()
	{
		Message kMessage = TakeCurrent();
		if ( kMessage != null && kMessage.kYes != null )
			kMessage.kYes( kMessage.strUserData );
	}

	public void OnNo()
	{
		Message kMessage = TakeCurrent();
		if ( kMessage != null && kMessage.kNo != null )
			kMessage.kNo( kMessage.strUserData );
	}

	public void OnClose()
	{
		Message kMessage = TakeCurrent();
		if ( kMessage != null && kMessage.kClose != null )
			kMessage.kClose( kMessage.strUserData );
	}

	/// <summary>
	/// Closes the shown message of this type and drops the queued ones, without calling them back.
	/// </summary>
	public void CloseMessageBox( Type eType )
	{
		LinkedListNode<Message> kNode = m_kQueue.First;
		while ( kNode != null )
		{
			LinkedListNode<Message> kNext = kNode.Next;
			if ( kNode.Value.eType == eType )
				m_kQueue.Remove( kNode );
			kNode = kNext;
		}

		if ( m_kCurrent != null && m_kCurrent.eType == eType )
		{
			m_kCurrent = null;
			UIFormManager.Instance.CloseUIForm( GetFormName( eType ) );
		}
	}

	/// <summary>
	/// Closes every message box and empties the queue.
	/// </summary>
	public void CloseAllMessageBox()
	{
		m_kQueue.Clear();
		if ( m_kCurrent != null )
		{
			UIFormManager.Instance.CloseUIForm( GetFormName( m_kCurrent.eType ) );
			m_kCurrent = null;
		}
	}
}
