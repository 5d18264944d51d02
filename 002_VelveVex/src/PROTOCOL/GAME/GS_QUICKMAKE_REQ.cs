namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_QUICKMAKE_REQ.
	/// </summary>
	public class GS_QUICKMAKE_REQ
	{
		public char[] PW = new char[21];
		public int level;
	}
}
