namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The work the patch is doing: scanning the patch list, downloading files, installing packs.
	/// </summary>
	public enum TASKTYPE
	{
		NONE,
		SCAN,
		DOWNLOAD,
		INSTALLPACK,
	}
}
