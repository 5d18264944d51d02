/*
 * Singleton that holds the Android push backend created by Initialize and hands it out through
 * getNrPush, which returns null until Initialize has run.
 */
using UnityEngine;

public class NrPushManager : NrTSingleton<NrPushManager>
{
	NrPush_Base mNrPush_Base;
	
	NrPushManager(){}
	
	public bool Initialize()
	{			
		mNrPush_Base = new NrPush_Android();
			
		return true;
	}
	
	public NrPush_Base getNrPush()
	{
		return mNrPush_Base;
	}
}
