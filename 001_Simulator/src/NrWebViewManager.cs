/*
 * Singleton that holds the Android web view backend created by Initialize, plus web, replay and
 * portrait URL strings that start empty.
 */
using UnityEngine;

public class NrWebViewManager : NrTSingleton<NrWebViewManager>
{
	NrWebView_Base mNrWebview_Base;
	
	NrWebViewManager(){}

	public string WebURL = string.Empty;
	public string RePlayURL = string.Empty;

	public string PortraitURL = string.Empty;
	
	public bool Initialize()
	{			
		mNrWebview_Base = new NrWebView_Android();
			
		return true;
	}

	public NrWebView_Base getNrWebView()
	{
		return mNrWebview_Base;
	}

	/// <summary>
	/// This fixed name is sent as the first argument of every Java ConnectWebPage call.
	/// </summary>
	public string getName()
	{
		return "NrWebViewManager";
	}
}
