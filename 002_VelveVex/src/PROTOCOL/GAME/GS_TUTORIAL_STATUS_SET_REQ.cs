namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_TUTORIAL_STATUS_SET_REQ.
	/// </summary>
	public class GS_TUTORIAL_STATUS_SET_REQ
	{
		public int before_value;
		public int after_value;
	}
}
