/// <summary>
/// Keys of the system messages that GlobalFunc.SetSystemMessage shows by number.
/// </summary>
public static class GameSystemMessage
{
	public enum eStringTable
	{
		BUY_SHIFT_TICKET_SUCCESS = 80,
		BUY_SHIFT_TICKET_FAIL = 81,
		NOT_ENOUGH_CASH = 82,
	}
}
