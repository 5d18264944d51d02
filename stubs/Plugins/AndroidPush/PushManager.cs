// Stand-in for the device's push plugin (the Java class com.teldetec.androidpush.PushManager that
// NrPush_Android calls through AndroidJavaObject): asked to register, it hands a token made on this
// machine to the game's framework object, as the device's push service does. Local pushes are not
// shown: the plugin has no call for them here.
using System;
using UnityEngine;

namespace com.teldetec.androidpush
{
	public class PushManager
	{
		public void RegisterGCM(string senderId)
		{
			GameObject framework = GameObject.Find("@MainFrameWork");
			if (framework != null)
				framework.SendMessage("_OnReceivePushToken", Guid.NewGuid().ToString("N"));
		}
	}
}
