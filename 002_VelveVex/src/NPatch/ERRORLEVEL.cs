namespace NPatch.Launcher.Task
{
	/// <summary>
	/// How a patch ended: above SUCCESS it failed.
	/// </summary>
	public enum ERRORLEVEL
	{
		SUCCESS = 0,
		WARNING,
		ERROR,
		FATAL,
	}
}
