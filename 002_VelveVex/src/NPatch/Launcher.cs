using UnityEngine;

namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The patch launcher: the status of the patch under way, and the device's notification of a
	/// running download (cancelled when the game quits).
	/// </summary>
	public class Launcher
	{
		static Launcher s_kInstance = null;

		public static AndroidJavaObject _npatchNoti = new AndroidJavaObject( "NPatchNotification" );

		public Status _status = new Status();

		public static Launcher Instance
		{
			get
			{
				if ( s_kInstance == null )
					s_kInstance = new Launcher();
				return s_kInstance;
			}
		}

		Launcher()
		{
		}
	}
}
