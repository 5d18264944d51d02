using static GameDef;

/// <summary>
/// The system messages of GlobalFunc: short notices queued on the system message form
/// (SystemMessageDlg), each shown for its time and faded out.
/// </summary>
public static partial class GlobalFunc
{
	const string SYSTEM_MESSAGE_NAME = "SystemMessage_New3";

	/// <summary>
	/// Queues the message in the colours of its type, shown for time milliseconds (0: the form's
	/// default of two seconds). A repeat of a message queued or shown is dropped.
	/// </summary>
	public static void SetSystemMessage( string message, eSYSTEM_MESSAGE_TYPE type = eSYSTEM_MESSAGE_TYPE.DEFAULT, long time = 0L )
	{
		if ( string.IsNullOrEmpty( message ) )
			return;

		SystemMessageDlg kDlg = UIFormManager.Instance.GetUIForm<SystemMessageDlg>( SYSTEM_MESSAGE_NAME );
		if ( kDlg != null )
			kDlg.SetMessage( message, type, time, string.Empty );
	}

	/// <summary>
	/// Queues the text of key in the text group.
	/// </summary>
	public static void SetSystemMessageTextKey( string group, int key )
	{
		SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( group, key ) );
	}

	/// <summary>
	/// Closes the system message form with the messages it still holds.
	/// </summary>
	public static void CloseSystemMessage()
	{
		UIFormManager.Instance.CloseUIForm<SystemMessageDlg>( SYSTEM_MESSAGE_NAME );
	}
}
