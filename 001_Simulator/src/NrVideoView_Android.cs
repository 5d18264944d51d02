/*
 * Android video backend that forwards movie playback by URL, with a toast flag and a volume, to a
 * Java VideoViewManager created in the constructor.
 */
using UnityEngine;

public class NrVideoView_Android : NrVideoView_Base {

	AndroidJavaObject _videoviewObject = null;
	readonly string _videoviewManagerClassName = "com.teldetec.androidvideoview.VideoViewManager";

	public NrVideoView_Android()//constructor
	{
		_videoviewObject = new AndroidJavaObject(_videoviewManagerClassName);
	}

	public override void PlayMovieURL(string url, bool ShowToast, float nVolume)
	{
		// When the Java object is missing, playback is skipped and only a log line is written.
		if (_videoviewObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _videoviewObject is Null");
			return;
		}
		_videoviewObject.Call("PlayMovieURL", url, ShowToast, nVolume);
	}	
}
