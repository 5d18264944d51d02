namespace PROTOCOL
{
	/// <summary>
	/// Index of a user action flag that unlocks a mode once set (0..72, see
	/// GS_USER_ACTION_FLAG_NFY.bFlag and CUser.GetActionFlag); the same numbers as
	/// GameDef.E_USER_ACTION_FLAG.
	/// </summary>
	public enum ActionFlag
	{
		/// <summary>GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_ATTACK_START</summary>
		WARZONE_COCCUPATION = 68,
		/// <summary>GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_CONQUEST_START</summary>
		CONQUEST_MODE = 69,
	}
}
