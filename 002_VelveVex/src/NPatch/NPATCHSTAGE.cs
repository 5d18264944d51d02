namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The steps of a patch, in order: asking the handler to start (CHECK_START), working, the
	/// data updated (UPDATE_DATA, then CHECK_USER_CONFIRM), the end (FINISH, PATCH_COMPLETED once
	/// the handler was told).
	/// </summary>
	public enum NPATCHSTAGE
	{
		NONE,
		CHECK_START,
		CHECK_USER_CONFIRM,
		UPDATE_DATA,
		FINISH,
		PATCH_COMPLETED,
	}
}
