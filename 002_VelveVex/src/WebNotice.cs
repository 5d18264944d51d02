using UnityEngine;

/// <summary>
/// The pages of the game's web site shown in the in-game web view: the top notice, the terms, the
/// battle guide and the login block notice, each a page under the web address the patch server
/// gave (NrWebViewManager.WebURL). Closing the view ends it; a call from the page is logged.
/// </summary>
public class WebNotice : IWebViewListener
{
	public const string PAGE_TOP = "notice/top";
	public const string PAGE_TERMS = "terms/{0}";
	public const string PAGE_BATTLEGUIDE = "guide/battle";
	public const string PAGE_LOGINBLOCK = "notice/block?mode={0}&date={1}";

	/// <summary>
	/// The address of a page of the web site: WebURL, a '/', the page.
	/// </summary>
	public static string GetPageURL( string strPage )
	{
		string strRoot = NrTSingleton<NrWebViewManager>.Instance.WebURL ?? string.Empty;
		return strRoot.TrimEnd( '/' ) + "/" + strPage;
	}

	/// <summary>
	/// Opens url in the web view (made on first use).
	/// </summary>
	public void OnOpenURL( string url )
	{
		NrWebViewManager kManager = NrTSingleton<NrWebViewManager>.Instance;
		if ( kManager.getNrWebView() == null )
			kManager.Initialize();

		NDebug.Log( "WebNotice OpenURL : {0}", url );
		kManager.getNrWebView().OpenURL( url, this, true );
	}

	public void OnOpenTopView()
	{
		OnOpenURL( GetPageURL( PAGE_TOP ) );
	}

	public void OnOpenTerms1()
	{
		OnOpenURL( GetPageURL( string.Format( PAGE_TERMS, 1 ) ) );
	}

	public void OnOpenTerms2()
	{
		OnOpenURL( GetPageURL( string.Format( PAGE_TERMS, 2 ) ) );
	}

	public void OnOpenTerms6()
	{
		OnOpenURL( GetPageURL( string.Format( PAGE_TERMS, 6 ) ) );
	}

	public void OnOpenBattleGuideView()
	{
		OnOpenURL( GetPageURL( PAGE_BATTLEGUIDE ) );
	}

	/// <summary>
	/// The notice of a blocked account: the block mode the server gave and the date it ends.
	/// </summary>
	public void OnOpenLoginBlock( int blockMode, string strDate )
	{
		OnOpenURL( GetPageURL( string.Format( PAGE_LOGINBLOCK, blockMode, System.Uri.EscapeDataString( strDate ?? string.Empty ) ) ) );
	}

	public void OnWebCall( string loadurl )
	{
		NDebug.Log( "WebNotice call : {0}", loadurl );
	}

	public void OnAlertViewConfirmed( string message )
	{
		NDebug.Log( "WebNotice alert : {0}", message );
	}

	public void OnFinish( string url )
	{
		NDebug.Log( "WebNotice loaded : {0}", url );
	}

	public void OnClose()
	{
		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().CloseWebView();
	}
}
