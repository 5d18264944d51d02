namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ.
	/// </summary>
	public class GS_USER_ACTION_FLAG_SET_REQ
	{
		public int actionFlag;
		public int type;
	}
}
