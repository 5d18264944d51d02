/// <summary>
/// The other users this player knows: the recent battle opponents kept on the device
/// (MainFramework.GetRecentBattlePlayUsers). Whether one is online is known only from the server's
/// answer to the online request, so a name read here counts as offline until then.
/// </summary>
public class UserManager : NrTSingleton<UserManager>
{
	public const int RECENT_USER_MAX = 10;

	private UserManager()
	{
	}

	public int Get_RecentUserInfoMaxCount()
	{
		return RECENT_USER_MAX;
	}

	/// <summary>
	/// The name of the recent opponent at index; null when the slot is empty.
	/// </summary>
	public string GetRecentUserInfo( int index, ref bool bIsOnline )
	{
		bIsOnline = false;
		if ( MainFramework._mainFrameWork == null || index < 0 || index >= RECENT_USER_MAX )
			return null;

		string[] kUsers = MainFramework._mainFrameWork.GetRecentBattlePlayUsers();
		return index < kUsers.Length ? kUsers[index] : null;
	}
}
