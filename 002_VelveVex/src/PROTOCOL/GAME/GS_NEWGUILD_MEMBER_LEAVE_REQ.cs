namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_LEAVE_REQ
	{
	}
}
