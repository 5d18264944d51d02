namespace PROTOCOL
{
	/// <summary>
	/// Index of a user action flag that unlocks a mode once set (0..72, see
	/// GS_USER_ACTION_FLAG_NFY.bFlag and CUser.GetActionFlag).
	/// </summary>
	public enum ActionFlag
	{
		WARZONE_COCCUPATION = 42,
		CONQUEST_MODE = 43,
	}
}
