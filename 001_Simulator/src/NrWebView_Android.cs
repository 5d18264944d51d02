/*
 * Android web view backend in which OpenURL stores the listener and then asks a Java
 * WebViewManager to load the page, either full screen or at a given position. Each page request
 * carries the manager's name. The On... methods pass page events to the stored listener, skipping
 * them when none is set. The Java object is created once in the constructor.
 */
using UnityEngine;

public class NrWebView_Android : NrWebView_Base {

	AndroidJavaObject _webviewObject = null;
	readonly string _webviewManagerClassName = "com.teldetec.androidwebview.WebViewManager";

	string _loadurl = string.Empty;
	
	private IWebViewListener _WebListener = null;
	private bool _NavigatorEnabled = false;
	private Vector2 offset;

	public NrWebView_Android()//constructor
	{
		_webviewObject = new AndroidJavaObject(_webviewManagerClassName);
	}

	public bool NavigatorEnabled
	{
		set
		{
		}
		get
		{
			return _NavigatorEnabled;
		}
	}

	/// <summary>
	/// Full-screen variant: after loading, margins are set to span the whole screen (0, 0,
	/// Screen.width, Screen.height).
	/// </summary>
	public override void OpenURL(string url, IWebViewListener WebCall, bool bVisility)
	{	
		Init(WebCall);

		// A null listener is only logged; the page still loads and its events are then dropped.
		if(WebCall == null)
		{
			NDebug.Log("WebCall null");
		}

		LoadURL(url, bVisility);
		SetMargins(0, 0, Screen.width, Screen.height);	
	}

	/// <summary>
	/// Positioned variant that passes nX and nY to Java and sets no margins.
	/// </summary>
	public override void OpenURL(string url, IWebViewListener WebCall, int nX, int nY, bool bVisibility)
	{
		Init(WebCall);
		
		LoadURL(url, nX, nY, bVisibility);
	}
	
	public override void CloseWebView()
	{
		Destory();
	}

	public void Init(IWebViewListener webcall)
	{
		_WebListener = webcall;	
	}
	
	public void Destory()
	{
	}
	
	public void CloseBanner()
	{
		if (_webviewObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, Ctor(), PlatformUtilAndroid is Null");
		}
		_webviewObject.Call("CloseBanner");
	}
	
	void OnDestroy()
	{
	}

	void LoadURL(string url, bool isVisible)
	{
		NDebug.Log("pass LoadURL1");
		if (_webviewObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, Ctor(), PlatformUtilAndroid is Null");
		}
		// Java receives the manager name, the URL and the visibility flag, in that order.
		_webviewObject.Call("ConnectWebPage", NrTSingleton<NrWebViewManager>.Instance.getName(), url, isVisible);
		
	}

	void LoadURL(string url, int nX, int nY, bool isVisible)
	{
		NDebug.Log("pass LoadURL2");
		if (_webviewObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, Ctor(), PlatformUtilAndroid is Null");
		}
		
		_webviewObject.Call("ConnectWebPage", NrTSingleton<NrWebViewManager>.Instance.getName(), url, nX, nY, isVisible);
	}

	void PostURL(string url, string post, bool isVisible)
	{
		
		NDebug.Log("pass LoadURL3");
		if(_webviewObject == null) 
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, Ctor(), PlatformUtilAndroid is Null");
		}

		// The post body is encoded with the platform default encoding before it is sent as bytes.
		byte[] post_ = System.Text.Encoding.Default.GetBytes(post);
		// Unlike LoadURL, this uses a static Java call and also sends the screen width and height.
		_webviewObject.CallStatic("ConnectWebPage_PostUrl", NrTSingleton<NrWebViewManager>.Instance.getName(), url, isVisible, post_, true, Screen.width, Screen.height);
	}

	void Toast(string message)
	{

	}
	/// <summary>
	/// Each relay checks the listener first, so events that arrive before Init, or after Init with
	/// a null listener, are ignored.
	/// </summary>
	void OnWebCall(string loadurl)
	{	
		if (_WebListener != null)
		{		
			_WebListener.OnWebCall(loadurl);
		}
	}

	void OnAlertViewConfirmed(string message)
	{
		if (_WebListener != null)
		{		
			_WebListener.OnAlertViewConfirmed(message);
		}
	}
	
	void OnFinish(string url)
	{
		if (_WebListener != null)
		{		
			_WebListener.OnFinish(url);
		}
	}
	
	void OnClose()
	{
		if (_WebListener != null)
		{		
			_WebListener.OnClose();
		}
	}
	
	void OnGUI()
	{
		// Draws the stored URL in a 100x20 box at the top-left corner when it is non-empty.
		if (!string.IsNullOrEmpty(_loadurl))
		{
			GUI.Label(new Rect(0, 0, 100, 20), _loadurl);
		}
	}
}
