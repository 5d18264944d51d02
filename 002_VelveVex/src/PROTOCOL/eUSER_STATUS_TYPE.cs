namespace PROTOCOL
{
	/// <summary>
	/// User status of the login reply (CUser.UserStatus).
	/// </summary>
	public enum eUSER_STATUS_TYPE
	{
		NORMAL = 0,
		// Another user is raiding this territory.
		SOMEONE_RAID = 1,
	}
}
