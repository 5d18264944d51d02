namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The answer of a launcher callback that runs on the main thread: the patch goes on
	/// (SUCCESS), stops (FAILED), or asks again next frame (WAIT_MAIN).
	/// </summary>
	public enum TaskResult
	{
		NONE,
		SUCCESS,
		FAILED,
		WAIT_MAIN,
	}
}
