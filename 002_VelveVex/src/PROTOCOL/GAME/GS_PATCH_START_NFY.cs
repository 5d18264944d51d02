namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PATCH_START_NFY reads it.
	/// </summary>
	public class GS_PATCH_START_NFY
	{
		public char[] Authkey = new char[64];
		public short i16SSNID;
	}
}
