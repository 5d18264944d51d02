/// <summary>
/// Receives the callbacks of a web view opened with NrWebView_Base.OpenURL.
/// </summary>
public interface IWebViewListener
{
	void OnWebCall( string loadurl );

	void OnAlertViewConfirmed( string message );

	void OnFinish( string url );

	void OnClose();
}
