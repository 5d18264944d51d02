namespace PROTOCOL
{
	/// <summary>
	/// Kind of a battle notice (SimMsgSystemMessage type): 0 is shown in the default colours.
	/// </summary>
	public enum eTELELOG_MSG_KIND
	{
		COMMON = 0,
	}
}
