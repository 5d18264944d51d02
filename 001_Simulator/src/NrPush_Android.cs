/*
 * Android push backend that forwards GCM registration and local notification scheduling and
 * cancelling to a Java PushManager object through Unity's JNI bridge. The Java object is created
 * once in the constructor and reused by every call. Each method logs and returns without calling
 * Java when that object is null.
 */
using UnityEngine;

public class NrPush_Android : NrPush_Base {

	AndroidJavaObject _pushObject = null;
	readonly string _pushManagerClassName = "com.teldetec.androidpush.PushManager";

	public NrPush_Android()//constructor
	{
		_pushObject = new AndroidJavaObject(_pushManagerClassName);
	}

	public override void RegisterGCM()
	{
		if (_pushObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _pushObject is Null");
			return;
		}

		string sSenderId = string.Empty;
		// The sender ID comes from the project build settings and is logged before it is passed to
		// Java.
		sSenderId = NBuildSettings.Instance.GetApplier<BS_ProjectKC>().GCMSenderID;
		string log = "RegisterGCM SenderId : " + sSenderId;
		Debug.Log(log);

		_pushObject.Call("RegisterGCM", sSenderId);
	}

	/// <summary>
	/// The id and message go to Java unchanged, and the same id is what CancelLocalPush takes.
	/// </summary>
	public override void SendLocalPush(int id , long time_ms, string message)
	{
		if (_pushObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _pushObject is Null");
			return;
		}

		_pushObject.Call("SendLocalPush", id, time_ms, message);
	}

	public override void CancelLocalPush(int id)
	{
		if (_pushObject == null)
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _pushObject is Null");
			return;
		}

		_pushObject.Call("CancelLocalPush", id);
	}
}
