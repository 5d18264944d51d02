/*
 * Abstract web view backend with no-op virtual methods for opening, closing and sizing a web view,
 * which subclasses override as they support them.
 */
using UnityEngine;

public abstract class NrWebView_Base {

	protected NrWebView_Base()
	{

	}
		
	public virtual void OpenURL(string url, IWebViewListener WebCall, bool bVisility )
	{
		
	}

	public virtual void OpenURL(string url, IWebViewListener WebCall, int nX, int nY, bool bVisibility)
	{
		
	}

	public virtual void CloseWebView()
	{
		
	}

	public virtual void SetMargins(int left, int top, int right, int bottom)
	{
		
	}
}
