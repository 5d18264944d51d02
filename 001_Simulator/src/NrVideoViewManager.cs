/*
 * Singleton that creates the Android video backend in Initialize and returns it from
 * getNrVideoView, which returns null before Initialize.
 */
using UnityEngine;

public class NrVideoViewManager : NrTSingleton<NrVideoViewManager>
{
	NrVideoView_Base mNrVideoView_Base;
	
	NrVideoViewManager(){}
	
	public bool Initialize()
	{			
		mNrVideoView_Base = new NrVideoView_Android();
			
		return true;
	}

	public NrVideoView_Base getNrVideoView()
	{
		return mNrVideoView_Base;
	}
}
