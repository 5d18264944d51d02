/// <summary>
/// The system messages of the notify table (TableNotifySystemInfo) of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- system messages of the notify table
	static string NotifyText( string group, int key, string p1, string p2, string p3, string p4 )
	{
		string text = ValtaNix.NTextManager.Instance.GetText( group, key );
		NkUtil.TextRePlaceParam( ref text, text, "param1", p1, "param2", p2, "param3", p3, "param4", p4 );
		return text;
	}

	/// <summary>
	/// The system message of the notify row (its main text, with {param1} ... {param4} filled),
	/// in the row's colour, for its time.
	/// </summary>
	public static void SetSystemMessageParam( int notifyKind, string p1, string p2, string p3, string p4 )
	{
		NrNotifySystemInfo kInfo = NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKind );
		if ( kInfo == null )
			return;
		SetSystemMessage( NotifyText( kInfo.Main_text_type, kInfo.Main_text_idx, p1, p2, p3, p4 ), kInfo.color, kInfo.time_viewing );
	}

	/// <summary>
	/// As SetSystemMessageParam, with the row's explaining sub text under the main text.
	/// </summary>
	public static void SetSystemMessage_exp( int notifyKind, string p1, string p2, string p3, string p4 )
	{
		NrNotifySystemInfo kInfo = NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKind );
		if ( kInfo == null )
			return;
		string text = NotifyText( kInfo.Main_text_type, kInfo.Main_text_idx, p1, p2, p3, p4 );
		if ( !string.IsNullOrEmpty( kInfo.Sub_text_type ) )
			text += "\n" + NotifyText( kInfo.Sub_text_type, kInfo.Sub_text_idx, p1, p2, p3, p4 );
		SetSystemMessage( text, kInfo.color, kInfo.time_viewing );
	}

	/// <summary>
	/// The system message of the notify row: its main text with {param} as paramMain and, under
	/// it, its sub text with {param} as paramSub; in the row's colour, for its time.
	/// </summary>
	public static void SetSystemMessage( int notifyKind, string paramMain = "", string paramSub = "" )
	{
		NrNotifySystemInfo kInfo = NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKind );
		if ( kInfo == null )
			return;

		string text = ValtaNix.NTextManager.Instance.GetText( kInfo.Main_text_type, kInfo.Main_text_idx ).Replace( "{param}", paramMain ?? string.Empty );
		if ( !string.IsNullOrEmpty( kInfo.Sub_text_type ) )
			text += "\n" + ValtaNix.NTextManager.Instance.GetText( kInfo.Sub_text_type, kInfo.Sub_text_idx ).Replace( "{param}", paramSub ?? string.Empty );
		SetSystemMessage( text, kInfo.color, kInfo.time_viewing );
	}
}
