/*
 * Singleton that holds the Android utility backend created by Initialize; getNrUtil returns null
 * until Initialize has run.
 */
using UnityEngine;

public class NrUtilManager : NrTSingleton<NrUtilManager>
{
	NrUtil_Base mNrUtil_Base;
	
	NrUtilManager(){}
	
	public bool Initialize()
	{			
		mNrUtil_Base = new NrUtil_Android();
			
		return true;
	}
	
	public NrUtil_Base getNrUtil()
	{
		return mNrUtil_Base;
	}
}
