using UnityEngine;

namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The game's side of a patch: the launcher core works on its own thread and leaves its stage,
	/// progress (nowCount) and result here; the handler, a behaviour of the main thread, answers the
	/// start check (taskResult) and shows what the core reports through the callbacks.
	/// </summary>
	public abstract class LauncherHandler : MonoBehaviour
	{
		protected static GameObject _owner = null;
		protected static LauncherHandler _launcherBehaviour = null;

		public LauncherCore LanucherCore = new LauncherCore();

		public volatile TaskResult taskResult = TaskResult.NONE;
		public volatile NPATCHSTAGE stage = NPATCHSTAGE.NONE;
		public volatile ERRORLEVEL errorLevel = ERRORLEVEL.SUCCESS;
		public string errorString = string.Empty;
		public Status status = null;

		/// <summary>
		/// Raised by the core on each step of its work; the handler shows the progress when it
		/// differs from preCount.
		/// </summary>
		public volatile int nowCount = 0;
		public int preCount = 0;

		public bool isRunning = false;
		public bool isFinish = false;

		/// <summary>
		/// Polled each frame of CHECK_START until it sets taskResult to SUCCESS or FAILED.
		/// </summary>
		public abstract void OnCheckStart();

		public abstract void OnProcessAtMainThread( Status status );

		public abstract void OnStartDownloadPack( string fileName, int order );

		public abstract void OnStartInstallPack( string fileName, int order );

		public abstract void OnEndPrepack();

		public abstract void OnFinish( ERRORLEVEL errorLevel, string errorString );
	}
}
