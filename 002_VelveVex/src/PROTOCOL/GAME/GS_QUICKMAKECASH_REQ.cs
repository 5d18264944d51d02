namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_QUICKMAKECASH_REQ.
	/// </summary>
	public class GS_QUICKMAKECASH_REQ
	{
		public char[] PW = new char[21];
	}
}
