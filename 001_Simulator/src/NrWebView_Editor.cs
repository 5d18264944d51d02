/*
 * Editor web view backend that overrides both OpenURL variants and CloseWebView with empty bodies,
 * so no page is shown in the editor.
 */
using UnityEngine;

public class NrWebView_Editor : NrWebView_Base {

	public NrWebView_Editor()//constructor
	{	
	}

	public override void OpenURL(string url, IWebViewListener WebCall, bool bVisility)
	{	
	}

	public override void OpenURL(string url, IWebViewListener WebCall, int nX, int nY, bool bVisibility)
	{
	}
	
	public override void CloseWebView()
	{
	}
}
