namespace PROTOCOL.GAME.Action
{
	/// <summary>
	/// Index of a user action flag in the flag array the server keeps for each user (0..72, see
	/// GS_USER_ACTION_FLAG_NFY.bFlag and CUser.GetActionFlag); the same numbers as
	/// GameDef.E_USER_ACTION_FLAG.
	/// </summary>
	public enum eUSER_ACTION_FLAG : byte
	{
		/// <summary>GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_REVIEW_UI</summary>
		REVIEW_POPUP = 70,
	}
}
