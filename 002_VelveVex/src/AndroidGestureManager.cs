/*
 * Android subclass of GestureManager that builds a Java object of the named class when Unity calls
 * Start.
 */
using UnityEngine;

public class AndroidGestureManager : GestureManager
{

	AndroidJavaObject gestureInfoObject;

	string androidGestureInfoClassName = "com.teldetec.deviceInfo.GestureManager";

	void Start ()
	{
		gestureInfoObject = new AndroidJavaObject(androidGestureInfoClassName);
	}

}
