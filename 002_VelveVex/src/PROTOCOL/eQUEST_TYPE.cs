namespace PROTOCOL
{
	/// <summary>
	/// Quest groups whose open limit (QuestManager.Get_OpenLimitNum) gates a content.
	/// </summary>
	public enum eQUEST_TYPE
	{
		// The ranking battle (arena); PVP_MainUIDlg unlocks its ranking mode with the same group.
		EVENT200_ARENA = 10000,
	}
}
