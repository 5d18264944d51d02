namespace NPatch.Launcher.Task
{
	/// <summary>
	/// Where a patch stands, in bytes: what it downloads and what it installs, and how much of it
	/// is done. The patch thread writes it, the main thread shows it.
	/// </summary>
	public class Status
	{
		public volatile TASKTYPE taskType = TASKTYPE.NONE;
		public long totalDownloadSize = 0;
		public long totalDownloadProcessedSize = 0;
		public long packInstallSize = 0;
		public long packInstallProcessedSize = 0;

		public void Reset()
		{
			taskType = TASKTYPE.NONE;
			totalDownloadSize = 0;
			totalDownloadProcessedSize = 0;
			packInstallSize = 0;
			packInstallProcessedSize = 0;
		}
	}
}
