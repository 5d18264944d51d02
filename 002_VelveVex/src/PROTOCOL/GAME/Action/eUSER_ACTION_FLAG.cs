namespace PROTOCOL.GAME.Action
{
	/// <summary>
	/// Index of a user action flag in the flag array the server keeps for each user (0..72, see
	/// GS_USER_ACTION_FLAG_NFY.bFlag and CUser.GetActionFlag).
	/// </summary>
	public enum eUSER_ACTION_FLAG : byte
	{
		REVIEW_POPUP = 72,
	}
}
