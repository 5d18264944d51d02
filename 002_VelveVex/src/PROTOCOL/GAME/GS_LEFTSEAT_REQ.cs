namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_LEFTSEAT_REQ.
	/// </summary>
	public class GS_LEFTSEAT_REQ
	{
		public int Isleftseat;
	}
}
