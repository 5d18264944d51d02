namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PATCH_END_REQ.
	/// </summary>
	public class GS_PATCH_END_REQ
	{
		public short i16SSNID;
		public char[] szNation = new char[8];
	}
}
