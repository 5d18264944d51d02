using UnityEngine;

/// <summary>
/// The loading spinner (LoadingAniDlg) of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
	const string LOADING_SPIN_NAME = "LoadingAni";

	/// <summary>
	/// Shows the spinner in the given layout (over a dark backdrop when bBackground), or closes it.
	/// </summary>
	public static void ShowLoadingSpin( bool bShow, LoadingAniDlg.eMode eMode = LoadingAniDlg.eMode.CENTER, bool bBackground = true )
	{
		if ( bShow )
		{
			LoadingAniDlg kDlg = UIFormManager.Instance.OpenUIForm<LoadingAniDlg>( LOADING_SPIN_NAME );
			if ( kDlg == null )
				return;

			kDlg.SetMode( eMode );
			kDlg.ShowBackground( bBackground );
		}
		else
		{
			UIFormManager.Instance.CloseUIForm<LoadingAniDlg>( LOADING_SPIN_NAME );
		}
	}

	/// <summary>
	/// Shows the loading text instead of the percentage on the open spinner.
	/// </summary>
	public static void ShowLoadingSpinMsg()
	{
		LoadingAniDlg kDlg = UIFormManager.Instance.FindUIForm<LoadingAniDlg>( LOADING_SPIN_NAME );
		if ( kDlg != null )
			kDlg.SetLoadingMsg();
	}
}
