// Stand-in for the device's web view plugin (the Java class com.teldetec.androidwebview.WebViewManager
// that NrWebView_Android calls through AndroidJavaObject): a machine with no web view, so a page
// asked for is not shown; the address it would load is logged.
using UnityEngine;

namespace com.teldetec.androidwebview
{
	public class WebViewManager
	{
		public void ConnectWebPage(string listenerName, string url, bool isVisible)
		{
			Debug.Log("WebViewManager.ConnectWebPage: " + url);
		}
	}
}
