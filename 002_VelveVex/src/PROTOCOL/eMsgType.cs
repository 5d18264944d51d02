namespace PROTOCOL
{
	/// <summary>
	/// Display time of a battle notice (SimMsgSystemMessage delay, in milliseconds): 0 keeps the
	/// system message form's own time.
	/// </summary>
	public enum eMsgType
	{
		LOOT_PRISON = 0,
	}
}
