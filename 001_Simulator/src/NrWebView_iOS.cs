/*
 * iOS web view backend that relies entirely on the base no-op methods.
 */
using UnityEngine;

public class NrWebView_iOS : NrWebView_Base {


	public NrWebView_iOS()//constructor
	{	
	}
}
