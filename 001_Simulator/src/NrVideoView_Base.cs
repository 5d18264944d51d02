/*
 * Abstract video backend whose PlayMovieURL does nothing unless a platform overrides it.
 */
using UnityEngine;

public abstract class NrVideoView_Base {

	protected NrVideoView_Base()
	{	

	}

	public virtual void PlayMovieURL(string url, bool ShowToast, float nVolume)
	{

	}
}
