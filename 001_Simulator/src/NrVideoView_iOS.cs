/*
 * iOS video backend that declares two native playback entry points linked into the app binary and
 * does not override PlayMovieURL.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class NrVideoView_Ios : NrVideoView_Base{
	
    [DllImport("__Internal")]
    public static extern void _PlayMovieAtPath(string path);

	[DllImport("__Internal")]
    public static extern void _PlayMovieAtPathNotStop(string path);

    public NrVideoView_Ios()
	{	

	}
}
